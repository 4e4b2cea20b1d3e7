/*
 * Puts the column animator in playback mode at start, then jumps it to each normalized time.
 */
using UnityEngine;

public class Level_3_Column_Playback : CustomAnimationPlayback
{
	public Animator animator;

	public void Start()
	{
		animator.StartPlayback();
	}
	
	public override void SetAnimationPlayback(float normalizedTime)
	{
		animator.Play(0, 0, normalizedTime);
	}
}
