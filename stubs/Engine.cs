// Stand-in for the Unity engine's frame loop (UnityEngine): the messages it sends to scripts, fixed
// physics steps, Invoke, coroutines, destroys and scene loads, plus the few calls a host program makes
// (register a scene builder, load a scene, run frames, feed the mouse and keys). Not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Where logs, played sounds, opened URLs and scene loads are printed.</summary>
		public static TextWriter Output = Console.Out;
		/// <summary>Exceptions thrown by scripts; the engine logs them and goes on, as Unity does.</summary>
		public static List<string> Errors = new List<string>();
		public static string sceneName = "";
		public static bool quitRequested;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static int iHold;
		internal static bool bBuildingPrefab;
		internal static List<(MonoBehaviour, string, float)> invokes = new List<(MonoBehaviour, string, float)>();
		static List<Coroutine> nextFrame = new List<Coroutine>(), endOfFrame = new List<Coroutine>();
		static List<(Object, float)> destroys = new List<(Object, float)>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<string> sceneOrder = new List<string>();
		internal static string pendingScene;
		internal static AsyncOperation pendingAsync;
		static double fFixedAccumulator;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
			if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
		}

		/// <summary>The loaded scene's objects, in creation order.</summary>
		public static IEnumerable<GameObject> SceneObjects => objects.Where(o => Object.Alive(o));

		/// <summary>Builds a scene, the old one's objects destroyed first, then Awake/OnEnable and OnLevelWasLoaded.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out var build)) { Log("No scene named " + name); return; }
			foreach (var go in objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			invokes.Clear(); nextFrame.Clear(); endOfFrame.Clear(); destroys.Clear();
			Physics2D.contacts.Clear();
			pendingScene = null; pendingAsync = null;
			sceneName = name;
			Log("Scene " + name + " loaded");
			iHold++;
			try { build(); }
			finally { iHold--; }
			foreach (var go in objects.ToArray())
				if (go.transform.parent == null) Activate(go);
			foreach (var go in objects.ToArray())
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour mb && go.activeInHierarchy) Send(mb, "OnLevelWasLoaded", sceneOrder.IndexOf(name));
		}

		/// <summary>Runs one frame at the target frame rate.</summary>
		public static void RunFrame()
		{
			// Each frame advances real time by exactly one frame at the target rate rather than by
			// the wall clock, as Unity does. A 60 fps setting therefore gives steps of exactly
			// 1/60 s.
			float dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
			Time.realtimeSinceStartup += dt;
			float scaled = Mathf.Min(dt, Time.maximumDeltaTime) * Time.timeScale;

			RunStarts();
			fFixedAccumulator += scaled;
			while (Time.timeScale > 0 && fFixedAccumulator >= Time.fixedDeltaTime - 1e-6)
			{
				fFixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				SendAll("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = scaled;
			Time.time += scaled;
			RunStarts();
			SendAll("Update");
			foreach (var inv in invokes.Where(i => i.Item3 <= Time.time + 1e-4f).ToList())
			{
				invokes.Remove(inv);
				if (Object.Alive(inv.Item1)) Send(inv.Item1, inv.Item2);
			}
			Resume(nextFrame);
			RunStarts();
			SendAll("LateUpdate");
			foreach (var go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToArray()) c.Tick(scaled);
			Resume(endOfFrame);
			foreach (var d in destroys.Where(d => d.Item2 <= Time.time + 1e-4f).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.Item1);
			}
			Input.EndFrame();
			if (pendingAsync != null && pendingAsync.allowSceneActivation) pendingScene = pendingAsync.sceneName;
			if (pendingScene != null) LoadScene(pendingScene);
		}

		public static void RunFor(float seconds)
		{
			int iFrames = (int)Math.Round(seconds * (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60));
			for (int i = 0; i < iFrames && !quitRequested; i++) RunFrame();
		}

		public static void MouseDown(float x, float y) { Input.vMouse = new Vector3(x, y, 0); Input.bDown = Input.bHeld = true; }
		public static void MouseMove(float x, float y) { Input.vMouse = new Vector3(x, y, 0); }
		public static void MouseUp() { Input.bUp = true; Input.bHeld = false; }
		public static void KeyUp(KeyCode key) { Input.keysUp.Add(key); }

		internal static void Log(string s) { Output.WriteLine(s); }

		internal static void Register(GameObject go)
		{
			if (bBuildingPrefab) go.bPrefab = true;
			else objects.Add(go);
		}

		static IEnumerable<GameObject> Tree(GameObject root)
		{
			yield return root;
			foreach (var child in root.transform.children.ToArray())
				foreach (var go in Tree(child.gameObject)) yield return go;
		}

		/// <summary>Awake (once) and OnEnable for the scripts of a tree that is now active.</summary>
		internal static void Activate(GameObject root)
		{
			if (iHold > 0 || root.bPrefab || !root.activeInHierarchy) return;
			foreach (var go in Tree(root))
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToArray()) Enable(c);
		}

		internal static void Enable(Component c)
		{
			if (iHold > 0 || !(c is MonoBehaviour mb) || c.go.bPrefab || !Object.Alive(c)) return;
			if (!mb.bAwoken) { mb.bAwoken = true; Send(mb, "Awake"); }
			if (mb.enabled && !mb.bOnEnableSent && Object.Alive(mb)) { mb.bOnEnableSent = true; Send(mb, "OnEnable"); }
		}

		internal static void Deactivate(GameObject root)
		{
			if (!root.activeInHierarchy) return;
			foreach (var go in Tree(root))
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToArray())
						if (c is MonoBehaviour mb) SendDisable(mb);
		}

		internal static void SendDisable(MonoBehaviour mb)
		{
			if (!mb.bOnEnableSent) return;
			mb.bOnEnableSent = false;
			Send(mb, "OnDisable");
		}

		static void RunStarts()
		{
			foreach (var go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToArray())
						if (c is MonoBehaviour mb && mb.enabled && mb.bAwoken && !mb.bStarted && Object.Alive(mb))
						{
							mb.bStarted = true;
							Send(mb, "Start");
						}
		}

		static void SendAll(string message)
		{
			foreach (var go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToArray())
						if (c is MonoBehaviour mb && mb.enabled && mb.bStarted && Object.Alive(mb) && go.activeInHierarchy) Send(mb, message);
		}

		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		/// <summary>Calls a script's message by name, as the engine does; an exception is logged.</summary>
		internal static void Send(MonoBehaviour mb, string name, object arg = null)
		{
			var m = Find(mb.GetType(), name);
			if (m == null) return;
			try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Fail(mb.GetType().Name + "." + name, e.InnerException); }
		}

		static void Fail(string where, Exception e)
		{
			string s = where + ": " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
			Errors.Add(s);
			Log("Exception in " + s);
		}

		internal static void Step(Coroutine co)
		{
			if (!Object.Alive(co.owner) || !co.owner.gameObject.activeInHierarchy) return;
			bool bMore;
			try { bMore = co.routine.MoveNext(); }
			catch (Exception e) { Fail(co.owner.GetType().Name + " coroutine", e); return; }
			// Any yielded value other than WaitForEndOfFrame resumes on the next frame. Unity also
			// waits out a WaitForSeconds or a nested coroutine before resuming.
			if (bMore) (co.routine.Current is WaitForEndOfFrame ? endOfFrame : nextFrame).Add(co);
		}

		static void Resume(List<Coroutine> list)
		{
			var run = list.ToArray();
			list.Clear();
			foreach (var co in run) Step(co);
		}

		internal static void Destroy(Object o, float t)
		{
			if (!Object.Alive(o)) return;
			destroys.Add((o, Time.time + t));
		}

		static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			// Destroyed scripts get OnDisable here but never OnDestroy, unlike Unity, which also
			// sends OnDestroy to the scripts it destroys.
			if (o is GameObject go)
			{
				Deactivate(go);
				foreach (var g in Tree(go).ToArray())
				{
					g.bDestroyed = true;
					foreach (var c in g.components) c.bDestroyed = true;
					objects.Remove(g);
				}
				go.transform.SetParent(null, false);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb && c.go.activeInHierarchy) SendDisable(mb);
				c.bDestroyed = true;
				c.go.components.Remove(c);
			}
			else o.bDestroyed = true;
		}
	}

	public class AsyncOperation
	{
		internal string sceneName;
		public bool allowSceneActivation = true;
	}
}
