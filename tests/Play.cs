using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene as the player builds it, with fresh saved data, and acts through the engine's input.
/// </summary>
public abstract class Play
{
	protected StringWriter output = new StringWriter();

	protected void Start(string sScene)
	{
		PlayerPrefs.DeleteAll();
		Social.localUser = new LocalUser();
		Social.scores.Clear();
		Social.progress.Clear();
		Facebook.FB.isInitCalled = Facebook.FB.IsLoggedIn = false;
		Facebook.FB.posts.Clear();
		Drarador.Iap.IapManager.PurchasableItems = null;
		Application.platform = RuntimePlatform.LinuxEditor;
		Engine.quitRequested = false;
		Saved();
		typeof(GameCenterManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Time.timeScale = 1;
		Random.InitState(1);
		Engine.Output = output;
		Engine.Errors.Clear();
		Player.Start(sScene);
	}

	/// <summary>The inventory as read anew from saved data.</summary>
	protected static Inventory Saved()
	{
		typeof(Inventory).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		return Inventory.Instance;
	}

	protected static void Tap(string sName) { Assert.True(Player.Tap(sName), sName + " is not on screen"); }
	protected static void Wait(float fSeconds) { Engine.RunFor(fSeconds); }
	protected static T Find<T>(string sName) where T : Component => GameObject.Find(sName).GetComponent<T>();
	protected static string Text(string sName) => Find<TextMesh>(sName).text;
}

/// <summary>Round helpers: a fish held still where it was put, and a touch held and released at a world point.</summary>
public abstract class RoundPlay : Play
{
	protected static GameObject Spawn(string sPrefab, float x, float y)
	{
		Vector3 vBoat = GameObject.Find("PlayerPrefab").transform.position;
		var go = (GameObject)Object.Instantiate(Resources.Load(sPrefab), vBoat + new Vector3(x, y, 0), Quaternion.identity);
		var rb = go.GetComponent<Rigidbody2D>();
		rb.gravityScale = 0;
		return go;
	}

	protected static GameObject[] Arrows() => Engine.SceneObjects.Where(o => o.GetComponent<ArrowScript>() != null).ToArray();

	protected static void Shoot(Vector3 vWorld)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(vWorld);
		Engine.MouseDown(p.x, p.y);
		Engine.RunFrame();
		Engine.MouseMove(p.x, p.y);
		Engine.RunFrame();
		Engine.MouseUp();
		Engine.RunFrame();
	}
}
