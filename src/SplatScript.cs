using UnityEngine;

/// <summary>
/// Grows the object by 2.5 percent per frame unless the game is paused.
/// </summary>
public class SplatScript : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Zero time scale means paused; growth is per frame, not per second, so it is faster at
		// higher frame rates.
		if(Time.timeScale > 0)
			transform.localScale *= 1.025f;
	}
}
