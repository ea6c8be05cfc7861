/*
 * In-game button that spends one helmet from inventory when fewer than two hits remain.
 */
using UnityEngine;

public class HelmetButton : MenuButtonScript
{
    public TextMesh CountText;

    void Start()
    {
        base.Start();

        CountText.text = Utility.FormatNumberWithCommas(Inventory.Instance.GetHelmetCount());

        OnClick += (sender) =>
        {
            if (HelmetScript.Instance.iHitsRemaining < 2)
            {
                if (Inventory.Instance.ConsumeHelmet())
                {
                    // Resets protection to two hits rather than adding to what remains.
                    HelmetScript.Instance.EnableHelmet(2);
                }
                CountText.text = Utility.FormatNumberWithCommas(Inventory.Instance.GetHelmetCount());
            }
        };
    }
}
