using UnityEngine;

/// <summary>
/// Values are grouped by thousands: 1000s daily, 3000s normal, 4000s special, 9000s hidden quest;
/// renumbering breaks any stored or table-keyed IDs.
/// </summary>
public enum AchievementEventType
{
	eNONE = 0,

	/// <summary>
	/// Daily entries run 1001 to 1014 with no gaps.
	/// </summary>
	eDAILY_JOIN				= 1001,			// 접속
	eDAILY_CAMPAIGN_CLEAR	= 1002,			// 캠페인 클리어
	eDAILY_USE_KEY			= 1003,			// 키 사용
	eDAILY_HIRE_HERO		= 1004,			// 영웅 고용
	eDAILY_ENCHANT_HERO		= 1005,			// 영웅 강화
	eDAILY_SEND_FP			= 1006,			// fp 보내기
	eDAILY_ENCHANT_EQUIP	= 1007,			// 장비 강화
	eDAILY_CLEAR_RED_DUNGEON = 1008,		// 불 던전 클리어
	eDAILY_CLEAR_BLUE_DUNGEON = 1009,		// 물 던전 클리어
	eDAILY_CLEAR_BLACK_DUNGEON = 1010,		// 바람 던전 클리어
	eDAILY_CLEAR_WHITE_DUNGEON = 1011,		// 땅 던전 클리어
	eDAILY_CLEAR_ANCIENT_DUNGEON = 1012,	// 고대 던전 클리어
	eDAILY_CLEAR_CREATION_DUNGEON = 1013,	// 창조 던전 클리어
	eDAILY_ALL_CLEAR						= 1014,			// 데일리 모두 클리어


	// 일반 업적
	eNORMAL_WANNABE				= 3000,			// ~지망생
	/// <summary>
	/// Within the normal block each tier takes a hundred, and the last two digits pick the task, so
	/// ENCHANT_HERO is 3007, 3107, 3207, 3307, 3407.
	/// </summary>
	eNORMAL_SET_SECOND_DECK		= 3001,			// 두번째 덱 세팅
	/// <summary>
	/// There is no 3002, so the first tier's sub-entries skip from 3001 to 3003.
	/// </summary>
	eNORMAL_USE_ENERGY1				= 3003,			// 에너지 사용
	eNORMAL_CLEAR_ANCIENT_EASY1		= 3004,			// 고대 쉬운 던전 클리어
	eNORMAL_CLEAR_CREATION_EASY1	= 3005,			// 창조 쉬운 던전 클리어 
	eNORMAL_GET_FRIEND1				= 3006,			// 친구 N 추가
	eNORMAL_ENCHANT_HERO1			= 3007,			// 영웅 강화
	eNORMAL_ENCHANT_EQUIP1			= 3008,			// 장비 강화

	/// <summary>
	/// Each x00 value heads its tier, with its sub-entries numbered x01 upward.
	/// </summary>
	eNORMAL_BEGINNER				= 3100,			// ~수습생
    eNORMAL_WIN_WORLD_CONQUEST1		= 3101,			// 만렙 꼬시기 승리1
    eNORMAL_UPGRADE_HERO_2TO3		= 3102,			// 3성 달성
	eNORMAL_USE_ENERGY2				= 3103,			// 에너지 사용
	eNORMAL_CLEAR_ANCIENT_EASY2		= 3104,			// 고대 쉬운 던전 클리어
	eNORMAL_CLEAR_CREATION_EASY2	= 3105,			// 창조 쉬운 던전 클리어 
	eNORMAL_GET_FRIEND2				= 3106,			// 친구 N 추가
	eNORMAL_ENCHANT_HERO2			= 3107,			// 영웅 강화
	eNORMAL_ENCHANT_EQUIP2			= 3108,			// 장비 강화

	eNORMAL_EXPERT					= 3200,			// ~수습영수증
	eNORMAL_WIN_WORLD_CONQUEST2		= 3201,			// 만렙 꼬시기 승리2
	eNORMAL_UPGRADE_HERO_3TO4		= 3202,			// 4성 달성
	eNORMAL_USE_ENERGY3				= 3203,			// 에너지 사용 
	eNORMAL_CLEAR_ANCIENT_NORMAL1	= 3204,			// 고대 보통 던전 클리어
	eNORMAL_CLEAR_CREATION_NORMAL1	= 3205,			// 창조 보통 던전 클리어 
	eNORMAL_GET_FRIEND3				= 3206,			// 친구 N 추가
	eNORMAL_ENCHANT_HERO3			= 3207,			// 영웅 강화
	eNORMAL_ENCHANT_EQUIP3			= 3208,			// 장비 강화

