/*
 * Serializable pair of a texture and a text, edited in a text area of 5 to 10 lines.
 */
using System;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    [Serializable]
    public class ImageCompletion
    {
        public Texture2D displayImage;
        [TextArea(5, 10)]
        public string displayText;
    }
}
