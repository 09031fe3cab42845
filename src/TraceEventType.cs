/// <summary>
/// Defines the label strings used when reporting analytics events, grouped into nested classes that
/// match the p_type, p_sub_type and p_id fields named in the comments. EventType holds the
/// top-level kinds, DiamondType and EnterType hold the sub types for diamond events and entries,
/// and their nested classes hold finer ids. Three static helpers turn game enums into these labels
/// and fall back to UNKNOWN for values they do not list. Several labels share the same text across
/// groups, so a label is unambiguous only together with its group.
/// </summary>
public class TraceEventType
{
    /// <summary>
    /// Shared fallback returned by GetRewardType and both GetSubType helpers for unlisted enum
    /// values.
    /// </summary>
    public const string UNKNOWN = "Unknown";    // 알 수 없는 타입(에러 타입)

    public class EventType                  // p_type
    {
        public const string USE_DIA = "다이아몬드 사용";
        // 세부 이벤트
        // p_sub_type : DiamondType
        // p_id : 서브 ID (예 스테이지 ID)
        // p_value : 사용 다이아몬드

        public const string GET_DIA = "다이아몬드 획득";

        public const string ENTER = "입장";
        // 세부 이벤트
        // p_sub_type : EnterType
        // p_id : 서브 ID (예 스테이지 ID)
        // p_value : 입장 회수

        public const string FIRST_PURCHASE = "첫구매";
        // 첫 구매시
        // p_value : 구매한 다이아 수
    }
    
    public class DiamondType                // p_sub_type
    {
        public const string HERO_MANAGEMENT = "영웅관리";           // 세부 영웅 관리
        public class HM_SubType                                     // p_id
        {
            public const string EXTEND_HERO_SLOT = "영웅 슬롯 확장";
            public const string EXTEND_HERO_ARCHIVE_SLOT = "영웅 보관함 확장";
        }

        public const string EMPIRE_CONQUEST = "제국정벌";
        public class EC_SubType
        {
            public const string STAGE_OPEN = "스테이지 오픈";
            public const string FRIST_CLEAR_REWARD = "최초 클리어 보상";
            public const string SUPPORT_REWARD = "지원 보상";
            public const string INIT_FRIEND_WAIT_TIME = "친구 재사용 대기 시간 초기화";
        }

        public const string WORLD_CONQUEST = "세계제패";
        public class WC_SubType
        {
            public const string EAST_REWARD = "동양";
            public const string WEST_REWARD = "서양";
            public const string COLOSSEUM_REWARD = "콜로세움";
            public const string REFRESH_OPPONENT = "대전목록 갱신";

            /// <summary>
            /// Only EAST, WEST and COLOSSEUM have labels; any other region yields UNKNOWN.
            /// </summary>
            public static string GetRewardType(RegionType region)
            {
                switch(region)
                {
                    case RegionType.EAST:       return EAST_REWARD;
                    case RegionType.WEST:       return WEST_REWARD;
                    case RegionType.COLOSSEUM:  return COLOSSEUM_REWARD;
                    default: break;
                }

                return UNKNOWN;
            }
        }

        public const string ABYSS_TOWER = "심연의탑";
        public class AT_SubType
        {
            /// <summary>
            /// Same text as HT_SubType.CLEAR_REWARD; only the enclosing class tells the two apart.
            /// </summary>
            public const string CLEAR_REWARD = "클리어 보상";
        }

        public const string HERO_TOWER = "영웅의탑";
        public class HT_SubType
        {
            public const string CLEAR_REWARD = "클리어 보상";
        }

        public const string ACHIEVEMENT = "업적";
        // p_id : 업적 ID, p_value : 보상 다이아

        public const string ATTENDANCE = "출석체크";
        // p_id : 출석 Day, p_value : 보상 다이아

        public const string VIP_ATTENDANCE = "VIP 출석";
        // p_value : 보상 다이아

        public const string COUPON = "쿠폰";
        // p_value : 보상 다이아

        public const string LEVEL_UP = "레벨 달성 선물";
        // p_id : 레벨, p_value : 보상 다이아

