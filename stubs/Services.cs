// Stand-in for the Unity engine's services (UnityEngine): time, input, screen, application, logging,
// saved preferences, resources, the social platform (sign-in, scores, achievements), vibration and
// web forms. Not the engine: what would reach a device or a server is kept and printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Fixed at 1280 by 720 here, where Unity reports the actual screen or window size.
	/// </summary>
	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 1f / 3;
		public static float time;
		public static float realtimeSinceStartup;
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		internal static Vector3 vMouse;
		internal static bool bDown, bHeld, bUp;
		internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition => vMouse;
		/// <summary>
		/// Only button 0 ever reports in this stub; Unity also reports the right and middle
		/// buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && bDown;
		public static bool GetMouseButton(int button) => button == 0 && (bHeld || bDown);
		public static bool GetMouseButtonUp(int button) => button == 0 && bUp;
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

		internal static void EndFrame()
		{
			bDown = bUp = false;
			keysUp.Clear();
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public enum RuntimePlatform { LinuxEditor, IPhonePlayer }

	public static class Application
	{
		public static int targetFrameRate = -1;
		/// <summary>
		/// Always true in this stub, while Unity gives true only when running inside the editor.
		/// </summary>
		public static bool isEditor => true;
		/// <summary>The editor's by default; a test may set a device's.</summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxEditor;

		public static void LoadLevel(string name) { Engine.pendingScene = name; }
		public static AsyncOperation LoadLevelAsync(string name) => Engine.pendingAsync = new AsyncOperation { sceneName = name };
		/// <summary>
		/// Prints the address instead of opening it, as Unity would.
		/// </summary>
		public static void OpenURL(string url) { Engine.Output.WriteLine("Open URL " + url); }
		public static void Quit()
		{
			Engine.Output.WriteLine("Application.Quit");
			Engine.quitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Output.WriteLine(message); }
		public static void LogWarning(object message) { Engine.Output.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Engine.Output.WriteLine("Error: " + message); }
	}

	public static class Handheld
	{
		/// <summary>
		/// Prints a line instead of vibrating the device, as Unity would.
		/// </summary>
		public static void Vibrate() { Engine.Output.WriteLine("Handheld.Vibrate"); }
	}

	/// <summary>Kept in memory; loaded from and saved to a file when the host names one.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string sFile;

		public static void UseFile(string path)
		{
			sFile = path;
			values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
		}
		public static void Save()
		{
			if (sFile != null) File.WriteAllText(sFile, JsonSerializer.Serialize(values));
		}

		static bool TryGet(string key, char type, out string v)
		{
			v = null;
			return values.TryGetValue(key, out var s) && s[0] == type && (v = s.Substring(2)) != null;
		}
		public static int GetInt(string key, int defaultValue = 0) =>
			TryGet(key, 'i', out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) =>
			TryGet(key, 'f', out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => TryGet(key, 's', out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) { values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { values[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { values[key] = "s:" + value; }
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
	}

	/// <summary>Assets by path: prefabs that the host registers (built once, outside the scene); an audio clip
	/// path that is not registered gives a blank clip of that name.</summary>
	public static class Resources
	{
		static Dictionary<string, Func<Object>> builders = new Dictionary<string, Func<Object>>();
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static void Register(string path, Func<Object> build) { builders[path] = build; loaded.Remove(path); }

		public static Object Load(string path) => Load(path, typeof(Object));
		/// <summary>
		/// A path with no registered builder gives a blank clip when an AudioClip is asked for,
		/// where Unity's Resources.Load returns null for any missing asset.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			if (loaded.TryGetValue(path, out var o) && type.IsInstanceOfType(o)) return o;
			if (builders.TryGetValue(path, out var build))
			{
				Engine.bBuildingPrefab = true;
				try { o = build(); }
				finally { Engine.bBuildingPrefab = false; }
			}
			else if (type == typeof(AudioClip)) o = new AudioClip { name = path.Substring(path.LastIndexOf('/') + 1) };
			else
			{
				Debug.LogWarning("No resource at " + path);
				return null;
			}
			return loaded[path] = o;
		}
	}

	public class LocalUser
	{
		public bool authenticated;
		/// <summary>Set by a test to make sign-in fail.</summary>
		public bool signInFails;
		public void Authenticate(Action<bool> callback)
		{
			authenticated = !signInFails;
			callback?.Invoke(authenticated);
		}
	}

	/// <summary>The platform's game service: a local user, and the best scores and progress reported,
	/// which its UI prints.</summary>
	public static class Social
	{
		public static LocalUser localUser = new LocalUser();
		public static Dictionary<string, long> scores = new Dictionary<string, long>();
		public static Dictionary<string, double> progress = new Dictionary<string, double>();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (localUser.authenticated) scores[board] = Math.Max(score, scores.TryGetValue(board, out long s) ? s : 0);
			callback?.Invoke(localUser.authenticated);
		}
		public static void ReportProgress(string id, double percent, Action<bool> callback)
		{
			if (localUser.authenticated) progress[id] = Math.Max(percent, progress.TryGetValue(id, out double p) ? p : 0);
			callback?.Invoke(localUser.authenticated);
		}
		public static void ShowLeaderboardUI()
		{
			Engine.Output.WriteLine("Leaderboards: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));
		}
		public static void ShowAchievementsUI()
		{
			Engine.Output.WriteLine("Achievements: " + string.Join(", ", progress.Select(p => p.Key + " " + p.Value + "%")));
		}
	}

	public class WWWForm
	{
		public Dictionary<string, string> fields = new Dictionary<string, string>();
		public Dictionary<string, (byte[], string)> files = new Dictionary<string, (byte[], string)>();
		public void AddField(string fieldName, string value) { fields[fieldName] = value; }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { files[fieldName] = (contents, fileName); }
	}
}