	eNORMAL_VETERAN					= 3300,			// ~중토퇴근녀
	eNORMAL_WIN_WORLD_CONQUEST3		= 3301,			// 만렙 꼬시기 승리3
	eNORMAL_UPGRADE_HERO_4TO5		= 3302,			// 5성 달성
	eNORMAL_USE_ENERGY4				= 3303,			// 에너지 사용 
	eNORMAL_CLEAR_ANCIENT_HARD1		= 3304,			// 고대 어려운 던전 클리어
	eNORMAL_CLEAR_CREATION_HARD1	= 3305,			// 창조 어려운 던전 클리어 
	eNORMAL_GET_FRIEND4				= 3306,			// 친구 N 추가
	eNORMAL_ENCHANT_HERO4			= 3307,			// 영웅 강화
	eNORMAL_ENCHANT_EQUIP4			= 3308,			// 장비 강화

	eNORMAL_COMMANDER				= 3400,			// ~ 대위
	eNORMAL_WIN_WORLD_CONQUEST4		= 3401,			// 만렙 꼬시기 승리4
	eNORMAL_UPGRADE_HERO_5TO6		= 3402,			// 6성 달성
	eNORMAL_USE_ENERGY5				= 3403,			// 에너지 사용 
	eNORMAL_CLEAR_ANCIENT_HARD2		= 3404,			// 고대 어려운 던전 클리어
	eNORMAL_CLEAR_CREATION_HARD2	= 3405,			// 창조 어려운 던전 클리어 
	eNORMAL_GET_FRIEND5				= 3406,			// 친구 N 추가
	eNORMAL_ENCHANT_HERO5			= 3407,			// 영웅 강화
	eNORMAL_ENCHANT_EQUIP5			= 3408,			// 장비 강화


	// 특수 업적
	eSPECIAL_DUNGEON_MANIA						= 4000,			// 던전매니아
	/// <summary>
	/// Each special group is a hundred wide, with its header at x00 and members from x01.
	/// </summary>
	eSPECIAL_CLEAR_FIRE_DUNGEON					= 4001,			// 불의 던전 클리어 횟수 
	eSPECIAL_CLEAR_WATER_DUNGEON				= 4002,			// 물의 던전 클리어 횟수 
	eSPECIAL_CLEAR_WIND_DUNGEON					= 4003,			// 바람의 던전 클리어 횟수 
	eSPECIAL_CLEAR_EARTH_DUNGEON				= 4004,			// 땅의 던전 클리어 횟수 
	eSPECIAL_CLEAR_CREATION_DUNGEON				= 4005,			// 창조 던전 클리어 횟수
	eSPECIAL_CLEAR_ANCIENT_DUNGEON				= 4006,			// 고대 던전 클리어 횟수
	eSPECIAL_CLEAR_EMPIRE_CONQUEST				= 4007,			// 제국 점령전 승리 횟수 

	eSPECIAL_JARINGOBI							= 4100,			// 좀 예쁜 업적을 만들어 보자.
	eSPECIAL_HAVE_NORMAL_EMPLOY_SCROLL			= 4101,			// 일반 고용 주문서 보유 
	eSPECIAL_HAVE_LUXURY_EMPLOY_SCROLL			= 4102,			// 럭셔리 고용 주문서 보유 
	eSPECIAL_HAVE_DIAMOND						= 4103,			// 다이아 보유 
	eSPECIAL_HAVE_GOLD							= 4104,			// 골드 보유 
	eSPECIAL_HAVE_EQUIP							= 4105,			// 장비 보유
	eSPECIAL_HAVE_FIRE_RELICS					= 4106,			// 불의 유물 보유 
	eSPECIAL_HAVE_WATER_RELICS					= 4107,			// 물의 유물 보유 
	eSPECIAL_HAVE_WIND_RELICS					= 4108,			// 바람의 유물 보유 
	eSPECIAL_HAVE_EARTH_RELICS					= 4109,			// 땅의 유물 보유 
	
