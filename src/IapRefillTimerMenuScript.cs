/*
 * Purchase menu for refilling the round timer; it reuses IapMenuScript's handling and tells
 * GameControllerScript to keep playing when the refill product is bought.
 */
using UnityEngine;

public class IapRefillTimerMenuScript : IapMenuScript {

	public static IapRefillTimerMenuScript Instance = null;

	public override void OnEnable()
	{
		base.OnEnable();
	}

	// Use this for initialization
	void Start () {
		Instance = this;
		base.BindButtons();
	}

	public override void PurchaseSuccessful (string productIdentifier)
	{
		base.PurchaseSuccessful(productIdentifier);

		if(productIdentifier == "selrelia.kamikazekarp.refill_timer")
		{
			GameControllerScript.Instance.KeepPlaying();
		}
	}

	
	// Update is called once per frame
	void Update () {
	
	}
}
