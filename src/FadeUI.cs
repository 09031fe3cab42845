/*
 * Fades a background texture's alpha between 0 and 1 over 0.7 seconds with a linear NGUI
 * TweenAlpha. Each fade comes in two forms: one starts the tween and returns, and a coroutine form
 * also waits the same 0.7 seconds so callers can yield on it.
 */
using System.Collections;
using UnityEngine;

public class FadeUI : UIBase {

    [SerializeField]    private UITexture   texBG;

    public void SetAlpha(float alpha) {
        texBG.alpha = alpha;
    }

    public void FadeIn() {
        texBG.alpha             = 0.0f;
        // Alpha and the tween's from value are both set to 0, so the fade starts fully transparent
        // whatever the current alpha is.
        TweenAlpha ta           = TweenAlpha.Begin(texBG.gameObject, 0.7f, 1.0f);
        ta.method               = UITweener.Method.Linear;
        ta.from                 = 0.0f;
    }

    public IEnumerator FadeIn_CR() {
        texBG.alpha             = 0.0f;
        TweenAlpha ta           = TweenAlpha.Begin(texBG.gameObject, 0.7f, 1.0f);
        ta.method               = UITweener.Method.Linear;
        ta.from                 = 0.0f;
        yield return new WaitForSeconds(0.7f);
    }

    public void FadeOut() { 
        // Setting from to 1 makes the fade-out start fully opaque, even if the texture was partly
        // faded.
        TweenAlpha ta           = TweenAlpha.Begin(texBG.gameObject, 0.7f, 0.0f);
        ta.method               = UITweener.Method.Linear;
        ta.from                 = 1.0f;
    }

    public IEnumerator FadeOut_CR() {
        TweenAlpha ta           = TweenAlpha.Begin(texBG.gameObject, 0.7f, 0.0f);
        ta.method               = UITweener.Method.Linear;
        ta.from                 = 1.0f;
        yield return new WaitForSeconds(0.7f);
    }
}