	/// <summary>
	/// In this block the hero number runs from 1 to 5 as both the value's last digit and the name
	/// suffix.
	/// </summary>
	eSPECIAL_BREAK_LIMIT						= 4200,			// 한계돌파
	eSPECIAL_HAVE_BREAK_LIMIT_HERO1				= 4201,			// 소드맨 돌파 100회 찍기
	eSPECIAL_HAVE_BREAK_LIMIT_HERO2				= 4202,			// 도적 돌파 100회 찍기
	eSPECIAL_HAVE_BREAK_LIMIT_HERO3				= 4203,			// 아쳐 돌파 100회 찍기
	eSPECIAL_HAVE_BREAK_LIMIT_HERO4				= 4204,			// 마법사 돌파 100회 찍기
	eSPECIAL_HAVE_BREAK_LIMIT_HERO5				= 4205,			// 성직자 돌파 100회 찍기
	eSPECIAL_HAVE_BREAK_LIMIT_5ON5STAR			= 4206,			// 5성에 5장착
	eSPECIAL_HAVE_BREAK_LIMIT_10HERO			= 4207,			// 10명 보유 했을때 - 4성 이상	

	eSPECIAL_EMPIRE_CONQUEST					= 4300,			// 제국 영웅

	eSPECIAL_EMPIRE_CONQUEST_CLEAR				= 4301,			// 제국의 영웅 킹왕짱 
	eSPECIAL_EMPIRE_CONQUEST_FAIL				= 4302,			// 제국의 영웅 루저
	eSPECIAL_EMPIRE_CONQUEST_STAGE1				= 4303,			// 점령전 1단계 넘기
	eSPECIAL_EMPIRE_CONQUEST_STAGE2				= 4304,			// 점령전 2단계 넘기
	eSPECIAL_EMPIRE_CONQUEST_STAGE3				= 4305,			// 점령전 3단계 넘기
	eSPECIAL_EMPIRE_CONQUEST_FRIENDS			= 4306,			// 점령전 친구 - 버프 3개 걸렸을때
	eSPECIAL_EMPIRE_CONQUEST_SPOON				= 4307,			// 점령전 스푼 - 버프 3개 걸렸을때

	eSPECIAL_WORLD_CONQUEST						= 4400,			// 만렙 꼬시기
	eSPECIAL_WORLD_CONQUEST_LOSE				= 4401,			// 만렙 꼬시기 패배 횟수 
	eSPECIAL_WORLD_CONQUEST_WIN					= 4402,			// 만렙 꼬시기 승리 횟수 
	eSPECIAL_WORLD_CONQUEST_OVERCOME			= 4403,			// 만렙 꼬시기에서 상성을 뒤집은 횟수
	eSPECIAL_WORLD_CONQUEST_EAST				= 4404,			// 동쪽땅. 만렙 꼬시기
	eSPECIAL_WORLD_CONQUEST_WEST				= 4405,			// 서쪽땅. 만렙 꼬시기
	eSPECIAL_WORLD_CONQUEST_BATTLE				= 4406,			// 대규모 전투. 만렙 꼬시기
	eSPECIAL_WORLD_CONQUEST_POINT				= 4407,			// 주목해라, 만렙 꼬시기
	eSPECIAL_WORLD_CONQUEST_COLOSSEUM			= 4408,			// 콜로세움에 입성하았다. 만렙 꼬시기

