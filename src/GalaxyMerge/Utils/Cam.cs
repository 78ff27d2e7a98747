/*
 * Returns the scene's main camera, looked up once through Camera.main and then reused, along with
 * its transform and the world-space size of its view.
 */
using UnityEngine;

namespace GalaxyMerge.Utils
{
    /// <summary>
    /// Cached main camera.
    /// </summary>
    public static class Cam
    {
        private static Camera _main;

        public static Camera Main
        {
            get
            {
                // Unity's == also treats a destroyed camera as null, so after a scene change the
                // next call looks the camera up again.
                if (_main == null)
                {
                    _main = Camera.main;
                }

                return _main;
            }
        }

        public static Transform Transform => Main.transform;

        // World-space width and height of what the camera shows.
        public static Vector2 GetViewportSize()
        {
            Vector3 min = Main.ScreenToWorldPoint(Vector3.zero);
            Vector3 max = Main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
            return new Vector2(max.x - min.x, max.y - min.y);
        }
    }
}
