/*
 * Sets one playback time as the _YCutOff of both the pile cap and steel pipe materials.
 */
using UnityEngine;

public class Bored_Piles_Pile_Caps_Playback : CustomAnimationPlayback
{
	public Material M_Pile_Cap;
	public Material M_Pile_Steel_Pipe;

	public override void SetAnimationPlayback(float normalizedTime)
	{
		M_Pile_Cap.SetFloat("_YCutOff",normalizedTime);
		M_Pile_Steel_Pipe.SetFloat("_YCutOff",normalizedTime);
	}
}
