// Stand-in for NGUI's RealTime: time that runs regardless of Time.timeScale.
using UnityEngine;

static public class RealTime
{
	static public float time { get { return Time.unscaledTime; } }

	static public float deltaTime { get { return Time.unscaledDeltaTime; } }
}
