// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object
// (name, Destroy at the end of the frame, DontDestroyOnLoad, Instantiate, FindObjectOfType and
// Unity's "fake null": a destroyed object compares equal to null and is false as a bool).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int sNextID;

		string mName = "";
		internal bool mDestroyed;
		readonly int mID = ++sNextID;

		public virtual string name
		{
			get { return mName; }
			set { mName = value ?? ""; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override int GetHashCode() { return mID; }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return false;
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		// Destroyed at the end of the current frame (or after t seconds).
		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			if (t > 0f) { Engine.DestroyLater(obj, Time.time + t); return; }
			Engine.DestroyAtFrameEnd(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			obj.DestroyNow();
		}


		internal virtual void DestroyNow() { mDestroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go == null) return;
			while (go.transform.mParent != null) go = go.transform.mParent.mGameObject;
			go.mDontDestroy = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindAll(type)) return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Engine.FindAll(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}

	}
}
