/*
 * Builds transform presets. CreateInstance makes a fresh object whose position, rotation vector
 * and scale are chosen by PresetType, and keeps the latest one in a static field.
 */
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Tools
{
    public class Presets
    {
        #region SINGLETON PATTERN  

        private static Presets _presets;

        /// <summary>
        /// Each call replaces the static instance instead of reusing it, so objects returned
        /// earlier stay separate. Every preset keeps zero position and unit scale and differs only
        /// in rotation, e.g. Left gives (0, 90, 0) and Down gives (0, 0, -90).
        /// </summary>
        public static Presets CreateInstance(PresetType type)
        {
            _presets = new Presets();
            switch (type)
            {
                case PresetType.None:
                    _presets.Init(Vector3.zero, Vector3.zero, Vector3.one);
                    break;
                case PresetType.Left:
                    _presets.Init(Vector3.zero, new Vector3(0, 90, 0), Vector3.one);
                    break;
                case PresetType.Right:
                    _presets.Init(Vector3.zero, new Vector3(0, -90, 0), Vector3.one);
                    break;
                case PresetType.Up:
                    _presets.Init(Vector3.zero, new Vector3(0, 0, 90), Vector3.one);
                    break;
                case PresetType.Down:
                    _presets.Init(Vector3.zero, new Vector3(0, 0, -90), Vector3.one);
                    break;
                // Values outside the enum give the same result as None.
                default:
                    _presets.Init(Vector3.zero, Vector3.zero, Vector3.one);
                    break;
            }

            return _presets;
        }

        void Init(Vector3 position, Vector3 rotation, Vector3 scale)
        {
            this._position = position;
            this._rotation = rotation;
            this._scale = scale;
        }

        #endregion

        #region TRANSFORM VARIABLES  

        /// <summary>
        /// The initializers match None, and Init overwrites all three.
        /// </summary>
        public Vector3 _position = Vector3.zero;
        public Vector3 _rotation = Vector3.zero;
        public Vector3 _scale = Vector3.one;

        #endregion

        public enum PresetType
        {
            None,
            Left,
            Right,
            Up,
            Down
        }
    }
}
