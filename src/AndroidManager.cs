//--------------------------------------------------------
// File Contents :	Android 연동 부분 매니저
//--------------------------------------------------------
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// Bridges Unity and the Android activity: it invokes activity methods by name, and rsGetRegID,
/// rsSetGCMinfo, callbackPermissionStatus and callbackResultPermission are never called from this
/// class, so their names must match what the activity side calls.
/// </summary>
public class AndroidManager : MonoSingleton<AndroidManager> {

	/// <summary>
	/// Stays null off Android because Awake returns early, and every method that calls into Java
	/// checks it and only logs when it is null.
	/// </summary>
	public AndroidJavaObject curActivity = null;

	public string sAndroidLog = "Unity3D for AndoidNative communication Libs..  - renbevia.e-frog ";

	public string URL = string.Empty;
	public string NOTIFICATION_ID = "100000";
	public string registrationID;
	// G_KEY 고유번호			
	public string controlCode = "WHM2RegID";

	public long userIndex;
	public PublishRangeType userType;
	public string vibrate;
	public string sound;

	int mRegIDCount; // 메시지 수신에 안되는 현상 발생. 3번 시도 후에도 안되면 푸시 등록 중지

	public bool IsRecvPermission;
	public bool IsReadPhoneState;
	public bool IsWriteExternalStorage;
	bool mIsReadPhoneState_S;
	bool mIsWriteExternalStorage_S;

	//------------------------------------------
	// Public Func
	//------------------------------------------

	void Awake() {
		// 비 Android단말은 취소한다.
		if(Application.platform != RuntimePlatform.Android)
			return;

		var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
	}

	// Android Native Log View  ==================
	void AndroidLog(string msg)
	{
		sAndroidLog = msg;
	}

	/// <summary>
	/// Stores the user values first because the chain it starts reads them later: getRegid, then
	/// rsGetRegID, setGCMinfo, rsSetGCMinfo, Req_PushServer and finally WaitForRequest.
	/// </summary>
	public void SetGCM(long pUserIndex, PublishRangeType type, string vibrate, string sound) {
         if (type == PublishRangeType.LIVE) 
		{
			URL = MessageManager.GetMessage(MessageID.ePushServer_URL);
		} 
		else 
		{
			URL = MessageDev.get (MessageID.ePushServer_URL);
		}
				
		userIndex = pUserIndex;
		userType = type;
		this.vibrate = vibrate;
		this.sound = sound;

		// RegID check - G_KEY
		getRegid();
	}

	void getRegid()
	{
		if (curActivity == null) {
			LogManager.Log(LogType.Error, "[Push] GetRegID : Activity is null");
			return;
		}

		 curActivity.Call("getRegID");
	}
	
	void rsGetRegID(string regID)
	{
		registrationID = regID;
		LogManager.Log(LogType.Log, "[Push] RegID : {0}", registrationID);
        if (string.IsNullOrEmpty(regID))
        {
            // The post-increment compares the old count, so empty IDs at counts 0, 1 and 2
            // schedule a retry two seconds later, and the fourth empty ID ends push registration.
            if (mRegIDCount++ < 3)
            {
                StartCoroutine(GetRegID_CR());
            }
            else
            {
                // Destroying the object that holds this manager stops any further registration
                // attempts.
                Destroy(gameObject);
            }
        }else
        {
            setGCMinfo();
        }
	}

	IEnumerator GetRegID_CR() {
		yield return new WaitForSeconds(2);
		getRegid();
	}

	void setGCMinfo()
	{
		if (curActivity == null) {
			LogManager.Log(LogType.Error, "[Push] SetGCMInfo : Activity is null");
			return;
		}
		
		// Only a positive index is sent; with 0 or a negative value the chain stops here, so
		// rsSetGCMinfo and the server request never happen.
		if(userIndex > 0)
		{
			curActivity.Call("setGCMinfo"
			                           , URL
			                           , NOTIFICATION_ID
			                           , registrationID
			                           , userIndex.ToString()
			                           , vibrate
			                           , sound);
			LogManager.Log(LogType.Log, "[Push] SetGCMInfo Called");
		}
		else
		{
			LogManager.Log(LogType.Error, "[Push] SetGCMInfo : UserIndex is null or empty");
		}
	}


	void rsSetGCMinfo(string rsSetGCMinfo)
	{
		LogManager.Log(LogType.Log, "[Push] SetGCMInfo : {0}", rsSetGCMinfo);

		Req_PushServer ();
	}

