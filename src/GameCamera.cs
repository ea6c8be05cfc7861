using UnityEngine;

/// <summary>
/// In LateUpdate, after targets have moved, the camera's x is set from the target, the camera edge
/// offset, the aspect ratio and a fixed 10. Its y and z stay unchanged.
/// </summary>
public class GameCamera : MonoBehaviour {

    public Transform target;

    float y;
    float x;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void LateUpdate () {
        if (target)
        {
            x = target.position.x - Utility.GetLocalPositionOfCameraEdge(Camera.main) + (Utility.GetAspectRatio() * 2);
            x += 10f;

            y = transform.position.y;
            transform.position = new Vector3(x, y, transform.position.z);
        }
    }

    public void SetTarget(Transform t)
    {
        target = t;
    }
}
