/*
 * The four media kinds an attachment can carry; AUDIO is value 0 and so the default.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    public enum Attachment_Type
    {
        AUDIO,
        VIDEO,
        IMAGE,
        TEXT
    }
}
