/*
 * Plays a touch effect at a screen position using a reusable pool. The position is converted to
 * world space through the UI camera, and the first effect that is not playing is moved there and
 * replayed. A new effect is created from the prefab only when every pooled one is busy, and the
 * pool only ever grows.
 */
using UnityEngine;
using System.Collections.Generic;


public class TouchEventUI : MonoBehaviour
{
    [SerializeField]
    private GameObject prefEffect;
    [SerializeField]
    private Camera uiCamera;

    private List<EffectProperty> effectList = new List<EffectProperty>();

    public void TouchScreen(Vector3 pos)
    {
        Vector3 selfPos = uiCamera.ScreenToWorldPoint(pos);

        for (int i = 0; i < effectList.Count; i++)
        {
            EffectProperty effProp = effectList[i];

            // Busy effects are skipped; the first idle one is reused and the method returns.
            if (effProp.IsPlaying) continue;

            effProp.transform.position = selfPos;
            effProp.Play();
            return;
        }

        // Reached only when no pooled effect is idle; the new effect is added to the pool so later
        // touches can reuse it.
        GameObject eff = UIInvert.AddChild(gameObject, prefEffect);
        NGUITools.SetActive(eff, true);

        EffectProperty eff_prop = eff.GetComponent<EffectProperty>();
        effectList.Add(eff_prop);

        eff_prop.transform.position = selfPos;
        eff_prop.Play();
    }
}
