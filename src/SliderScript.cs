/*
 * While its button is held, the thumb follows the touch along one axis and is clamped in local
 * space between fMinPos and fMaxPos, and fValue is set from the thumb's position. When the button
 * is not held, the thumb is placed from fValue, so another script can set fValue and the thumb
 * will follow.
 */
using UnityEngine;

public class SliderScript : MonoBehaviour
{
    public GameControllerScript gameController;
    public float fValue;
    public Transform ThumbTransform;
    public MenuButtonScript ButtonScript;
    public float fMinPos;
    public float fMaxPos = 1.0f;
    public bool bVerticalSlider;

    // Use this for initialization
    void Start()
    {
        // Start replaces any references set in the inspector, so the object needs a child named
        // Thumb and a MenuButtonScript on itself.
        ThumbTransform = transform.Find("Thumb");
        ButtonScript = transform.GetComponent<MenuButtonScript>();
    }

    // Update is called once per frame
    void Update()
    {
        if(ButtonScript.GetPressed() == true)
        {
            // The depth produced here is discarded, and the line below restores the thumb's own z.
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(ButtonScript.touchData.GetPosition());
            worldPos.z = ThumbTransform.position.z;
            if(bVerticalSlider == true)
                worldPos.x = ThumbTransform.position.x;
            else
                worldPos.y = ThumbTransform.position.y;

            // The thumb is first moved in world space and then clamped in local space, so fMinPos
            // and fMaxPos are measured in the parent's coordinates.
            ThumbTransform.position = worldPos;
            
            Vector3 clampPos = ThumbTransform.localPosition;

            if(bVerticalSlider == true)
            {
                clampPos.y = Mathf.Clamp(ThumbTransform.localPosition.y, fMinPos, fMaxPos);
                ThumbTransform.localPosition = clampPos;
                // The clamp happens before the ratio is taken, so the position passed to
                // RatioInRange always lies between fMinPos and fMaxPos.
                fValue = Utility.RatioInRange(ThumbTransform.localPosition.y, fMinPos, fMaxPos);
            }
            else
            {
                clampPos.x = Mathf.Clamp(ThumbTransform.localPosition.x, fMinPos, fMaxPos);
                ThumbTransform.localPosition = clampPos;
                fValue = Utility.RatioInRange(ThumbTransform.localPosition.x, fMinPos, fMaxPos);
            }

            print(fValue);
            print(fMinPos);
            
        }
        else
        {
            Vector3 newPos = ThumbTransform.localPosition;
            if(bVerticalSlider == true)
                newPos.y = Utility.Blend(fValue, fMinPos, fMaxPos);
            else
                newPos.x = Utility.Blend(fValue, fMinPos, fMaxPos);

            ThumbTransform.localPosition = newPos;
        }
    }
}
