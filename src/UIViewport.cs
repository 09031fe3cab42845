/*
 * Each frame, fits this camera's viewport to the screen-space box between two world markers seen
 * by a source camera, and scales its orthographic size by the box's share of the screen height.
 * The camera is disabled whenever the top-left marker is inactive, and the attribute makes this
 * run in edit mode too.
 */
using UnityEngine;

/// <summary>
/// This script sets up a viewport is such a way that it can adapt nicely to any screen size.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	private Camera mCam;

	void Start ()
	{
		mCam = camera;
		// Falls back to the main camera when none is assigned.
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
            if (topLeft.gameObject.activeInHierarchy)
            {
                Vector3 vTopLeft = sourceCamera.WorldToScreenPoint(topLeft.position);
                Vector3 vBotRight = sourceCamera.WorldToScreenPoint(bottomRight.position);

                // The rect's y comes from the bottom-right marker because screen y grows upward;
                // every value is a fraction of the screen.
                Rect rect = new Rect(
                    vTopLeft.x / Screen.width,
                    vBotRight.y / Screen.height,
                    (vBotRight.x - vTopLeft.x) / Screen.width,
                    (vTopLeft.y - vBotRight.y) / Screen.height);

                // A box spanning half the screen height with fullSize 1 gives 0.5.
                float size = fullSize * rect.height;

                // Assigns only on change, so a box that stays put rewrites nothing.
                if (rect != mCam.rect)
                {
                    mCam.rect = rect;
                }

                if (mCam.orthographicSize != size)
                {
                    mCam.orthographicSize = size;
                }

                mCam.enabled = true;
            }
            else
            {
                mCam.enabled = false;
            }
		}
	}
}
