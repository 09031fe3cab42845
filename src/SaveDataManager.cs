/*
 * Wraps PlayerPrefs using keys named after SaveDataType values. SetData and GetData store each
 * value under its own global key. SetUserData and GetUserData keep the current user's values in
 * one JSON object, which is rewritten as a whole under USER_DATA_ plus the UserIndex after every
 * change. That object is parsed lazily by the private GetUserData and kept in mUserData until
 * RefreshUserData clears it, so the next access reads the entry for whatever UserIndex is current
 * then. Web view records, which map ids to date strings, follow the same lazy load and rewrite
 * pattern under the WEB_VEIW key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Boomlagoon.JSON;

public class SaveDataManager : MonoSingleton<SaveDataManager>
{
	/// <summary>
	/// Null means nothing has been loaded yet. It stays null when the stored string is empty or
	/// does not parse.
	/// </summary>
	private JSONObject							mUserData;
	private JSONObject							mWebViewData;
	private Dictionary<SaveDataType, string>	mKeyNameList	= new Dictionary<SaveDataType, string>();

	public void RefreshUserData()
	{
		mUserData	= null;
	}

	void Awake()
	{
		// Moves this object under the DontDestroy singleton's transform.
		transform.parent = MonoSingleton<DontDestroy>.Instance.transform;

		int max = 40;

		// Registers enum values 0 through 39, keyed by their ToString text. Every accessor looks
		// keys up with the dictionary indexer, so a value outside that range throws
		// KeyNotFoundException.
		for( int seq = 0; seq < max; ++seq )
		{
			SaveDataType type	= (SaveDataType)seq;
			mKeyNameList.Add( type, type.ToString() );
		}
	}
	//type: 저장할 타입, value: 설정할 값
	public void SetData(SaveDataType type, string value)
	{
		PlayerPrefs.SetString( mKeyNameList[type], value );
	}
	//type: 저장할 타입, value: 설정할 값
	public void SetData(SaveDataType type, float value)
	{
		PlayerPrefs.SetFloat( mKeyNameList[type], value);
	}
	//type: 저장할 타입, value: 설정할 값
	public void SetData(SaveDataType type, int value)
	{
		PlayerPrefs.SetInt( mKeyNameList[type], value);
	}
	//type: 저장할 타입, value: 설정할 값
	public void SetData(SaveDataType type, bool value)
	{
		// Bools are stored as the int 1 or 0.
		PlayerPrefs.SetInt( mKeyNameList[type], value ? 1 : 0 );
	}

	//type: 가져올 타입
	public bool GetData(SaveDataType type, bool defaultValue = true)
	{
		// A missing key yields the default converted to 1 or 0. Any stored int other than 1 reads
		// as false.
		return PlayerPrefs.GetInt( mKeyNameList[type], defaultValue ? 1 : 0) == 1 ? true : false;
	}
	//type: 가져올 타입, defaultvalue: 데이터 값이 없을때 리턴되는 기본값
	public int GetData(SaveDataType type, int defaultvalue = 0)
	{
		return PlayerPrefs.GetInt( mKeyNameList[type], defaultvalue);
	}
	//type: 가져올 타입, defaultvalue: 데이터 값이 없을때 리턴되는 기본값
	public float GetData(SaveDataType type, float defaultvalue = 0.0f)
	{
		return PlayerPrefs.GetFloat( mKeyNameList[type], defaultvalue);
	}
	//type: 가져올 타입, defaultvalue: 데이터 값이 없을때 리턴되는 기본값
	public string GetData(SaveDataType type, string defaultvalue = "")
	{
		return PlayerPrefs.GetString( mKeyNameList[type], defaultvalue );
	}
	public bool IsEquals( SaveDataType type, string checkValue )
	{
		string checkKey	= PlayerPrefs.GetString( mKeyNameList[type] );
		
		// Uses string Equals, which is an ordinal, case-sensitive comparison.
		return checkValue.Equals( checkKey );
	}
	public bool IsContains(SaveDataType type)
	{
		return PlayerPrefs.HasKey( mKeyNameList[type] );
	}

	public void SetUserData(SaveDataType type, float value)
	{
		// When no stored blob loads, a fresh object is started. The write below then replaces
		// whatever text was stored under this user's key.
		if( GetUserData() == false )
		{
			mUserData	= new JSONObject();
		}

		mUserData.Add( mKeyNameList[type], (double)value );

		string strKey	= string.Format("USER_DATA_{0}", MonoSingleton<UserInfo>.Instance.UserIndex );
		// The key is built from UserIndex at the moment of writing, so it follows the current
		// user.
		PlayerPrefs.SetString( strKey, mUserData.ToString() );
	}
	public void SetUserData(SaveDataType type, int value)
	{
		if( GetUserData() == false )
		{
			mUserData	= new JSONObject();
		}
		
		mUserData.Add( mKeyNameList[type], (long)value );

		string strKey	= string.Format("USER_DATA_{0}", MonoSingleton<UserInfo>.Instance.UserIndex );
		PlayerPrefs.SetString( strKey, mUserData.ToString() );
	}

	public void SetUserData(SaveDataType type, long value)
	{
		if( GetUserData() == false )
		{
			mUserData	= new JSONObject();
		}
		
		mUserData.Add( mKeyNameList[type], value );

		string strKey	= string.Format("USER_DATA_{0}", MonoSingleton<UserInfo>.Instance.UserIndex );
		PlayerPrefs.SetString( strKey, mUserData.ToString() );
	}

	public void SetUserData(SaveDataType type, string value)
	{
		if( GetUserData() == false )
		{
			mUserData	= new JSONObject();
		}

		mUserData.Add( mKeyNameList[type], value );

		string strKey	= string.Format("USER_DATA_{0}", MonoSingleton<UserInfo>.Instance.UserIndex );
		PlayerPrefs.SetString( strKey, mUserData.ToString() );
	}

	public void SetUserData(SaveDataType type, Enum subType, string value)
	{
		if( GetUserData() == false )
		{
			mUserData	= new JSONObject();
		}

		// Builds a composite key. For example, DECK with a subtype value named Normal gives
		// DECK_Normal.
		string	key	= string.Format("{0}_{1}", mKeyNameList[type], subType.ToString() );

		mUserData.Add( key, value );

		string strKey	= string.Format("USER_DATA_{0}", MonoSingleton<UserInfo>.Instance.UserIndex );
		PlayerPrefs.SetString( strKey, mUserData.ToString() );
	}

	//type: 저장할 타입, value: 설정할 값
	public void SetUserData(SaveDataType type, bool value)
	{
		// This bool setter is the only one that returns without writing when UserIndex is 0 or
		// negative.
		if( MonoSingleton<UserInfo>.Instance.UserIndex <= 0 )	return;

		if( GetUserData() == false )
		{
			mUserData	= new JSONObject();
		}

		mUserData.Add( mKeyNameList[type], value );

		string strKey	= string.Format("USER_DATA_{0}", MonoSingleton<UserInfo>.Instance.UserIndex );
		PlayerPrefs.SetString( strKey, mUserData.ToString() );
	}

	//type: 가져올 타입, defaultValue: 데이터 값이 없을때 리턴되는 기본값
	public float GetUserData(SaveDataType type, float defaultValue )
	{
		if( GetUserData() == false )
		{
			return defaultValue;
		}

		string keyName	= mKeyNameList[type];

		if( mUserData.ContainsKey( keyName ) == false )
		{
			return	defaultValue;
		}

		float		value	= (float)mUserData.GetDouble( keyName );
		// If the double read gives 0, the entry is read again as a long, so values written through
		// the int or long setters are still returned. A genuinely stored 0 comes back as 0 either
		// way.
		if( value == 0 )
		{
			value	= mUserData.GetLong( keyName, true );
		}

		return value;
	}

	//type: 가져올 타입, defaultValue: 데이터 값이 없을때 리턴되는 기본값
	public int GetUserData(SaveDataType type, int defaultValue )
	{
		if( GetUserData() == false )
		{
			return defaultValue;
		}

		string keyName	= mKeyNameList[type];
		
		if( mUserData.ContainsKey( keyName ) == false )
		{
			return	defaultValue;
		}

		return mUserData.GetInt( keyName, true );
	}

	//type: 가져올 타입, defaultValue: 데이터 값이 없을때 리턴되는 기본값
	public long GetUserData(SaveDataType type, long defaultValue )
	{
		if( GetUserData() == false )
		{
			return defaultValue;
		}

		string keyName	= mKeyNameList[type];
		
		if( mUserData.ContainsKey( keyName ) == false )
		{
			return	defaultValue;
		}

		return mUserData.GetLong( keyName, true );
	}

	//type: 가져올 타입, defaultValue: 데이터 값이 없을때 리턴되는 기본값
	public bool GetUserData(SaveDataType type, bool defaultValue )
	{
		if( GetUserData() == false )
		{
			return defaultValue;
		}

		string keyName	= mKeyNameList[type];
		
		if( mUserData.ContainsKey( keyName ) == false )
		{
			return	defaultValue;
		}

		return mUserData.GetBoolean( keyName, true );
	}

	public bool IsEquals_UserData( SaveDataType type, string checkValue )
	{
		// Reports false, instead of failing, when no user data is stored or the key is absent.
		if( GetUserData() == false )
		{
			return false;
		}

		string keyName	= mKeyNameList[type];

		if( mUserData.ContainsKey( keyName ) == false )
		{
			return	false;
		}
		
		string checkKey	= mUserData.GetString( keyName, true );
		
		return checkValue.Equals( checkKey );
	}

	public bool IsEquals_UserData( SaveDataType type, Enum subType, string checkValue )
	{
		if( GetUserData() == false )
		{
			return false;
		}

		// Uses the same key format as the Enum overload of SetUserData, so the two must stay in
		// step.
		string	keyName	= string.Format("{0}_{1}", mKeyNameList[type], subType.ToString() );
		
		if( mUserData.ContainsKey( keyName ) == false )
		{
			return	false;
		}
		
		string checkKey	= mUserData.GetString( keyName, true );
		
		return checkValue.Equals( checkKey );
	}

	private bool GetUserData()
	{
		// Once loaded, the object is reused until RefreshUserData sets it to null, even if
		// UserIndex changes.
		if( mUserData == null )
		{
			string strKey	= string.Format("USER_DATA_{0}", MonoSingleton<UserInfo>.Instance.UserIndex );
			string strData	= PlayerPrefs.GetString( strKey );

			if( string.IsNullOrEmpty(strData) )
			{
				return false;
			}

			mUserData	= JSONObject.Parse( strData );	
			if( mUserData == null )
			{
				return false;
			}
		}

		return true;
	}

	public void SetUserData_Deck( int deckNum, List<long> list )
	{
		if( GetUserData() == false )
		{
			mUserData	= new JSONObject();
		}

		JSONArray	tempJsonArray	= new JSONArray();

		for( int seq = 0; seq < list.Count; ++seq )
		{
			tempJsonArray.Add( list[seq] );
		}

		string		key	= mKeyNameList[SaveDataType.DECK];

		// Fetches the existing DECK object so that other deck numbers are kept. Deck numbers
		// become string keys, so deck 3 is stored under 3.
		JSONObject	jsonObject	= mUserData.GetObject( key, false );
		if( jsonObject == null )
		{
			jsonObject	= new JSONObject();
		}

		jsonObject.Add( deckNum.ToString(), tempJsonArray );

		// Re-adds the updated deck object under the DECK key before the whole blob is rewritten.
		mUserData.Add( key, jsonObject );

		string strKey	= string.Format("USER_DATA_{0}", MonoSingleton<UserInfo>.Instance.UserIndex );
		PlayerPrefs.SetString( strKey, mUserData.ToString() );
	}

	public List<long> GetUserData_Deck( int deckNum )
	{
		// Returns an empty list, never null, when no user data, no DECK object or no array for
		// that deck exists.
		List<long>	temp	= new List<long>();
		
		if( GetUserData() == false )
		{
			return temp;
		}

		JSONObject	jsonObject	= mUserData.GetObject( mKeyNameList[SaveDataType.DECK], false );
		if( jsonObject == null )
		{
			return temp;
		}

		JSONArray	jsonArray	= jsonObject.GetArray( deckNum.ToString(), false );
		if( jsonArray != null )
		{
			for( int seq = 0; seq < jsonArray.Length; ++seq )
			{
				temp.Add( jsonArray[seq].Long );
			}
		}
		return temp;
	}
	public void SetWebViewData( int id, string date )
	{
		if( GetWebViewData() == false )
		{
			mWebViewData	= new JSONObject();
		}
		
		// Ids become string keys, and the date is stored as given.
		mWebViewData.Add( id.ToString(), date );

		PlayerPrefs.SetString( mKeyNameList[SaveDataType.WEB_VEIW], mWebViewData.ToString() );
	}

	private bool GetWebViewData()
	{
		if( mWebViewData == null )
		{
			string strData	= PlayerPrefs.GetString( mKeyNameList[SaveDataType.WEB_VEIW] );
			if( string.IsNullOrEmpty(strData) )
			{
				return false;
			}

			mWebViewData	= JSONObject.Parse( strData );	
			if( mWebViewData == null )
			{
				return false;
			}
		}
		
		return true;
	}

	public bool IsEquals_WebView(int id, string date)
	{
		if( GetWebViewData() == false )
		{
			return false;
		}

		string keyName	= id.ToString();

		var enumerator	= mWebViewData.GetEnumerator();
		// Scans the entries in turn and compares only the first one whose key matches the id.
		while( enumerator.MoveNext() )
		{
			var item	= enumerator.Current;

			if( item.Key.Equals( keyName ) )
			{
				return date.Equals( item.Value.Str );
			}
		}
		
		return false;
	}

	public void Remove_OldWebViewData(List<int> list)
	{
		// Does nothing unless web view data was already loaded or set during this run.
		if( mWebViewData == null )	return;

		if( list.Count == 0 )
		{
			// An empty list clears the stored string. The in-memory object is left as it is.
			PlayerPrefs.SetString( mKeyNameList[SaveDataType.WEB_VEIW], string.Empty );
			return ;
		}

		List<string>	keyNameList	= new List<string>();

		// Keys to drop are collected first and removed after the scan, so the object is not
		// changed while it is being enumerated.
		var enumerator	= mWebViewData.GetEnumerator();
		while( enumerator.MoveNext() )
		{
			var item		= enumerator.Current;

			// Keys are parsed back to int because SetWebViewData writes them from int ids.
			int	checkKey	= int.Parse( item.Key );
			
			if( list.Contains( checkKey ) == false )
			{
				keyNameList.Add( item.Key );
			}
		}

		for( int seq = 0; seq < keyNameList.Count; ++seq )
		{
			mWebViewData.Remove( keyNameList[seq] );
		}

		PlayerPrefs.SetString( mKeyNameList[SaveDataType.WEB_VEIW], mWebViewData.ToString() );
	}
}