	void Req_PushServer()
	{

		// The query string repeats the form values, but its type is the numeric userType while the
		// form's type is the language-derived push code.
		string url = string.Format("{0}?delimiter={1}&uidx={2}&type={3}",URL,registrationID,userIndex,(int)userType);

		WWWForm form = new WWWForm();
		form.AddField("delimiter", registrationID);
		form.AddField("uidx", userIndex.ToString());
		form.AddField("type", LanguageInfo.LangToPushNotificationCode(OptionConfig.Language));

		LogManager.Log (LogType.Log, "[Push] Req_PushServer\nurl : {0}\nform : {1}", url, form);
		StartCoroutine (WaitForRequest(100, url, form));
	}
	IEnumerator WaitForRequest(int id, string req_url, WWWForm form)
	{
		bool isFail = true;

		using(WWW www = new WWW(req_url, form))
		{
			yield return www;
			
			if ( www.error != null ) {
				LogManager.Log (LogType.Error, "[Push] Error : {0}", www.error);
			} else {
				LogManager.Log (LogType.Log, "[Push] Res_PushServer : {0}", www.text);

				JSONObject json = JSONObject.Parse (www.text);

				// Success needs both the code and req fields of the response to equal 200; a
				// network error leaves isFail true.
				isFail = !(json.GetInt ("code", true) == 200 && json.GetInt("req",true) == 200);
			}
		}

		// On any failure the same URL and form are retried after two seconds in a new coroutine,
		// with no retry limit.
		if(isFail)
		{
			yield return new WaitForSeconds(2);
			StartCoroutine (WaitForRequest(100, req_url, form));
		}
	}



	/// <summary>
	/// Each wait loop polls once per frame until a callback sets IsRecvPermission; nothing else in
	/// this class sets it to true, so the coroutine depends on the activity replying.
	/// </summary>
	public IEnumerator PermissionCheck () {
		IsRecvPermission = false;
		getPermissionStatusCheck();

		while(!IsRecvPermission)
			yield return null;

		// The popup and permission request only happen when all four flags are false; any one
		// granted or special flag ends the check here.
		if (IsReadPhoneState || IsWriteExternalStorage || mIsReadPhoneState_S || mIsWriteExternalStorage_S)
			yield break;

		// 권한이 모두 없으면 권한 설정 메시지 팝업을 띄움
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.PermissionUI, UI_ID.None);
		while(MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.PermissionUI)) yield return null;
		// The UI stays locked from here until callbackResultPermission reports back and the unlock
		// below runs.
		MonoSingleton<UIManager>.Instance.Lock("Permission", false, 1);

		IsRecvPermission = false;
		setPermission();

		while(!IsRecvPermission)
			yield return null;

		MonoSingleton<UIManager>.Instance.UnLock("Permission");
	}

	public void getPermissionStatusCheck()
	{
		if (curActivity == null) {
			LogManager.Log(LogType.Error, "[Permission] getPermission : Activity is null");
			return;
		}

		LogManager.Log (LogType.Log, "[Permission] getPermissionStatusCheck");
		curActivity.Call ("getPermissionStatus");
	}


	void callbackPermissionStatus(string statStr)
	{
		LogManager.Log (LogType.Log, "[Permission] callbackPermissionStatus | {0}", statStr);
		JSONObject JSONdata = JSONObject.Parse(statStr);

		int API = JSONdata.GetInt("API", true);
		// Below API 23 every flag is forced true; for example, API 22 makes PermissionCheck return
		// at its first flag test without showing the popup.
		if (API >= 23) {
			IsReadPhoneState = JSONdata.GetBoolean ("READ_PHONE_STATE", true);
			IsWriteExternalStorage = JSONdata.GetBoolean ("WRITE_EXTERNAL_STORAGE", true);
			mIsReadPhoneState_S = JSONdata.GetBoolean ("S_READ_PHONE_STATE", true);	
			mIsWriteExternalStorage_S = JSONdata.GetBoolean ("S_WRITE_EXTERNAL_STORAGE", true);
		} else {
			IsReadPhoneState = true;
			IsWriteExternalStorage = true;
			mIsReadPhoneState_S = true;	
			mIsWriteExternalStorage_S = true;
		}
		
		// Set last so the waiting coroutine sees the flag fields already filled when it resumes.
		IsRecvPermission = true;
	}

	
	void setPermission()
	{
		if (curActivity == null) {
			LogManager.Log(LogType.Error, "[Permission] setPermission : Activity is null");
			return;
		}

		LogManager.Log (LogType.Log, "[Permission] setPermission");
		curActivity.Call ("setAndroidPermission", "all");
	}

	void callbackResultPermission(string resultStr)
	{
		LogManager.Log (LogType.Log, "[Permission] callbackResultPermission | {0}", resultStr);
		JSONObject JSONdata = JSONObject.Parse(resultStr);

		IsReadPhoneState = JSONdata.GetBoolean ("READ_PHONE_STATE", true);
		IsWriteExternalStorage = JSONdata.GetBoolean ("WRITE_EXTERNAL_STORAGE", true);
		if (IsWriteExternalStorage) {
			// Built only when write access is granted; an EXT_PATH of "/sdcard" gives
			// "/sdcard/Android/data/" plus the game identifier plus "/files", and otherwise
			// DataPath is left unchanged.
			ConstValue.DataPath = JSONdata.GetString ("EXT_PATH", true) 
				+ "/Android/data/" + MonoSingleton<GameSetting>.Instance.Identifier + "/files";
		}

		// Releases the second wait in PermissionCheck, which then unlocks the UI.
		IsRecvPermission = true;
	}

}
