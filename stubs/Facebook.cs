// Stand-in for Facebook's Unity SDK (namespaces Facebook and Facebook.MiniJSON): init and login succeed
// at once (no sign-in service here), and API calls are kept and printed instead of being posted.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod { GET, POST, DELETE }

	public class FBResult
	{
		public string Text;
		public string Error;
		public FBResult(string text, string error = null) { Text = text; Error = error; }
	}

	public static class FB
	{
		/// <summary>The posts made through API, in order.</summary>
		public static List<(string, HttpMethod, WWWForm)> posts = new List<(string, HttpMethod, WWWForm)>();
		public static bool isInitCalled;
		public static bool IsLoggedIn;

		public static void Init(InitDelegate onInitComplete)
		{
			isInitCalled = true;
			onInitComplete?.Invoke();
		}

		public static void Login(string scope, FacebookDelegate callback)
		{
			IsLoggedIn = true;
			Debug.Log("FB.Login " + scope);
			callback?.Invoke(new FBResult("{\"is_logged_in\":true}"));
		}

		public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData)
		{
			posts.Add((query, method, formData));
			Debug.Log("FB.API " + method + " " + query + ": " + string.Join(", ", formData.fields.Select(f => f.Key + "=" + f.Value)
				.Concat(formData.files.Select(f => f.Key + "=" + f.Value.Item2 + " (" + f.Value.Item1.Length + " bytes)"))));
			callback?.Invoke(new FBResult("{\"id\":\"" + posts.Count + "\"}"));
		}
	}
}

namespace Facebook.MiniJSON
{
	/// <summary>JSON text to Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool or null.</summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			try { return Convert(JsonDocument.Parse(json).RootElement); }
			catch (JsonException) { return null; }
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
