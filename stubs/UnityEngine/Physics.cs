// Stand-in for the Unity engine (not the engine itself): rays against the boxes of colliders.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = Vector3.Normalize(direction);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// <summary>A box given by its local centre and size; its world box follows the object's position, rotation and scale.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The axis-aligned box around the turned, scaled box, as min and max corners.</summary>
        internal void WorldBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.lossyScale;
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int corner = 0; corner < 8; corner++)
            {
                Vector3 local = center + new Vector3(
                    ((corner & 1) == 0 ? -0.5f : 0.5f) * size.x,
                    ((corner & 2) == 0 ? -0.5f : 0.5f) * size.y,
                    ((corner & 4) == 0 ? -0.5f : 0.5f) * size.z);
                Vector3 world = transform.position + transform.rotation * Vector3.Scale(scale, local);
                min = new Vector3(Math.Min(min.x, world.x), Math.Min(min.y, world.y), Math.Min(min.z, world.z));
                max = new Vector3(Math.Max(max.x, world.x), Math.Max(max.y, world.y), Math.Max(max.z, world.z));
            }
        }
    }

    public static class Physics
    {
        /// <summary>The nearest box on the layers of the mask that the ray meets within the distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = distance;
            foreach (GameObject gameObject in Engine.SceneObjects())
            {
                if ((layerMask & (1 << gameObject.layer)) == 0) continue;
                foreach (Component component in gameObject.components)
                {
                    // Only BoxColliders are tested, and against the axis-aligned box around them,
                    // so a turned box is also hit in the empty corners of that box, unlike the
                    // engine, which tests the collider's own shape.
                    BoxCollider box = component as BoxCollider;
                    if (box == null || !box.enabled || box.destroyed) continue;
                    float along;
                    if (Meets(ray, box, out along) && along <= nearest)
                    {
                        nearest = along;
                        hitInfo = new RaycastHit { collider = box, point = ray.origin + ray.direction * along };
                    }
                }
            }
            return hitInfo.collider != null;
        }

        private static bool Meets(Ray ray, BoxCollider box, out float along)
        {
            Vector3 min, max;
            box.WorldBounds(out min, out max);
            // With enter starting at 0, a ray whose origin is inside a box hits it at the origin;
            // the engine skips colliders that contain the ray's origin.
            float enter = 0f, leave = float.MaxValue;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] low = { min.x, min.y, min.z };
            float[] high = { max.x, max.y, max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(direction[axis]) < 1e-8f)
                {
                    if (origin[axis] < low[axis] || origin[axis] > high[axis]) { along = 0; return false; }
                    continue;
                }
                float t1 = (low[axis] - origin[axis]) / direction[axis];
                float t2 = (high[axis] - origin[axis]) / direction[axis];
                enter = Math.Max(enter, Math.Min(t1, t2));
                leave = Math.Min(leave, Math.Max(t1, t2));
            }
            along = enter;
            return enter <= leave;
        }
    }
}
