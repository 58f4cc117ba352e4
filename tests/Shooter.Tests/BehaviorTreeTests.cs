/*
 * Drives a two-state behavior tree and a set of key lockers through engine frames and checks the
 * order of work they produce. StateTree's selector holds one action node per state. Each node
 * pairs a NextStateEvaluater, which matches StateInput.next, with a StateTicker that writes its
 * steps and its leaving into StateInput.log. The log therefore records which tick and which
 * transition ran in each frame. The last test checks KeyTickers on its own: a triggered key counts
 * down over frames and, while it runs, admits only the object that triggered it.
 */
using System.Collections;
using System.Collections.Generic;
using Jalrinor.Ai.BehaviorTree;
using Jalrinor.Ai.BehaviorTree.Evaluaters;
using Jalrinor.Ai.BehaviorTree.Nodes;
using Jalrinor.Ai.BehaviorTree.Tickers;
using Jalrinor.Shooter.Messages;
using Jalrinor.Times;
using UnityEngine;
using Xunit;

public class BehaviorTreeTests : EngineFixture
{
    // A tree built the way the game's trees are: a selector of action nodes, one per state.

    public class StateInput
    {
        /// <summary>
        /// Null until a test sets it, so no evaluator matches and the tree stays idle.
        /// </summary>
        public string next;
        public readonly List<string> log = new List<string>();
    }

    class NextStateEvaluater : AbsEvaluater<StateInput>
    {
        readonly string state;

        public NextStateEvaluater(string state) { this.state = state; }

        /// <summary>
        /// String equality, so a state's node is chosen only in frames where next holds exactly its
        /// name.
        /// </summary>
        public override bool Evaluate(StateInput input) { return input.next == state; }
    }

    /// <summary>Logs one step a frame for `steps` frames (forever when 0); its transition goes on in the same frame.</summary>
    class StateTicker : AbsTicker<StateInput>
    {
        readonly string state;
        readonly int steps;

        public StateTicker(string state, int steps) { this.state = state; this.steps = steps; }

        public override IEnumerator Tick(StateInput input)
        {
            // With steps 0 the condition is always true and the tick never ends; with steps 1 it
            // logs one entry and its loop ends on the next resume.
            for (int i = 1; steps == 0 || i <= steps; i++)
            {
                input.log.Add(state + i);
                yield return null;
            }
        }

        public override IEnumerator Transition(StateInput input)
        {
            input.log.Add("leave " + state);
            // Per the first test, yielding SKIP is what lets the newly chosen state log its first
            // step in the same frame as this leave entry.
            yield return AbsBehaviorTree<StateInput>.SKIP;
        }
    }

    public class StateTree : AbsBehaviorTree<StateInput>
    {
        public override void Awake()
        {
            input = new StateInput();
            rootNode = new SelectorNode<StateInput>();
            rootNode.AddChild(new ActionNode<StateInput>(new NextStateEvaluater("aim"), new StateTicker("aim", 0)));
            rootNode.AddChild(new ActionNode<StateInput>(new NextStateEvaluater("reload"), new StateTicker("reload", 1)));
            base.Awake();
        }
    }

    [Fact]
    public void TheChosenStateTicksOnceAFrameAndSwitchingRunsTheLeftStatesTransitionFirst()
    {
        StateTree tree = new GameObject("soldier").AddComponent<StateTree>();
        Engine.Frame();
        // next is still null, so nothing has run after a frame.
        Assert.Empty(tree.input.log);

        tree.input.next = "aim";
        Engine.Frames(2);
        tree.input.next = "reload";
        Engine.Frame();

        // Trace: two aim frames log aim1 and aim2; switching to reload runs aim's transition
        // (leave aim), then reload1 in that same frame.
        Assert.Equal(new[] { "aim1", "aim2", "leave aim", "reload1" }, tree.input.log);
    }

    [Fact]
    public void AnEndedTickStartsAgainWhileChosenAndARestartDropsTheRunningStateWithoutItsTransition()
    {
        StateTree tree = new GameObject("soldier").AddComponent<StateTree>();
        tree.input.next = "reload";
        Engine.Frames(4);
        // One-step reload: one frame logs reload1, the next ends the tick, and the still-chosen
        // node starts it again, so four frames give two entries.
        Assert.Equal(new[] { "reload1", "reload1" }, tree.input.log);

        tree.input.log.Clear();
        tree.input.next = "aim";
        Engine.Frame();
        // as AbsItemController.RestartWithState does it
        tree.StopBt();
        tree.input.next = "reload";
        // Clearing the current node and both coroutines while the tree is stopped leaves the
        // restart with no running state to leave.
        tree.currentNode = null;
        tree.currentTickCoroutine = null;
        tree.currentTransitionCoroutine = null;
        tree.StartBt();
        Engine.Frame();

        // leave reload and aim1 come from the normal switch; after the restart, reload1 follows
        // with no leave aim because the dropped state's transition never runs.
        Assert.Equal(new[] { "leave reload", "aim1", "reload1" }, tree.input.log);
    }

    [Fact]
    public void AKeyCountsDownOverFramesAndWhileRunningOnlyItsLockerMayVisit()
    {
        KeyTickers<MessageType> lockers = new KeyTickers<MessageType>();
        lockers.AddTicker(MessageType.Aim, 1f);
        object soldier = new object(), other = new object();

        lockers.Trigger(MessageType.Aim, soldier);
        Assert.True(lockers.IsVisitable(MessageType.Aim, soldier));
        Assert.False(lockers.IsVisitable(MessageType.Aim, other));
        for (int i = 0; i < 15; i++)
        {
            Engine.Frame();
            lockers.Update();
        }
        Assert.True(lockers.IsRunning(MessageType.Aim));
        // Fifteen of thirty frames leave the key half counted down, so the test expects the 1f
        // length to take thirty updates.
        Assert.Equal(0.5f, lockers.CountDownPercent(MessageType.Aim), 3);
        for (int i = 0; i < 15; i++)
        {
            Engine.Frame();
            lockers.Update();
        }
        Assert.False(lockers.IsRunning(MessageType.Aim));
        // Once finished, the percent reads 1 and any object may visit again.
        Assert.Equal(1f, lockers.CountDownPercent(MessageType.Aim));
        Assert.True(lockers.IsVisitable(MessageType.Aim, other));

        lockers.Trigger(MessageType.Aim, soldier);
        lockers.Unlock(MessageType.Aim);
        // Unlock clears the locker even though the count has only just started.
        Assert.False(lockers.IsLocker(MessageType.Aim, soldier));
        Assert.True(lockers.IsVisitable(MessageType.Aim, other));

        // a key without a ticker counts nothing down (an AI soldier's UseSkill1: its skills stay available)
        Assert.Equal(1f, lockers.CountDownPercent(MessageType.UseSkill1));
        Assert.False(lockers.IsRunning(MessageType.UseSkill1));
    }
}