	eSPECIAL_DONT_DO_THIS						= 4500,			// 절대로 하지 말아라
	eSPECIAL_DDT_LUCKY7							= 4501,			// 절대로 하지 말아라 - 럭히 세븐
	eSPECIAL_DDT_FULL_ATTENDANCE				= 4502,			// 절대로 하지 말아라 - 풀 어텐던스
	eSPECIAL_DDT_BL_5ON1STAR					= 4503,			// 절대로 하지 말아라 - 1성 5명 출격
	eSPECIAL_DDT_GET_F4STAR						= 4504,			// 절대로 하지 말아라 - F4성 영웅 모집
	eSPECIAL_DDT_GET_5EQ_HID					= 4505,			// 절대로 하지 말아라 - 장비 최대치 영웅
	eSPECIAL_DDT_SPECIALIST						= 4506,			// 절대로 하지 말아라 - 특화
	eSPECIAL_DDT_EQ10_30						= 4507,			// 절대로 하지 말아라 - 전설 장비

	
	// 히든퀘스트 업적 - 완료.
	eHC_CLEAR_ALL								= 9000,			// 히든퀘스트를 완료하면, 자동으로 완료 된다.
	// 1축
	eHC_1D_CLEAR_EPISODE						= 9101,			// 호들갑
	/// <summary>
	/// Hidden-quest values are 9000 plus axis times 100 plus step, so axis 1 step 2 is 9102.
	/// </summary>
	eHC_1D_GET_EQUIP							= 9102,			// 웨폰즈 -> 아이맥스
	eHC_1D_WEAR_EQUIP							= 9103,			// 캔트풋 -> 이보
	eHC_1D_UPGRADE_EQUIP						= 9104,			// 파워주세요 -> 폴커
	eHC_1D_HAVE_HERO							= 9105,			// 갖고싶다 -> 아페우
	eHC_1D_REQUEST_FRIEND						= 9106,			// 20fp -> 트레베
	eHC_1D_SEND_FP								= 9107,			// 너에게로 -> 알피
	eHC_1D_HIRE_HERO							= 9108,			// 민심이반 -> 유하
	eHC_1D_ENCHANT_HERO							= 9109,			// 파워업 -> 율리엘
	eHC_1D_ACHIEVE_LV							= 9110,			// 언젠간 되겠지 -> 유리

	// 2축
	eHC_2D_CLEAR_STONE_DUNGEON					= 9201,			// 아! 그렇구나 -> 르우
	eHC_2D_GET_STONE							= 9202,			// 돌만지고 곰됐다 -> 빅토
	eHC_2D_GET_EQUIP							= 9203,			// 돈이든다.돈든다.돈이돈!돈이돈! -> 첼케이
	eHC_2D_HAVE_EQUIP							= 9204,			// NOT
	eHC_2D_HAVE_HERO							= 9205,			// -> 발렌시아
	eHC_2D_EPISODE_CLEAR						= 9206,			// -> 메디스
	eHC_2D_REQUEST_FRIEND						= 9207,			// -> 케이트
	eHC_2D_SEND_FP								= 9208,			// -> 트렌티노
	eHC_2D_TRY_EMPIRE_CONQUEST					= 9209,			// -> 니콜라스
	eHC_2D_ACHIEVE_LV							= 9210,			// -> 에델린

	// 3축
	eHC_3D_USE_ENERGY							= 9301,			// 힘이넘쳐 -> 이스마엘
	eHC_3D_BUY_HS_ITEM							= 9302,			// 구매선테스 -> 실뱅
	eHC_3D_FIND_SPECIAL_ADVENTURE		        = 9303,			// 너 특이한 친구 있구나 -> 앙리
	eHC_3D_CLEAR_SPECIAL_ADVENTURE   	        = 9304,			// 어려운 일이 쉬운 일이 되었네... 저기... 어려운일 -> 세바스찬
	eHC_3D_REQUEST_FRIEND						= 9305,			// 모두 나의 친구.. -> 하르팔
	eHC_3D_SEND_FP								= 9306,			// 음... 이런것도 있군... -> 다비드
	eHC_3D_CLEAR_EPISODE		                = 9307,			// 아! 그렇구나 -> 프레드
	eHC_3D_GET_BUFF		                        = 9308,			// 버프라 마법의 단어 -> 올리비아
	eHC_3D_HAVE_HERO		                    = 9309,			// 누군가의 현재 -> 히폴리트
	eHC_3D_ACHIEVE_LV		                    = 9310,			// 언젠간 되겠지 -> 알란

