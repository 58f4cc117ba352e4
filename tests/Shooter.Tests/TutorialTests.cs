/*
 * Checks the tutorial manager's step order with a manager subclass that adds two steps sharing one
 * log. StartTutorial starts the first step not already done, and a second call while a step runs
 * starts nothing. Each EndTutorial moves currentTutorial to the next step, and after the last step
 * it is null.
 */
using System.Collections.Generic;
using Jalrinor.Tutorials;
using UnityEngine;
using Xunit;

public class TutorialTests : EngineFixture
{
    class Step : AbsTutorial
    {
        public string name;
        public List<string> log;

        public override void OnStart() { log.Add(name + " start"); }

        public override void OnEnd() { log.Add(name + " end"); }
    }

    class Manager : AbsTutorialManager
    {
        public List<string> log = new List<string>();
        public Step first, second;
        public bool firstDone;

        public override void Init()
        {
            // IsDone is read from firstDone when Init runs. Setting firstDone after AddComponent
            // still takes effect, so Init runs no earlier than StartTutorial.
            Add(first = new Step { name = "first", log = log, IsDone = firstDone });
            Add(second = new Step { name = "second", log = log });
        }
    }

    [Fact]
    public void StepsRunInOrderEachEndingStartsTheNextAndADoneStepIsSkipped()
    {
        var m = new GameObject("tutorials").AddComponent<Manager>();
        m.StartTutorial();
        m.StartTutorial();
        Assert.Equal(new[] { "first start" }, m.log);
        Assert.Same(m.first, m.currentTutorial);

        m.first.EndTutorial();
        Assert.Same(m.second, m.currentTutorial);
        m.second.EndTutorial();
        Assert.Equal(new[] { "first start", "first end", "second start", "second end" }, m.log);
        Assert.Null(m.currentTutorial);

        var skipping = new GameObject("skipping").AddComponent<Manager>();
        skipping.firstDone = true;
        skipping.StartTutorial();
        Assert.Equal(new[] { "second start" }, skipping.log);
        Assert.Same(skipping.second, skipping.currentTutorial);
    }
}
