// Stand-in for the Odin Inspector attributes package (Sirenix.OdinInspector), which no registry serves.
// The attributes only mark fields for the editor's inspector; the dropdown types hold the items the
// inspector would list.
using System;
using System.Collections.Generic;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class EnumToggleButtonsAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HorizontalGroupAttribute : Attribute
    {
        internal readonly string GroupID;
        public float LabelWidth;

        public HorizontalGroupAttribute(string group)
        {
            GroupID = group;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class LabelTextAttribute : Attribute
    {
        internal readonly string Text;

        public LabelTextAttribute(string text)
        {
            Text = text;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class LabelWidthAttribute : Attribute
    {
        internal readonly float Width;

        public LabelWidthAttribute(float width)
        {
            Width = width;
        }
    }

    /// <summary>
    /// One entry of an inspector dropdown: the text shown and the value picked.
    /// </summary>
    public struct ValueDropdownItem<T>
    {
        public string Text;
        public T Value;

        internal ValueDropdownItem(string text, T value)
        {
            Text = text;
            Value = value;
        }

        public override string ToString()
        {
            return Text;
        }
    }

    public class ValueDropdownList<T> : List<ValueDropdownItem<T>>
    {
        public void Add(string text, T value)
        {
            Add(new ValueDropdownItem<T>(text, value));
        }
    }
}
