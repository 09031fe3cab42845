/*
 * Holds shared numeric constants and lazily resolves three storage paths. DataPath defaults to
 * Unity's persistent data path, PatchLocalPath is built from DataPath and its folder is created on
 * first read, and PatchServerPath appends "android" to a base URL. Each path is cached in a static
 * field after its first read, so setting DataPath after PatchLocalPath has been read does not
 * change PatchLocalPath.
 */
using System.IO;
using UnityEngine;

public class ConstValue
{
	public const int SECONDS_TO_MINUTES = 60;

	public const int SECONDS_TO_HOUR = 3600;

	public const int SECONDS_TO_DAY = 86400;

	public const int WORLD_CONQUEST_DECK_NUM = 200;

	public const int EMPIRE_CONQUEST_DECK_NUM = 300;

	public const int ABYSS_TOWER_DECK_NUM = 400;

	public const int HERO_TOWER_DECK_NUM = 500;

	public const int MAX_BREAK_LIMIT_LEVEL = 5;

	public const int EXP_BOOSTER_BUFF_INDEX = 18801;

	public const int MAX_EQUIPMENT_COUNT = 3;

	private static string mDataPath = string.Empty;

	private static string _patchServerPath = string.Empty;

	private static string mPatchPath = string.Empty;

	public static string DataPath
	{
		get
		{
			if (string.IsNullOrEmpty(ConstValue.mDataPath))
			{
				ConstValue.mDataPath = Application.persistentDataPath;
			}
			return ConstValue.mDataPath;
		}
		set
		{
			ConstValue.mDataPath = value;
		}
	}

	public static string PatchServerPath
	{
		get
		{
			if (ConstValue._patchServerPath == string.Empty)
			{
				ConstValue._patchServerPath = string.Format("{0}android", MonoSingleton<GameSetting>.Instance.PatchURL);
			}
			return ConstValue._patchServerPath;
		}
		set
		{
			// The setter takes the base URL, not the finished path: assigning "base/" stores
			// "base/android".
			ConstValue._patchServerPath = string.Format("{0}android", value);
		}
	}

	public static string PatchLocalPath
	{
		get
		{
			if (string.IsNullOrEmpty(ConstValue.mPatchPath))
			{
				// The ".." segment places the folder beside DataPath's last directory rather than
				// inside it.
				ConstValue.mPatchPath = ConstValue.DataPath + "/../data/resources";
				if (!Directory.Exists(ConstValue.mPatchPath))
				{
					Directory.CreateDirectory(ConstValue.mPatchPath);
				}
			}
			return ConstValue.mPatchPath;
		}
	}
}
