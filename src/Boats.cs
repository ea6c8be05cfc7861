using UnityEngine;

/// <summary>
/// Shop data for one boat. Its purchased state is read from the inventory by userPrefIndex at
/// start.
/// </summary>
public class Boats : MonoBehaviour {

	public int userPrefIndex;
	public int price;
	public bool purchased;
	public bool selected;
	public float speed;
	public int fishJumpIncreasePercent;
	public string desc;
	// Use this for initialization
	void Start () {
		purchased = Inventory.Instance.BoatPurchased(userPrefIndex);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
