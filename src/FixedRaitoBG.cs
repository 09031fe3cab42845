/*
 * Scales this transform so its content covers the screen when the device aspect ratio differs from
 * the first UIRoot's manual resolution. The when setting picks whether that runs on enable, on
 * start or every frame.
 */
using UnityEngine;

public class FixedRaitoBG : MonoBehaviour {

    public UIRect.AnchorUpdate when = UIRect.AnchorUpdate.OnStart;

    void OnEnable()
    {
        if (when == UIRect.AnchorUpdate.OnEnable)   
            Refresh();
    }

    void Start()     
    { 
        if (when == UIRect.AnchorUpdate.OnStart)    
            Refresh();
    }

    void Update()
    {
        if (when == UIRect.AnchorUpdate.OnUpdate)  
            Refresh();
    }

    void Refresh()
    {
        UIRoot root         = UIRoot.list[0];
        float rResolution   = (float)root.manualWidth / (float)root.manualHeight;
        float deviceResolution  = (float)Screen.width / (float)Screen.height;

        // Larger ratio over smaller, so the scale is never below 1. A 16:9 root (1.78) on a 4:3
        // device (1.33) gives about 1.33.
        float setScale      = rResolution > deviceResolution ? (rResolution / deviceResolution) : (deviceResolution / rResolution);
        transform.localScale    = Vector2.one * setScale;
    }
}
