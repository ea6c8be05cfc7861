using UnityEngine;

/// <summary>
/// A bar (timer, reload, achievement progress) whose fill moves quickly toward fTargetRatio (0..1).
/// It moves in real time, so meters in paused menus still move.
/// </summary>
public class MenuMeterScript : MonoBehaviour
{
	public float fTargetRatio = 1.0f;
	public Transform Fill;
	// Bar lengths per second.
	public float fSpeed = 4.0f;

	private float fCurrentRatio;
	private float fLastTime;

	// Use this for initialization
	void Start ()
	{
		fCurrentRatio = Mathf.Clamp01(fTargetRatio);
		fLastTime = Time.realtimeSinceStartup;
		UpdateFill();
	}

	// Update is called once per frame
	void Update ()
	{
		float fNow = Time.realtimeSinceStartup;
		float fStep = fSpeed * (fNow - fLastTime);
		fLastTime = fNow;

		float fDiff = Mathf.Clamp01(fTargetRatio) - fCurrentRatio;
		if (Mathf.Abs(fDiff) <= fStep)
			fCurrentRatio += fDiff;
		else
			fCurrentRatio += fDiff > 0 ? fStep : -fStep;
		UpdateFill();
	}

	void UpdateFill ()
	{
		if (Fill != null)
		{
			Vector3 scale = Fill.localScale;
			scale.x = fCurrentRatio;
			Fill.localScale = scale;
		}
	}
}
