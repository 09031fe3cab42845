// Stand-in for the Unity engine: MonoBehaviour (coroutines and Invoke; its messages Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable, OnDestroy are called by the frame loop in Engine.cs) and
// ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken;      // Awake has run
		internal bool mOnEnabled;   // OnEnable has run without a matching OnDisable
		internal bool mStarted;     // Start has run
		internal bool mStartQueued;

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }


		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }
		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine); }
		public void StopAllCoroutines() { Coroutines.StopAll(this); }

		// ---- Invoke ----

		public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time); }
		public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		internal static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Messages.Call(so, "Awake");
			Messages.Call(so, "OnEnable");
			return so;
		}
	}
}
