/*
 * Sets the exterior wall material's _YCutOff to the given playback time.
 */
using UnityEngine;

public class Roof_Walls_Playback : CustomAnimationPlayback
{
	public Material BasicWallExterior;

	public override void SetAnimationPlayback(float normalizedTime)
	{
		BasicWallExterior.SetFloat("_YCutOff",normalizedTime);
	}
}
