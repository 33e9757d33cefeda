// Stand-in for UnityEngine.Camera: orthographic projection between screen pixels and the world,
// honouring the camera's position, rotation and viewport rect. Nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// This field is never read: every projection in this stub is orthographic. Unity also has
        /// perspective cameras, and a new Unity camera is perspective.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>
        /// The first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllObjects())
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && go.tag == "MainCamera" && cam.enabled && go.activeInHierarchy)
                        return cam;
                }
                return null;
            }
        }

        float PixelWidth
        {
            get { return rect.width * Screen.width; }
        }

        float PixelHeight
        {
            get { return rect.height * Screen.height; }
        }

        float HalfWidth
        {
            get { return orthographicSize * PixelWidth / PixelHeight; }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = rect.x * Screen.width + (local.x / HalfWidth + 1f) / 2f * PixelWidth;
            float y = rect.y * Screen.height + (local.y / orthographicSize + 1f) / 2f * PixelHeight;
            return new Vector3(x, y, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float vx = (position.x - rect.x * Screen.width) / PixelWidth;
            float vy = (position.y - rect.y * Screen.height) / PixelHeight;
            Vector3 local = new Vector3((vx * 2f - 1f) * HalfWidth, (vy * 2f - 1f) * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            position.z = nearClipPlane;
            return new Ray(ScreenToWorldPoint(position), transform.rotation * new Vector3(0, 0, 1));
        }
    }
}
