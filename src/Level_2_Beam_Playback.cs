/*
 * Sets the beam material's _XCutOff to the given playback time.
 */
using UnityEngine;

public class Level_2_Beam_Playback : CustomAnimationPlayback
{
	public Material Beam;

	public override void SetAnimationPlayback(float normalizedTime)
	{
		Beam.SetFloat("_XCutOff",normalizedTime);
	}
}
