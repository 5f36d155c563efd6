// The engine stand-in's own entry, not part of the engine's API: it plays the host's part that
// the engine would (a fresh scene, the player preferences a splash screen leaves, the persistent
// data folder, and one frame of the player loop).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class StandInHost
    {
        /// <summary>
        /// Where Application.persistentDataPath points; null for the default folder.
        /// </summary>
        public static string PersistentDataPath;

        /// <summary>
        /// Empties the scene and the player preferences.
        /// </summary>
        public static void NewScene()
        {
            Scene.Objects.Clear();
            PlayerPrefs.Strings.Clear();
            Time.deltaTime = 0f;
        }

        public static void SetPlayerPref(string key, string value)
        {
            PlayerPrefs.Strings[key] = value;
        }

        /// <summary>
        /// One frame: Start once for each enabled script on an active object, then Update, then
        /// LateUpdate, with Time.deltaTime set.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<MonoBehaviour> Running() => Scene.Objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

            foreach (MonoBehaviour behaviour in Running().Where(b => !b.started))
            {
                behaviour.started = true;
                Scene.Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Running())
                Scene.Send(behaviour, "Update");
            foreach (MonoBehaviour behaviour in Running())
                Scene.Send(behaviour, "LateUpdate");
        }
    }
}
