using UnityEngine;
using System.Collections.Generic;

namespace Jalrinor.Tutorials
{
    /// <summary>
    /// Holds the tutorial steps that Init adds, chained in the order added; StartTutorial runs the chain from its first step
    /// unless a step of it is running.
    /// </summary>
    public abstract class AbsTutorialManager : MonoBehaviour
    {
        public AbsTutorial currentTutorial = null;

        private List<AbsTutorial> tutorials = new List<AbsTutorial>();
        private bool isInited = false;

        public abstract void Init();

        public void Add(AbsTutorial tutorial)
        {
            tutorial.tutorialManager = this;
            if (this.tutorials.Count > 0)
            {
                this.tutorials[this.tutorials.Count - 1].nextTutorial = tutorial;
            }
            this.tutorials.Add(tutorial);
        }

        public T Get<T>() where T : AbsTutorial
        {
            foreach (AbsTutorial tutorial in this.tutorials)
            {
                if (tutorial is T)
                {
                    return (T)tutorial;
                }
            }
            return null;
        }

        public void StartTutorial()
        {
            if (!this.isInited)
            {
                this.isInited = true;
                this.Init();
            }
            if (this.currentTutorial == null && this.tutorials.Count > 0)
            {
                this.tutorials[0].StartTutorial();
            }
        }
    }
}
