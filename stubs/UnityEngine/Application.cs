// Stand-in for the Unity engine: Application (a desktop player, not Android), Time (advanced by the
// frame loop), Debug (to the console), Screen, SystemInfo, Handheld and Input (fixed values: no
// screen, no touch).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11,
		LinuxPlayer = 13
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isPlaying { get { return true; } }

		// UNITY_PERSISTENT_DATA_PATH when set, else a folder under the user's local app data.
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p))
					p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity3d", "DefaultCompany", "Game");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		// Levels load at the end of the frame (Engine.Frame); the operation is done from the next frame on.
		public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueLoad(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.QueueLoad(name, true); }

		// The host (Player or test) decides when the program ends.
		public static void Quit() { }
	}

	public static class Time
	{
		const float MaximumDeltaTime = 0.333333343f;
		static float sTime, sDeltaTime, sUnscaledDeltaTime, sUnscaledTime, sTimeScale = 1f;
		static int sFrameCount;

		public static float time { get { return sTime; } }
		public static float deltaTime { get { return sDeltaTime; } }
		public static float unscaledDeltaTime { get { return sUnscaledDeltaTime; } }
		public static float unscaledTime { get { return sUnscaledTime; } }
		public static int frameCount { get { return sFrameCount; } }
		public static float fixedDeltaTime { get { return 0.02f; } }

		// Unscaled time summed over the frames run: real time when the Player paces the frames in
		// real time, the tests' stepped time when they step frames.
		public static float realtimeSinceStartup { get { return sUnscaledTime; } }

		public static float timeScale
		{
			get { return sTimeScale; }
			set { sTimeScale = value < 0f ? 0f : value; }
		}

		internal static void BeginFrame(float dt)
		{
			sFrameCount++;
			sUnscaledDeltaTime = dt;
			sUnscaledTime += dt;
			sDeltaTime = Math.Min(dt, MaximumDeltaTime) * sTimeScale;
			sTime += sDeltaTime;
		}

		internal static void Reset()
		{
			sTime = sDeltaTime = sUnscaledDeltaTime = sUnscaledTime = 0f;
			sTimeScale = 1f;
			sFrameCount = 0;
		}
	}

	// Unity's own log types (the game has its own LogType in the global namespace, which wins there).
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class SystemInfo
	{
		// Stable per machine: a hash of the machine and user names.
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				StringBuilder sb = new StringBuilder();
				foreach (byte b in h) sb.Append(b.ToString("x2"));
				return sb.ToString();
			}
		}
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}

	// No keyboard, mouse or touch: nothing is ever pressed.
	public static class Input
	{
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
	}
}
