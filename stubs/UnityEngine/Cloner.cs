// Stand-in for the Unity engine: Object.Instantiate. It copies as Unity's serialization would:
//   - the whole hierarchy of the object (names, active flags, tags, layers, local transforms, child order);
//   - each component field by field over its whole class chain: the serialized fields (public, or
//     [SerializeField], not [NonSerialized], not static/readonly, plus auto-property backing fields) of a
//     serializable type (primitives, enums, strings, structs, engine objects, [Serializable] classes, and
//     arrays or Lists of those); the engine's own components copy all their state;
//   - a reference to an object or component inside the copied hierarchy points at its copy, others stay;
//     arrays and Lists are new collections with each element copied by the same rule;
//   - [Serializable] classes are new instances copied field by field (to a depth of 7, as Unity);
//     delegates are kept, with a target inside the hierarchy remapped to its copy;
//   - other fields (Dictionary, non-serializable classes, private state) are not copied: the copy keeps
//     what its own constructor and field initializers gave it, as in Unity.
// The copy's root is named "<name>(Clone)" and gets Awake/OnEnable when it is active, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, List<FieldInfo>> sSerialized = new Dictionary<Type, List<FieldInfo>>();
		static readonly Dictionary<Type, List<FieldInfo>> sAll = new Dictionary<Type, List<FieldInfo>>();

		internal static Object Clone(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component) srcGo = ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			if (srcGo == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root = CopyTree(srcGo, map);
			root.name = srcGo.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> kv in new List<KeyValuePair<Object, Object>>(map))
			{
				Component sc = kv.Key as Component;
				if (sc != null && !(sc is Transform)) CopyFields(sc, kv.Value, map);
			}
			root.mActiveSelf = false;
			root.SetActive(srcGo.mActiveSelf);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.mActiveSelf = false;
			go.mPlaceholder = src.mPlaceholder;
			go.mPrefabPath = src.mPrefabPath;
			go.layer = src.layer;
			map[src] = go;
			Transform st = src.transform, dt = go.transform;
			dt.mLocalPosition = st.mLocalPosition;
			dt.mLocalRotation = st.mLocalRotation;
			dt.mLocalScale = st.mLocalScale;
			map[st] = dt;
			foreach (Component c in src.mComponents)
			{
				if (c is Transform || c.mDestroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.mGameObject = go;
				go.mComponents.Add(copy);
				Engine.Registered(copy);
				Behaviour sb = c as Behaviour;
				if (sb != null) ((Behaviour)copy).mEnabled = sb.mEnabled;
				map[c] = copy;
			}
			foreach (Transform child in st.mChildren)
			{
				if (child.mDestroyed) continue;
				GameObject cc = CopyTree(child.mGameObject, map);
				cc.transform.mParent = dt;
				dt.mChildren.Add(cc.transform);
				cc.mActiveSelf = child.mGameObject.mActiveSelf;
			}
			go.mActiveSelf = src.mActiveSelf;
			return go;
		}

		// The name a placeholder child takes after its field (a property's name for its backing field).
		internal static string FieldName(FieldInfo f)
		{
			string n = f.Name;
			if (n.StartsWith("<"))
			{
				int end = n.IndexOf('>');
				if (end > 1) return n.Substring(1, end - 1);
			}
			return n;
		}

		static bool IsBase(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component)
				|| t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
		}

		// The fields Unity would serialize over the class chain (plus auto-property backing fields).
		internal static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> list;
			if (sSerialized.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; !IsBase(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					bool backing = f.Name.StartsWith("<") && f.IsDefined(typeof(CompilerGeneratedAttribute), false);
					if (f.IsPublic || backing || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
				}
			}
			sSerialized[type] = list;
			return list;
		}

		static List<FieldInfo> AllFields(Type type)
		{
			List<FieldInfo> list;
			if (sAll.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; !IsBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
					if (!f.IsInitOnly && !f.IsLiteral) list.Add(f);
			sAll[type] = list;
			return list;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			Type type = src.GetType();
			bool engineType = type.Assembly == typeof(Engine).Assembly;
			foreach (FieldInfo f in engineType ? AllFields(type) : SerializedFields(type))
			{
				if (!engineType && !SerializableType(f.FieldType, 0)) continue;
				f.SetValue(dst, Copy(f.GetValue(src), map, 0, engineType));
			}
		}

		// What Unity serializes: primitives, enums, strings, structs, engine objects, [Serializable]
		// classes, and one-level arrays or Lists of those (delegates too, here).
		static bool SerializableType(Type t, int nesting)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return true;
			if (t.IsArray) return nesting == 0 && t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return nesting == 0 && SerializableType(t.GetGenericArguments()[0], 1);
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth, bool engineType)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object copy;
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			Delegate d = v as Delegate;
			if (d != null) return Remap(d, map);
			if (depth > 7) return null;
			Array arr = v as Array;
			if (arr != null)
			{
				if (arr.Rank != 1) return v;
				Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) na.SetValue(Copy(arr.GetValue(i), map, depth + 1, engineType), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(Copy(e, map, depth + 1, engineType));
				return nl;
			}
			if (engineType || !t.IsDefined(typeof(SerializableAttribute), false)) return v;
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			object n = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
			foreach (FieldInfo f in SerializedFields(t))
				if (SerializableType(f.FieldType, 0)) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1, false));
			return n;
		}

		static Delegate Remap(Delegate d, Dictionary<Object, Object> map)
		{
			Delegate result = null;
			foreach (Delegate part in d.GetInvocationList())
			{
				Object target = part.Target as Object;
				Object copy;
				Delegate nd = part;
				if (!ReferenceEquals(target, null) && map.TryGetValue(target, out copy))
					nd = Delegate.CreateDelegate(part.GetType(), copy, part.Method);
				result = Delegate.Combine(result, nd);
			}
			return result;
		}

		class ReferenceComparer : IEqualityComparer<Object>
		{
			internal static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
		}
	}
}
