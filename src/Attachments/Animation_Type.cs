/*
 * Animation kinds; NONE is value 0, so an unset type turns off both configs when
 * AnimationTypeChanged runs.
 */
namespace BriraDor.Unity.Elements.Runtime.Attachments
{
	public enum Animation_Type
	{
		NONE,
		MECHANIM,
		BLENDSHAPE
	}
}
