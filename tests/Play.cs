using System.IO;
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
		typeof(Inventory).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Time.timeScale = 1;
		Engine.Output = output;
		Engine.Errors.Clear();
		Player.Start(sScene);
	}

	protected static void Tap(string sName) { Assert.True(Player.Tap(sName), sName + " is not on screen"); }
	protected static void Wait(float fSeconds) { Engine.RunFor(fSeconds); }
	protected static T Find<T>(string sName) where T : Component => GameObject.Find(sName).GetComponent<T>();
	protected static string Text(string sName) => Find<TextMesh>(sName).text;
}
