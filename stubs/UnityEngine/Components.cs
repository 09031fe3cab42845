// Stand-in for the Unity engine: the built-in components and assets (animation, sound, camera,
// renderers, materials, textures, fonts, particles, colliders, rigidbodies, physics). They keep the
// state the code sets and reads and simulate nothing: no rendering, no sound, no physics. There are no
// animation or sound clips, so a clip ends as soon as it starts: what is played is playing for the
// frame it was started in, and an Animator is back in its entry state ("idle") the frame after.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// ---- animation ----

	public struct AnimatorStateInfo
	{
		internal string mName;
		internal float mNormalizedTime;

		public bool IsName(string name) { return mName == name || (mName != null && mName.EndsWith("." + name)); }
		public float normalizedTime { get { return mNormalizedTime; } }
		public float length { get { return 0f; } }
		public bool loop { get { return false; } }
		public int nameHash { get { return Animator.StringToHash(mName ?? ""); } }
		public int shortNameHash { get { return nameHash; } }
		public int fullPathHash { get { return nameHash; } }
		public int tagHash { get { return 0; } }
		public bool IsTag(string tag) { return false; }
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class Animator : Behaviour
	{
		internal const string EntryState = "idle";
		readonly Dictionary<string, object> mParams = new Dictionary<string, object>();
		string mState;
		int mStateFrame = -1;

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }

		public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			mState = stateName;
			mStateFrame = Time.frameCount;
		}

		public void Play(int stateNameHash) { Play(stateNameHash.ToString()); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash.ToString()); }
		public void Play(int stateNameHash, int layer, float normalizedTime) { Play(stateNameHash.ToString()); }

		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			bool playing = mState != null && mStateFrame == Time.frameCount;
			return new AnimatorStateInfo { mName = playing ? mState : EntryState, mNormalizedTime = playing ? 0f : 1f };
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public bool IsInTransition(int layerIndex) { return false; }

		public void SetBool(string name, bool value) { mParams[name] = value; }
		public bool GetBool(string name) { object v; return mParams.TryGetValue(name, out v) && v is bool && (bool)v; }
		public void SetInteger(string name, int value) { mParams[name] = value; }
		public int GetInteger(string name) { object v; return mParams.TryGetValue(name, out v) && v is int ? (int)v : 0; }
		public void SetFloat(string name, float value) { mParams[name] = value; }
		public float GetFloat(string name) { object v; return mParams.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public void SetTrigger(string name) { mParams[name] = true; }
		public void ResetTrigger(string name) { mParams.Remove(name); }
		public void Rebind() { mParams.Clear(); mState = null; }
		public void Update(float deltaTime) { }
	}

	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0,
		CullUpdateTransforms = 1,
		CullCompletely = 2
	}

	public enum AnimatorUpdateMode
	{
		Normal = 0,
		AnimatePhysics = 1,
		UnscaledTime = 2
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public class AnimationClip : Object
	{
		public float length { get { return 0f; } }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		public string name { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float length { get { return 0f; } }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationClip clip { get; set; }
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();
		string mPlaying;
		int mPlayFrame = -1;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		public bool isPlaying { get { return mPlaying != null && mPlayFrame == Time.frameCount; } }
		public bool IsPlaying(string name) { return isPlaying && mPlaying == name; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!mStates.TryGetValue(name, out s)) mStates[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		public bool Play() { return Play(clip != null ? clip.name : "", PlayMode.StopSameLayer); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			mPlaying = animation;
			mPlayFrame = Time.frameCount;
			return true;
		}

		public bool Play(PlayMode mode) { return Play(); }
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Stop() { mPlaying = null; }
		public void Stop(string name) { if (mPlaying == name) mPlaying = null; }
		public void Rewind() { }
		public void Rewind(string name) { }
		public void Sample() { }
		public void AddClip(AnimationClip clip, string newName) { this[newName].clip = clip; }
		public AnimationClip GetClip(string name) { AnimationState s; return mStates.TryGetValue(name, out s) ? s.clip : null; }
		public int GetClipCount() { return mStates.Count; }
		public IEnumerator GetEnumerator() { return new List<AnimationState>(mStates.Values).GetEnumerator(); }
	}

	// ---- sound ----

	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
		public int samples { get { return 0; } }
		public int channels { get { return 1; } }
		public int frequency { get { return 44100; } }
	}

	public class AudioSource : Behaviour
	{
		bool mPlaying;
		float mStart;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public float time { get; set; }

		// A looping source plays until stopped; a clip (of no length here) ends at once.
		public bool isPlaying
		{
			get { return mPlaying && (loop || (clip != null && Time.time < mStart + clip.length)); }
		}

		public void Play() { mPlaying = true; mStart = Time.time; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { mPlaying = false; }
		public void Pause() { mPlaying = false; }
		public void UnPause() { mPlaying = true; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	// ---- camera ----

	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	// Every camera projects orthographically, as a UI camera: no perspective.
	public class Camera : Behaviour
	{
		static readonly List<Camera> sAll = new List<Camera>();

		public Camera() { sAll.Add(this); }

		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public static Camera current { get { return main; } }

		public static Camera[] allCameras
		{
			get
			{
				sAll.RemoveAll(c => c.mDestroyed);
				return sAll.FindAll(c => c.isActiveAndEnabled).ToArray();
			}
		}

		public static int allCamerasCount { get { return allCameras.Length; } }

		public static int GetAllCameras(Camera[] cameras)
		{
			Camera[] all = allCameras;
			int n = Math.Min(all.Length, cameras.Length);
			Array.Copy(all, cameras, n);
			return n;
		}

		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 1f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		public bool useOcclusionCulling { get; set; } = true;

		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } set { } }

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

		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect r = pixelRect;
			return new Vector3(r.width == 0f ? 0f : (s.x - r.x) / r.width, r.height == 0f ? 0f : (s.y - r.y) / r.height, s.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }

		public Ray ViewportPointToRay(Vector3 v)
		{
			return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.rotation * Vector3.forward);
		}

		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }

		public void Render() { }
	}

	// ---- rendering ----

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name) { return name == null ? 0 : name.GetHashCode(); }
		public bool isSupported { get { return true; } }
		public int renderQueue { get { return 2000; } }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> mProps = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			foreach (KeyValuePair<string, object> kv in source.mProps) mProps[kv.Key] = kv.Value;
			name = source.name;
		}

		public Material(string contents) { }

		internal Material() { }

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public int passCount { get { return 1; } }
		public string[] shaderKeywords { get; set; } = new string[0];

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;

		public bool HasProperty(string propertyName) { return mProps.ContainsKey(propertyName); }
		public void SetColor(string propertyName, Color color) { mProps[propertyName] = color; }
		public Color GetColor(string propertyName) { object v; return mProps.TryGetValue(propertyName, out v) && v is Color ? (Color)v : Color.white; }
		public void SetFloat(string propertyName, float value) { mProps[propertyName] = value; }
		public float GetFloat(string propertyName) { object v; return mProps.TryGetValue(propertyName, out v) && v is float ? (float)v : 0f; }
		public void SetInt(string propertyName, int value) { mProps[propertyName] = value; }
		public int GetInt(string propertyName) { object v; return mProps.TryGetValue(propertyName, out v) && v is int ? (int)v : 0; }
		public void SetVector(string propertyName, Vector4 vector) { mProps[propertyName] = vector; }
		public Vector4 GetVector(string propertyName) { object v; return mProps.TryGetValue(propertyName, out v) && v is Vector4 ? (Vector4)v : Vector4.zero; }
		public void SetTexture(string propertyName, Texture texture) { mProps[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { object v; return mProps.TryGetValue(propertyName, out v) ? v as Texture : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { mProps[propertyName + "_ST_offset"] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { mProps[propertyName + "_ST_scale"] = scale; }
		public void SetMatrix(string propertyName, Matrix4x4 matrix) { mProps[propertyName] = matrix; }
		public void SetPass(int pass) { }
		public void CopyPropertiesFromMaterial(Material mat) { foreach (KeyValuePair<string, object> kv in mat.mProps) mProps[kv.Key] = kv.Value; }
		public void EnableKeyword(string keyword) { }
		public void DisableKeyword(string keyword) { }
	}

	public class Renderer : Component
	{
		Material mMaterial;
		Material[] mShared = new Material[0];

		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Material sharedMaterial
		{
			get { return mShared.Length > 0 ? mShared[0] : null; }
			set { mShared = new[] { value }; mMaterial = null; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])mShared.Clone(); }
			set { mShared = value ?? new Material[0]; mMaterial = null; }
		}

		// The renderer's own copy, made on first use as in Unity.
		public Material material
		{
			get
			{
				if (mMaterial == null)
				{
					Material shared = sharedMaterial;
					mMaterial = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material((Shader)null);
					mShared = new[] { mMaterial };
				}
				return mMaterial;
			}
			set { sharedMaterial = value; mMaterial = value; }
		}

		public Material[] materials
		{
			get { Material m = material; return (Material[])mShared.Clone(); }
			set { sharedMaterials = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public int[] triangles { get; set; } = new int[0];
		public int vertexCount { get { return vertices.Length; } }
		public Bounds bounds { get; set; }
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; }
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
		public void MarkDynamic() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		Color[] mPixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			mPixels = new Color[Math.Max(0, width * height)];
		}

		internal Texture2D() : this(2, 2) { }

		public TextureFormat format { get; private set; }

		public static Texture2D whiteTexture
		{
			get
			{
				Texture2D t = new Texture2D(4, 4);
				for (int i = 0; i < t.mPixels.Length; i++) t.mPixels[i] = Color.white;
				return t;
			}
		}

		public static Texture2D blackTexture
		{
			get
			{
				Texture2D t = new Texture2D(4, 4);
				for (int i = 0; i < t.mPixels.Length; i++) t.mPixels[i] = Color.black;
				return t;
			}
		}

		public Color GetPixel(int x, int y)
		{
			if (mPixels.Length == 0) return Color.clear;
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return mPixels[y * width + x];
		}

		public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * width), (int)(v * height)); }

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) mPixels[y * width + x] = color;
		}

		public Color[] GetPixels() { return (Color[])mPixels.Clone(); }
		public void SetPixels(Color[] colors) { if (colors != null && colors.Length == mPixels.Length) mPixels = (Color[])colors.Clone(); }

		public Color32[] GetPixels32()
		{
			Color32[] r = new Color32[mPixels.Length];
			for (int i = 0; i < r.Length; i++) r[i] = mPixels[i];
			return r;
		}

		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length != mPixels.Length) return;
			for (int i = 0; i < colors.Length; i++) mPixels[i] = colors[i];
		}

		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			mPixels = new Color[Math.Max(0, width * height)];
			return true;
		}

		// No image decoding: the texture keeps its size and reports success for any bytes.
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }

		public byte[] EncodeToPNG() { return new byte[0]; }
		public byte[] EncodeToJPG() { return new byte[0]; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture active { get; set; }
		public bool Create() { return true; }
		public void Release() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
		public Vector2 pivot { get; set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot };
		}
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	public struct CharacterInfo
	{
		public int index;
		public int size;
		public FontStyle style;
		public float width;
		public Rect uv;
		public Rect vert;
		public bool flipped;
		public int advance { get { return (int)width; } set { width = value; } }
	}

	// A font without glyphs: every character measures half the asked size wide.
	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }

		public Material material { get; set; }
		public string[] fontNames { get; set; } = new string[0];
		public bool dynamic { get { return true; } }
		public int fontSize { get { return 16; } }
		public int lineHeight { get { return 16; } }
		public int ascent { get { return 13; } }

		public bool HasCharacter(char c) { return true; }
		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size) { }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }

		public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, 16, FontStyle.Normal); }
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }

		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			if (size <= 0) size = 16;
			info = new CharacterInfo
			{
				index = ch,
				size = size,
				style = style,
				width = size / 2,
				vert = new Rect(0f, 0f, size / 2, -size),
				uv = new Rect(0f, 0f, 0f, 0f)
			};
			return true;
		}

		public static event Action<Font> textureRebuilt;
		internal static void Rebuilt(Font f) { if (textureRebuilt != null) textureRebuilt(f); }
	}

	// ---- particles ----

	public class ParticleSystem : Component
	{
		bool mPlaying;

		public bool playOnAwake { get; set; } = true;
		public bool loop { get; set; }
		public float duration { get; set; } = 5f;
		public float startDelay { get; set; }
		public float playbackSpeed { get; set; } = 1f;
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public int maxParticles { get; set; } = 1000;
		public int particleCount { get { return 0; } }
		public float time { get; set; }
		public bool isPlaying { get { return mPlaying; } }
		public bool isStopped { get { return !mPlaying; } }
		public bool isPaused { get { return false; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			mPlaying = true;
			if (withChildren) foreach (ParticleSystem p in Children()) p.mPlaying = true;
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			mPlaying = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.mPlaying = false;
		}

		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { Stop(withChildren); }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
		public bool IsAlive() { return mPlaying; }
		public bool IsAlive(bool withChildren) { return mPlaying; }
		public void Emit(int count) { }

		ParticleSystem[] Children() { return GetComponentsInChildren<ParticleSystem>(true); }
	}

	// ---- physics: colliders keep their state, nothing is ever hit ----

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 offset { get; set; }
		public Vector2 center { get { return offset; } set { offset = value; } }
	}

	public enum RigidbodyConstraints
	{
		None = 0,
		FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		Vector3 mPosition;
		Quaternion mRotation = Quaternion.identity;
		bool mOwnPose;

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }

		// The body's pose is its transform's.
		public Vector3 position
		{
			get { return transform != null ? transform.position : mPosition; }
			set { if (transform != null) transform.position = value; else mPosition = value; }
		}

		public Quaternion rotation
		{
			get { return transform != null ? transform.rotation : mRotation; }
			set { if (transform != null) transform.rotation = value; else mRotation = value; }
		}

		public void MovePosition(Vector3 position) { this.position = position; }
		public void MoveRotation(Quaternion rot) { rotation = rot; }
		public void AddForce(Vector3 force) { }
		public void AddForce(Vector3 force, ForceMode mode) { }
		public void AddTorque(Vector3 torque) { }
		public void Sleep() { }
		public void WakeUp() { }
		public bool IsSleeping() { return true; }
	}

	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
		public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public struct Plane
	{
		Vector3 m_Normal;
		float m_Distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_Normal = inNormal.normalized;
			m_Distance = -Vector3.Dot(m_Normal, inPoint);
		}

		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }

		public bool Raycast(Ray ray, out float enter)
		{
			float a = Vector3.Dot(ray.direction, m_Normal);
			float num = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
			if (Mathf.Approximately(a, 0f)) { enter = 0f; return false; }
			enter = num / a;
			return enter > 0f;
		}

		public float GetDistanceToPoint(Vector3 inPt) { return Vector3.Dot(m_Normal, inPt) + m_Distance; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int IgnoreRaycastLayer = 4;
		public const int AllLayers = -1;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray) { return false; }
		public static bool Raycast(Ray ray, float maxDistance) { return false; }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
	}

	public struct LayerMask
	{
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		static readonly string[] sNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static string LayerToName(int layer) { return layer >= 0 && layer < sNames.Length ? sNames[layer] : ""; }

		public static int NameToLayer(string layerName) { return Array.IndexOf(sNames, layerName); }
	}
}
