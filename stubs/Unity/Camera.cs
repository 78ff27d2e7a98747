// Stand-in for the Unity engine (not available here): an orthographic camera looking down +z, without rotation
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float _aspect = -1f;

        public float orthographicSize { get; set; } = 5f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public float aspect
        {
            get => _aspect > 0f ? _aspect : Screen.width / (float)Screen.height;
            set => _aspect = value;
        }

        public static Camera main
        {
            get
            {
                var cameras = EngineHost.Components.OfType<Camera>()
                    .Where(c => c.enabled && !c._destroyed && c.gameObject.activeInHierarchy && c.gameObject.InScene).ToList();
                // Falls back to the first usable camera when none is tagged MainCamera, unlike
                // Unity, which then gives null.
                return cameras.FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")) ?? cameras.FirstOrDefault();
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var center = transform.position;
            return new Vector3(center.x + (position.x - 0.5f) * 2f * orthographicSize * aspect,
                center.y + (position.y - 0.5f) * 2f * orthographicSize, center.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var center = transform.position;
            return new Vector3((position.x - center.x) / (2f * orthographicSize * aspect) + 0.5f,
                (position.y - center.y) / (2f * orthographicSize) + 0.5f, position.z - center.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * pixelWidth, viewport.y * pixelHeight, viewport.z);
        }
    }
}
