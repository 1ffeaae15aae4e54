// Stand-in for the Unity engine (UnityEngine): 2D colliders and Physics2D.Raycast as a point test
// (the top-most active, enabled BoxCollider2D under the origin; later in hierarchy order is on top).
namespace UnityEngine
{
    /// <summary>
    /// Physics2D walks active scene objects in hierarchy order and keeps the last enabled collider
    /// containing the origin.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        /// <summary>
        /// In this stub only BoxCollider2D ever reports a hit, unlike Unity, where every collider
        /// shape tests points.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 point) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            if (s.x == 0 || s.y == 0) return false;
            Vector3 l = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return System.Math.Abs(l.x - offset.x) <= size.x / 2f && System.Math.Abs(l.y - offset.y) <= size.y / 2f;
        }
    }

    public struct Ray2D
    {
        public Vector2 origin;
        public Vector2 direction;
        public Ray2D(Vector2 origin, Vector2 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector2 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var hit = new RaycastHit2D();
            foreach (GameObject go in SceneGraph.AllObjects(false))
                foreach (Component c in go.components)
                    if (c is Collider2D col && col.enabled && col.OverlapPoint(origin)) hit = new RaycastHit2D { collider = col, point = origin };
            return hit;
        }
        public static Collider2D OverlapPoint(Vector2 point) => Raycast(point, Vector2.zero).collider;
    }
}
