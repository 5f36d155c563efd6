/*
 * What a trigger does when fired; UNITYEVENT is value 0 and so the default for an unset field.
 */
namespace BriraDor.Unity.Elements.Runtime.Interactions
{
	public enum TriggerAction
	{
		UNITYEVENT,
		OBJECTIVE,
		ANIMATION_ATTACHMENT,
		MEDIA_ATTACHMENT,
		MEDIA,
		ANIMATION
	}
}
