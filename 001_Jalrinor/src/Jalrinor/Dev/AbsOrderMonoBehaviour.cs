/*
 * Subclasses override only the Order hooks they need, since each one defaults to doing nothing;
 * Unity sends no message under these names.
 */
using UnityEngine;

namespace Dev
{
    // Its messages come from OrderMonoBehaviourManager, in the manager's order
    public abstract class AbsOrderMonoBehaviour : MonoBehaviour
    {
        public virtual void OrderAwake()
        {
        }

        public virtual void OrderStart()
        {
        }

        public virtual void OrderUpdate()
        {
        }

        public virtual void OrderLateUpdate()
        {
        }

        public virtual void OrderOnDestroy()
        {
        }
    }
}
