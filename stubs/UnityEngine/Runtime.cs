// Stand-in for the engine (assembly UnityEngine): application folders, frame time, player
// preferences, logging and the script attributes, written from what the project's scripts call.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// A real folder: StandInHost.PersistentDataPath when set, else a folder under the
        /// system's temporary folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = StandInHost.PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> Strings = new Dictionary<string, string>();

        public static string GetString(string key)
        {
            return Strings.TryGetValue(key, out string value) ? value : string.Empty;
        }
    }

    public static class Debug
    {
        public static void Break()
        {
        }

        /// <summary>
        /// Writes to standard output here, while Unity writes to its Console window and the player
        /// log; LogWarning and the error methods below also go to the console streams.
        /// </summary>
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message, Object context)
        {
            Console.Error.WriteLine("Error: " + message + (context == null ? "" : " (" + context.name + ")"));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Console.Error.WriteLine("Error: " + string.Format(format, args));
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type requiredType;

        public RequireComponent(Type requiredComponent)
        {
            requiredType = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        internal readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        internal readonly float min;
        internal readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        internal readonly int minLines;
        internal readonly int maxLines;

        public TextAreaAttribute(int minLines, int maxLines)
        {
            this.minLines = minLines;
            this.maxLines = maxLines;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        internal readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }
}

namespace UnityEngine.Events
{
    /// <summary>
    /// No members here, unlike Unity's UnityEvent with AddListener, RemoveListener and Invoke, so
    /// listeners can neither be added nor raised; the same holds for UnityEvent&lt;T0&gt;.
    /// </summary>
    public class UnityEvent
    {
    }

    public class UnityEvent<T0>
    {
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }
}

namespace UnityEngine.UI
{
    public class LayoutElement : MonoBehaviour
    {
        public virtual float minHeight { get; set; }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
    }
}
