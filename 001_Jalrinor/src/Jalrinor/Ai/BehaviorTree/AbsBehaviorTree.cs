using System.Collections;
using UnityEngine;
using Jalrinor.Ai.BehaviorTree.Nodes;

namespace Jalrinor.Ai.BehaviorTree
{
    /// <summary>
    /// A behaviour tree on a game object. Once a frame the root chooses the action node for the input;
    /// when it is another node than the current one, the current node's transition runs first and then
    /// the chosen node's tick; a tick that has ended is started again while its node stays chosen.
    /// While a transition runs, nothing is chosen.
    /// </summary>
    public abstract class AbsBehaviorTree<TInput> : MonoBehaviour
    {
        /// <summary>
        /// Yielded by a tick or a transition to go on in the same frame instead of waiting for the next one.
        /// </summary>
        public static readonly object SKIP = new object();

        public TInput input;

        public SelectorNode<TInput> rootNode;

        public ActionNode<TInput> currentNode;

        public IEnumerator currentTickCoroutine;

        public IEnumerator currentTransitionCoroutine;

        /// <summary>
        /// Whether the tree runs; setting it false ends the run after the current step.
        /// </summary>
        public bool started;

        public virtual void Awake()
        {
        }

        public virtual void Start()
        {
            this.StartBt();
        }

        public virtual void StartBt()
        {
            // a start while a run goes on (Restart at a spawn, then the Start message) begins it afresh: two runs would step one tick twice a frame
            this.StopAllCoroutines();
            this.started = true;
            this.StartCoroutine(this.Run());
        }

        public virtual void StopBt()
        {
            this.started = false;
            this.StopAllCoroutines();
        }

        private IEnumerator Run()
        {
            while (this.started)
            {
                if (this.currentTransitionCoroutine == null)
                {
                    this.Choose();
                }
                // A step may restart the tree (StopBt, StartBt): only the coroutine that ended is cleared.
                object current = null;
                IEnumerator transition = this.currentTransitionCoroutine;
                if (transition != null)
                {
                    if (Next(transition, out current))
                    {
                        yield return current;
                        continue;
                    }
                    if (this.currentTransitionCoroutine == transition)
                    {
                        this.currentTransitionCoroutine = null;
                    }
                }
                IEnumerator tick = this.currentTickCoroutine;
                if (tick != null && !Next(tick, out current) && this.currentTickCoroutine == tick)
                {
                    this.currentTickCoroutine = null;
                }
                yield return current;
            }
        }

        private void Choose()
        {
            // A tree without a root (SoldierBehaviorTree) runs nothing.
            ActionNode<TInput> node = this.rootNode != null ? this.rootNode.Evaluate(this.input) : null;
            if (node == null)
            {
                return;
            }
            if (node != this.currentNode)
            {
                if (this.currentNode != null)
                {
                    this.currentTransitionCoroutine = this.currentNode.ticker.Transition(this.input);
                }
                this.currentNode = node;
                this.currentTickCoroutine = node.ticker.Tick(this.input);
            }
            else if (this.currentTickCoroutine == null)
            {
                this.currentTickCoroutine = node.ticker.Tick(this.input);
            }
        }

        /// <summary>
        /// Runs the coroutine to its next yield other than SKIP; false when it has ended.
        /// </summary>
        private static bool Next(IEnumerator coroutine, out object current)
        {
            while (coroutine.MoveNext())
            {
                if (coroutine.Current != SKIP)
                {
                    current = coroutine.Current;
                    return true;
                }
            }
            current = null;
            return false;
        }
    }
}
