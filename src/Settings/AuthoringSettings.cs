/*
 * ScriptableObject asset, creatable from the asset menu, that stores a phone and a desktop preview
 * choice and maps each one to a fixed float through two lookups.
 */
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Settings
{
    [CreateAssetMenu(menuName = "Bratator/Authoring Settings")]
    public class AuthoringSettings : ScriptableObject
    {
        public enum PhoneModels
        {
            Iphone = 0,
            Iphone10 = 1,
            Iphone11 = 2,
            GalaxyNote9 = 3,
        }
        
        public enum DesktopModes
        {
            Ipad = 0,
            Wide16_9 = 1,
            Standard4_3 = 2,
            Wide16_10 = 3,
            Wide21_9 = 4
        }

        public PhoneModels phonePreview;
        public DesktopModes desktopPreview;

        /// <summary>
        /// Returns the constant listed for the selected phone model. The 0.5 default is reached
        /// only when the field holds an integer outside the declared members, e.g. 7 cast to
        /// PhoneModels.
        /// </summary>
        public float PhoneRatio()
        {
            switch (phonePreview)
            {
                case PhoneModels.Iphone:
                    return 0.5622189f;
                case PhoneModels.Iphone10:
                    return 0.46182266f;
                case PhoneModels.Iphone11:
                    return 0.46205357f;
                case PhoneModels.GalaxyNote9:
                    return 0.4864865f;
                default:
                    return .5f;
            }
        }

        /// <summary>
        /// Same lookup for desktopPreview, with 1.3 returned for any undeclared value.
        /// </summary>
        public float DesktopRatio()
        {
            switch (desktopPreview)
            {
                case DesktopModes.Ipad:
                    return 1.3333f;
                case DesktopModes.Wide16_9:
                    return 1.7777778f;
                case DesktopModes.Standard4_3:
                    return 1.3333334f;
                case DesktopModes.Wide16_10:
                    return 1.6f;
                case DesktopModes.Wide21_9:
                    return 2.3333333f;
                default:
                    return 1.3f;
            }
        }
    }
}