	// 4축
	eHC_4D_ARCHIVE_HERO							= 9401,			// 민심이반 -> 미셀
	eHC_4D_ADD_HERO_SLOT						= 9402,			// 승진 -> 알베르
	eHC_4D_WRITE_REVIEW							= 9403,			// 마름도라 -> 리샤르
	eHC_4D_CLEAR_DAILY_DUNGEON					= 9404,			// 장인은 엔피시로다! -> 크로우
	eHC_4D_HAVE_RELICS							= 9405,			// 이리오너라 -> 나빌루스
	eHC_4D_UPGRADE_SKILL						= 9406,			// 그대의 자식은 나의자식 -> 미쉘
	eHC_4D_REQUEST_FRIEND						= 9407,			// 제 눈에는 벌레가 산다.. -> 디플로이
	eHC_4D_SEND_FP								= 9408,			// 서방님 약조 -> 루사
	eHC_4D_HAVE_HERO							= 9409,			// 아가들아, 서방님께도 효도하거라이 -> 카리나
	eHC_4D_ACHIEVE_LV							= 9410,			// 언젠간 되겠지 -> 실비

	// 5축
	eHC_5D_TRY_EMPIRE_CONQUEST					= 9501,			// 냄새가 짙어 -> 로그로
	eHC_5D_HAVE_EQUIP							= 9502,			// 무기를 파는 이유 -> 프랑카르파
	eHC_5D_SEND_CHAT							= 9503,			// 다 때려죽이고 시본다면서 -> 파도바
	eHC_5D_CLEAR_EPISODE						= 9504,			// 처첩 만나러 갈라 그랬지? -> 아이샤
	eHC_5D_HAVE_STONE							= 9505,			// 이적이라... -> 벨라
	eHC_5D_REQUEST_FRIEND						= 9506,			// 페에에엡풀!! -> 카일라
	eHC_5D_SEND_FP								= 9507,			// 아! 그렇구나.. -> 페르락
	eHC_5D_SUPPORT_EMPIRE_CONQUEST				= 9508,			// 이래보여도 연금술사인데...※ -> 제스퍼
	eHC_5D_HAVE_HERO							= 9509,			// 치욕적인 복수- -> 젤리아
	eHC_5D_ACHIEVE_LV							= 9510,			// 언젠간 되겠지 -> 샨네

	// 6축
	eHC_6D_GET_BUFF								= 9601,			// 운명일까 화염 속 -> 프로가르
	eHC_6D_TRY_EMPIRE_CONQUEST					= 9602,			// 몰입하라... -> 시몬
	eHC_6D_SET_DEFENCE_DECK						= 9603,			// 의심은 신뢰를 낳느니라...※ -> 브란카
	eHC_6D_PLAY_AREA_1							= 9604,			// 노른노른 노른자 -> 일라리아
	eHC_6D_USE_ENERGY							= 9605,			// 힘이넘쳐 -> 루파우프
	eHC_6D_PLAY_AREA_2							= 9606,			// 너 수작부리냐? -> 페에라
	eHC_6D_REQUEST_FRIEND						= 9607,			// 익명의 설문조사 -> 카테리나
	eHC_6D_SEND_FP								= 9608,			// 나의 친구가 되지 않겠느냐? -> 바르빈
	eHC_6D_SUPPORT_EMPIRE_CONQUEST				= 9609,			// 오오! 자유다 여자다! 또여자다! -> 비앙카
	eHC_6D_HAVE_EQUIP							= 9610,			// 운명일까 돌아서자 바로 -> 레드킬라

	// 7축
	eHC_7D_REQUEST_FRIEND						= 9701,			// 영원토록 모든 걸 함께.. : 트리우스티나
	eHC_7D_SEND_FP								= 9702,			// 저장 시점의 친구 남겨두기 -> 케아
	eHC_7D_CLEAR_EMPIRE_CONQUEST				= 9703,			// 천하 통일전 전용 -> 다니엘레
	eHC_7D_CLEAR_STONE_DUNGEON					= 9704,			// 불의 시련 전용 -> 베로니크
	eHC_7D_HAVE_HERO							= 9705,			// 조각조각의 은총 전용 -> 루시아
	eHC_7D_UPGRADE_HERO							= 9706,			// 중식도장(ㄷㄷ) -> 바이올렛
	eHC_7D_UPGRADE_SKILL						= 9707,			// 마지막 시련(전체강화) 전용 -> 엘리사벳
	eHC_7D_HAVE_EQUIP							= 9708,			// 최강장비 획득(전용) -> 브루노
	eHC_7D_HAVE_HERO_ALL_PARTS					= 9709,			// 조각조각의 은총 전용 -> 박톨로메오
	eHC_7D_HIRE_SPECIAL_HERO					= 9710,			// 최강장비 획득(전용) -> 리차드
};
