using UnityEngine;

/// <summary>
/// Where the finger is while a button is held.
/// </summary>
public class TouchData
{
	public Vector3 GetPosition ()
	{
		return Input.mousePosition;
	}
}

/// <summary>
/// Base of every menu button. It takes its own taps: pressed when a touch lands on its own collider
/// (the nearest one under the touch), clicked when the touch is released there. A disabled or inactive
/// button, or one behind another collider, takes none. A toggle flips its state on click.
/// </summary>
public class MenuButtonScript : MonoBehaviour
{
	public delegate void ButtonCallback(MenuButtonScript sender);
	public event ButtonCallback OnClick;
	public event ButtonCallback OnPress;

	public MonoBehaviour userData;
	public bool bToggle = false;
	public TouchData touchData = new TouchData();

	private bool bPressed = false;
	private bool bToggled = false;

	// Use this for initialization
	public void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetMouseButtonDown(0) && TouchIsOnMe())
		{
			bPressed = true;
			if (OnPress != null)
				OnPress(this);
		}
		
		if (Input.GetMouseButtonUp(0) && bPressed)
		{
			bPressed = false;
			if (TouchIsOnMe())
			{
				if (bToggle)
					bToggled = !bToggled;
				if (OnClick != null)
					OnClick(this);
			}
		}
	}
	
	void OnDisable ()
	{
		bPressed = false;
	}
	
	bool TouchIsOnMe ()
	{
		RaycastHit hit;
		return Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.gameObject == gameObject;
	}
	
	public void SetToggled (bool bToggledState)
	{
		bToggled = bToggledState;
	}
	
	/// <summary>
	/// A toggle's state; any other button is pressed while the touch is held on it.
	/// </summary>
	public bool GetPressed ()
	{
		return bToggle ? bToggled : bPressed;
	}
}
