/*
 * Makes a score label fall with growing speed and removes it once its speed passes 15, about 1.5 s
 * at the default acceleration.
 */
using UnityEngine;

public class FishScoreScript : MonoBehaviour {

    public TextMesh ScoreText;
    float velocity;

    public float fAcceleration = 9.81f;

	void Start () {
	
	}
	
	void Update () {
        velocity += fAcceleration * Time.deltaTime;
        Vector3 tempPos = transform.position;
        tempPos.y -= velocity * Time.deltaTime;
        transform.position = tempPos;

        if (velocity > 15f)
        {
            Destroy(gameObject);
        }
	}
}
