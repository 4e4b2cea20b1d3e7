/*
 * Sets the same _XCutOff value on four roof materials at once, keeping the deck, the 160mm floor
 * and both round steel materials in step.
 */
using UnityEngine;

public class Roof_Slab_Playback : CustomAnimationPlayback
{
	public Material FloorConcreteDeck;
	
	public Material Floor160mm;

	public Material M_HSS_Round_1;
	
	public Material M_HSS_Round_2;

	public override void SetAnimationPlayback(float normalizedTime)
	{
		FloorConcreteDeck.SetFloat("_XCutOff",normalizedTime);
		Floor160mm.SetFloat("_XCutOff",normalizedTime);
		M_HSS_Round_1.SetFloat("_XCutOff",normalizedTime);
		M_HSS_Round_2.SetFloat("_XCutOff",normalizedTime);
	}
}
