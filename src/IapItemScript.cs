using UnityEngine;

/// <summary>
/// A store product button in an IAP menu: its product id, the coins it credits and its labels.
/// </summary>
public class IapItemScript : MenuButtonScript
{
	public string ProductID;
	public int iCoins;
	public TextMesh DescriptionText;
	public TextMesh PriceText;
}
