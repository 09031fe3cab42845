/*
 * Freezes the game while open. Open saves and zeroes Time.timeScale and, in battle, stops the
 * camera's iTween; Event_ESC restores the saved time scale and restarts that tween.
 */
using UnityEngine;


public class PauseUI : UIBase
{
    private iTween mCameraTween;
    private float mTimeScale;
    
    public override void Open()
    {
        base.Open();

        #region 일시정지 시작

        // The old scale is kept so that resuming returns to the previous speed, for example 2,
        // rather than to 1.
        mTimeScale = Time.timeScale;
        Time.timeScale = 0.0f;

        if (SingletonList.IsExist<BattleManager>())
        {
            // Read only when a BattleManager exists; outside battle the field keeps its previous
            // value.
            mCameraTween = MonoSingleton<BattleManager>.Instance.GetBattleCamera.GetComponent<iTween>();
            if (mCameraTween != null)
            {
                mCameraTween.isRunning = false;
            }
        }

        #endregion
    }

    public override void Event_ESC()
    {
        Time.timeScale = mTimeScale;
        base.Event_ESC();

        #region 일시정지 끝

        if (mCameraTween != null)
        {
            // The camera tween, stopped on open, is set running again here.
            mCameraTween.isRunning = true;
        }

        #endregion
    }
}
