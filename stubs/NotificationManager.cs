// Stand-in for the device's local notifications: one scheduled notification per message, printed.
using System.Collections.Generic;
using UnityEngine;

public class NotificationManager
{
	static NotificationManager instance;
	/// <summary>Message to seconds from scheduling.</summary>
	public Dictionary<string, float> scheduled = new Dictionary<string, float>();

	public static NotificationManager Instance => instance ?? (instance = new NotificationManager());

	public void ScheduleOrUpdateNotification(string message, float delay)
	{
		Debug.Log((scheduled.ContainsKey(message) ? "Notification moved to " : "Notification in ") + delay + ": " + message);
		scheduled[message] = delay;
	}
}
