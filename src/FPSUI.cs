/*
 * Shows the frame rate once per second, computed from the latest frame's deltaTime scaled by
 * timeScale. A deltaTime of 0.02 at timeScale 1 shows "FPS : 50".
 */
using System.Collections;
using UnityEngine;

public class FPSUI : UIBase {

    [SerializeField] private UILabel    lbFps;

    public override void Open()
    {
        base.Open();

        StartCoroutine(ReCalculationFps());
    }

    private IEnumerator ReCalculationFps()
    {
        while(true)
        {
            float fps   = 1.0f / Time.deltaTime * Time.timeScale;
            lbFps.text  = string.Format("FPS : {0:0}", fps);
            yield return new WaitForSeconds(1.0f);
        }
    }
}
