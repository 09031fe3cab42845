// Stand-in for the Unity engine: GameObject (active state, components, messages, Find).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool mDontDestroy;
		internal bool mAsset;       // a prefab asset (Resources.Load): not in the scene, never awoken
		internal bool mPlaceholder; // built by the placeholder rule: GetComponent adds what is asked for
		internal string mPrefabPath; // the placeholder prefab's path, whose data file's lines apply under it
		readonly Transform mTransform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			Engine.Register(this);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for
		/// others.
		/// </summary>
		public int layer { get; set; }

		// A prefab asset is not in the scene: neither it nor its children are active in the hierarchy.
		internal bool IsAsset
		{
			get
			{
				GameObject root = this;
				while (root.mTransform.mParent != null) root = root.mTransform.mParent.mGameObject;
				return root.mAsset;
			}
		}

		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (mDestroyed || !mActiveSelf) return false;
				Transform p = mTransform.mParent;
				if (p == null) return !mAsset;
				return p.mGameObject.activeInHierarchy;
			}
		}

		// Active ignoring the asset flag: what GetComponentsInChildren(false) looks at, also on prefabs.
		internal bool ActiveInTree
		{
			get
			{
				if (!mActiveSelf) return false;
				Transform p = mTransform.mParent;
				return p == null || p.mGameObject.ActiveInTree;
			}
		}

		public void SetActive(bool value)
		{
			if (mDestroyed || mActiveSelf == value) return;
			bool was = activeInHierarchy;
			mActiveSelf = value;
			bool now = activeInHierarchy;
			if (was == now) return;
			if (now) Engine.Activate(this);
			else Engine.Deactivate(this);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			return Engine.AddComponent(this, componentType, true);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
				if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
			// On a placeholder object, a missing component is added and returned, where Unity's
			// GetComponent gives null when the object has none.
			if (mPlaceholder && !mDestroyed) return Placeholders.AddAsked(this, type);
			return null;
		}

		public T[] GetComponents<T>() { return Engine.Cast<T>(GetComponents(typeof(T))); }

		internal Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in mComponents)
				if (!c.mDestroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (Component c in Engine.ComponentsInChildren(this, type, includeInactive)) return c;
			if (mPlaceholder && !mDestroyed && (includeInactive || ActiveInTree)) return Placeholders.AddAsked(this, type);
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> list = Engine.ComponentsInChildren(this, typeof(T), includeInactive);
			if (list.Count == 0 && mPlaceholder && !mDestroyed && (includeInactive || ActiveInTree)) list = Placeholders.AddAskedChildren(this, typeof(T));
			return Engine.Cast<T>(list.ToArray());
		}

		// ---- messages ----

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- Unity 4 shortcut properties ----

		public Collider collider { get { return GetComponent<Collider>(); } }
		// ---- static lookups ----

		// By name (or a path with '/') among the objects active in the scene.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string first = name.TrimStart('/');
			string rest = null;
			int slash = first.IndexOf('/');
			if (slash >= 0) { rest = first.Substring(slash + 1); first = first.Substring(0, slash); }
			bool rootOnly = name.StartsWith("/");
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name != first || !go.activeInHierarchy) continue;
				if (rootOnly && go.mTransform.mParent != null) continue;
				if (rest == null) return go;
				Transform t = go.mTransform.Find(rest);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		internal override void DestroyNow() { Engine.DestroyGameObject(this); }
	}
}
