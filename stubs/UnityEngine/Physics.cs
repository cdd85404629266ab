// Stand-in for Unity's physics: colliders and rigidbodies as plain state, and Physics.Raycast against enabled BoxColliders of live active objects.
namespace UnityEngine
{
    /// <summary>
    /// Raycast tests each enabled BoxCollider on an active object through Intersect, which works in
    /// the box's local space, and keeps the nearest entry distance within maxDistance.
    /// </summary>
    public struct Ray
    {
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get => m_Direction;
            set => m_Direction = value.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + m_Direction * distance;

        public override string ToString() => $"Origin: {origin}, Dir: {m_Direction}";
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; internal set; }
    }

    public class Collider : Component
    {

        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        // Distance along the ray to where it enters the box, or -1. A ray starting inside the box misses it, as in Unity.
        internal float Intersect(Ray ray)
        {
            var t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin) - m_Center;
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - m_Center - o;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float half = Mathf.Abs(m_Size[i]) * 0.5f;
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (Mathf.Abs(o[i]) > half)
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            return enter <= exit && enter >= 0f ? enter : -1f;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity { get; set; }
    }

    public static class Physics
    {
        // The nearest hit within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (box == null || !box.enabled || !box.gameObject.activeInHierarchy)
                {
                    continue;
                }
                float dist = box.Intersect(ray);
                if (dist >= 0f && dist <= best)
                {
                    best = dist;
                    found = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(dist), collider = box };
                }
            }
            return found;
        }
    }
}
