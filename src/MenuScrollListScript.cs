using UnityEngine;

/// <summary>
/// A scrolling list in a menu (the achievements list); only named as a field type, nothing calls it.
/// </summary>
public class MenuScrollListScript : MonoBehaviour
{
}
