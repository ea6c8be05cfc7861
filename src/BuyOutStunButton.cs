/*
 * In-game button that pays the character controller's current daze buyout cost to end the daze, or
 * shows the HUD's not-enough-coins menu.
 */
using UnityEngine;

public class BuyOutStunButton : MenuButtonScript
{
    // Use this for initialization
    void Start()
    {
        base.Start();

        OnClick += (sender) =>
            {
                int iCurrency;
                if (VirtualCurrencyManager.Spend(CharacterControllerScript.Instance.GetBuyOutDazeAmount(), out iCurrency, 0))
                {
                    CharacterControllerScript.Instance.BuyOutDaze();
                }
                else
                {
                    HUDScript.Instance.ShowNotEnoughCoinsMenu(iCurrency);
                }
            };
    }
}
