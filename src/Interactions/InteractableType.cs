/*
 * Kinds of interactable control; JOYSTICKSLIDER is value 0 and so the default for an unset field.
 */
namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    public enum InteractableType
    {
        JOYSTICKSLIDER,
		SLIDER,
        GRAB_WHEEL,
        TWIST_ROTATOR,
        JOYSTICK,
        PHYSICAL_PICKABLE,
        FREE_ROTATOR
    }
}
