// Stand-in for the Unity engine: the placeholders that stand for Unity's prefabs and scenes.
//   - A prefab (Resources.Load) is a GameObject named after the path's last part, carrying the component
//     of that type name where a loaded assembly has one, or the type named in Resources/<path>.prefab.
//     That file's further lines, "field Type Type ...", give a field its children, one carrying each
//     named component in turn (an item row's prefab of each kind).
//     It is an asset: not in the scene, its Awake never runs; Instantiate makes the live copy.
//   - A scene (Application.LoadLevel / Engine.LoadScene) is a live GameObject named after the scene,
//     carrying the component of that name, by the same rule.
//   - A placeholder and its copies answer GetComponent<T>() / GetComponentInChildren<T>() for any
//     component type by adding it on the first ask, except that a placeholder child whose placeholder
//     parent carries a T answers with the parent's (a component made a child for its field finds
//     the component that made it, as parts of one prefab object do). GetComponentsInChildren<T>()
//     that finds none adds 11 placeholder children carrying it (a campaign's eleven chapters are
//     the longest row the game indexes).
//   - The public or [SerializeField] fields of GameObject or component type on its components (the whole
//     class chain) that are still null are filled with placeholder children named after the field; an
//     array or List of such a type gets 5 children, named after the field with 0..4 appended. An
//     array of a [Serializable] class gets 5 elements, and a field of one an element: an element's
//     first GameObject field is a child named after the element, and its other object fields are
//     placeholder children of that one. Where the element type has a serialized field of a top-level enum type (its role: the
//     item or language it stands for), the array instead gets one element for each distinct value
//     of that enum (in Enum.GetValues order), with the field set to it. A List of such a class stays
//     empty, unless the prefab's data gives its count. Children's components are filled the same
//     way, to 3 levels under the component that asked and never again for a type already being
//     filled further up (so there is no endless nesting). Fields of an abstract type or interface,
//     which cannot be added, are left null. A single field of a
//     [Serializable] class gets one element, as an array's.
//   - The prefab's data file (Resources/<path>.prefab) may say more of it, a line each:
//       children Type N     GetComponentsInChildren<Type> under it that finds none adds N children
//                           (Parent/Type: only under the object named Parent)
//       count field N       an array or List field under it gets N elements (the 5 above); a
//                           GameObject or Transform field, N empty children
//       parent field F ...  the objects of its component's fields F are children of field's object
//       label PATH TEXT     the label at PATH under the prefab shows TEXT, the prefab's own text
//       value field VALUE   the prefab's component's serialized field holds VALUE (field.member:
//                           that member of the component in the field, or of each in its array;
//                           an array's VALUE has its elements apart by commas). A scene's data file
//                           (Resources/<scene>.prefab) may give values as well, and Type.field a
//                           field of another component that the scene's object carries.
//       event Clip Method [Arg]   an animation event (see Components.cs)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		const int ArrayCount = 5;
		const int ChildrenCount = 11;
		const int MaxDepth = 3;

		internal static GameObject Prefab(string path)
		{
			string last = path.Substring(path.LastIndexOf('/') + 1);
			string typeName = Resources.PrefabComponentName(path) ?? last;
			GameObject go = new GameObject(last);
			go.mAsset = true;
			go.mPlaceholder = true;
			go.mPrefabPath = path;
			Type t = Engine.FindComponentType(typeName);
			if (t != null)
			{
				Component c = Engine.AddComponent(go, t, false);
				if (c != null) Fill(c, 0, new List<Type>(), Resources.PrefabFieldTypes(path));
				foreach (string[] words in Resources.PrefabData(path, "value"))
					SetValue(c, words[0], words[1]);
			}
			// A "label PATH TEXT" line: the label at PATH under the prefab shows the text it holds.
			Type label = Engine.FindComponentType("UILabel");
			foreach (string[] words in Resources.PrefabData(path, "label"))
				label.GetProperty("text").SetValue(go.transform.Find(words[0]).gameObject.GetComponent(label), string.Join(" ", words.Skip(1)));
			return go;
		}

		// A "parent field FIELD ..." line: the objects of the FIELDs of c are put under the object of field.
		static void Reparent(Component c)
		{
			foreach (string[] words in Resources.PrefabData(c.gameObject, "parent"))
			{
				Transform parent = FieldTransform(c, words[0]);
				if (parent == null) continue;
				foreach (string name in words.Skip(1))
					FieldTransform(c, name).SetParent(parent, false);
			}
		}

		static Transform FieldTransform(Component c, string name)
		{
			foreach (FieldInfo f in Cloner.SerializedFields(c.GetType()))
				if (Cloner.FieldName(f) == name)
					return f.GetValue(c) is GameObject go ? go.transform : (f.GetValue(c) as Component)?.transform;
			return null;
		}

		// A "value field VALUE" line: the serialized field of the prefab's component set from its text;
		// "value field.member VALUE" sets that member of the component the field holds (of each one,
		// for an array).
		static void SetValue(Component c, string field, string value)
		{
			int dot = field.IndexOf('.');
			foreach (FieldInfo f in Cloner.SerializedFields(c.GetType()))
			{
				if (dot >= 0 && Cloner.FieldName(f) == field.Substring(0, dot))
					foreach (object o in f.GetValue(c) as IEnumerable ?? new[] { f.GetValue(c) })
						SetValue((Component)o, field.Substring(dot + 1), value);
				if (Cloner.FieldName(f) != field) continue;
				f.SetValue(c, f.FieldType.IsArray ? Values(f.FieldType.GetElementType(), value.Split(',')) : Value(f.FieldType, value));
			}
		}

		// A value's text as a bool, number, enum or string; an array's, its elements apart by commas.
		static object Value(Type type, string value)
		{
			return type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		static Array Values(Type type, string[] values)
		{
			Array arr = Array.CreateInstance(type, values.Length);
			for (int i = 0; i < values.Length; i++) arr.SetValue(Value(type, values[i]), i);
			return arr;
		}

		// The count a "children Type N" or "count field N" line of the prefab data gives, or the default.
		static int DataCount(GameObject go, string keyword, string name, int count)
		{
			foreach (string[] words in Resources.PrefabData(go, keyword))
				if (words[0] == name) return int.Parse(words[1]);
			return count;
		}

		// GetComponentsInChildren on a placeholder that finds none: 11 placeholder children carrying
		// the type (or as many as a "children Type N" line says), named after it with 0..10 appended.
		internal static List<Component> AddAskedChildren(GameObject go, Type type)
		{
			List<Component> list = new List<Component>();
			if (Concrete(type) == null) return list;
			int count = DataCount(go, "children", go.name + "/" + type.Name, DataCount(go, "children", type.Name, ChildrenCount));
			for (int i = 0; i < count; i++) list.Add((Component)Child(go, type.Name + i, type, 0, new List<Type>()));
			return list;
		}

		internal static GameObject BuildScene(string name)
		{
			GameObject go = new GameObject(name);
			go.mActiveSelf = false;
			go.mPlaceholder = true;
			string typeName = Resources.PrefabComponentName(name) ?? name;
			Type t = Engine.FindComponentType(typeName);
			Component c = t != null ? Add(go, t) : null;
			if (c != null)
				foreach (string[] words in Resources.PrefabData(name, "value"))
				{
					// Type.field: a field of another component the scene's object carries
					int dot = words[0].IndexOf('.');
					Type other = dot > 0 && Cloner.SerializedFields(t).All(f => Cloner.FieldName(f) != words[0].Substring(0, dot)) ? Engine.FindComponentType(words[0].Substring(0, dot)) : null;
					SetValue(other != null ? go.GetComponent(other) : c, other != null ? words[0].Substring(dot + 1) : words[0], words[1]);
				}
			go.SetActive(true);
			return go;
		}

		// GetComponent on a placeholder: the component is added on the first ask.
		// A placeholder child asked for a type its placeholder parent carries gets the parent's: the
		// child was made for a field of that object, and the two stand for one object of the prefab.
		internal static Component AddAsked(GameObject go, Type type)
		{
			Type t = Concrete(type);
			if (t == null) return null;
			Transform parent = go.transform.parent;
			if (parent != null && parent.gameObject.mPlaceholder)
				foreach (Component pc in parent.gameObject.GetComponents(type)) return pc;
			Component c = Engine.AddComponent(go, t, false);
			if (c == null) return null;
			Fill(c, 0, new List<Type>());
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && go.activeInHierarchy) Engine.Wake(mb);
			return c;
		}

		static Component Add(GameObject go, Type type)
		{
			Component c = Engine.AddComponent(go, type, false);
			if (c != null) Fill(c, 0, new List<Type>());
			return c;
		}

		// A component type that can be added: abstract types and interfaces give null.
		static Type Concrete(Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
			return type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) ? null : type;
		}

		static bool IsObjectType(Type t)
		{
			return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
		}

		// Fills the null GameObject/component fields of c with placeholder children.
		// A prefab's data file may name the components of a field's children (fieldTypes).
		static void Fill(Component c, int depth, List<Type> filling, Dictionary<string, string[]> fieldTypes = null)
		{
			Type type = c.GetType();
			if (type.Assembly == typeof(Engine).Assembly || depth > MaxDepth || filling.Contains(type)) return;
			filling.Add(type);
			foreach (FieldInfo f in Cloner.SerializedFields(type))
			{
				Type ft = f.FieldType;
				string[] named;
				if (fieldTypes != null && fieldTypes.TryGetValue(Cloner.FieldName(f), out named))
				{
					Type et = ft.IsArray ? ft.GetElementType() : ft;
					Array arr = Array.CreateInstance(et, named.Length);
					for (int i = 0; i < named.Length; i++)
					{
						Component nc = (Component)Child(c.gameObject, Cloner.FieldName(f) + (ft.IsArray ? i.ToString() : ""), Engine.FindComponentType(named[i]), depth, filling);
						arr.SetValue(et == typeof(GameObject) ? (object)nc.gameObject : nc, i);
					}
					f.SetValue(c, ft.IsArray ? arr : arr.GetValue(0));
				}
				else if (IsObjectType(ft))
				{
					if (f.GetValue(c) as Object == null) f.SetValue(c, Child(c.gameObject, Cloner.FieldName(f), ft, depth, filling));
					// "count field N" on a GameObject or Transform field: N empty children under it
					if (ft == typeof(GameObject) || ft == typeof(Transform))
					{
						Transform root = ft == typeof(Transform) ? (Transform)f.GetValue(c) : ((GameObject)f.GetValue(c)).transform;
						for (int i = root.childCount; i < DataCount(c.gameObject, "count", Cloner.FieldName(f), 0); i++)
							Child(root.gameObject, Cloner.FieldName(f) + i, typeof(GameObject), depth, filling);
					}
				}
				else if (ft.IsArray && ft.GetArrayRank() == 1 && (IsObjectType(ft.GetElementType()) || IsSerializableClass(ft.GetElementType())))
				{
					Array arr = f.GetValue(c) as Array;
					if (arr != null && arr.Length > 0) continue;
					Type et = ft.GetElementType();
					FieldInfo key = KeyField(et);
					Array keys = KeyValues(key, DataCount(c.gameObject, "count", Cloner.FieldName(f), ArrayCount));
					arr = Array.CreateInstance(et, keys.Length);
					for (int i = 0; i < keys.Length; i++)
					{
						string name = Cloner.FieldName(f) + i;
						object element = IsObjectType(et) ? Child(c.gameObject, name, et, depth, filling) : Element(c.gameObject, name, et, depth, filling);
						if (key != null && element != null) key.SetValue(element, keys.GetValue(i));
						arr.SetValue(element, i);
					}
					f.SetValue(c, arr);
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && (IsObjectType(ft.GetGenericArguments()[0]) || IsSerializableClass(ft.GetGenericArguments()[0])))
				{
					IList list = f.GetValue(c) as IList;
					if (list != null && list.Count > 0) continue;
					if (list == null) list = (IList)Activator.CreateInstance(ft);
					Type et = ft.GetGenericArguments()[0];
					int count = DataCount(c.gameObject, "count", Cloner.FieldName(f), IsObjectType(et) ? ArrayCount : 0);
					for (int i = 0; i < count; i++)
						list.Add(IsObjectType(et) ? Child(c.gameObject, Cloner.FieldName(f) + i, et, depth, filling) : Element(c.gameObject, Cloner.FieldName(f) + i, et, depth, filling));
					f.SetValue(c, list);
				}
				else if (ft.Assembly == type.Assembly && IsSerializableClass(ft))
				{
					if (f.GetValue(c) == null) f.SetValue(c, Element(c.gameObject, Cloner.FieldName(f), ft, depth, filling));
				}
			}
			Reparent(c);
			filling.Remove(type);
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.GetConstructor(Type.EmptyTypes) != null;
		}

		// The key of an array's elements: the element type's first serialized field of a top-level enum
		// type (the element's role, such as the item or language it stands for).
		static FieldInfo KeyField(Type elementType)
		{
			if (elementType == typeof(GameObject)) return null;
			foreach (FieldInfo f in Cloner.SerializedFields(elementType))
				if (f.FieldType.IsEnum && f.FieldType.DeclaringType == null) return f;
			return null;
		}

		// One element for each distinct value of the key's enum, in Enum.GetValues order; without a
		// key, count (5, or what a "count field N" line says).
		static Array KeyValues(FieldInfo key, int count)
		{
			if (key == null) return new object[count];
			List<object> values = new List<object>();
			foreach (object v in Enum.GetValues(key.FieldType))
				if (!values.Contains(v)) values.Add(v);
			return values.ToArray();
		}

		// An element of an array of a [Serializable] class: its first GameObject field is a child
		// named after the element, and its other GameObject/component fields are placeholder
		// children of that child.
		static object Element(GameObject parent, string name, Type type, int depth, List<Type> filling)
		{
			object e = Activator.CreateInstance(type);
			GameObject group = (GameObject)Child(parent, name, typeof(GameObject), depth, filling);
			bool rootTaken = false;
			foreach (FieldInfo f in Cloner.SerializedFields(type))
			{
				if (f.FieldType == typeof(GameObject) && !rootTaken) { f.SetValue(e, group); rootTaken = true; }
				else if (IsObjectType(f.FieldType)) f.SetValue(e, Child(group, Cloner.FieldName(f), f.FieldType, depth, filling));
			}
			return e;
		}

		static object Child(GameObject parent, string name, Type type, int depth, List<Type> filling)
		{
			Type ct = type == typeof(GameObject) ? null : Concrete(type);
			if (type != typeof(GameObject) && ct == null) return null;
			GameObject go = new GameObject(name);
			go.mPlaceholder = true;
			go.mActiveSelf = false;
			go.transform.SetParent(parent.transform, false);
			object r = go;
			if (ct == typeof(Transform)) r = go.transform;
			else if (ct != null)
			{
				Component c = Engine.AddComponent(go, ct, false);
				if (c != null) Fill(c, depth + 1, filling);
				r = c;
			}
			go.SetActive(true);
			return r;
		}
	}
}
