using System.Reflection;

namespace BriraDor.Unity.Elements.Runtime.Tests
{
    /// <summary>
    /// Calls a method by name, private ones too, as the inspector calls its buttons and dropdowns.
    /// </summary>
    internal static class Inspector
    {
        public static object Call(object target, string method)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
        }
    }
}
