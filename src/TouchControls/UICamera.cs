/*
 * Publishes this object's camera and transform as statics in Awake, so any code can convert screen
 * positions to world points.
 */
using UnityEngine;
using TouchControls;

namespace TouchControls {
    [RequireComponent(typeof(Camera))]
    public sealed class UICamera : MonoBehaviour {
        public static Camera getCamera { get; private set; }
        public static Transform getTransform { get; private set; }

        void Awake() {
            getTransform = transform;
            getCamera = GetComponent<Camera>();
        }

        /// <summary>
        /// Uses whichever camera ran Awake last; calling this before any Awake finds the camera
        /// unset.
        /// </summary>
        public static Vector2 ScreenToWorldPoint(Vector2 position) {
            return getCamera.ScreenToWorldPoint(position);
        }
    }
}
