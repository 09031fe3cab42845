using System.Collections;
using UnityEngine;

/// <summary>
/// Waits the given seconds of real time, whatever Time.timeScale is, when run with
/// StartCoroutine. The flag only records whether the caller meant to skip the time scale; the wait
/// is in real seconds either way.
/// </summary>
public class WaitForRealSeconds : IEnumerator
{
    private float mEndTime;

    public WaitForRealSeconds(float seconds, bool ignoreTimeScale = true)
    {
        mEndTime = Time.realtimeSinceStartup + seconds;
    }

    public object Current
    {
        get { return null; }
    }

    public bool MoveNext()
    {
        return Time.realtimeSinceStartup < mEndTime;
    }

    public void Reset()
    {
    }
}
