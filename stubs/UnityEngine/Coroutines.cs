// Stand-in for the Unity engine: messages by reflection on their names, coroutines and Invoke, and
// the yield instructions (WaitForSeconds, WaitForEndOfFrame, Coroutine, AsyncOperation; any
// IEnumerator yielded runs nested, a WWW is waited on until done).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitOn;     // what the coroutine waits for
		internal int resumeFrame;   // not before this frame
		internal float resumeTime;  // WaitForSeconds: not before this Time.time
		internal bool endOfFrame;
		internal bool done;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool mDone;
		internal float mProgress;

		public bool isDone { get { return mDone; } }
		public float progress { get { return mProgress; } }
	}

	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> sMethods = new Dictionary<(Type, string, int), MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// The method of that name with that many parameters, on the class or any base class.
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			(Type, string, int) key = (type, name, parameters);
			MethodInfo found;
			if (sMethods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length != parameters) continue;
					found = m;
					break;
				}
				if (found != null) break;
			}
			sMethods[key] = found;
			return found;
		}

		// Calls a message with no parameter; a Start returning IEnumerator runs as a coroutine.
		internal static void Call(object target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 0);
			if (m == null) return;
			Invoke(target, m, null);
		}

		static void Invoke(object target, MethodInfo m, object[] args)
		{
			object r;
			try { r = m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
			catch (ArgumentException e) { Debug.LogException(e); return; }
			IEnumerator routine = r as IEnumerator;
			MonoBehaviour mb = target as MonoBehaviour;
			// Any message whose method returns an IEnumerator is started here as a coroutine,
			// Update and Awake included. Unity runs only some messages, such as Start, that way,
			// and it reports a script error for an Update written as a coroutine.
			if (routine != null && mb != null) mb.StartCoroutine(routine);
		}

		// SendMessage to each behaviour of an object active in the hierarchy; true when one had it.
		internal static bool Send(GameObject go, string name, object value)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.mDestroyed) continue;
				MethodInfo m = null;
				if (value != null)
				{
					m = FindMethod(mb.GetType(), name, 1);
					if (m != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) m = null;
				}
				if (m == null) m = FindMethod(mb.GetType(), name, 0);
				if (m == null && value == null) m = FindMethod(mb.GetType(), name, 1);
				if (m == null) continue;
				any = true;
				object[] args = null;
				if (m.GetParameters().Length == 1)
				{
					Type pt = m.GetParameters()[0].ParameterType;
					args = new object[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
				}
				Invoke(mb, m, args);
			}
			return any;
		}
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> sAll = new List<Coroutine>();

		internal static void Clear() { sAll.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.mDestroyed || !owner.mGameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			co.stack.Push(routine);
			sAll.Add(co);
			Step(co);
			return co;
		}

		// Runs the coroutine up to its next wait.
		static void Step(Coroutine co)
		{
			co.waitOn = null;
			co.endOfFrame = false;
			while (!co.done)
			{
				if (co.owner.mDestroyed) { Finish(co); return; }
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0)
					{
						Finish(co);
						// whoever waits on this coroutine goes on in the same frame
						foreach (Coroutine w in sAll.ToArray())
							if (w.waitOn == co && !w.done) Step(w);
						return;
					}
					continue;
				}
				object cur = top.Current;
				IEnumerator nested = cur as IEnumerator;
				if (nested != null) { co.stack.Push(nested); continue; }
				Coroutine other = cur as Coroutine;
				if (other != null && other.done) continue;
				co.waitOn = cur;
				co.resumeFrame = Time.frameCount + 1;
				WaitForSeconds wfs = cur as WaitForSeconds;
				if (wfs != null) co.resumeTime = Time.time + wfs.m_Seconds;
				co.endOfFrame = cur is WaitForEndOfFrame;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			co.stack.Clear();
			sAll.Remove(co);
		}

		static bool Ready(Coroutine co)
		{
			object w = co.waitOn;
			if (w is WaitForEndOfFrame) return false;
			Coroutine other = w as Coroutine;
			if (other != null) return other.done;
			if (Time.frameCount < co.resumeFrame) return false;
			if (w is WaitForSeconds) return Time.time >= co.resumeTime;
			AsyncOperation op = w as AsyncOperation;
			if (op != null) return op.isDone;
			WWW www = w as WWW;
			if (www != null) return www.isDone;
			return true;
		}

		internal static void RunFrame()
		{
			foreach (Coroutine co in sAll.ToArray())
				if (!co.done && Ready(co)) Step(co);
		}

		internal static void RunEndOfFrame()
		{
			foreach (Coroutine co in sAll.ToArray())
				if (!co.done && co.endOfFrame) Step(co);
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in sAll.ToArray())
				if (co.owner == owner && co.routine == routine) Finish(co);
		}

		internal static void Stop(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && routine.owner == owner) Finish(routine);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in sAll.ToArray())
				if (co.owner == owner) Finish(co);
		}
	}

	internal static class Invokes
	{
		class Pending
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
		}

		static readonly List<Pending> sAll = new List<Pending>();

		internal static void Clear() { sAll.Clear(); }

		internal static void Add(MonoBehaviour owner, string method, float time)
		{
			sAll.Add(new Pending { owner = owner, method = method, time = Time.time + time });
		}

		internal static void Cancel(MonoBehaviour owner, string method)
		{
			sAll.RemoveAll(p => p.owner == (object)owner && (method == null || p.method == method));
		}

		internal static void Run()
		{
			foreach (Pending p in sAll.ToArray())
			{
				if (!sAll.Contains(p) || p.time > Time.time) continue;
				if (p.owner.mDestroyed) { sAll.Remove(p); continue; }
				sAll.Remove(p);
				// A name with no matching parameterless method is skipped without any log here,
				// while Unity logs an error that the invoked method couldn't be called.
				Messages.Call(p.owner, p.method);
			}
		}
	}
}
