// Stand-in for UnityEngine's NavMeshAgent (Unity 4, namespace UnityEngine; Unity is not available here): keeps the destination, moves nothing.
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
            return true;
        }
    }

    public enum NavMeshPathStatus { PathComplete }
}
