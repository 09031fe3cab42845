// Stand-in for the Unity engine: the built-in components and assets (animation, sound, camera,
// renderers, materials, textures, fonts, particles, colliders, rigidbodies, physics). They keep the
// state the code sets and reads and simulate nothing: no rendering, no sound, no physics. There are no
// animation or sound clips, so a clip ends as soon as it starts: what is played is playing for the
// frame it was started in, and an Animator is back in its entry state ("idle") the frame after.
// A clip's animation events are prefab data: a line "event Clip Method [Arg]" of the data file of a
// placeholder prefab the animated object stands in (Resources/<path>.prefab) sends Method, with Arg
// where given, in the frame after the clip is played, to the first object from the animated one up
// that has it (a placeholder's parts stand for one object of the prefab). Clip "-" is the clip
// that plays by itself when the prefab's copy is shown.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// ---- animation ----

	public struct AnimatorStateInfo
	{
		internal string mName;
		internal float mNormalizedTime;

		public bool IsName(string name) { return mName == name; }

		// How far the state has played: 1 once it has ended.
		public float normalizedTime { get { return mNormalizedTime; } }
	}

	public class Animator : Behaviour
	{
		const string EntryState = "idle";
		readonly Dictionary<string, object> mParams = new Dictionary<string, object>();
		string mState;
		int mStateFrame = -1;
		float mStartTime;

		public float speed { get; set; } = 1f;

		public void Play(string stateName) { Play(stateName, -1, 0f); }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			mState = stateName;
			mStateFrame = Time.frameCount;
			mStartTime = Mathf.Clamp01(normalizedTime);
			AnimationEvents.Played(gameObject, stateName);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			bool playing = mState != null && mStateFrame == Time.frameCount;
			return new AnimatorStateInfo { mName = playing ? mState : EntryState, mNormalizedTime = playing ? mStartTime : 1f };
		}

		public void SetBool(string name, bool value) { mParams[name] = value; }
		public void SetInteger(string name, int value) { mParams[name] = value; }
		public void SetTrigger(string name) { mParams[name] = true; }
	}

	public class Animation : Behaviour
	{
		string mPlaying;
		int mPlayFrame = -1;

		public bool isPlaying { get { return mPlaying != null && mPlayFrame == Time.frameCount; } }

		public bool Play(string animation)
		{
			mPlaying = animation;
			mPlayFrame = Time.frameCount;
			AnimationEvents.Played(gameObject, animation);
			return true;
		}
	}

	internal static class AnimationEvents
	{
		class Pending
		{
			public GameObject go;
			public string method;
			public object arg;
			public int frame;
		}

		static readonly List<Pending> sAll = new List<Pending>();

		internal static void Clear() { sAll.Clear(); }

		// The clip's events, due in the next frame.
		internal static void Played(GameObject go, string clip)
		{
			foreach (string[] words in Resources.PrefabData(go, "event"))
			{
				if (words[0] != clip) continue;
				int number;
				object arg = words.Length < 3 ? null : int.TryParse(words[2], out number) ? number : (object)words[2];
				sAll.Add(new Pending { go = go, method = words[1], arg = arg, frame = Time.frameCount });
			}
		}

		// A prefab's copy shown: its clip that plays by itself.
		internal static void Shown(GameObject go)
		{
			if (go.mPrefabPath != null && !go.IsAsset) Played(go, "-");
		}

		internal static void Run()
		{
			foreach (Pending p in sAll.ToArray())
			{
				if (p.frame >= Time.frameCount) continue;
				sAll.Remove(p);
				for (Transform t = p.go.transform; t != null; t = t.parent)
					if (Messages.Send(t.gameObject, p.method, p.arg)) break;
			}
		}
	}

	// ---- sound ----

	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}

	public class AudioSource : Behaviour
	{
		bool mPlaying;
		float mStart;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		// A looping source plays until stopped; a clip (of no length here) ends at once.
		public bool isPlaying
		{
			get { return mPlaying && (loop || (clip != null && Time.time < mStart + clip.length)); }
		}

		public void Play() { mPlaying = true; mStart = Time.time; }
		public void Stop() { mPlaying = false; }
		public void Pause() { mPlaying = false; }
	}

	// ---- camera: every camera projects orthographically, as a UI camera ----

	public class Camera : Behaviour
	{
		static readonly List<Camera> sAll = new List<Camera>();

		public Camera() { sAll.Add(this); }

		// The enabled cameras of active objects (the first is the main one: no tags here).
		public static Camera[] allCameras
		{
			get
			{
				sAll.RemoveAll(c => c.mDestroyed);
				return sAll.FindAll(c => c.isActiveAndEnabled).ToArray();
			}
		}

		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				return all.Length > 0 ? all[0] : null;
			}
		}

		public float orthographicSize { get; set; } = 1f;
		public float fieldOfView { get; set; } = 60f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(l.x / (2f * orthographicSize * aspect) + 0.5f, l.y / (2f * orthographicSize) + 0.5f, l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 l = new Vector3((v.x - 0.5f) * 2f * orthographicSize * aspect, (v.y - 0.5f) * 2f * orthographicSize, v.z);
			return transform.position + transform.rotation * l;
		}

		Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect r = pixelRect;
			return new Vector3(r.width == 0f ? 0f : (s.x - r.x) / r.width, r.height == 0f ? 0f : (s.y - r.y) / r.height, s.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 v = ScreenToViewportPoint(s);
			return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, 0f)), transform.rotation * Vector3.forward);
		}
	}

	// ---- rendering ----

	public class Texture : Object
	{
		public int width { get; set; } = 2;
		public int height { get; set; } = 2;
	}

	public class Font : Object
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> mProps = new Dictionary<string, object>();

		public Texture mainTexture { get; set; }
		public void SetColor(string propertyName, Color color) { mProps[propertyName] = color; }

		internal Material Copy()
		{
			Material m = new Material { mainTexture = mainTexture, name = name };
			foreach (KeyValuePair<string, object> kv in mProps) m.mProps[kv.Key] = kv.Value;
			return m;
		}
	}

	public class Renderer : Component
	{
		Material mMaterial;
		int mOwnerID; // the renderer that made mMaterial its own (a copied renderer makes its own again)

		// The renderer's own material, made on first use as in Unity.
		public Material material
		{
			get
			{
				if (mMaterial == null || mOwnerID != GetHashCode())
				{
					mMaterial = mMaterial == null ? new Material() : mMaterial.Copy();
					mOwnerID = GetHashCode();
				}
				return mMaterial;
			}
			set
			{
				mMaterial = value;
				mOwnerID = GetHashCode();
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleSystem : Component
	{
		public void Stop(bool withChildren) { }
	}

	// ---- physics: colliders keep their state, nothing is ever hit ----

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	// The body's pose is its transform's.
	public class Rigidbody : Component
	{
		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void MoveRotation(Quaternion rot) { rotation = rot; }
	}

	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}
}