        public const string EVENT = "이벤트";
        // p_id : 이벤트 ID, p_value : 보상 다이아

        public const string INSPECTION = "점검 보상";
        // p_id : 점검 번호, p_value : 보상 다이아

        public const string GM_GIFT = "GM 선물";
        // p_value : 보상 다이아

        public const string PACKAGE = "패키지";
        // 패키지 보상 다이아로 구매시
        // p_id : 태그 ID, p_value : 사용된 다이아

        public const string CHARGE = "충전";
        public class Charge_SubType
        {
            public const string FIRST_BONUS = "첫 결제 보너스";
        }

        public const string SHOP = "상점";
        public class Shop_SubType
        {
            /// <summary>
            /// PACKAGE and CHARGE repeat the text of DiamondType.PACKAGE and DiamondType.CHARGE.
            /// </summary>
            public const string PACKAGE = "패키지";
            public const string DIAMON = "다이아샵";
            public const string HERO = "영웅고용";
            public const string CHARGE = "충전";
            public const string VIP = "VIP 전용샵";
            public const string HONOR = "명예샵";
            public const string MILEAGE = "마일리지";

            /// <summary>
            /// Covers seven ShopType members, so eCashShop gives DIAMON; any other member falls
            /// through to UNKNOWN.
            /// </summary>
            public static string GetSubType(ShopType type)
            {
                switch(type)
                {
                    case ShopType.ePackage:     return PACKAGE;
                    case ShopType.eCashShop:    return DIAMON;
                    case ShopType.eHero:        return HERO;
                    case ShopType.eCharge:      return CHARGE;
                    case ShopType.eVip:         return VIP;
                    case ShopType.eHonor:       return HONOR;
                    case ShopType.eMileage:     return MILEAGE;
                }

                return UNKNOWN;
            }
        }

        public const string HIDDEN_SHOP = "암상인";
        public class HS_SubType
        {
            public const string REFRESH = "목록 갱신";

            /// <summary>
            /// ITEM, EQUIP, BUFF and HERO return inline literals; CHARGE is not declared in
            /// HS_SubType, so it resolves to the enclosing DiamondType.CHARGE.
            /// </summary>
            public static string GetSubType(HiddenShopItemType type)
            {
                switch (type)
                {
                    case HiddenShopItemType.ITEM:   return "아이템";
                    case HiddenShopItemType.EQUIP:  return "장비";
                    case HiddenShopItemType.CHARGE: return CHARGE;
                    case HiddenShopItemType.BUFF:   return "버프";
                    case HiddenShopItemType.HERO:   return "영웅";
                }

                return UNKNOWN;
            }
        }

        public const string RETRY = "이어하기";
        public class Retry_SubType
        {
            public const string CAMPAIGN = "모험";
            public const string SPECIAL_CAMPAIGN = "스페셜모험";
            public const string DAILY_DUNGEON = "요일던전";
            public const string ANCIENT_DUNGEON = "고대의 신전";
            public const string CREATION_DUNGEON = "창조의 신전";
            public const string STONE_DUNGEON = "성장의 돌 던전";
        }
    }

    public class EnterType                              // p_sub_type
    {
        /// <summary>
        /// AT, EC and HT have the same text as DiamondType.ABYSS_TOWER, EMPIRE_CONQUEST and
        /// HERO_TOWER, and ADV and SA match Retry_SubType.CAMPAIGN and SPECIAL_CAMPAIGN.
        /// </summary>
        public const string AT = "심연의탑";
        // 세부 이벤트
        // p_id : 층
        // p_value : 통과, 실패
        
        public const string ADV = "모험";

        public const string DG = "던전";

        public const string EC = "제국정벌";
        /// <summary>
        /// Splits EC entries into SELF and FRIEND values.
        /// </summary>
        public class EC_Type
        {
            public const string SELF = "본인제정";
            public const string FRIEND = "친구제정";
        }

        public const string HT = "영웅의탑";

        public const string SA = "스페셜모험";

        public const string PVP = "전투";
        // 세부 이벤트
        // p_id : 스테이지 ID
        // p_value : 승리, 패배
    }
}
