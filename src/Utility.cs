using UnityEngine;

/// <summary>
/// Small helpers shared by the scripts: ratios, number text, camera edges, level loading and event
/// tracking.
/// </summary>
public static class Utility
{
	// Where value lies between min and max, as 0..1 (clamped).
	public static float RatioInRange(this float value, float min, float max)
	{
		return Mathf.Clamp01((value - min) / (max - min));
	}

	// The value a ratio (0..1) gives between min and max.
	public static float Blend(float ratio, float min, float max)
	{
		return min + (max - min) * ratio;
	}

	// 1234 gives "1,234".
	public static string FormatNumberWithCommas(int iNumber)
	{
		return iNumber.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
	}

	public static string ToStringWithCommas(this int iNumber)
	{
		return FormatNumberWithCommas(iNumber);
	}

	// Half the camera's view width in world units.
	public static float GetLocalPositionOfCameraEdge(Camera cam)
	{
		return cam.orthographicSize * cam.aspect;
	}

	public static float GetAspectRatio()
	{
		return (float)Screen.width / Screen.height;
	}

	public static void LoadLevel(string sLevel)
	{
		Application.LoadLevel(sLevel);
	}

	// No analytics service: the event is only logged.
	public static void TrackEvent(string sEvent)
	{
		Debug.Log("Event: " + sEvent);
	}
}
