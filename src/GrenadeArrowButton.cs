/*
 * In-game button that loads a grenade arrow from inventory, but only while none is already loaded.
 */
using UnityEngine;

public class GrenadeArrowButton : MenuButtonScript
{
    public TextMesh CountText;

    void Start()
    {
        base.Start();

        CountText.text = Utility.FormatNumberWithCommas(Inventory.Instance.GetGrenadeArrowCount());

        OnClick += (sender) =>
        {
            if (!WeaponController.Instance.bGrenadeArrowLoaded)
            {
                if (Inventory.Instance.ConsumeGrenadeArrow())
                {
                    WeaponController.Instance.LoadGrenadeArrow();
                }
                // Refreshed after every attempt, including when ConsumeGrenadeArrow returns false.
                CountText.text = Utility.FormatNumberWithCommas(Inventory.Instance.GetGrenadeArrowCount());
            }
        };
    }
}
