/*
 * Exercises the task system through TaskManager. A chain submitted as a list runs one task after
 * another, a registered handler may claim tasks, and tasks read keyed values set by earlier tasks
 * or by their parents. Sequence, parallel, repeat, coroutine and thread tasks advance as Engine
 * steps frames. The tests also drive the Timer and the persisted BgTimer, whose due items are
 * posted through EventManager. A limited offer component is kept alive by a BgTimer item. Test
 * doubles record what ran into lists, so each test can check the state before and after a
 * deadline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Jalrinor.Achievements;
using Jalrinor.Events;
using Jalrinor.Tasks;
using UnityEngine;
using Xunit;
using Timer = Jalrinor.Tasks.Timer;

public class TaskTests : EngineFixture
{
    /// <summary>
    /// A normal task whose work is the given delegate. The second constructor only logs the task's
    /// name when it runs.
    /// </summary>
    class Step : AbsNormalTask
    {
        readonly Action<Step> body;

        public Step(Action<Step> body) { this.body = body; }

        public Step(List<string> log, string name) : this(s => log.Add(name)) { }

        public override void OnProccess() { body(this); }
    }

    class Claim : ITaskHandler
    {
        public ITask claimed;
        /// <summary>
        /// Every task offered to Handle, in the order offered, whether or not it was claimed.
        /// </summary>
        public readonly List<ITask> seen = new List<ITask>();

        public bool Handle(ITask task)
        {
            seen.Add(task);
            // Returning true takes the task over: the manager neither runs it nor goes on to the
            // tasks after it in the chain.
            return task == claimed;
        }
    }

    [Fact]
    public void TaskManagerRunsASubmittedChainInOrder()
    {
        List<string> log = new List<string>();

        // The whole chain runs during Submit, with no frames stepped.
        TaskManager.Instance.Submit(new Step(log, "a"), new Step(log, "b"), new Step(log, "c"));

        Assert.Equal(new[] { "a", "b", "c" }, log);
    }

    [Fact]
    public void ARegisteredHandlerSeesEachTaskAndTakesOverTheOneItHandles()
    {
        List<string> log = new List<string>();
        Step a = new Step(log, "a"), b = new Step(log, "b"), c = new Step(log, "c");
        Claim handler = new Claim { claimed = b };
        TaskManager.Instance.Register(handler);

        TaskManager.Instance.Submit(a, b, c);
        // Snapshot taken before unregistering: only a ran, b was claimed, and c was never offered.
        List<string> handled = log.ToList();
        TaskManager.Instance.Unregister(handler);
        // Resubmitting b alone runs b and then c, so the link from b to c made by the first Submit
        // is still in place.
        TaskManager.Instance.Submit(b);

        Assert.Equal(new[] { "a" }, handled);
        Assert.Equal(new ITask[] { a, b }, handler.seen);
        Assert.Equal(new[] { "a", "b", "c" }, log);
    }

    [Fact]
    public void ATaskFindsValuesOnTheTasksBeforeItAndOnItsParent()
    {
        object[] read = null;
        SequenceTask sequence = new SequenceTask(
            new Step(s => s.Set("hp", 100)),
            new Step(s => read = new object[] { s.Get<int>("hp"), s.Get<string>("mission"), s.Get<int>("missing") }));
        sequence.Set("mission", "MissionInfo_01");

        TaskManager.Instance.Submit(sequence);

        Assert.Equal(new object[] { 100, "MissionInfo_01", 0 }, read);
    }

    [Fact]
    public void SequenceRunsItsTasksThroughAWaitThenTheTaskAfterIt()
    {
        List<string> log = new List<string>();

        TaskManager.Instance.Submit(new SequenceTask(new Step(log, "a"), new WaitTask(1f), new Step(log, "b")), new Step(log, "after"));
        // Going by the repeat test's timing, 27 frames are about 0.9 s, short of the 1 s wait. The
        // 6 frames after that pass it, so b and the step after the sequence then run.
        Engine.Frames(27);
        List<string> early = log.ToList();
        Engine.Frames(6);

        Assert.Equal(new[] { "a" }, early);
        Assert.Equal(new[] { "a", "b", "after" }, log);
    }

    [Fact]
    public void ParallelFinishesWhenItsLongestTaskHas()
    {
        List<string> log = new List<string>();

        TaskManager.Instance.Submit(new ParallelTask(new WaitTask(1f), new WaitTask(2f), new Step(log, "quick")), new Step(log, "after"));
        // 45 frames are about 1.5 s: the 1 s wait is over but the 2 s one is not, so the step
        // after the parallel task still waits. 18 more frames pass 2 s.
        Engine.Frames(45);
        List<string> early = log.ToList();
        Engine.Frames(18);

        Assert.Equal(new[] { "quick" }, early);
        Assert.Equal(new[] { "quick", "after" }, log);
    }

    [Fact]
    public void RepeatRunsItsTaskAfterTheStartDelayAtEachIntervalThenFinishes()
    {
        int runs = 0;
        List<string> log = new List<string>();
        List<int> seen = new List<int>();

        TaskManager.Instance.Submit(new RepeatTask(new Step(s => runs++), 0.5f, 3, 1f), new Step(log, "after"));
        // Sampling after each stretch gives 0 runs by 1.25 s, 1 run by 1.75 s and all 3 by 2.75 s.
        // After that the count stays at 3 and the chain has gone on.
        foreach (int frames in new[] { 37, 15, 30, 15 })    // to 1.25 s, 1.75 s, 2.75 s, 3.25 s
        {
            Engine.Frames(frames);
            seen.Add(runs);
        }

        Assert.Equal(new[] { 0, 1, 3, 3 }, seen);
        Assert.Equal(new[] { "after" }, log);
    }

    class Rounds : AbsCoroutineTask
    {
        public int rounds;

        /// <summary>
        /// IsLoop starts true so the manager restarts OnProccess after each pass. The third pass
        /// clears it.
        /// </summary>
        public Rounds() { IsLoop = true; }

        public override IEnumerator OnProccess()
        {
            // Yielding before counting means Submit itself does not raise the count, which is why
            // rounds is 0 right after Submit.
            yield return null;
            rounds++;
            IsLoop = rounds < 3;
        }
    }

    [Fact]
    public void ACoroutineTaskRunsOverFramesOnTheHandlerAndLoopsWhileIsLoop()
    {
        List<string> log = new List<string>();
        Rounds task = new Rounds();

        TaskManager.Instance.Submit(task, new Step(log, "after"));
        int atSubmit = task.rounds;
        Engine.Frames(10);

        Assert.Equal(0, atSubmit);
        Assert.Equal(3, task.rounds);
        Assert.Equal(new[] { "after" }, log);
    }

    class Work : AbsThreadTask<int>
    {
        public int thread;

        public override int OnProccess()
        {
            // Records the thread this body runs on, for comparison with the test's main thread.
            thread = Thread.CurrentThread.ManagedThreadId;
            return 1;
        }
    }

    [Fact]
    public void AThreadTaskWorksOnAnotherThreadAndGoesOnOnTheMainThread()
    {
        int main = Thread.CurrentThread.ManagedThreadId;
        int after = 0;
        Work work = new Work();

        TaskManager.Instance.Submit(work, new Step(s => after = Thread.CurrentThread.ManagedThreadId));
        // Polls up to 500 times, sleeping 2 ms and stepping a frame each time, until the step
        // after the thread task has run. Until then after stays 0.
        for (int i = 0; i < 500 && after == 0; i++)
        {
            Thread.Sleep(2);
            Engine.Frame();
        }

        Assert.NotEqual(main, work.thread);
        Assert.Equal(main, after);
    }

    [Fact]
    public void TimerCountsOnlyWhileRunningAndTellsTimeOverOnce()
    {
        Timer timer = Timer.GetInstance("Game");
        int overs = 0;
        timer.onTimerEvent += e => overs++;
        timer.targetTime = 1f;

        timer.StartTimer();
        // 15 frames count about 0.5 s. The 30 frames while paused add nothing, and the 30 frames
        // after Continue take the count past the 1 s target.
        Engine.Frames(15);
        timer.Pause();
        Engine.Frames(30);
        float paused = timer.CurrentTime;
        timer.Continue();
        Engine.Frames(30);

        Assert.InRange(paused, 0.49f, 0.51f);
        // Only one event fires even though the frames overshoot the target. The timer stops, and
        // CurrentTime is held at the target rather than the overshoot.
        Assert.Equal(1, overs);
        Assert.False(timer.isRunning);
        Assert.Equal(1f, timer.CurrentTime);
    }

    /// <summary>
    /// Builds a BgTimer item for a session due at the given time, with an optional tag.
    /// </summary>
    static BgTimer.BgTimerItem Item(string session, DateTime time, string tag = null)
    {
        BgTimer.BgTimerItem item = new BgTimer.BgTimerItem();
        item.session = session;
        item.time = time;
        item.tag = tag;
        return item;
    }

    [Fact]
    public void BgTimerPostsADueItemOnceAndKeepsTheItemItsListenerAddsInItsPlace()
    {
        List<string> posted = new List<string>();
        Action<BgTimer.BgTimerItem> renew = item =>
        {
            posted.Add(item.session);
            // Adding an item whose session is already listed replaces the old one. That is why the
            // list still holds two items and ENERGY's time is ten minutes ahead.
            BgTimer.Instance.Add(Item(item.session, DateTime.UtcNow.AddMinutes(10)));    // as EnergyManager does
        };
        EventManager.Instance.Register(renew);

        BgTimer.Instance.Add(Item("ENERGY", DateTime.UtcNow.AddSeconds(-1)));
        BgTimer.Instance.Add(Item("FREE_ROLL", DateTime.UtcNow.AddHours(12)));
        // In these frames only the overdue ENERGY item is posted. Its replacement is not due, so
        // it is not posted again.
        Engine.Frames(3);
        EventManager.Instance.Unregister(renew);

        Assert.Equal(new[] { "ENERGY" }, posted);
        Assert.True(BgTimer.Instance.GetItem("ENERGY").time > DateTime.UtcNow.AddMinutes(9));
        Assert.Equal(2, BgTimer.Instance.bgTimerItems.Count);
    }

    [Fact]
    public void BgTimerItemsSurviveARestartAndFireWhenDueAfterIt()
    {
        DateTime offerEnd = DateTime.UtcNow.AddDays(2);
        BgTimer.BgTimerItem offer = Item(AbsLimitedOffer.SESSION, offerEnd);
        offer.timerType = BgTimer.TimerType.Once;
        BgTimer.Instance.Add(offer);
        BgTimer.Instance.Add(Item("WEAPON_UPDATE", DateTime.UtcNow.AddSeconds(-5), "WeaponInfo_01-PART_ATT-2"));

        // After Reset, BgTimer has to rebuild its items from what the two Add calls saved, and the
        // assertions check that it does.
        Engine.Reset();
        Application.persistentDataPath = dataPath;    // the player starts again and reads its PlayerPrefs file
        List<BgTimer.BgTimerItem> posted = new List<BgTimer.BgTimerItem>();
        Action<BgTimer.BgTimerItem> listener = posted.Add;
        EventManager.Instance.Register(listener);
        BgTimer.BgTimerItem kept = BgTimer.Instance.GetItem(AbsLimitedOffer.SESSION);
        // One frame fires the overdue weapon item with its tag and drops it. The offer item, whose
        // end is two days away, is the only one left.
        Engine.Frame();
        EventManager.Instance.Unregister(listener);

        Assert.Equal("WEAPON_UPDATE", posted.Single().session);
        Assert.Equal("WeaponInfo_01-PART_ATT-2", posted.Single().tag);
        Assert.Equal(offerEnd, kept.time);
        Assert.Equal(BgTimer.TimerType.Once, kept.timerType);
        // Same object: the offer item fetched before the frame is the one still listed.
        Assert.Same(kept, BgTimer.Instance.bgTimerItems.Single());
    }

    /// <summary>
    /// Offer double: when lucky is set it forces the chance roll, and null leaves the base roll.
    /// The UI methods only record their names.
    /// </summary>
    class Offer : AbsLimitedOffer
    {
        public bool? lucky;
        public readonly List<string> calls = new List<string>();

        public override bool RandomTrue() { return lucky ?? base.RandomTrue(); }
        public override void Show() { calls.Add("Show"); }
        public override void Hide() { calls.Add("Hide"); }
        public override void ShowPopup() { calls.Add("ShowPopup"); }
        public override void HidePopup() { calls.Add("HidePopup"); }
    }

    static Offer NewOffer(bool? lucky)
    {
        // The offer is a component, so it needs a host GameObject. It then acts as Engine steps
        // frames.
        Offer offer = new GameObject("LimitedOffer").AddComponent<Offer>();
        offer.lucky = lucky;
        return offer;
    }

    [Fact]
    public void ALimitedOfferComesByChanceRunsTwoDaysAndHidesWhenItsTimerFires()
    {
        Offer offer = NewOffer(true);

        // No calls happen within 85 frames. By frame 95 the offer has rolled, shown its popup and
        // itself, and added a Once item two days long.
        Engine.Frames(85);
        List<string> early = offer.calls.ToList();
        Engine.Frames(10);
        List<string> checkedCalls = offer.calls.ToList();
        BgTimer.BgTimerItem item = BgTimer.Instance.GetItem(AbsLimitedOffer.SESSION);
        TimeSpan left = item.time - DateTime.UtcNow;
        item.time = DateTime.UtcNow.AddSeconds(-1);    // two days on
        // Firing the Once item calls Hide and removes the item from BgTimer.
        Engine.Frame();

        Assert.Empty(early);
        Assert.Equal(new[] { "ShowPopup", "Show" }, checkedCalls);
        Assert.Equal(BgTimer.TimerType.Once, item.timerType);
        // The range from 47.9 to 48 hours allows for the frames that have run since the item was
        // made.
        Assert.InRange(left.TotalHours, 47.9, 48);
        Assert.Equal(new[] { "ShowPopup", "Show", "Hide" }, offer.calls);
        Assert.Null(BgTimer.Instance.GetItem(AbsLimitedOffer.SESSION));
    }

    [Fact]
    public void NoNewLimitedOfferWithoutTheChanceNorWhileOneRuns()
    {
        Offer unlucky = NewOffer(false);
        Engine.Frames(95);
        List<string> unluckyCalls = unlucky.calls;
        // The unlucky offer only hides and makes no BgTimer item.
        bool madeOne = BgTimer.Instance.GetItem(AbsLimitedOffer.SESSION) != null;

        Engine.Reset();
        DateTime end = DateTime.UtcNow.AddDays(1);
        // An offer is already running, with an item a day away. The new offer only shows, without
        // a popup, and leaves that end time unchanged.
        BgTimer.Instance.Add(Item(AbsLimitedOffer.SESSION, end));
        Offer running = NewOffer(true);
        Engine.Frames(95);

        Assert.Equal(new[] { "Hide" }, unluckyCalls);
        Assert.False(madeOne);
        Assert.Equal(new[] { "Show" }, running.calls);
        Assert.Equal(end, BgTimer.Instance.GetItem(AbsLimitedOffer.SESSION).time);
    }

    [Fact]
    public void ALimitedOfferComesWithAThreePercentChance()
    {
        Offer offer = NewOffer(null);

        // 10000 draws from the base roll. The range of 200 to 400 hits brackets the 300 expected
        // from a 3 percent chance.
        int hits = Enumerable.Range(0, 10000).Count(i => offer.RandomTrue());

        Assert.InRange(hits, 200, 400);
    }
}
