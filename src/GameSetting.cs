using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Build and server settings. They are read once from the settings file Resources/GameSetting
/// (lines of Name=Value, named after the fields of BuildInfo and BuildTypeInfo) into those two
/// assets, and WebPort, the port of the web pages on ServerIP; no address is written in code.
/// </summary>
public class GameSetting : MonoSingleton<GameSetting>
{
    public const string SETTING_FILE = "GameSetting";

    public float    NETWORK_TIME_OUT    = 10f;      // 연결, 송신 제한 시간(초)
    public int      RECONNECT_COUNT     = 3;        // 재접속 시도 횟수
    public float    PING_TIME           = 60f;      // 핑 주기(초)
    public int      MAX_SEQ_NUMBER      = 60000;    // 패킷 시퀀스 최대값

    public AssetLoadType ObjectLoadType = AssetLoadType.Resources;
    public AssetLoadType AtlasLoadType  = AssetLoadType.Resources;
    public AssetLoadType SoundLoadType  = AssetLoadType.Resources;

    // 로그인 서버 (시작할 때 ServerIP/ServerPort로 채워짐)
    public string   LoginServerIP;
    public int      LoginServerPort;

    // 웹 페이지 서버 (ServerIP의 WebPort): 텍스트의 URL이 가리킨다
    public int      WebPort;

    public string WebURL { get { return string.Format("http://{0}:{1}", ServerIP, WebPort); } }

    private BuildInfo mBuildInfo;

    public string               VERSION             { get { return mBuildInfo.VERSION; } }
    public string               DefineInfo          { get { return mBuildInfo.DefineInfo; } }
    public string               Identifier          { get { return mBuildInfo.BuildTypeInfo.Identifier; } }
    public StoreType            MarketType          { get { return mBuildInfo.BuildTypeInfo.MarketType; } }
    public PublishRangeType     PublishType         { get { return mBuildInfo.BuildTypeInfo.PublishType; } }
    public List<LanguageType>   ValidLanguageList   { get { return mBuildInfo.BuildTypeInfo.ValidLanguageList; } }
    public string               PatchURL            { get { return mBuildInfo.BuildTypeInfo.PatchURL; } }

    public string ServerIP
    {
        get { return mBuildInfo.BuildTypeInfo.ServerIP; }
        set { mBuildInfo.BuildTypeInfo.ServerIP = value; }
    }

    public int ServerPort
    {
        get { return mBuildInfo.BuildTypeInfo.ServerPort; }
        set { mBuildInfo.BuildTypeInfo.ServerPort = value; }
    }

    void Awake()
    {
        mBuildInfo = ScriptableObject.CreateInstance<BuildInfo>();
        mBuildInfo.BuildTypeInfo = ScriptableObject.CreateInstance<BuildTypeInfo>();
        mBuildInfo.BuildTypeInfo.ValidLanguageList = new List<LanguageType>();

        TextAsset text = Resources.Load(SETTING_FILE) as TextAsset;
        if (text == null)
        {
            LogManager.Log(LogType.Error, "[GameSetting] not found : {0}", SETTING_FILE);
            return;
        }

        StringReader sr = new StringReader(text.text);
        string line = null;
        while ((line = sr.ReadLine()) != null)
        {
            int sep = line.IndexOf('=');
            if (line.StartsWith("#") || sep < 0)
                continue;

            SetValue(line.Substring(0, sep).Trim(), line.Substring(sep + 1).Trim());
        }
        sr.Close();
    }

    private void SetValue(string name, string value)
    {
        BuildTypeInfo typeInfo = mBuildInfo.BuildTypeInfo;

        switch (name)
        {
        case "VERSION":         mBuildInfo.VERSION          = value;                    break;
        case "DefineInfo":      mBuildInfo.DefineInfo       = value;                    break;
        case "VERSION_CODE":    mBuildInfo.VERSION_CODE     = int.Parse(value);         break;
        case "Identifier":      typeInfo.Identifier         = value;                    break;
        case "MarketType":      typeInfo.MarketType         = (StoreType)Enum.Parse(typeof(StoreType), value);               break;
        case "PublisherType":   typeInfo.PublisherType      = (PublisherType)Enum.Parse(typeof(PublisherType), value);       break;
        case "PublishType":     typeInfo.PublishType        = (PublishRangeType)Enum.Parse(typeof(PublishRangeType), value); break;
        case "ServerIP":        typeInfo.ServerIP           = value;                    break;
        case "ServerPort":      typeInfo.ServerPort         = int.Parse(value);         break;
        case "PatchURL":        typeInfo.PatchURL           = value;                    break;
        case "ConfigURL":       typeInfo.ConfigURL          = value;                    break;
        case "WebPort":         WebPort                     = int.Parse(value);         break;
        case "ValidLanguageList":
            foreach (string lang in value.Split(','))
            {
                typeInfo.ValidLanguageList.Add((LanguageType)Enum.Parse(typeof(LanguageType), lang.Trim()));
            }
            break;
        default:
            LogManager.Log(LogType.Warning, "[GameSetting] unknown setting : {0}", name);
            break;
        }
    }

    /// <summary>
    /// The app settings behind ConfigURL (sales, events) are read by nothing in this build, so
    /// there is nothing to fetch past the build settings read in Awake.
    /// </summary>
    public IEnumerator LoadGameSetting_CR()
    {
        yield break;
    }
}
