/*
 * Draws a dotted preview of an arrow's flight. Each child transform is one dot, placed by stepping
 * a simple simulation once per child: start from the root body's velocity with its x negated, add
 * one step of vForce divided by fArrowMass, then apply gravity and advance once for each dot. A
 * zero vForce hides every dot.
 */
using UnityEngine;

public class ArrowPathScript : MonoBehaviour 
{
	public Vector2 vForce = new Vector2(0, 0);
	public float fArrowMass;

	// Use this for initialization
	void Start () 
	{
		
	}

	void FixedUpdate () 
	{
        // Resets rotation each physics step so the dots are laid out in unrotated local axes.
        transform.up = new Vector3(0, 1, 0);

		if (vForce.magnitude == 0)
		{
			ShowDots(false);
		}
		else
		{
			// Figures out a new velocity based on the forces applied
			float fSpeed = Time.fixedDeltaTime * 3.4f;

			float vx, vy, pointX, pointY;

			vx = -transform.root.GetComponent<Rigidbody2D>().velocity.x;
			vy = transform.root.GetComponent<Rigidbody2D>().velocity.y;
			pointX = 0;
			pointY = 0;

			vx += vForce.x / fArrowMass * Time.fixedDeltaTime;
			vy += vForce.y / fArrowMass * Time.fixedDeltaTime;

			// Positions accumulate, so dot order follows child order, with the first child nearest
			// the origin.
			foreach (Transform tChild in transform)
			{
				vy += Physics2D.gravity.y * fSpeed;
				pointX += vx * fSpeed;
				pointY += vy * fSpeed;

				tChild.localPosition = new Vector2(pointX, pointY);

				tChild.gameObject.SetActive(true);
			}
		}
	}

	void ShowDots(bool bShown)
	{
		foreach (Transform tChild in transform)
		{
			tChild.gameObject.SetActive(bShown);
		}
	}
}
