// Stand-in of the Unity engine (not the real one): the NavMesh is the top faces of the enabled, non-trigger
// colliders of static objects, and agents walk straight over it.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshPath
    {
        public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The nearest surface point straight below or above the position, within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            float best = float.MaxValue;
            foreach (Collider c in Engine.Live<Collider>())
            {
                Bounds b = c.bounds;
                float distance = Math.Abs(sourcePosition.y - b.max.y);
                if (c.enabled && !c.isTrigger && c.gameObject.isStatic && distance <= maxDistance && distance < best
                    && sourcePosition.x >= b.min.x && sourcePosition.x <= b.max.x && sourcePosition.z >= b.min.z && sourcePosition.z <= b.max.z)
                {
                    best = distance;
                    hit.position = new Vector3(sourcePosition.x, b.max.y, sourcePosition.z);
                }
            }
            return best < float.MaxValue;
        }
    }

    /// <summary>Each frame it walks toward its destination at its speed, turned that way, its height on the surface.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3 target;
        bool hasTarget;

        public Vector3 destination
        {
            get => target;
            set
            {
                target = value;
                hasTarget = true;
            }
        }

        /// <summary>Complete when the target lies on the NavMesh.</summary>
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.status = NavMesh.SamplePosition(targetPosition, out _, 0.01f, NavMesh.AllAreas) ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid;
            return path.status == NavMeshPathStatus.PathComplete;
        }

        internal void Step(float deltaTime)
        {
            Vector3 from = transform.position;
            Vector3 next = Vector3.MoveTowards(from, new Vector3(target.x, from.y, target.z), speed * deltaTime);
            if (!hasTarget || next.x == from.x && next.z == from.z || !NavMesh.SamplePosition(next, out NavMeshHit ground, 1000, NavMesh.AllAreas))
                return;
            transform.rotation = Quaternion.LookRotation(next - from, Vector3.up);
            transform.position = ground.position;
        }
    }
}
