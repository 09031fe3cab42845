// Stand-in for the Unity engine: Transform (the hierarchy, and local/world position, rotation and scale
// computed through the parents). A placeholder (see Placeholders.cs) asked Find/FindChild for a child
// name it doesn't have answers with a new placeholder child of that name, as the prefab would hold it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		internal Vector3 mLocalPosition = Vector3.zero;
		internal Quaternion mLocalRotation = Quaternion.identity;
		internal Vector3 mLocalScale = Vector3.one;

		// ---- hierarchy ----

		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value, true); }
		}

		internal void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == this || ReferenceEquals(p, mParent)) return;
			for (Transform t = p; t != null; t = t.mParent) if (t == this) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = mGameObject.activeInHierarchy;
			if (mParent != null) mParent.mChildren.Remove(this);
			mParent = ReferenceEquals(p, null) || p.mDestroyed ? null : p;
			if (mParent != null) mParent.mChildren.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = mParent == null ? Vector3.one : mParent.lossyScale;
				mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			bool nowActive = mGameObject.activeInHierarchy;
			if (wasActive != nowActive)
			{
				if (nowActive) Engine.Activate(mGameObject);
				else Engine.Deactivate(mGameObject);
			}
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public int childCount { get { return mChildren.Count; } }

		public Transform GetChild(int index) { return mChildren[index]; }

		public IEnumerator GetEnumerator() { return new List<Transform>(mChildren).GetEnumerator(); }

		// A path of child names separated by '/'.
		public Transform Find(string n)
		{
			if (n == null) return null;
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform found = null;
				foreach (Transform c in t.mChildren)
					if (c.name == part) { found = c; break; }
				// Unity's Find gives null for a missing child. Here a placeholder parent that
				// isn't destroyed makes the child instead, so the lookup never fails below a
				// placeholder.
				if (found == null && (!t.mGameObject.mPlaceholder || t.mGameObject.mDestroyed)) return null;
				t = found ?? t.PlaceholderChild(part);
			}
			return t;
		}

		Transform PlaceholderChild(string n)
		{
			GameObject go = new GameObject(n);
			go.mPlaceholder = true;
			go.mActiveSelf = false;
			go.transform.SetParent(this, false);
			go.SetActive(true);
			return go.transform;
		}

		[Obsolete("use Find")]
		public Transform FindChild(string n) { return Find(n); }

		// ---- local values ----

		public Vector3 localPosition
		{
			get { return mLocalPosition; }
			set { mLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return mLocalRotation; }
			set { mLocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return mLocalScale; }
			set { mLocalScale = value; }
		}

		// ---- world values ----

		internal Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(mLocalPosition, mLocalRotation, mLocalScale);
				return mParent == null ? m : mParent.localToWorldMatrix * m;
			}
		}

		internal Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		/// <summary>
		/// In Unity, lossyScale, localToWorldMatrix and worldToLocalMatrix are public. Here they
		/// are internal, so code outside this assembly can't read them.
		/// </summary>
		internal Vector3 lossyScale
		{
			get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
		}

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }

		public void LookAt(Transform target) { LookAt(target.position); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
	}
}
