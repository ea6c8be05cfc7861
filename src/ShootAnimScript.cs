/*
 * Each public method sets the same bool parameters on both animators, so the character and the
 * bow-and-arrow state machines move through reload and draw in step.
 */
using UnityEngine;

public class ShootAnimScript : MonoBehaviour 
{
	public Animator animCharacter;
	public Animator animBowArrow;

	public void ReloadComplete ()
	{
		animCharacter.SetBool("IdleComplete", false);
		animBowArrow.SetBool("IdleComplete", false);
		animCharacter.SetBool("ReadyToShoot", true);
		animBowArrow.SetBool("ReadyToShoot", true);
	}
	public void DrawComplete ()
	{
		animCharacter.SetBool("DrawComplete", true);
		animBowArrow.SetBool("DrawComplete", true);
	}
	public void Idle ()
	{
	}
}
