// Stand-in for NGUI's NGUITools: the helpers the game calls (activate a hierarchy, add a child,
// destroy, find the camera that draws a layer).
using UnityEngine;

static public class NGUITools
{
	/// <summary>
	/// Activates or deactivates the object. When activating an object whose children are all
	/// inactive, the children are activated too (NGUI's compatibility mode).
	/// </summary>
	static public void SetActive (GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate (Transform t)
	{
		t.gameObject.SetActive(true);

		for (int i = 0; i < t.childCount; ++i)
			if (t.GetChild(i).gameObject.activeSelf) return;

		for (int i = 0; i < t.childCount; ++i)
			Activate(t.GetChild(i));
	}

	/// <summary>
	/// A copy of the prefab under the parent, with its local transform reset and the parent's layer.
	/// </summary>
	static public GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go == null || parent == null) return go;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	/// <summary>
	/// Destroys the object at the end of the frame; a game object leaves its parent at once.
	/// </summary>
	static public void Destroy (Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	static public void DestroyChildren (this Transform t)
	{
		while (t.childCount != 0)
		{
			Transform child = t.GetChild(0);
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// The enabled camera whose culling mask draws the layer, or null.
	/// </summary>
	static public Camera FindCameraForLayer (int layer)
	{
		int layerMask = 1 << layer;
		Camera[] cameras = Camera.allCameras;

		for (int i = 0; i < cameras.Length; ++i)
		{
			Camera cam = cameras[i];
			if (cam != null && cam.enabled && (cam.cullingMask & layerMask) != 0) return cam;
		}
		return null;
	}
}
