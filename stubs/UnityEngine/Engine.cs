// Stand-in for the Unity engine: the engine's own part, with the host API that the Player and the
// tests use (Engine.ResourcesPath, Reset, LoadScene, Frame). It keeps the scene's objects, runs the
// messages in Unity's order and does the frame loop:
//   pending Starts, FixedUpdate (fixed steps of scaled time), Update, Invoke, animation events,
//   coroutines, LateUpdate, end-of-frame coroutines, Destroy()ed objects, then queued level loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static string sResourcesPath;
		static readonly List<GameObject> sObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> sStarts = new List<MonoBehaviour>();
		static readonly List<Object> sDestroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> sDelayedDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<SceneLoad> sLoads = new List<SceneLoad>();
		static float sFixedAccumulator;
		static bool sResetting;

		class SceneLoad
		{
			public string name;
			public bool additive;
			public AsyncOperation op;
		}

		// The folder Resources.Load reads (the game's src/Resources, copied beside the build output).
		public static string ResourcesPath
		{
			get { return sResourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { sResourcesPath = value; }
		}

		// Destroys every object now, clears pending work, puts Time back to 0 and reloads PlayerPrefs.
		public static void Reset()
		{
			sResetting = true;
			try
			{
				for (int pass = 0; pass < 2; pass++)
				{
					foreach (GameObject go in sObjects.ToArray())
					{
						if (go.mDestroyed || go.transform.mParent != null) continue;
						if (pass == 0) DestroyGameObject(go);
						else MarkDestroyed(go);
					}
				}
			}
			finally { sResetting = false; }
			sObjects.Clear();
			sBehaviours.Clear();
			sStarts.Clear();
			sDestroyQueue.Clear();
			sDelayedDestroy.Clear();
			sLoads.Clear();
			sFixedAccumulator = 0f;
			Coroutines.Clear();
			Invokes.Clear();
			AnimationEvents.Clear();
			Resources.Clear();
			Time.Reset();
			PlayerPrefs.Reload();
		}

		// As Application.LoadLevel(name), done now.
		public static void LoadScene(string name) { DoLoad(name, false); }

		// Runs one whole frame.
		public static void Frame(float deltaTime)
		{
			Time.BeginFrame(deltaTime);
			RunStarts();
			sFixedAccumulator += Time.deltaTime;
			// At most ten fixed steps run per frame here, and whatever the accumulator still holds
			// carries into the next frame. Unity bounds the catch-up by Time.maximumDeltaTime
			// instead.
			for (int i = 0; i < 10 && sFixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f; i++)
			{
				sFixedAccumulator -= Time.fixedDeltaTime;
				CallOnAll("FixedUpdate");
			}
			CallOnAll("Update");
			Invokes.Run();
			AnimationEvents.Run();
			Coroutines.RunFrame();
			RunStarts();
			CallOnAll("LateUpdate");
			Coroutines.RunEndOfFrame();
			for (int i = 0; i < sDelayedDestroy.Count; i++)
			{
				if (sDelayedDestroy[i].Value > Time.time) continue;
				DestroyAtFrameEnd(sDelayedDestroy[i].Key);
				sDelayedDestroy.RemoveAt(i--);
			}
			while (sDestroyQueue.Count > 0)
			{
				Object[] q = sDestroyQueue.ToArray();
				sDestroyQueue.Clear();
				foreach (Object o in q) if (!o.mDestroyed) o.DestroyNow();
			}
			while (sLoads.Count > 0)
			{
				SceneLoad l = sLoads[0];
				sLoads.RemoveAt(0);
				DoLoad(l.name, l.additive);
				if (l.op != null) { l.op.mProgress = 1f; l.op.mDone = true; }
			}
			sObjects.RemoveAll(g => g.mDestroyed);
			sBehaviours.RemoveAll(b => b.mDestroyed);
		}

		// ---- scenes ----

		internal static AsyncOperation QueueLoad(string name, bool additive)
		{
			SceneLoad l = new SceneLoad { name = name, additive = additive, op = new AsyncOperation() };
			sLoads.Add(l);
			return l.op;
		}

		static void DoLoad(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in sObjects.ToArray())
					if (!go.mDestroyed && go.transform.mParent == null && !go.mDontDestroy && !go.mAsset) DestroyGameObject(go);
				sObjects.RemoveAll(g => g.mDestroyed);
			}
			Placeholders.BuildScene(name);
		}

		// ---- registry ----

		internal static void Register(GameObject go) { sObjects.Add(go); }

		internal static void Registered(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !c.mGameObject.IsAsset) sBehaviours.Add(mb);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in sObjects.ToArray())
				if (!go.mDestroyed && !go.IsAsset) yield return go;
		}

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.mComponents.ToArray())
				{
					if (!c.mDestroyed && type.IsInstanceOfType(c)) yield return c;
				}
			}
		}

		internal static List<Component> ComponentsInChildren(GameObject go, Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			if (!includeInactive && !go.ActiveInTree) return list;
			Collect(go, type, includeInactive, list);
			return list;
		}

		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !go.mActiveSelf) return;
			foreach (Component c in go.mComponents)
				if (!c.mDestroyed && type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform t in go.transform.mChildren)
				if (!t.mGameObject.mDestroyed) Collect(t.mGameObject, type, includeInactive, list);
		}

		internal static T[] Cast<T>(Component[] cs)
		{
			T[] r = new T[cs.Length];
			for (int i = 0; i < cs.Length; i++) r[i] = (T)(object)cs[i];
			return r;
		}

		static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

		// A component type by its name in any loaded assembly (the global namespace first).
		internal static Type FindComponentType(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			Type found;
			if (sTypes.TryGetValue(name, out found)) return found;
			Type any = null;
			LoadAssemblies();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a.IsDynamic) continue;
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
				{
					if (t == null || t.Name != name || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericTypeDefinition) continue;
					if (t.FullName == name) { found = t; break; }
					if (any == null) any = t;
				}
				if (found != null) break;
			}
			if (found == null) found = any;
			sTypes[name] = found;
			return found;
		}

		static bool sAssembliesLoaded;

		// The game's assembly may not be loaded yet when the first scene is built: load the
		// assemblies beside the program.
		internal static void LoadAssemblies()
		{
			if (sAssembliesLoaded) return;
			sAssembliesLoaded = true;
			HashSet<string> loaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) loaded.Add(a.GetName().Name);
			foreach (string f in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
			{
				string n = Path.GetFileNameWithoutExtension(f);
				if (loaded.Contains(n)) continue;
				try { Assembly.Load(new AssemblyName(n)); }
				catch (Exception) { }
			}
		}

		// ---- components and the messages around them ----

		internal static Component AddComponent(GameObject go, Type type, bool lifecycle)
		{
			if (go.mDestroyed || type == null) return null;
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract
				|| type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
			{
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			if (type == typeof(Transform)) return go.transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!rc.m_Type0.IsAbstract && go.GetComponents(rc.m_Type0).Length == 0) AddComponent(go, rc.m_Type0, lifecycle);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = go;
			go.mComponents.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !go.mAsset && !go.IsAsset) sBehaviours.Add(mb);
			if (lifecycle && mb != null && go.activeInHierarchy) Wake(mb);
			return c;
		}

		// Awake, then OnEnable if enabled, then Start queued: for a behaviour on an active object.
		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.mDestroyed || !mb.mGameObject.activeInHierarchy) return;
			if (!mb.mAwoken)
			{
				mb.mAwoken = true;
				Messages.Call(mb, "Awake");
			}
			if (mb.mDestroyed || !mb.mGameObject.activeInHierarchy) return;
			if (mb.mEnabled && !mb.mOnEnabled)
			{
				mb.mOnEnabled = true;
				Messages.Call(mb, "OnEnable");
			}
			if (mb.mEnabled && !mb.mStarted && !mb.mStartQueued)
			{
				mb.mStartQueued = true;
				sStarts.Add(mb);
			}
		}

		static void Sleep(MonoBehaviour mb)
		{
			if (!mb.mOnEnabled) return;
			mb.mOnEnabled = false;
			Messages.Call(mb, "OnDisable");
		}

		// The object just became active in the hierarchy: wake what is active under it.
		internal static void Activate(GameObject go)
		{
			if (go.mDestroyed || !go.activeInHierarchy) return;
			AnimationEvents.Shown(go);
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.mDestroyed) Wake(mb);
				if (!go.activeInHierarchy) return;
			}
			foreach (Transform t in go.transform.mChildren.ToArray())
				if (t.mGameObject.mActiveSelf) Activate(t.mGameObject);
		}

		// The object just stopped being active in the hierarchy: OnDisable, and its coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.mDestroyed) continue;
				Sleep(mb);
				Coroutines.StopAll(mb);
			}
			foreach (Transform t in go.transform.mChildren.ToArray())
				if (t.mGameObject.mActiveSelf) Deactivate(t.mGameObject);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.mGameObject.activeInHierarchy) return;
			if (mb.mEnabled) Wake(mb);
			else Sleep(mb);
		}

		static void RunStarts()
		{
			while (sStarts.Count > 0)
			{
				MonoBehaviour[] list = sStarts.ToArray();
				sStarts.Clear();
				foreach (MonoBehaviour mb in list)
				{
					mb.mStartQueued = false;
					if (mb.mDestroyed || mb.mStarted || !mb.isActiveAndEnabled) continue;
					mb.mStarted = true;
					Messages.Call(mb, "Start");
				}
			}
		}

		static void CallOnAll(string message)
		{
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
			{
				if (mb.mDestroyed || !mb.mStarted || !mb.mEnabled || !mb.mGameObject.activeInHierarchy) continue;
				if (Messages.FindMethod(mb.GetType(), message, 0) == null) continue;
				Messages.Call(mb, message);
			}
		}

		// ---- destruction ----

		internal static void DestroyAtFrameEnd(Object o)
		{
			GameObject go = o as GameObject;
			if (go != null && go.IsAsset && !sResetting)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			if (!sDestroyQueue.Contains(o)) sDestroyQueue.Add(o);
		}

		internal static void DestroyLater(Object o, float time) { sDelayedDestroy.Add(new KeyValuePair<Object, float>(o, time)); }

		internal static void DestroyGameObject(GameObject go)
		{
			if (go.mDestroyed) return;
			if (go.activeInHierarchy)
			{
				go.mActiveSelf = false;
				Deactivate(go);
			}
			if (go.mDestroyed) return;
			CallOnDestroy(go);
			MarkDestroyed(go);
		}

		static void CallOnDestroy(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.mAwoken && !mb.mDestroyed) Messages.Call(mb, "OnDestroy");
			}
			foreach (Transform t in go.transform.mChildren.ToArray()) CallOnDestroy(t.mGameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			Transform tr = go.transform;
			if (tr.mParent != null && !tr.mParent.mDestroyed) tr.mParent.mChildren.Remove(tr);
			MarkTree(go);
		}

		static void MarkTree(GameObject go)
		{
			go.mDestroyed = true;
			foreach (Component c in go.mComponents)
			{
				c.mDestroyed = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) { Coroutines.StopAll(mb); Invokes.Cancel(mb, null); }
			}
			foreach (Transform t in go.transform.mChildren.ToArray()) MarkTree(t.mGameObject);
		}

		internal static void DestroyComponent(Component c)
		{
			if (c.mDestroyed) return;
			if (c is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Sleep(mb);
				if (mb.mAwoken) Messages.Call(mb, "OnDestroy");
				Coroutines.StopAll(mb);
				Invokes.Cancel(mb, null);
			}
			c.mDestroyed = true;
			if (c.mGameObject != null) c.mGameObject.mComponents.Remove(c);
		}
	}
}
