// Stand-in for UnityEngine's NavMeshAgent (Unity 4, namespace UnityEngine; Unity is not available here): keeps the destination and walks the object there in a straight line at its speed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        bool hasDestination;
        Vector3 m_Destination;

        public float speed { get; set; } = 3.5f;
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;

        public Vector3 destination
        {
            get => hasDestination ? m_Destination : transform.position;
            set { m_Destination = value; hasDestination = true; }
        }

        // Straight-line distance: there is no nav mesh to path over.
        public float remainingDistance => Vector3.Distance(transform.position, destination);

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            if (!walking.Contains(this)) walking.Add(this);
            return true;
        }

        static readonly List<NavMeshAgent> walking = new List<NavMeshAgent>();

        /// <summary>Each frame (of game time) the enabled agents step toward their destinations; one that arrives or is destroyed stops.</summary>
        internal static void Walk()
        {
            walking.RemoveAll(a => a.destroyed || a.remainingDistance <= 0f);
            foreach (NavMeshAgent a in walking)
                if (a.enabled && a.gameObject.activeInHierarchy)
                    a.transform.position = Vector3.Lerp(a.transform.position, a.m_Destination, Mathf.Min(1f, a.speed * Time.deltaTime / a.remainingDistance));
        }
    }

    public enum NavMeshPathStatus { PathComplete }
}
