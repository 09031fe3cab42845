// Stand-in for the Unity engine: Resources and TextAsset. Unity's prefabs and scenes are editor data
// and are not written; Resources.Load answers by one rule:
//   - a data file under Engine.ResourcesPath with that path and any extension but .prefab is a TextAsset;
//   - a ScriptableObject with a data file at that path takes its serialized fields from the file's
//     JSON, as Unity's asset would hold them (an object reference is written as its Resources path);
//   - asked for art, sound or data by type (Texture, AudioClip, Font, a ScriptableObject ...), a blank
//     asset of that type named after the path;
//   - otherwise a placeholder prefab (see Placeholders.cs): a GameObject named after the path's last
//     part, carrying the component of that type name (or the type named in <path>.prefab, whose
//     further lines name the components of a field's placeholder children).
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] mBytes;

		internal TextAsset(byte[] bytes) { mBytes = bytes; }

		public string text
		{
			get
			{
				int skip = mBytes.Length >= 3 && mBytes[0] == 0xEF && mBytes[1] == 0xBB && mBytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(mBytes, skip, mBytes.Length - skip);
			}
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, GameObject> sPrefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

		// A new world: the assets loaded in the last are gone with it, so statics that hold one load anew.
		internal static void Clear()
		{
			foreach (Object asset in sCache.Values) asset.mDestroyed = true;
			sCache.Clear();
			sPrefabs.Clear();
		}

		// One placeholder prefab for each path, whatever type it is asked as.
		static GameObject Prefab(string path)
		{
			GameObject prefab;
			if (!sPrefabs.TryGetValue(path, out prefab) || prefab == null) sPrefabs[path] = prefab = Placeholders.Prefab(path);
			return prefab;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			path = path.Replace('\\', '/').Trim('/');
			Type type = systemTypeInstance ?? typeof(Object);
			string key = type.FullName + "|" + path;
			Object cached;
			if (sCache.TryGetValue(key, out cached) && cached != null) return cached;
			Object asset = Find(path, type);
			if (asset != null) sCache[key] = asset;
			return asset;
		}

		static Object Find(string path, Type type)
		{
			string last = path.Substring(path.LastIndexOf('/') + 1);
			string file = DataFile(path);
			if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
			{
				TextAsset ta = new TextAsset(File.ReadAllBytes(file));
				ta.name = last;
				return ta;
			}
			if (type == typeof(TextAsset)) return null;
			if (file != null && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
			{
				Object asset = Blank(type, last);
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
					ReadFields(asset, doc.RootElement);
				return asset;
			}
			if (type == typeof(Object) || type == typeof(GameObject)) return Prefab(path);
			if (typeof(Component).IsAssignableFrom(type)) return Prefab(path).GetComponent(type);
			if (type.IsAbstract) return null;
			return Blank(type, last);
		}

		static void ReadFields(object target, JsonElement json)
		{
			foreach (FieldInfo f in Cloner.SerializedFields(target.GetType()))
			{
				JsonElement value;
				if (json.TryGetProperty(Cloner.FieldName(f), out value)) f.SetValue(target, FromJson(value, f.FieldType));
			}
		}

		static object FromJson(JsonElement e, Type t)
		{
			if (e.ValueKind == JsonValueKind.Null) return null;
			if (t == typeof(string)) return e.GetString();
			if (t == typeof(bool)) return e.GetBoolean();
			if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
			if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t);
			if (typeof(Object).IsAssignableFrom(t)) return Load(e.GetString(), t);
			if (t.IsArray)
			{
				Array arr = Array.CreateInstance(t.GetElementType(), e.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in e.EnumerateArray()) arr.SetValue(FromJson(item, t.GetElementType()), i++);
				return arr;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement item in e.EnumerateArray()) list.Add(FromJson(item, t.GetGenericArguments()[0]));
				return list;
			}
			object o = Activator.CreateInstance(t, true);
			ReadFields(o, e);
			return o;
		}

		// A blank asset of an art, sound or data type: missing art is a blank placeholder.
		internal static Object Blank(Type type, string name)
		{
			Object o = typeof(ScriptableObject).IsAssignableFrom(type)
				? ScriptableObject.CreateInstance(type)
				: (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		// The data file at that path (any extension but .prefab and .meta), matched ignoring case.
		internal static string DataFile(string path)
		{
			string[] parts = path.Split('/');
			string dir = Engine.ResourcesPath;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				dir = Entry(dir, parts[i], true);
				if (dir == null) return null;
			}
			if (!Directory.Exists(dir)) return null;
			string last = parts[parts.Length - 1];
			foreach (string f in Directory.GetFiles(dir))
			{
				string ext = Path.GetExtension(f).ToLowerInvariant();
				if (ext == ".prefab" || ext == ".meta") continue;
				if (string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase)) return f;
			}
			return null;
		}

		// The first line of src/Resources/<path>.prefab: the component type the prefab carries.
		internal static string PrefabComponentName(string path)
		{
			string[] lines = PrefabLines(path);
			return lines.Length > 0 ? lines[0] : null;
		}

		// The further lines of src/Resources/<path>.prefab, "field Type Type ...": the placeholder
		// children that the field of the prefab's component holds, one carrying each type in turn.
		internal static Dictionary<string, string[]> PrefabFieldTypes(string path)
		{
			Dictionary<string, string[]> fields = new Dictionary<string, string[]>();
			foreach (string[] words in PrefabData(path, null))
				fields[words[0]] = words.Skip(1).ToArray();
			return fields;
		}

		static readonly string[] DataKeywords = { "children", "count", "value", "event", "parent", "label" };

		// The data lines of src/Resources/<path>.prefab that start with the keyword (without it), or
		// with a null keyword the field lines.
		internal static IEnumerable<string[]> PrefabData(string path, string keyword)
		{
			string[] lines = PrefabLines(path);
			for (int i = 1; i < lines.Length; i++)
			{
				string[] words = lines[i].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (keyword == null ? !DataKeywords.Contains(words[0]) : words[0] == keyword)
					yield return keyword == null ? words : words.Skip(1).ToArray();
			}
		}

		// The keyword's data lines of the placeholder prefabs that go stands in, nearest first.
		internal static IEnumerable<string[]> PrefabData(GameObject go, string keyword)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (t.mGameObject.mPrefabPath != null)
					foreach (string[] words in PrefabData(t.mGameObject.mPrefabPath, keyword))
						yield return words;
		}

		static string[] PrefabLines(string path)
		{
			string[] parts = path.Split('/');
			string dir = Engine.ResourcesPath;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				dir = Entry(dir, parts[i], true);
				if (dir == null) return new string[0];
			}
			string f = Entry(dir, parts[parts.Length - 1] + ".prefab", false);
			if (f == null) return new string[0];
			return File.ReadAllLines(f).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
		}

		static string Entry(string dir, string name, bool directory)
		{
			if (!Directory.Exists(dir)) return null;
			string exact = Path.Combine(dir, name);
			if (directory ? Directory.Exists(exact) : File.Exists(exact)) return exact;
			foreach (string e in directory ? Directory.GetDirectories(dir) : Directory.GetFiles(dir))
				if (string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase)) return e;
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.mProgress = 1f;
			op.mDone = true;
			return op;
		}

		public static Object GetBuiltinResource(Type type, string path) { return Blank(type, Path.GetFileNameWithoutExtension(path)); }
	}
}
