/*
 * Unity asset holding a build's resource version, define info, launcher version code and its
 * BuildTypeInfo.
 */
using UnityEngine;

public class BuildInfo : ScriptableObject
{
	//--------------------------------------------------
	// Data
	//--------------------------------------------------
	public string			VERSION = "0.0.0";		// 리소스버전
	public string			DefineInfo;								// 디파인 정보
	public int				VERSION_CODE			= 0;			// 런처 버전
	public BuildTypeInfo	BuildTypeInfo;
}
