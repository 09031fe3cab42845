// Stand-in for the Unity player: the host's part only. It builds the first scene, runs frames in
// real time and, since there is no screen and no touch, takes plain commands on standard input:
//   screen                  prints each open panel with its active labels, inputs and buttons
//                           (an object's name with "#N" for the Nth of that name beside it)
//   click PATH [METHOD]     a touch on the object at PATH (NGUI's OnClick and the button's
//                           delegates); with METHOD, that public handler on the object's components
//                           (or its parents'), standing in for the prefab's button wiring; a
//                           handler with one parameter is handed the clicked object's component
//                           of that type (or its Transform or GameObject); a disabled button
//                           takes no touch
//   input PATH TEXT         sets that input's value
//   wait SECONDS            runs frames for that long
//   quit
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]

static class Program
{
	const float FrameTime = 1f / 30f;
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double lastFrame;

	static int Main(string[] args)
	{
		var lines = new BlockingCollection<string>();
		var reader = new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true };
		reader.Start();

		Engine.LoadScene("IntroScene");
		while (true)
		{
			RunFor(0);
			if (lines.IsCompleted) return 0;
			if (!lines.TryTake(out string command, (int)(FrameTime * 1000))) continue;
			try
			{
				if (!Execute(command.Trim())) return 0;
			}
			catch (Exception ex)
			{
				Console.WriteLine("error: " + ex.Message);
			}
			Console.Out.Flush();
		}
	}

	// Runs the frames that are due by the clock, then those of the next `seconds`.
	static void RunFor(double seconds)
	{
		double until = clock.Elapsed.TotalSeconds + seconds;
		do
		{
			double now = clock.Elapsed.TotalSeconds;
			if (now - lastFrame >= FrameTime)
			{
				Engine.Frame((float)Math.Min(now - lastFrame, 0.1));
				lastFrame = now;
			}
			else if (seconds > 0) Thread.Sleep(1);
		} while (clock.Elapsed.TotalSeconds < until);
	}

	internal static bool Execute(string command)
	{
		if (command.Length == 0) return true;
		string[] parts = command.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string rest = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "quit":
				return false;
			case "screen":
				Console.Write(Screen());
				break;
			case "wait":
				RunFor(double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
				Console.WriteLine("ok");
				break;
			case "click":
			{
				string[] a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				GameObject go = Find(a[0]);
				// A disabled button takes no touch.
				UIButton button = go.GetComponents<Component>().OfType<UIButton>().FirstOrDefault();
				if (button != null && !button.isEnabled) { Console.WriteLine("disabled"); break; }
				if (a.Length > 1) CallHandler(go, a[1]);
				else go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				Console.WriteLine("ok");
				break;
			}
			case "input":
			{
				string[] a = rest.Split(' ', 2);
				UIInput input = Find(a[0]).GetComponent<UIInput>();
				input.value = a.Length > 1 ? a[1] : "";
				Console.WriteLine("ok");
				break;
			}
			default:
				Console.WriteLine("unknown command: " + parts[0]);
				break;
		}
		return true;
	}

	static IEnumerable<UIBase> OpenPanels()
	{
		return UnityEngine.Object.FindObjectsOfType<UIBase>()
			.Where(ui => ui.gameObject.activeInHierarchy)
			.OrderBy(ui => ui.Depth);
	}

	static string Screen()
	{
		var sb = new StringBuilder();
		foreach (UIBase panel in OpenPanels())
		{
			sb.AppendLine("[" + panel.name + "]");
			foreach (Component c in panel.GetComponentsInChildren<Component>(false))
			{
				string path = PathOf(c.transform, panel.transform);
				if (c is UILabel label && label.enabled) sb.AppendLine("  label  " + path + ": " + label.text);
				else if (c is UIInput input) sb.AppendLine("  input  " + path + ": " + input.value);
				else if (c is UIButton button) sb.AppendLine("  button " + path + (button.isEnabled ? "" : " (disabled)"));
			}
		}
		return sb.ToString();
	}

	static string PathOf(Transform t, Transform panel)
	{
		var names = new List<string>();
		for (; t != null && t != panel.parent; t = t.parent) names.Insert(0, NameOf(t));
		return string.Join("/", names);
	}

	// An object's name, with "#N" after it for the Nth of the active ones of that name beside it.
	static string NameOf(Transform t)
	{
		if (t.parent == null) return t.name;
		int n = 0;
		for (int c = 0; c < t.parent.childCount && t.parent.GetChild(c) != t; c++)
			if (t.parent.GetChild(c).name == t.name && t.parent.GetChild(c).gameObject.activeInHierarchy) n++;
		return n == 0 ? t.name : t.name + "#" + n;
	}

	static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		UIBase panel = OpenPanels().FirstOrDefault(p => p.name == names[0]);
		if (panel == null) throw new Exception("no open panel " + names[0]);
		Transform t = panel.transform;
		for (int i = 1; i < names.Length; i++)
		{
			Transform next = null;
			for (int c = 0; c < t.childCount && next == null; c++)
				if (NameOf(t.GetChild(c)) == names[i] && t.GetChild(c).gameObject.activeInHierarchy) next = t.GetChild(c);
			if (next == null) throw new Exception("not found: " + path);
			t = next;
		}
		return t.gameObject;
	}

	// The handler with no parameter, or with one, which is handed the clicked object's component of
	// its type (or its Transform or GameObject), as NGUI's button wiring hands a handler its item.
	static void CallHandler(GameObject go, string method)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			foreach (MonoBehaviour mb in t.GetComponents<MonoBehaviour>())
			{
				MethodInfo m = mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
					.FirstOrDefault(h => h.Name == method && h.GetParameters().Length <= 1);
				if (m == null) continue;
				object[] args = null;
				if (m.GetParameters().Length == 1)
				{
					Type p = m.GetParameters()[0].ParameterType;
					args = new object[] { p == typeof(GameObject) ? go : (object)go.GetComponent(p) };
				}
				object r = m.Invoke(mb, args);
				if (r is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
				return;
			}
		}
		throw new Exception("no public handler " + method);
	}
}