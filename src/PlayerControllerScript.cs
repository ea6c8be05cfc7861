/*
 * Each frame Update applies the rocking rotation. LateUpdate then runs BuildLevel after movement,
 * and BuildLevel moves at most one background tile per frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rocks the boat about its z axis and recycles background tiles to extend the level.
/// </summary>
public class PlayerControllerScript : MonoBehaviour 
{
	[HideInInspector]
	public float fTimeElapsed = 0.0f;

	public float fBoatRockFrequency = 2.0f;
	public float fBoatRockMagnitude = 1.0f;
	public List<Transform> backgrounds = new List<Transform>();
	// Use this for initialization
	void Start ()
	{
	}
	
	void FixedUpdate () 
	{
	}
	
	void Update () 
	{
		fTimeElapsed += Time.deltaTime;

		// With frequency 2 and magnitude 1, the angle swings between -1 and 1 degrees, and one
		// full cycle takes π seconds (about 3.14 s).
		float fBoatRockSin = Mathf.Sin(Time.time * fBoatRockFrequency) * fBoatRockMagnitude;
		transform.rotation = Quaternion.Euler(0.0f, 0.0f, fBoatRockSin);
	}
	void LateUpdate ()
	{
		BuildLevel();
	}
	void BuildLevel ()
	{
		// Assumes the list is non-empty; an empty list throws here.
		Transform lastBackground = backgrounds[backgrounds.Count - 1];
		if(transform.position.x > lastBackground.position.x)
		{
			Transform firstBackground = backgrounds[0];
			// Places the front tile so that its AttachmentPointStart lands on the last tile's
			// AttachmentPointEnd, using the start point's local offset as the distance to move.
			firstBackground.position = lastBackground.Find("AttachmentPointEnd").position - firstBackground.Find("AttachmentPointStart").localPosition;
			// Rotating the list keeps the tile placed farthest along at the end, ready for the
			// next comparison.
			backgrounds.RemoveAt(0);
			backgrounds.Add(firstBackground);
		}
	}
}
