using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Calls callbacks after a delay in real time, so they also run while the game is paused
/// (Time.timeScale 0). Its object is created on demand and again after a scene load destroys it.
/// </summary>
public class Invoker : MonoBehaviour
{
	private static Invoker instance = null;

	private class DelayedCall
	{
		public float fDueTime;
		public Invokable callback;
	}

	private List<DelayedCall> calls = new List<DelayedCall>();

	public static void InvokeDelayed(Invokable callback, float fSeconds)
	{
		if (instance == null)
		{
			instance = new GameObject("Invoker").AddComponent<Invoker>();
		}
		DelayedCall call = new DelayedCall();
		call.fDueTime = Time.realtimeSinceStartup + fSeconds;
		call.callback = callback;
		instance.calls.Add(call);
	}

	// Update is called once per frame
	void Update ()
	{
		float fNow = Time.realtimeSinceStartup;
		// Due calls are taken out first, so a callback may queue new ones.
		List<DelayedCall> due = calls.FindAll(c => c.fDueTime <= fNow);
		calls.RemoveAll(c => c.fDueTime <= fNow);
		foreach (DelayedCall call in due)
		{
			call.callback();
		}
	}
}
