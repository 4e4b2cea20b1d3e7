/*
 * Sets the generic floor material's _XCutOff to the given playback time.
 */
using UnityEngine;

public class Level_3_Slab_Playback : CustomAnimationPlayback
{
	public Material FloorGeneric;

	public override void SetAnimationPlayback(float normalizedTime)
	{
		FloorGeneric.SetFloat("_XCutOff", normalizedTime);
	}
}
