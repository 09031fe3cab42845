/*
 * Builds and reads the JSON messages the game client exchanges with its server, and applies server
 * responses to the shared singletons for user data, timers, UI and analytics. Packet is the base
 * class. For an outgoing message, key/value pairs are collected first; GetBytes then serializes
 * them, stamps a CRC and size into the header, encrypts the body and puts the header bytes in
 * front. Incoming bytes take the reverse path: SetHeader and SetBytes fill a packet, Verification
 * decrypts it and checks the CRC, and a derived class's response constructor parses the plaintext
 * as JSON. Each derived class pairs a request constructor, which sets the request and expected
 * response ids, with a response constructor that reads the error code and, when it is zero,
 * updates game state, otherwise shows an error dialog.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine;

// packet 
public class Packet
{
    //----------------------------------------------------------
    protected byte[]		dataByte		= null;
    //----------------------------------------------------------
    protected JSONObject	collection		= null;

    /// <summary>
    /// Header instance owned by this packet; SetHeader copies field values into it rather than
    /// replacing the reference.
    /// </summary>
    public PacketHeader		packetHeader    = new PacketHeader();
    /// <summary>
    /// Id of the response a request expects. Response constructors set it to the id of the received
    /// packet, and ShowErrorMessage reports errors under it.
    /// </summary>
    public PacketType		ResID;
    //----------------------------------------------------------
    protected bool			mIsShowWait	    = false;
    //----------------------------------------------------------
    protected int			mErrorCode		= 0;
    //----------------------------------------------------------
    protected long			mPauseTime		= 0;
    //----------------------------------------------------------

    public Packet()
    {
    }

    /// <summary>
    /// Response-side constructor. It expects bytes that are already decrypted (see Verification),
    /// because Parse decodes them directly as UTF-8 JSON. ResID is assigned only after parsing, so
    /// Parse cannot rely on it.
    /// </summary>
    public Packet( byte[] bytes, PacketType resID, bool isReplace = false )
    {
        dataByte = bytes;
        Parse(isReplace);
        ResID = resID;
    }
    //-------------------------------------------------------------
    public PacketHeader Header { get { return packetHeader; } }
    public byte[] DataByte { get { return dataByte; } }

    /// <summary>
    /// The id lives in the header as a ushort, so the setter casts the enum down to 16 bits and the
    /// getter casts it back.
    /// </summary>
    public PacketType	PacketID                                { get { return (PacketType)packetHeader.id; } 
                                                                  protected set { packetHeader.id = (ushort)value; } }
    //-------------------------------------------------------------
    public bool		    IsShowWait			                    { get { return mIsShowWait;	    }	protected set { mIsShowWait = value;    } }
    public int		    ErrorCode			                    { get { return mErrorCode;      }	protected set { mErrorCode = value;     } }
    /// <summary>
    /// Unlike the other properties, this one is publicly settable. Response handlers subtract it
    /// from server remaining-time values before starting timers.
    /// </summary>
    public long		    PauseTime			                    { get { return mPauseTime;      }	set			  { mPauseTime = value;     } }


    //-------------------------------------------------------------
    // crc바이트 및 데이터 사이즈 만든다.
    bool MakeHeaderInfo()
    {
        // Serializes the payload, records its CRC in the header, encrypts it into dataByte and
        // sets the header size. It returns true on every path.
        byte[] Key = {
					    0x00, 0x00,
					    0x00, 0x00,
					    0x00, 0x00,
					    0x00, 0x00,
					    0x00, 0x00,
					    0x00, 0x00,
					    0x00, 0x00,
					    0x00, 0x00
				    };

        // An absent payload serializes as an empty string, so a request with no fields still gets
        // a CRC and an encrypted body.
        string strData 			= (collection != null) ? collection.ToString() : string.Empty;
        // The CRC is computed over the JSON text with a trailing NUL character appended, and it is
        // computed before encryption.
        packetHeader.crc        = CRC32.getCRC( strData + "\0");
        dataByte				= Utility.AES_Encrypt128 (strData, Key);

        // Total size is the encrypted length plus the header length, held in a ushort; for
        // example, 48 encrypted bytes give 48 + headerSize. A total above 65535 wraps around.
        ushort size				= (ushort)dataByte.Length;
        size 					+= PacketHeader.headerSize;
        packetHeader.size 	    = size;
        return true;
    }

    /// <summary>
    /// Derived classes pass ints, longs and JSONArrays here, relying on the JSON library's implicit
    /// conversions to JSONValue. The payload is created on first use.
    /// </summary>
    public virtual void AddValue(string key, JSONValue val)
    {
        if (collection == null)
            collection = new JSONObject();

        collection.Add(key, val);
    }

    /// <summary>
    /// Same lazy creation as AddValue, but the JSONValue is built explicitly from the string.
    /// </summary>
    public virtual void AddString(string key, string str)
    {
        if( collection == null )
            collection = new JSONObject();
        
        JSONValue v = new JSONValue(str, true);
        collection.Add(key, v);
    } 

    public virtual void AddArray(string key, JSONArray obj)
    {
        if( collection == null )
            collection = new JSONObject();

        collection.Add(key, obj);
    }  

    /// <summary>
    /// Calls MakeHeaderInfo, which re-serializes and re-encrypts the current payload into dataByte,
    /// then returns the header's byte form.
    /// </summary>
    public virtual byte[] GetHeaderToByte()
    {
        if( MakeHeaderInfo() == false )
            return null;

        return packetHeader.GetByte();
    }

    /// <summary>
    /// Copies the id, magic, size, crc and seq fields of a received header into this packet's own
    /// header. Verification later checks the body against that crc.
    /// </summary>
    public virtual void SetHeader(PacketHeader header)
    {
        packetHeader.id		= header.id;
        packetHeader.magic	= header.magic;
        packetHeader.size	= header.size;
        packetHeader.crc	= header.crc;
        packetHeader.seq	= header.seq;
    }

    /// <summary>
    /// Returns "NoData" unless both body bytes and a parsed payload exist. A request whose fields
    /// were added but that has not yet been serialized therefore reports NoData.
    /// </summary>
    public virtual string GetPacketToString()
    {
        if( dataByte == null || collection == null )
            return "NoData";

        return collection.ToString();
    }

    /// <summary>
    /// Shows the error dialog for this packet's response id and stored error code, and hands the
    /// optional callback to the dialog.
    /// </summary>
    public virtual void ShowErrorMessage( Action<bool> callback = null )
    {
        NetErrorMessage.Error(ResID, mErrorCode, callback);
    }

    public virtual void CheckChangeValue(){}

    /// <summary>
    /// Produces the wire form, header bytes first and then the encrypted body. GetHeaderToByte must
    /// run first, because it fills dataByte, whose length sizes the buffer.
    /// </summary>
    public virtual byte[] GetBytes()
    {
	    var header = GetHeaderToByte();
	    byte[] bytes = new byte[PacketHeader.headerSize + dataByte.Length];

	    int offset = 0;

	    // Exactly headerSize bytes of the header are copied, so the header's byte form must be at
	    // least that long.
	    Array.Copy(header, bytes, PacketHeader.headerSize);
	    offset += PacketHeader.headerSize;
	    Array.Copy(dataByte, 0, bytes, offset, dataByte.Length);

	    return bytes;
    }

    /// <summary>
    /// Copies the first iBodySize bytes of the buffer into a fresh body array. If the buffer holds
    /// fewer bytes, Array.Copy throws.
    /// </summary>
    public virtual void SetBytes(byte[] bytes, int iBodySize)
    {
        dataByte = new byte[iBodySize];
        Array.Copy(bytes, 0, dataByte, 0, iBodySize);
    }

    /// <summary>
    /// Decrypts the received body and compares its CRC with the header's. On a match, the body is
    /// replaced with the plaintext's UTF-8 bytes so a response constructor can parse it. On a
    /// mismatch, dataByte stays encrypted and false is returned.
    /// </summary>
    public virtual bool Verification()
    {
        byte[] Key = {
					    0x00, 0x00,
					    0x00, 0x00,
					    0x00, 0x00,
					    0x00, 0x00,
					    0x00, 0x00,
					    0x00, 0x00,
					    0x00, 0x00,
					    0x00, 0x00
				    };

        string strData = Utility.AES_Decrypt128(dataByte, Key);
        uint crc = CRC32.getCRC(strData);

        if (crc != packetHeader.crc)
	        return false;

        dataByte = System.Text.Encoding.UTF8.GetBytes(strData);
        return true;
    }


    protected void Parse(bool isReplace=false)
    {
        // With isReplace, each backslash-n pair becomes a newline first, and then every remaining
        // backslash is removed; for example, the text a\nb\"c becomes a, newline, b"c. Swapping
        // the two steps would delete the backslash first and leave a literal n.
        string jsonString = System.Text.Encoding.UTF8.GetString(dataByte);
        if( isReplace )
            jsonString = jsonString.Replace("\\n", "\n").Replace("\\", string.Empty);

        collection = JSONObject.Parse(jsonString);
    }

    //-------------------------------------------------------------
    // 존재 유무 키
    public bool ContainsKey(string key)
    {
        // A packet that never parsed or added anything reports every key as absent.
        if( collection == null ) 
            return false;

        return collection.ContainsKey(key);
    }

    //-------------------------------------------------------------
    // int 값 구한다.
    public int GetValueToInt( string key, bool log=true )
    {
        // With no payload, the sentinel Int32.MaxValue is returned. It is non-zero, so an
        // ErrorCode read from an unparsed packet counts as an error. Missing keys and logging are
        // handled by the library's GetInt.
        if( collection == null ) 
            return Int32.MaxValue;
        
        int ret = collection.GetInt(key, log);
        return ret;
    }

    //-------------------------------------------------------------
    // long 값 구한다.
    public long GetValueToLong( string key, bool log=true )
    {
        // Uses the long sentinel Int64.MaxValue when there is no payload, mirroring GetValueToInt.
        if( collection == null ) 
            return Int64.MaxValue;

        return collection.GetLong(key, log);
    }

    //-------------------------------------------------------------
    // float 값 구한다.
    protected float GetValueToFloat( string key )
    {
        if( collection == null ) 
            return float.MaxValue;

        // If reading as a double gives exactly 0, the key is read again with GetLong (logging on),
        // and that value, converted to float, is returned instead. A genuine 0 stays 0 on either
        // path.
        float ret = (float)collection.GetDouble(key);

        if (ret == 0)
            ret = collection.GetLong(key, true);

        return ret;
    }

    //-------------------------------------------------------------
    // string 값 구한다.
    public string GetValueToString( string key, bool log=true )
    {
        if( collection == null ) 
            return System.String.Empty;

        // A missing key returns the empty string without calling GetString, so the log flag only
        // matters for keys that exist.
        if( collection.ContainsKey(key) )
        {
            return collection.GetString(key, log);
        }

        return System.String.Empty;
    }

    //-------------------------------------------------------------
    // bool 값 구한다.
    public bool GetValueToBool( string key, bool log=true )
    {
        // No payload reads as false, the same result a false value would give.
        if( collection == null ) 
            return false;

        return collection.GetBoolean(key, log);
    }

    //-------------------------------------------------------------
    // int 배열 구한다.	
    protected List<int> GetValueToIntArray( string key )
    {
        if( collection == null )
            return null;

        // These two list helpers always read the array with logging on. An absent array gives null
        // rather than an empty list, so callers can tell "absent" from "empty".
        JSONArray jArray = collection.GetArray(key, true);
        if( jArray == null )
            return null;

        // The list is fresh and keeps array order; an empty JSON array yields an empty list.
        List<int> intArray = new List<int>();
        for(int i=0; i<jArray.Length; ++i)
        {
            intArray.Add((int)jArray[i].Int);
        }
        return intArray;
    }

    //-------------------------------------------------------------
    // long 배열 구한다.	
    protected List<long> GetValueToLongArray( string key )
    {
        if( collection == null )
            return null;

        JSONArray jArray = collection.GetArray(key, true);
        if( jArray == null )
            return null;

        // Same shape as the int version, but each element's Long value is kept at full width.
        List<long> longArray = new List<long>();
        for(int i=0; i<jArray.Length; ++i)
        {
            longArray.Add((long)jArray[i].Long);
        }
        return longArray;
    }
    //-------------------------------------------------------------
    // json array 한다.	
    public JSONArray GetJSONArray( string key, bool log=true )
    {
        if( collection == null )
            return null;

        // The log flag lets callers read an optional array quietly, as the achievement reward
        // parser does with gi.
        JSONArray jArray = collection.GetArray(key, log);
        if( jArray == null )
            return null;

        return jArray;
    }
    //-------------------------------------------------------------
    // json object 한다.	
    public JSONObject GetJSONObject( string key, bool log=true )
    {
        if( collection == null )
            return null;

        // Returns the nested object or null; unlike the scalar getters, there is no sentinel
        // value.
        JSONObject jObj = collection.GetObject(key, log);
        if( jObj == null )
            return null;

        return jObj;
    }
}

//================================================================================================================
//  ------------------------------- AbyssTower ------------------------------- 
//----------------------------------------------------------------------------------------------------------------
// [심연의 탑 배틀 종료]
// 
// ⦁Request REQ_END_ABYSS_TOWER_BATTLE(0x1A90)
// 
// { 
//		phase:int => 성공여부  0 : 패배, 1 : 승리, 2 : 승리중간보상_연결, 3 : 클리어
//		result:int => 전투성공여부 0 : 성공 1 : 실패
//		rh1:int => hero1 체력  
//		rh2:int => hero2 체력   
//		rh3:int => hero3 체력     
//		rh4:int => hero4 체력
//		rh5:int => hero5 체력
// } 
//
//
// ⦁Response RES_END_ABYSS_TOWER_BATTLE(0x1A91)
// 
// { 
//		error:int => 오류유무
// }
//----------------------------------------------------------
public class EndAbyssTowerBattlePacket : Packet
{
    /// <summary>
    /// Request carrying the battle outcome and the remaining health of five heroes. hp needs at
    /// least five entries or the loop throws IndexOutOfRangeException; any extra entries are
    /// ignored.
    /// </summary>
    public EndAbyssTowerBattlePacket(int phase, bool result, int[] hp)
    {
        AddValue("phase", phase);
        // true is sent as 1 and false as 0.
        AddValue("result", result ? 1 : 0);
        for (int i = 0; i < 5; ++i)
        {
            // Keys are 1-based: i = 0 gives rh1 and i = 4 gives rh5.
            string key = string.Format("rh{0}", i + 1);
            AddValue(key, hp[i]);
        }

        PacketID = PacketType.Req_End_Abyss_Tower_Battle;
        ResID    = PacketType.Res_End_Abyss_Tower_Battle;
    }

    //----------------------------------------------------------
    // json
    // {
    //		error:int
    // }
    public EndAbyssTowerBattlePacket(Packet packet) : base(packet.DataByte, packet.PacketID)
    {
        // Only an error has an effect. Whatever bool the dialog passes back, its callback marks
        // the abyss tower UI to open first and returns to the main scene with the abyss tower
        // loading type.
        ErrorCode = GetValueToInt("error");
        if (ErrorCode != 0)
        {
            ShowErrorMessage((ok) =>
            {
                TempValue.FirstOpenType = TempValue.OpenUIType.ABYSS_TOWER;
                MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.ABYSS_TOWER);
            });
        }
    }
}

/// <summary>
/// Per-user abyss tower state. GetAbyssTowerProgressPacket fills it, and the reward response
/// updates it through ClearTower.
/// </summary>
public class S_AbyssTowerInfo
{
    public int Season;
    public long CurrSeasonEndDate;
    public long NextSeasonStartDate;

    /// <summary>
    /// One slot per difficulty, indexed by difficulty value minus 1: difficulty 1 uses slot 0 and
    /// difficulty 4 uses slot 3. Values outside 1 to 4 throw.
    /// </summary>
    public int[] ClearIndex = new int[4];
    /// <summary>
    /// Maps a floor index to the nickname of the floor's first clearer; each progress response
    /// rebuilds it from scratch.
    /// </summary>
    public Dictionary<int, string> FirstClearList = new Dictionary<int, string>();

    /// <summary>
    /// Overwrites the stored clear for info's difficulty with info's floor index; for example, diff
    /// 2 with index 15 sets ClearIndex[1] to 15.
    /// </summary>
    public void ClearTower(AbyssTowerInfo info)
    {
        var diff = (int)info.diff - 1;
        ClearIndex[diff] = info.index;
    }

    public int GetClearIndex(DifficultyType diff)
    {
        // Uses the same minus-one mapping as ClearTower, so both sides agree on which slot a
        // difficulty owns.
        var clearIndex = ClearIndex[(int)diff - 1];
        return clearIndex;
    }

    /// <summary>
    /// Both branches format the same first-clear message with the floor number. When the index has
    /// no entry, the eNormal_None message stands in for the name.
    /// </summary>
    public string GetFirstClearName(int index, int floor)
    {
        string clearUserName;
        var isClear = FirstClearList.TryGetValue(index, out clearUserName);
        return isClear ? MessageManager.GetMessage(MessageID.eAT_First_Clear, floor, clearUserName) : MessageManager.GetMessage(MessageID.eAT_First_Clear, floor, MessageManager.GetMessage(MessageID.eNormal_None));
    }
}

// [심연의 탑 진행 상황 요청]
// 
// ⦁Request REQ_GET_ABYSS_TOWER_PROGRESS(0x1A92)
// 
// { 
// } 
// 
// 
// ⦁Response RES_GET_ABYSS_TOWER_PROGRESS(0x1A93)
// 
// { 
//		error:int => 오류 유무
//		season:int => 현재 심연의 탑 시즌
//		csed:long => 현재 시즌 종료일
//		nssd:long => 다음 시즌 시작일
//		info:int[] => 난이도 별 층 진행도
//		fc:Array
//		    {
//		        index:int => 층
//              nick:string => 주인
//		    }
// } 
//----------------------------------------------------------
public class GetAbyssTowerProgressPacket : Packet
{
    /// <summary>
    /// The request has an empty body; only the ids are set.
    /// </summary>
    public GetAbyssTowerProgressPacket()
    {
        PacketID = PacketType.Req_Get_Abyss_Tower_Progress;
        ResID    = PacketType.Res_Get_Abyss_Tower_Progress;
    }

    public GetAbyssTowerProgressPacket(Packet packet) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            var AbyssTowerInfo = MonoSingleton<UserInfo>.Instance.ATInfo;
            // Clearing first keeps entries from an earlier response out of the dictionary. A
            // duplicate index within one response would still make Add throw.
            AbyssTowerInfo.FirstClearList.Clear();

            AbyssTowerInfo.Season = GetValueToInt("season");
            AbyssTowerInfo.CurrSeasonEndDate = GetValueToLong("csed");
            AbyssTowerInfo.NextSeasonStartDate = GetValueToLong("nssd");

            // The ABYSSTOWER_NEXT timer is removed while the current season is still running, that
            // is, while its end date lies after the server time. csed and ServerTime are compared
            // directly, so they must use the same unit.
            var serverTime = MonoSingleton<TimeManager>.Instance.ServerTime;
            if (AbyssTowerInfo.CurrSeasonEndDate > serverTime)
            {
                MonoSingleton<TimeManager>.Instance.RemoveTimer(TimerType.ABYSSTOWER_NEXT);
            }

            // info entries are copied by position into the four-slot ClearIndex. More than four
            // entries throw, and fewer leave the remaining slots with their old values.
            var clearIndex = GetJSONArray("info");
            if (clearIndex != null)
            {
                for (int i = 0; i < clearIndex.Length; ++i)
                {
                    AbyssTowerInfo.ClearIndex[i] = clearIndex[i].Int;
                }
            }

            var fcList = GetJSONArray("fc");
            if (fcList != null)
            {
                for (int j = 0; j < fcList.Length; ++j)
                {
                    var jObj = fcList[j].Obj;
                    var ind = jObj.GetInt("index");
                    var nick = jObj.GetString("nick");
                    AbyssTowerInfo.FirstClearList.Add(ind, nick);
                }
            }
        }
        else
        {
            // Any error resets the app through the dialog's callback.
            ShowErrorMessage(MonoSingleton<GameManager>.Instance.ResetApp);
        }
    }
}

//----------------------------------------------------------
// [심연의 탑 포기]
// 
// ⦁Request REQ_GIVEUP_ABYSS_TOWER
// 
// { 
// } 
// 
// 
// ⦁Response RES_GIVEUP_ABYSS_TOWER
// 
// { 
//		error:int => 오류 유무
// }
//----------------------------------------------------------
public class GiveupAbyssTowerPacket : Packet
{
    public GiveupAbyssTowerPacket()
    {
        // The give-up flag is set on the battle manager as soon as the request object is built,
        // before any response arrives.
        MonoSingleton<BattleManager>.Instance.IsGiveUp = true;
        PacketID = PacketType.Req_Giveup_Abyss_Tower;
        ResID    = PacketType.Res_Giveup_Abyss_Tower;
    }

    public GiveupAbyssTowerPacket(Packet packet) : base(packet.DataByte, packet.PacketID)
    {
        // ProgressUID is cleared before the error check, so it is zero even when the server
        // reports an error.
        MonoSingleton<UserInfo>.Instance.ProgressUID = 0;
        ErrorCode = GetValueToInt("error");
        if (ErrorCode != 0)
        {
            ShowErrorMessage((ok) =>
            {
                TempValue.FirstOpenType = TempValue.OpenUIType.ABYSS_TOWER;
                MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.ABYSS_TOWER);
            });
        }
    }
}

// [심연의 탑 보상 수령]
// 
// ⦁Request REQ_REQUEST_ABYSS_TOWER_REWARD(0x1A94)
// 
// { 
//      puid:long => 진행 고유번호
// } 
// 
// 
// ⦁Response RES_REQUEST_ABYSS_TOWER_REWARD(0x1A95)
// 
// { 
//		error:int => 오류 유무
//      items:[] => 보상 정보
//      {
//          type:int => 타입 : 1(아이템), 2(장비), 3(영웅)
//      
//          타입이 1일때 트루 ->
//          gii : int => 보상 인덱스
//          tiq : int => 보상 갯수
//          giq : int => 이번 보상으로 인해 증가된 수량.
//
//          타입이 2일때
//          ei : int => 장비 인덱스
//          eei : int => 이큅민족 단계
//          epl : int => 옵션 종류 수
//          opt0 : int => 장비 옵션 타입
//          vel0 : int => 장비 옵션 수치
//          eu : int => 장착중인 영웅
//          elv : int => 강화단계
//          ett : int => 장착타입 (1:일반, 2:베테랑, 3:챕터명단, 4:덱무기)
//          eedi : int => 추가옵션 디펜스 능력치
//          eat1 : int => 추가옵션
//          eus : int => 재료장비(합성기능 재사용)
//
//          타입이 3일때
//          cui : long => 영웅 고유 번호
//          ci : int => 영웅 인덱스
//      }
// }
//----------------------------------------------------------
public class RequestAbyssTowerRewardPacket : Packet
{
    /// <summary>
    /// Null when the response reports an error or has no items array. Otherwise it holds one entry
    /// per item of a recognized type, in response order.
    /// </summary>
    public List<BattleResultUI.BattleItemData> RewardList = null;

    public RequestAbyssTowerRewardPacket()
    {
        // Sends the run id stored by a successful StartAbyssTowerPacket response; once a reward or
        // give-up response has cleared it, 0 is sent.
        AddValue("puid", MonoSingleton<UserInfo>.Instance.ProgressUID);
        PacketID = PacketType.Req_Request_Abyss_Tower_Reward;
        ResID    = PacketType.Res_Request_Abyss_Tower_Reward;
    }

    public RequestAbyssTowerRewardPacket(Packet packet) : base(packet.DataByte, packet.PacketID)
    {
        // As in the give-up response, the run id is cleared whether or not the server reports an
        // error.
        MonoSingleton<UserInfo>.Instance.ProgressUID = 0;
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            var itemArray = GetJSONArray("items");
            if (itemArray != null)
            {
                RewardList = new List<BattleResultUI.BattleItemData>();

                for (int i = 0; i < itemArray.Length; ++i)
                {
                    var jObj = itemArray[i].Obj;
                    var type = jObj.GetInt("type");

                    // Item types other than the three matched here are skipped and get no list
                    // entry.
                    if (type == (int)Adventure_EventType.eItem)
                    {
                        Parsing_GetItem(jObj, packet.PauseTime);
                    }
                    else if (type == (int)Adventure_EventType.eEquip)
                    {
                        Parsing_GetEquip(jObj);
                    }
                    else if (type == (int)Adventure_EventType.eCard)
                    {
                        Parsing_GetHero(jObj);
                    }
                }
            }

            // Runs on every success, even when there are no items. It records
            // TempValue.SelectAbyssTowerInfo, so that must hold the tower that was played by the
            // time this response is built.
            MonoSingleton<UserInfo>.Instance.ATInfo.ClearTower(TempValue.SelectAbyssTowerInfo);
        }
        else
        {
            ShowErrorMessage((ok) =>
            {
                TempValue.FirstOpenType = TempValue.OpenUIType.ABYSS_TOWER;
                MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.ABYSS_TOWER);
            });
        }
    }

    /// <summary>
    /// itemCount is the amount gained this time (giq), while tiq, the new total, is written to the
    /// inventory. The TopUI shows the gain only when it is open.
    /// </summary>
    void Parsing_GetItem(JSONObject jObj, long pauseTime)
    {
        var rObj        = new BattleResultUI.BattleItemData();
        rObj.eventType  = Adventure_EventType.eNone;
        rObj.isHidden   = false;
        rObj.itemIndex  = jObj.GetInt("gii");
        rObj.itemCount  = jObj.GetInt("giq");
        RewardList.Add( rObj );

        var totalItemCount = jObj.GetInt("tiq");    // total
        MonoSingleton<UserInfo>.Instance.SetItemCount(true, rObj.itemIndex, totalItemCount);

        if (MonoSingleton<UserInfo>.Instance.IsStamina(rObj.itemIndex))
        {
            // 스태미나 회복
            var eta = GetValueToInt("eta_i", false);
            // eta_i is read from the top-level response, not from the item object, with logging
            // off. The timer gets that value minus PauseTime; for example, eta 600 with a pause of
            // 120 gives 480.
            MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, rObj.itemIndex, eta - pauseTime);
        }

        var info = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, false) as TopUI;
        if (info != null && info.IsOpen)
        {
            info.ValueChange((ItemIndexType)rObj.itemIndex, rObj.itemCount);
        }

        // Diamond rewards also send an analytics event with the amount gained.
        if (rObj.itemIndex == (int)ItemIndexType.DIAMOND )
        {
            GameAnalytics.traceEvent("다이아몬드 획득", "심연의탑", "클리어 보상", string.Empty, rObj.itemCount);
        }
    }

    /// <summary>
    /// Equipment rewards always count as one. The equipment joins the user's list only when
    /// CreateEquip yields a uid above zero, but the reward entry is listed either way.
    /// </summary>
    void Parsing_GetEquip(JSONObject jObj)
    {
        var rObj        = new BattleResultUI.BattleItemData();
        rObj.eventType  = Adventure_EventType.eEquip;
        rObj.isHidden   = false;
        rObj.itemIndex  = jObj.GetInt("ei");
        rObj.itemCount  = 1;

        var sEquip = new S_EquipInfo();
        sEquip.CreateEquip(jObj);
        rObj.sEquip = sEquip;

        if( sEquip.uid > 0 )
            MonoSingleton<UserInfo>.Instance.AddEquip(sEquip);

        RewardList.Add(rObj);	
    }

    /// <summary>
    /// The hero reward entry is always added, but the card joins the user's collection only when
    /// cui is positive.
    /// </summary>
    void Parsing_GetHero( JSONObject jObj )
    {
        var rObj        = new BattleResultUI.BattleItemData();
        rObj.eventType  = Adventure_EventType.eCard;
        rObj.isHidden   = false;

        var cUID        = jObj.GetLong("cui");
        rObj.itemIndex  = jObj.GetInt("ci");
        RewardList.Add( rObj );


        if( cUID > 0 )
        {
            var cObj = new UserCardInfo();
            cObj.CreateNewCard(cUID, rObj.itemIndex);
            MonoSingleton<UserInfo>.Instance.AddCard(cObj);
        }
    }
}

//----------------------------------------------------------
// [심연의 탑 시작 ]
// 
// ⦁Request REQ_START_ABYSS_TOWER(0x1A9A)
// 
// { 
//      season:int => 현재 심연의 탑 시즌
//      index:int => 층
//      fef:int => 무료 이벤트 참여 여부 (1:참여, 0:불참)
// } 
// 
// 
// ⦁Response RES_START_ABYSS_TOWER(0x1A9B)
// 
// { 
//      error:int => 오류 유무
//      status:int => 0 : 성공, 1 : 이벤트 종료, 2 : 이벤트 진행중, 3 : 시즌 종료
//      use_bp:int => 사용 열쇠
//		total_bp:int => 보유 열쇠
//		eta_bp:int => 회복완료 시간
//      puid:long => 진행 고유번호
// }
//----------------------------------------------------------
public class StartAbyssTowerPacket : Packet
{
    /// <summary>
    /// Server status. It keeps its default 0 when ErrorCode is non-zero, so callers must check
    /// ErrorCode before treating 0 as success.
    /// </summary>
    public int Status;

    public StartAbyssTowerPacket(int index)
    {
        // Season comes from the last progress response, so GetAbyssTowerProgressPacket must have
        // succeeded first for the value to be current.
        AddValue("season", MonoSingleton<UserInfo>.Instance.ATInfo.Season);
        AddValue("index", index);
        // fef is 1 whenever the user's event list has a FREE_AT entry, and 0 otherwise.
        var isFreeEvnet = MonoSingleton<UserInfo>.Instance.EventList.ContainsKey(S_EventListInfo.EventType.FREE_AT);
        AddValue("fef", isFreeEvnet ? 1 : 0);
        PacketID = PacketType.Req_Start_Abyss_Tower;
        ResID    = PacketType.Res_Start_Abyss_Tower;
    }

    /// <summary>
    /// diff and index come from the caller and are used only for the analytics event on success.
    /// </summary>
    public StartAbyssTowerPacket(Packet packet, DifficultyType diff, int index) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            Status = GetValueToInt("status");
            switch (Status)
            {
                case 0:
                    GameAnalytics.traceEvent("입장", "심연의탑", diff.ToString(), index.ToString(), 1);
                    var useKey = GetValueToInt("use_bp");
                    var totalKey = GetValueToInt("total_bp");
                    var eta_bp = GetValueToInt("eta_bp");

                    // Key is set to the server's total, while the TopUI is given -use_bp as a
                    // change. The key recovery timer gets eta_bp minus PauseTime.
                    MonoSingleton<UserInfo>.Instance.Key = totalKey;
                    MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, (int)ItemIndexType.KEY, eta_bp - packet.PauseTime);

                    var topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, true) as TopUI;
                    topUI.ValueChange(ItemIndexType.KEY, -useKey);
                    // The run id is stored so RequestAbyssTowerRewardPacket can send it later.
                    MonoSingleton<UserInfo>.Instance.ProgressUID = GetValueToLong("puid");
                    break;

                // Statuses 1 to 3 only show a notice; any other value does nothing.
                case 1:
                    MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEvent_End_Free_Enter_Event);
                    break;

                case 2:
                    MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEvent_Progress_Free_Enter_Event);
                    break;

                case 3:
                    MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEC_Msg_End_Season);
                    break;
            }
        }
        else
        {
            // Errors show the dialog without a callback, so the current scene stays.
            ShowErrorMessage();
        }
    }
}

//================================================================================================================
//  ------------------------------- Achievement ------------------------------- 
//----------------------------------------------------------------------------------------------------------------
// [업적 리스트 요청]
// 
// ⦁Request REQ_GET_ACHIEVEMENT_LIST(0x18A8)
//  
// { 
// }
// 
// ⦁Response RES_GET_ACHIEVEMENT_LIST(0x18A9)
//  
// { 
//		error:int => 오류 유무
//      ach:[] => 업적 정보
//      {
//          "ai" : 54011,
//          "cc" : 100,
//          "r" : false
//      }
//      hcd:int => 전송일 영웅도전
//      eta_hc:int => 회복완료 시간 영웅도전
// } 
//----------------------------------------------------------------------------------------------------------------
public class GetAchievementListPacket : Packet
{
    /// <summary>
    /// The request has an empty body; only the ids are set.
    /// </summary>
    public GetAchievementListPacket()
    {
        PacketID    = PacketType.Req_Get_Achievement_List;
        ResID       = PacketType.Res_Get_Achievement_List;
    }

    public GetAchievementListPacket(Packet packet) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            // Create_Achievement runs before the server data is applied, so the Init_Achievement
            // calls below fill freshly created entries.
            MonoSingleton<AchManager>.Instance.Create_Achievement();

            // The hero challenge day and timer are applied only when both hcd and eta_hc are
            // present; if either is missing, the previous values stay.
            bool isHC       = ContainsKey("hcd") && ContainsKey("eta_hc");  // 영웅도전
            if( isHC )
            {
                MonoSingleton<AchManager>.Instance.HC_CurrDay = GetValueToInt("hcd");
                var eta = GetValueToInt("eta_hc");
                // The end timer gets eta_hc minus PauseTime, under a zero key.
                MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.HERO_CHALLENGE_END, 0L, eta - packet.PauseTime);
            }

            var achArray = GetJSONArray("ach");
            if (achArray != null)
            {
                for (int i = 0; i < achArray.Length; ++i)
                {
                    var jObj        = achArray[i].Obj;
                    var eventType   = jObj.GetInt("ai");
                    var checkCount  = jObj.GetInt("cc");
                    var isReward    = jObj.GetBoolean("r");

                    // ai is cast straight to AchievementEventType, so the server's number must
                    // equal an enum value's number.
                    MonoSingleton<AchManager>.Instance.Init_Achievement((AchievementEventType)eventType, checkCount, isReward);
                }

                // The manual achievement check runs only when at least one achievement arrived.
                if (achArray.Length > 0)
                {
                    MonoSingleton<AchManager>.Instance.Check_Manual_Achievement();
                }
            }
            // Runs on every success, even when ach is absent.
            MonoSingleton<AchManager>.Instance.ReUpdate_Achievement();    // 갱신진행
        }
        else
        {
            // An error here resets the app through the dialog's callback.
            ShowErrorMessage(MonoSingleton<GameManager>.Instance.ResetApp);
        }
    }
}

//================================================================================================================
//  ------------------------------- Achievement ------------------------------- 
//----------------------------------------------------------------------------------------------------------------
// [업적 보상 수령]
// 
// ⦁Request REQ_REQUEST_ACHIEVEMENT_REWARD(0x18AA)
//  
// {
//      ai:int => 업적 번호
// }
//
// ⦁Response RES_REQUEST_ACHIEVEMENT_REWARD(0x18AB)
// 
// { 
//		error:int => 오류 유무
//      gi:[] => 보상 정보
//      {
//          it:int => 타입 : 1(아이템), 2(영웅), 3(경험치), 4(VIP)
//          ii:int => 아이템 인덱스
//          iq:int => 아이템 보상 수량
//          tiq:int => 아이템 총 수량
//
//          타입이 2일때 트루 ->
//          cu:long => 영웅 고유 번호 
//          ii:int => 영웅 인덱스 
//
//          타입이 3일때 트루 ->
//          ue:int => 유저 획득 경험치
//          ul:int => 유저 레벨
//
//          타입이 4일때 트루 ->
//          vl:int => VIP 레벨
//      }
// } 
//----------------------------------------------------------------------------------------------------------------
public class RequestAchievementRewardPacket : Packet
{	
    /// <summary>
    /// Set only by Parsing_Exp; stays false when the reward has no experience entry.
    /// </summary>
    public bool IsLevelUp;

    public RequestAchievementRewardPacket(int ai)
    {
        AddValue("ai", ai);
        PacketID = PacketType.Req_Request_Achievement_Reward;
        ResID    = PacketType.Res_Request_Achievement_Reward;
    }

    /// <summary>
    /// aInfo is used only for the diamond analytics event; null skips that event.
    /// </summary>
    public RequestAchievementRewardPacket(Packet packet, AchievementInfo aInfo) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            // gi is read without logging because a reward may arrive without it. Types other than
            // 1 to 4 are ignored.
            var itemArray = GetJSONArray("gi", false);
            if (itemArray != null)
            {
                for (int i = 0; i < itemArray.Length; ++i)
                {
                    var jObj = itemArray[i].Obj;
                    var type = jObj.GetInt("it");

                    if (type == 1)
                    {
                        Parsing_Item(jObj, packet.PauseTime, aInfo);
                    }
                    else if (type == 2)
                    {
                        Parsing_Hero(jObj);
                    }
                    else if (type == 3)
                    {
                        Parsing_Exp(jObj, packet.PauseTime);
                    }
                    else if (type == 4)
                    {
                        Parsing_VipLevel(jObj);
                    }
                }                
            }
        }
        else
        {
            ShowErrorMessage();
        }
    }

    void Parsing_Item( JSONObject jObj, long pauseTime, AchievementInfo aInfo )
    {
        var itemCount = jObj.GetInt("iq");

        var itemIndex = jObj.GetInt("ii");
        // Energy, key and sword take their totals and recovery times from top-level fields
        // (total_cp/eta_cp, total_bp/eta_bp, total_kp/eta_kp), not from the item object. Each
        // timer gets eta minus PauseTime.
        if (itemIndex == (int)ItemIndexType.ENERGY)
        {
            MonoSingleton<UserInfo>.Instance.Energy = GetValueToInt("total_cp");
            // 스태미나 회복
            var eta = GetValueToInt("eta_cp");
            MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, itemIndex, eta - pauseTime);
        }
        else if (itemIndex == (int)ItemIndexType.KEY)
        {
            MonoSingleton<UserInfo>.Instance.Key = GetValueToInt("total_bp");
            // 스태미나 회복
            var eta = GetValueToInt("eta_bp");
            MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, itemIndex, eta - pauseTime);
        }
        else if (itemIndex == (int)ItemIndexType.SWORD)
        {
            MonoSingleton<UserInfo>.Instance.Sword = GetValueToInt("total_kp");
            // 스태미나 회복
            var eta = GetValueToInt("eta_kp");
            MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, itemIndex, eta - pauseTime);
        }
        else
        {
            // Every other item sets its inventory total from tiq and may send a diamond analytics
            // event.
            var totalItemCount = jObj.GetInt("tiq"); // total
            MonoSingleton<UserInfo>.Instance.SetItemCount(true, itemIndex, totalItemCount);
            TraceEvent(aInfo, (ItemIndexType)itemIndex, itemCount);
        }

        // UI
        var topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, false) as TopUI;
        // The TopUI is given the gained amount iq for every item kind whenever it exists; its open
        // state is not checked here.
        if (topUI != null)
        {
            topUI.ValueChange((ItemIndexType)itemIndex, itemCount);
        }
    }

    private void Parsing_Hero(JSONObject jObj)
    {
        // The card is added only for a positive uid; otherwise the entry is ignored.
        var cUID = jObj.GetLong("cu");
        if (cUID > 0)
        {
            var itemIdx = jObj.GetInt("ii");
            var cObj = new UserCardInfo();
            cObj.CreateNewCard(cUID, itemIdx);
            MonoSingleton<UserInfo>.Instance.AddCard(cObj);
        }
    }

    private void Parsing_Exp(JSONObject jObj, long pauseTime)
    {
        MonoSingleton<UserInfo>.Instance.TotalExp = jObj.GetInt("ue");
        var level = jObj.GetInt("ul");
        // The comparison uses the level stored before the update: a current level of 9 with ul 10
        // gives true, and ul 9 gives false.
        IsLevelUp = (MonoSingleton<UserInfo>.Instance.Level < level);
        MonoSingleton<UserInfo>.Instance.Level = level;

        if (IsLevelUp)
        {
            // On a level-up, all three stamina totals and timers are refreshed from top-level
            // fields, each timer getting eta minus PauseTime.
            MonoSingleton<UserInfo>.Instance.Energy = GetValueToInt("total_cp");
            MonoSingleton<UserInfo>.Instance.Key = GetValueToInt("total_bp");
            MonoSingleton<UserInfo>.Instance.Sword = GetValueToInt("total_kp");

            var eta_cp = GetValueToInt("eta_cp");
            var eta_bp = GetValueToInt("eta_bp");
            var eta_kp = GetValueToInt("eta_kp");

            MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, (int)ItemIndexType.ENERGY, eta_cp - pauseTime);
            MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, (int)ItemIndexType.KEY, eta_bp - pauseTime);
            MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, (int)ItemIndexType.SWORD, eta_kp - pauseTime);

            var topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, false) as TopUI;
            if (topUI != null && topUI.IsOpen)
            {
                topUI.LevelUp();
            }
        }

        // The experience display is refreshed whether or not the level changed.
        var mainUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
        if (mainUI != null)
        {
            mainUI.GetUserInfoUI.Update_Exp();
        }
    }

    private void Parsing_VipLevel(JSONObject jObj)
    {
        // The VIP level is overwritten with the server value, then the main UI's VIP display is
        // refreshed if that UI exists.
        MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel = jObj.GetInt("vl");
        var mainUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
        if (mainUI != null)
        {
            mainUI.GetUserInfoUI.Update_VIP();
        }
    }

    void TraceEvent(AchievementInfo aInfo, ItemIndexType itemType, int iq)
    {
        if (
            aInfo != null &&
            itemType == ItemIndexType.DIAMOND
            )
        {
            // The analytics category is a message id derived from the achievement id: 121000 plus
            // the thousands part. For example, id 54011 gives 121000 + 54 = 121054, and every id
            // from 54000 to 54999 maps to the same message.
            var traceType = (MessageID)(121000 +  ((int)aInfo.id / 1000));
            // 업적 타입에 따라 구별
            GameAnalytics.traceEvent("다이아몬드 획득", "업적", MessageManager.GetMessage(traceType), MessageManager.GetMessage(aInfo.title_id), iq);
        }
    }
}

//================================================================================================================
//  ------------------------------- Achievement ------------------------------- 
//----------------------------------------------------------------------------------------------------------------
// [업적 갱신 요청]
// 
// ⦁Request REQ_UPDATE_ACHIEVEMENT(0x18AC)
//  
// { 
//      ai:int => 업적 번호
// }
//
// ⦁Response RES_UPDATE_ACHIEVEMENT(0x18AD)
// 
// { 
//		error:int => 오류 유무
//  }
//----------------------------------------------------------
public class UpdateAchievementPacket : Packet
{
    /// <summary>
    /// Sends only the achievement number.
    /// </summary>
    public UpdateAchievementPacket(int ai)
    {
        AddValue("ai", ai);
        PacketID = PacketType.Req_Update_Achievement;
        ResID    = PacketType.Res_Update_Achievement;
    }

    public UpdateAchievementPacket(Packet packet) : base(packet.DataByte, packet.PacketID)
    {
        // Only an error has an effect, showing the dialog without a callback.
        ErrorCode = GetValueToInt("error");
        if (ErrorCode != 0)
        {
            ShowErrorMessage();
        }
    }
}

//================================================================================================================
//  ------------------------------- RealArchive ------------------------------- 
//----------------------------------------------------------------------------------------------------------------
// [영웅 보관함 확장]
// 
// ⦁Request REQ_ADD_CARD_ARCHIVE_SLOT(0x18B2)
// 
// {
//		cs:int => 확장된 영웅 보관함 슬롯 수
//		cc:int => 다이아몬드
// }
//
//	
// ⦁Response RES_ADD_CARD_ARCHIVE_SLOT(0x18B3)
// 
// { 
//		error:int => 오류 유무
//		status:int => 0 : 성공, 1 : 부족 , 2 : 최대치 돌파
//      use_cash:int => 사용 다이아몬드
//      total_cash:int => 보유 다이아몬드
//      tcas:int => 영웅 보관함 슬롯 수
// }
//----------------------------------------------------------
public class AddCardArchiveSlotPacket : Packet
{
    /// <summary>
    /// Server status. 0 applies the purchase and 1 shows a not-enough-diamonds notice; any other
    /// value is stored and nothing else happens.
    /// </summary>
    public int Status
    {
        get;
        private set;
    }

    public AddCardArchiveSlotPacket()
    {
        // Sends the client's current slot count and diamond balance.
        AddValue("cs", MonoSingleton<UserInfo>.Instance.CardArchiveSlot);
        AddValue("cc", MonoSingleton<UserInfo>.Instance.Cash);
        PacketID = PacketType.Req_Add_Card_Archive_Slot;
        ResID    = PacketType.Res_Add_Card_Archive_Slot;
    }

    public AddCardArchiveSlotPacket(Packet packet) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");

        if(ErrorCode == 0)
        {
            Status = GetValueToInt("status");
            if (Status == 0)
            {
                // Balances are overwritten with the server's totals. The TopUI gets the negated
                // amount spent as a change; for example, use_cash 100 shows -100.
                var use_cash = GetValueToInt("use_cash");
                MonoSingleton<UserInfo>.Instance.Cash = GetValueToInt("total_cash");
                MonoSingleton<UserInfo>.Instance.CardArchiveSlot = GetValueToInt("tcas");

                var topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, true) as TopUI;
                if (topUI != null)
                {
                    topUI.ValueChange(ItemIndexType.DIAMOND, -use_cash);
                }
                // Records the diamonds spent in analytics, on success only.
                GameAnalytics.traceEvent("다이아몬드 사용", "영웅관리", "영웅 보관함 확장", string.Empty, use_cash);
            }
            else if (Status == 1)
            {
                MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Cash);
            }
        }
        else
        {
            ShowErrorMessage();
        }
    }
}

//----------------------------------------------------------------------------------------------------------------
// [영웅 보관]
// 
// ⦁Request REQ_ARCHIVE_CARD(0x18B4)
// 
// { 
//		card_uids[] :long => 영웅 고유 번호 리스트
// }
//
// ⦁Response RES_ARCHIVE_CARD(0x18B5)
// 
// { 
//		error:int => 오류 유무
// }
//----------------------------------------------------------
public class ArchiveCardPacket : Packet
{
    /// <summary>
    /// Taking a HashSet means each uid appears at most once in card_uids.
    /// </summary>
    public ArchiveCardPacket(HashSet<long> uids)
    {
        var cardUids = new JSONArray();
        foreach (var puid in uids)
        {
            cardUids.Add(puid);
        }
        AddValue("card_uids", cardUids);

        PacketID = PacketType.Req_Archive_Card;
        ResID    = PacketType.Res_Archive_Card;
    }

    public ArchiveCardPacket(Packet packet, HashSet<long> uids)
        : base(packet.DataByte, packet.PacketID)
    {
        // The response carries no uid list, so the caller must pass the same set it used for the
        // request.
        ErrorCode = GetValueToInt("error");

        if (ErrorCode == 0)
        {
            foreach (var puid in uids)
            {
                MonoSingleton<UserInfo>.Instance.ArchiveCard(true, puid);
            }

            // The hero challenge counter advances by the number of uids in the set, e.g. 3 for
            // three archived cards.
            MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 4, AchievementEventType.eHC_4D_ARCHIVE_HERO, uids.Count);
        }
        else
        {
            ShowErrorMessage();
        }
    }
}

//----------------------------------------------------------------------------------------------------------------
// [영웅 보관 해제]
// 
// ⦁Request REQ_UNARCHIVE_CARD(0x18B6)
// 
// {  
//		card_uids[] :long => 영웅 고유 번호 리스트
// }
// 
//
// ⦁Response RES_UNARCHIVE_CARD(0x18B7)
// 
// { 
//		error:int => 오류 유무
// }
//----------------------------------------------------------
public class UnArchiveCardPacket : Packet
{
    public UnArchiveCardPacket(HashSet<long> uids)
    {
        var cardUids = new JSONArray();
        foreach (var puid in uids)
        {
            cardUids.Add(puid);
        }
        AddValue("card_uids", cardUids);

        PacketID = PacketType.Req_UnArchive_Card;
        ResID    = PacketType.Res_UnArchive_Card;
    }

    /// <summary>
    /// Mirrors ArchiveCardPacket: uses the request's uid set, marks each card as unarchived, and
    /// leaves the hero challenge counter untouched.
    /// </summary>
    public UnArchiveCardPacket(Packet packet, HashSet<long> uids) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");

        if (ErrorCode == 0)
        {
            foreach (var puid in uids)
            {
                MonoSingleton<UserInfo>.Instance.ArchiveCard(false, puid);
            }
        }
        else
        {
            ShowErrorMessage();
        }
    }
}

//================================================================================================================
//  ------------------------------- Campaign ------------------------------- 
//----------------------------------------------------------------------------------------------------------------
// [캠페인 진행상황 확인]
// 
// ⦁Request REQ_GET_CAMPAIGN_PROGRESS(0x15A4)
// 
// { 
// }
// 
// ⦁Response RES_GET_CAMPAIGN_PROGRESS(0x15A5)
// 
// { 
//		error:int => 오류 유무
//		bit[] => bit채워진 숫자들
//}
//----------------------------------------------------------
public class CampaignProgressPacket : Packet
{
    /// <summary>
    /// The request has an empty body; only the ids are set.
    /// </summary>
    public CampaignProgressPacket()
    {
        PacketID = PacketType.Req_Get_Campaign_Progress;
        ResID    = PacketType.Res_Get_Campaign_Progress;
    }

    /// <summary>
    /// isLoading chooses the error path: during loading an error resets the app, otherwise only the
    /// dialog is shown.
    /// </summary>
    public CampaignProgressPacket(Packet packet, bool isLoading = false) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            var bit = GetJSONArray("bit");
            if (bit != null)
            {
                // A new array sized to the response replaces the old one; if bit is absent, the
                // previous array stays.
                MonoSingleton<UserInfo>.Instance.CampaignClearBitArray = new ulong[bit.Length];
                for (int i = 0, n = bit.Length; i < n; ++i)
                {
                    // Casting long to ulong keeps the 64-bit pattern, so a negative value such as
                    // -1 becomes a word with all 64 bits set.
                    MonoSingleton<UserInfo>.Instance.CampaignClearBitArray[i] = (ulong)bit[i].Long;
                }
            }
        }
        else
        {
            if (isLoading)
            {
                ShowErrorMessage(MonoSingleton<GameManager>.Instance.ResetApp);
            }
            else
            {
                ShowErrorMessage();
            }
        }
    }
}
