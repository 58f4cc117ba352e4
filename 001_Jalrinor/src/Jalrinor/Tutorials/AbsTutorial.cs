namespace Jalrinor.Tutorials
{
    /// <summary>
    /// One step of a tutorial chain: started by its manager or by the step before it, ended by what it waits for,
    /// and then starting the next step. A step that is already done is skipped.
    /// </summary>
    public abstract class AbsTutorial
    {
        public AbsTutorialManager tutorialManager = null;
        public AbsTutorial nextTutorial = null;

        public virtual bool IsDone { get; set; }

        public virtual void OnStart()
        {
        }

        public virtual void OnEnd()
        {
        }

        public virtual void StartTutorial()
        {
            if (this.IsDone)
            {
                this.EndTutorial();
            }
            else
            {
                this.tutorialManager.currentTutorial = this;
                this.OnStart();
            }
        }

        public virtual void EndTutorial()
        {
            if (!this.IsDone)
            {
                this.IsDone = true;
                this.OnEnd();
            }
            if (this.nextTutorial != null)
            {
                this.nextTutorial.StartTutorial();
            }
            else
            {
                this.tutorialManager.currentTutorial = null;
            }
        }
    }
}
