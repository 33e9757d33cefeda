// Stand-in for Unity's physics: rigidbodies move by their velocity (and gravity) each frame, and a
// raycast hits the nearest enabled BoxCollider on an active object.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        internal virtual bool Intersect(Ray ray, out float distance)
        {
            // Only BoxCollider overrides this, so any other collider is never hit by Raycast here,
            // whereas Unity also hits sphere, capsule and mesh colliders.
            distance = 0;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Slab test in the collider's own space, so scale (even a negative one) and rotation count.
        /// </summary>
        internal override bool Intersect(Ray ray, out float distance)
        {
            Vector3 origin = transform.InverseTransformPoint(ray.origin);
            Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            distance = 0;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                float d = axis == 0 ? direction.x : axis == 1 ? direction.y : direction.z;
                float c = axis == 0 ? center.x : axis == 1 ? center.y : center.z;
                float half = (axis == 0 ? size.x : axis == 1 ? size.y : size.z) / 2f;
                if (System.MathF.Abs(d) < 1e-8f)
                {
                    if (o < c - half || o > c + half)
                        return false;
                    continue;
                }
                float t1 = (c - half - o) / d, t2 = (c + half - o) / d;
                near = System.MathF.Max(near, System.MathF.Min(t1, t2));
                far = System.MathF.Min(far, System.MathF.Max(t1, t2));
            }
            if (far < near || far < 0)
                return false;
            // A ray that starts inside the box hits it at distance 0 here, whereas Unity's Raycast
            // does not detect colliders that contain its origin.
            distance = System.MathF.Max(near, 0);
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;

        /// <summary>
        /// An explosion pushes away from its centre; a radius of 0 reaches any distance. The force acts
        /// for one 0.02 s physics step.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float falloff = explosionRadius > 0 ? Mathf.Clamp01(1f - away.magnitude / explosionRadius) : 1f;
            velocity += away.normalized * (explosionForce * falloff * 0.02f);
        }

        internal void Move()
        {
            if (!gameObject.activeInHierarchy)
                return;
            if (useGravity)
                velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    Collider collider = c as Collider;
                    float distance;
                    if (collider != null && collider.enabled && collider.Intersect(ray, out distance)
                        && (!found || distance < hitInfo.distance))
                    {
                        found = true;
                        hitInfo.collider = collider;
                        hitInfo.distance = distance;
                        hitInfo.point = ray.GetPoint(distance);
                    }
                }
            }
            return found;
        }
    }
}
