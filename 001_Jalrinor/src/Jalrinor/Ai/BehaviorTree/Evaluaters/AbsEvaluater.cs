namespace Jalrinor.Ai.BehaviorTree.Evaluaters
{
    /// <summary>
    /// Decides whether its node's branch is the one to run for the input.
    /// </summary>
    public abstract class AbsEvaluater<TInput>
    {
        public abstract bool Evaluate(TInput input);
    }
}
