/*
 * Tests for the shared framework pieces: message and type switches, the reflection cache, store
 * items run against a hand-made store, ordered behaviours, UI buttons and panels, toasts, screen
 * helpers, device tier, the native message bridge and the UI epic. Each test gets a fresh engine
 * from EngineFixture and advances time with Engine.Frame. Callbacks record what ran as strings in
 * lists, and the asserts check both the order of those strings and what a run left behind, such as
 * coins, counts or the active panel. Store tests share one static effects list, which each of them
 * clears first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dev;
using Jalrinor.Cs;
using Jalrinor.Cs.Reflections;
using Jalrinor.Events;
using Jalrinor.Screens;
using Jalrinor.Shooter.Messages;
using Jalrinor.Stores;
using Jalrinor.UI;
using UnityEngine;
using Xunit;

public class FrameworkMiscTests : EngineFixture
{
    /// <summary>Collects what the game logs while it is in use.</summary>
    sealed class LogCapture : IDisposable
    {
        /// <summary>
        /// The handler in place when the capture starts, put back on Dispose so later code logs as
        /// before; use it in a using block.
        /// </summary>
        readonly Action<string, LogType> previous = Engine.LogHandler;
        public readonly List<string> lines = new List<string>();

        /// <summary>
        /// Every message goes to lines whatever its LogType, so callers filter what they want.
        /// </summary>
        public LogCapture() { Engine.LogHandler = (message, type) => lines.Add(message); }

        public void Dispose() { Engine.LogHandler = previous; }
    }

    // ---- switches (Switch.cs, as the game's ShooterMessageHelper opens them) ----

    [Fact]
    public void SwitchMessageRunsTheFirstCaseMatchingKeyAndArgumentTypes()
    {
        List<string> ran = new List<string>();
        // Only the fourth case fits: the first has the wrong key, the second the wrong number of
        // arguments, the third the right types in the wrong order. It yields 3 * 10 = 30, and the
        // fifth case never runs although it also fits.
        SwitchMessage<MessageType, int> sw = ShooterMessageHelper.OnMessage(MessageType.Hitted, 3, "head")
            .Case<int, string>(MessageType.Aim, (d, part) => ran.Add("aim"))
            .Case<string>(MessageType.Hitted, part => ran.Add("one argument"))
            .Case<string, int>(MessageType.Hitted, (a, b) => ran.Add("swapped types"))
            .Case<int, string>(MessageType.Hitted, (damage, part) => damage * 10)
            .Case<int, string>(MessageType.Hitted, (d, part) => ran.Add("second match"))
            .Default(() => ran.Add("default"));

        // A case returning a value records nothing, and Default did not run because a case
        // matched.
        Assert.Empty(ran);
        // result holds the value of the case that ran, 3 * 10 here.
        Assert.Equal(30, sw.result);

        // Case<FResult> converts the function's result; Default runs only when nothing matched.
        Assert.Equal(10, ShooterMessageHelper.OnMessage(MessageType.CanKill, 5).Case<int, long>(MessageType.CanKill, d => d * 2L).result);
        // A case taking no arguments does not fit a message that carries one, so only Default runs
        // and sets -1 rather than 5.
        Assert.Equal(-1, ShooterMessageHelper.OnMessage(MessageType.Aim, 1).Case(MessageType.Aim, () => 5).Default(() => -1).result);
    }

    [Fact]
    public void SwitchTypeMatchesByArgumentTypesOnly()
    {
        List<string> ran = new List<string>();
        // Cases are tried against a GameObject and a float: one argument is too few, int is not
        // float, and a GameObject is not a Component. UnityEngine.Object fits as a base type, so
        // the result is the name plus 2, "target2".
        SwitchType<string> sw = ShooterMessageHelper.OnType<string>(new GameObject("target"), 2f)
            .Case<GameObject>(go => "one")
            .Case<GameObject, int>((go, n) => "int")
            .Case<Component, float>((c, f) => "component")
            .Case<UnityEngine.Object, float>((o, f) => o.name + f)
            .Default(() => ran.Add("default"));

        // The first case that fits wins, and Default did not run.
        Assert.Equal("target2", sw.result);
        Assert.Empty(ran);
        // No case fits a string, so only Default runs.
        ShooterMessageHelper.OnType("x").Case<int>(i => ran.Add("int")).Default(() => ran.Add("default"));
        Assert.Equal(new[] { "default" }, ran);
    }

    // ---- reflection cache (Cs/Reflections) ----

    class Target
    {
        [ReflectionTest.Test(Test = 5)]
        public int marked;

        public int plain;
    }

    [Fact]
    public void ReflectionCacheKeepsOneTypeInfoAndAnswersFieldsAndAttributes()
    {
        // The cache factory gives back one TypeInfo per type; the next assert checks that a second
        // lookup returns the same object.
        TypeInfo info = CacheFactories.TypeInfoCacheFactory.Get().Get(typeof(Target));
        Assert.Same(info, CacheFactories.TypeInfoCacheFactory.Get().Get(typeof(Target)));
        // GetFieldYx returns the very FieldInfo the cached TypeInfo holds, not just an equal one.
        Assert.Same(info.GetField("marked"), typeof(Target).GetFieldYx("marked"));
        Assert.Equal(typeof(Target).GetField("plain"), typeof(Target).GetFieldYx("plain"));
        // An unknown field name gives null rather than an exception.
        Assert.Null(typeof(Target).GetFieldYx("missing"));

        // Reads the marked field's attribute back through the Yx helper, and its value 5 matches
        // what the Target class declares; an unmarked field gives null.
        Assert.Equal(5, typeof(Target).GetField("marked").GetCustomAttributeYx<ReflectionTest.TestAttribute>().Test);
        Assert.Null(typeof(Target).GetField("plain").GetCustomAttributeYx<ReflectionTest.TestAttribute>());
    }

    [Fact]
    public void ReflectionTestRunsAsAComponentAndTracesEachWay()
    {
        using (LogCapture log = new LogCapture())
        {
            // The component does its timing work once the next frame runs it.
            new GameObject("bench").AddComponent<ReflectionTest>();
            Engine.Frame();

            // Timing lines end in "ms"; cutting at the last ':' drops the measured time, leaving
            // six labels in the order they were run.
            Assert.Equal(new[] { "Set value", "Set value reflect", "Set value reflect cache", "Set value reflect yx",
                    "Set value reflect yx test", "Set value reflect yx cache" },
                log.lines.Where(l => l.EndsWith("ms")).Select(l => l.Substring(0, l.LastIndexOf(':'))));
        }
    }

    // ---- store items (Stores/StoreItem.cs) against a store handed in ----

    /// <summary>What a game would keep: coins as the cost, counts of consumables, flags of the others, registered continuous items.</summary>
    class TestStore : IStore
    {
        public int coins;
        /// <summary>
        /// Each purchase of one unit costs this price; the asserts below show a count of n costing
        /// n times it.
        /// </summary>
        public int price = 10;
        public readonly Dictionary<StoreItem, int> counts = new Dictionary<StoreItem, int>();
        /// <summary>
        /// Flags for nonconsumables, and the continuous items currently registered.
        /// </summary>
        public readonly HashSet<StoreItem> bought = new HashSet<StoreItem>(), used = new HashSet<StoreItem>(), registered = new HashSet<StoreItem>();

        public int GetOneCostCount(StoreItem storeItem) { return price; }
        public int GetCostRemaining(StoreItem storeItem) { return coins; }
        public bool GetBought(NonconsumableItem item) { return bought.Contains(item); }
        public void SetBought(NonconsumableItem item, bool value) { if (value) bought.Add(item); else bought.Remove(item); }
        public bool GetUsed(NonconsumableItem item) { return used.Contains(item); }
        public void SetUsed(NonconsumableItem item, bool value) { if (value) used.Add(item); else used.Remove(item); }
        public bool CostEnough(NonconsumableItem item) { return coins >= price; }
        public void CostDecrease(NonconsumableItem item) { coins -= price; }
        /// <summary>
        /// A consumable never bought counts 0, since TryGetValue leaves n at its default.
        /// </summary>
        public int GetCurrentCount(ConsumableItem item) { int n; counts.TryGetValue(item, out n); return n; }
        public void Increase(ConsumableItem item, int count) { counts[item] = GetCurrentCount(item) + count; }
        public void Decrease(ConsumableItem item, int count) { counts[item] = GetCurrentCount(item) - count; }
        public bool CostEnough(ConsumableItem item, int costCount) { return coins >= costCount; }
        public void CostDecrease(ConsumableItem item, int costCount) { coins -= costCount; }
        public void Register(ContinuousItem item) { registered.Add(item); }
        public void Unregister(ContinuousItem item) { registered.Remove(item); }
        public void Register(ContConsumableItem item) { registered.Add(item); }
        public void Unregister(ContConsumableItem item) { registered.Remove(item); }
    }

    /// <summary>
    /// Records each status the items report, as "buy X" or "use X".
    /// </summary>
    class Statuses : StoreListener
    {
        public readonly List<string> seen = new List<string>();
        public void OnBuy(BuyStatus buyStatus) { seen.Add("buy " + buyStatus); }
        public void OnUse(UseStatus useStatus) { seen.Add("use " + useStatus); }
    }

    /// <summary>
    /// Static because the item subclasses below are nested types that cannot reach a test's locals;
    /// every store test clears it first, and the fixture's assembly attribute keeps tests from
    /// running at once.
    /// </summary>
    static readonly List<string> effects = new List<string>();

    class Grenade : ConsumableItem
    {
        public override void OnBuy(int count, IStore storeHandler) { effects.Add("bought grenades " + count); }
        public override void OnUse(int count, IStore storeHandler) { effects.Add("threw grenades " + count); }
    }

    class NoAds : NonconsumableItem
    {
        public override void OnBuy(IStore storeHandler) { effects.Add("bought no-ads"); }
        public override void OnUse(IStore storeHandler) { effects.Add("ads off"); }
    }

    class UnlockWeapon : ImmediateItem
    {
        public override void OnUse(IStore storeHandler) { effects.Add("weapon unlocked"); }
    }

    class HealthPack : ImmeConsumableItem
    {
        public override void OnUse(int count, IStore storeHandler) { effects.Add("healed " + count); }
    }

    class DoubleCoins : ContinuousItem
    {
        public override void StartListening(IStore storeHandler) { effects.Add("double coins listening"); }
        public override void StopListening(IStore storeHandler) { }
        public override void OnHappen(IStore storeHandler) { }
    }

    class Shield : ContConsumableItem
    {
        public override void OnBuy(int count, IStore storeHandler) { effects.Add("bought shields " + count); }
        public override void StartListening(IStore storeHandler) { effects.Add("shield listening"); }
        public override void StopListening(IStore storeHandler) { }
        public override void OnHappen(IStore storeHandler) { }
    }

    [Fact]
    public void ConsumableItemsAreBoughtByCountAndUsedWhileTheyLast()
    {
        effects.Clear();
        // 25 coins at 10 per grenade: enough for two, not three.
        TestStore store = new TestStore { coins = 25 };
        Statuses statuses = new Statuses();
        Grenade grenade = new Grenade();

        // Two grenades cost 20 of the 25 coins, leaving 5; the next single buy fails NotEnough,
        // since 5 < 10, and does not run OnBuy.
        grenade.Buy(2, statuses, store);
        grenade.Buy(1, statuses, store);
        // Only 2 are held, so using 3 fails NotEnough and the count stays 2.
        grenade.Use(3, statuses, store);
        // Use with no count uses one, leaving 1 grenade.
        grenade.Use(statuses, store);

        Assert.Equal(new[] { "buy Success", "buy Fail_NotEnough", "use Fail_NotEnough", "use Success" }, statuses.seen);
        Assert.Equal(new[] { "bought grenades 2", "threw grenades 1" }, effects);
        // 25 − 20 = 5; the failed buy took nothing.
        Assert.Equal(5, store.coins);
        Assert.Equal(1, store.GetCurrentCount(grenade));
    }

    [Fact]
    public void NonconsumableItemsAreBoughtOnceAndUsedOnce()
    {
        effects.Clear();
        // 15 coins at price 10 pay for one item only.
        TestStore store = new TestStore { coins = 15 };
        Statuses statuses = new Statuses();
        NoAds noAds = new NoAds();

        noAds.Buy(statuses, store);
        // A second buy of the same item reports Fail_Bought without charging.
        noAds.Buy(statuses, store);
        noAds.Use(statuses, store);
        noAds.Use(statuses, store);
        // A second NoAds instance is not refused as bought; it fails NotEnough because only 5
        // coins remain.
        new NoAds().Buy(statuses, store);

        Assert.Equal(new[] { "buy Success", "buy Fail_Bought", "use Success", "use Fail_Used", "buy Fail_NotEnough" }, statuses.seen);
        Assert.Equal(new[] { "bought no-ads", "ads off" }, effects);
        Assert.Equal(5, store.coins);
    }

    [Fact]
    public void ImmediateItemsAreUsedAndContinuousItemsRegisteredWhenBought()
    {
        effects.Clear();
        // 100 coins: the weapon (10), three health packs (30), double coins (10) and one shield
        // (10) take 60, leaving 40.
        TestStore store = new TestStore { coins = 100 };
        UnlockWeapon weapon = new UnlockWeapon();
        HealthPack health = new HealthPack();
        DoubleCoins doubleCoins = new DoubleCoins();
        Shield shield = new Shield();

        weapon.Buy(store);
        // An immediate consumable is used as it is bought, so "healed 3" appears and the count
        // goes back to 0.
        health.Buy(3, store);
        doubleCoins.Buy(store);
        shield.Buy(store);
        // Buying the shield adds one; using it starts listening and spends it, so its count ends
        // at 0.
        shield.Use(store);

        Assert.Equal(new[] { "weapon unlocked", "healed 3", "double coins listening", "bought shields 1", "shield listening" }, effects);
        Assert.True(store.GetUsed(weapon) && store.GetUsed(doubleCoins));
        Assert.Equal(0, store.GetCurrentCount(health));
        Assert.Equal(0, store.GetCurrentCount(shield));
        // Continuous items are registered with the store; the immediate ones are not.
        Assert.Equal(new StoreItem[] { doubleCoins, shield }, store.registered);
        // 100 − 10 − 30 − 10 − 10 = 40.
        Assert.Equal(40, store.coins);

        doubleCoins.Unregister(store);
        Assert.Equal(new StoreItem[] { shield }, store.registered);
    }

    class ThrowingStore : TestStore, IStore
    {
        /// <summary>
        /// Explicit re-implementations of these members make item code calling through IStore
        /// throw, while the inherited members stay as TestStore wrote them.
        /// </summary>
        int IStore.GetOneCostCount(StoreItem storeItem) { throw new InvalidOperationException("no prices"); }
        int IStore.GetCurrentCount(ConsumableItem item) { throw new InvalidOperationException("no counts"); }
        bool IStore.GetBought(NonconsumableItem item) { throw new InvalidOperationException("no flags"); }
        bool IStore.GetUsed(NonconsumableItem item) { throw new InvalidOperationException("no flags"); }
    }

    [Fact]
    public void AStoreThatThrowsGivesTheFailStatus()
    {
        Statuses statuses = new Statuses();
        ThrowingStore store = new ThrowingStore();

        // Each call hits a throwing member and reports plain Fail instead of letting the exception
        // out.
        new Grenade().Buy(statuses, store);
        new Grenade().Use(statuses, store);
        new NoAds().Buy(statuses, store);
        new NoAds().Use(statuses, store);

        Assert.Equal(new[] { "buy Fail", "use Fail", "buy Fail", "use Fail" }, statuses.seen);
    }

    // ---- ordered behaviours ----

    [Fact]
    public void OrderMonoBehaviourManagerRunsItsBehavioursInItsOrder()
    {
        using (LogCapture log = new LogCapture())
        {
            OrderMonoBehaviourManager manager = null;
            // The manager and its list are set up in the same deferred callback; the log then
            // shows each behaviour's OrderAwake in list order, B before A.
            Engine.Defer(() =>
            {
                manager = new GameObject("orders").AddComponent<OrderMonoBehaviourManager>();
                manager.orderMonoBehaviours = new List<AbsOrderMonoBehaviour>
                {
                    new GameObject("B").AddComponent<TestOrder>(),
                    new GameObject("A").AddComponent<TestOrder>(),
                };
            });
            Engine.Frame();
            // Swaps the two entries, so from this frame on A runs before B in update and late
            // update.
            manager.ChangeOrder(1, 0);
            Engine.Frame();
            // The destroy takes effect during the next frame: A and B still get their update and
            // late update, then OrderOnDestroy in the current order.
            UnityEngine.Object.Destroy(manager.gameObject);
            Engine.Frame();

            Assert.Equal(new[]
            {
                "B:TestOrder OrderAwake", "A:TestOrder OrderAwake",
                "BTestOrder OrderStart", "ATestOrder OrderStart",
                "BTestOrder OrderUpdate", "ATestOrder OrderUpdate",
                "BTestOrder OrderLateUpdate", "ATestOrder OrderLateUpdate",
                "ATestOrder OrderUpdate", "BTestOrder OrderUpdate",
                "ATestOrder OrderLateUpdate", "BTestOrder OrderLateUpdate",
                "ATestOrder OrderUpdate", "BTestOrder OrderUpdate",
                "ATestOrder OrderLateUpdate", "BTestOrder OrderLateUpdate",
                "ATestOrder OrderOnDestroy", "BTestOrder OrderOnDestroy",
            }, log.lines.Where(l => l.Contains("TestOrder")));
        }
    }

    // ---- UI actions ----

    static UIEvent Button(UIAction action, string value)
    {
        // A bare button: DoAction applies uiAction to the object named by actionValue.
        UIEvent uiEvent = new GameObject("button").AddComponent<UIEvent>();
        uiEvent.uiAction = action;
        uiEvent.actionValue = value;
        return uiEvent;
    }

    [Fact]
    public void UIEventsShowAndHidePanelsAndOpenScenes()
    {
        GameObject panel = new GameObject("shop_panel");
        new GameObject("shop_item").transform.parent = panel.transform;
        // The panel and its child start inactive, so GameObject.Find cannot see them.
        panel.SetActiveRecursively(false);
        Engine.Scenes["Shop"] = () => new GameObject("ShopMarker");

        Button(UIAction.ShowPanel, "shop_panel").DoAction();
        // ShowPanel activates the panel together with its child, which Find can see again.
        Assert.True(GameObject.Find("shop_item") != null);
        Button(UIAction.HidePopup, "shop_panel").DoAction();
        Assert.False(panel.activeInHierarchy);
        Button(UIAction.ShowPopup, "shop_panel").DoAction();
        Assert.True(panel.activeInHierarchy);
        Button(UIAction.HidePanel, "shop_panel").DoAction();
        Assert.False(panel.activeInHierarchy);

        // OpenScene loads the scene registered in Engine.Scenes under that name; the load shows up
        // only after a few frames.
        Button(UIAction.OpenScene, "Shop").DoAction();
        Engine.Frames(3);
        Assert.Equal("Shop", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("ShopMarker"));
    }

    [Fact]
    public void AnActionHandledByTheGameSkipsTheDefault()
    {
        GameObject panel = new GameObject("shop_panel");
        panel.SetActive(false);
        List<string> handled = new List<string>();
        // Returning true means the game handled the action and the default is skipped; here only
        // shop_panel is claimed.
        UIActionHandler.Instance.onHandleAction += (action, value, uiEvent) =>
        {
            handled.Add(action + " " + value + " " + uiEvent.name);
            return value == "shop_panel";
        };

        // Claimed by the handler, so the panel stays inactive.
        Button(UIAction.ShowPanel, "shop_panel").DoAction();
        Assert.False(panel.activeInHierarchy);
        new GameObject("other_panel").SetActive(false);
        // Not claimed, so the default ShowPanel runs on other_panel.
        Button(UIAction.ShowPanel, "other_panel").DoAction();

        // The handler is called for both actions, whether it claims them or not.
        Assert.True(GameObjectPool.Instance.Find("other_panel").activeInHierarchy);
        Assert.Equal(new[] { "ShowPanel shop_panel button", "ShowPanel other_panel button" }, handled);
    }

    // ---- toasts (Jalrinor.UI.UIToaster) ----

    class RecordingToaster : Jalrinor.UI.UIToaster
    {
        public readonly List<string> seen = new List<string>();
        public override void OnShow(UIToastEvent uiToastEvent) { seen.Add("show " + uiToastEvent.content); }
        /// <summary>
        /// OnHide may be called with null, which is recorded as "none".
        /// </summary>
        public override void OnHide(UIToastEvent uiToastEvent) { seen.Add("hide " + (uiToastEvent == null ? "none" : uiToastEvent.content)); }
    }

    static void Toast(string content, Jalrinor.UI.UIToaster.UIToastType type)
    {
        EventManager.Instance.Post(new Jalrinor.UI.UIToaster.UIToastEvent { content = content, toastType = type });
    }

    [Fact]
    public void ToastsQueueForTheirShowTimeAndANowToastCutsIn()
    {
        RecordingToaster toaster = new GameObject("toaster").AddComponent<RecordingToaster>();
        // Each queued toast stays for one second of engine time.
        toaster.showTime = 1f;
        // Lets the toaster start before anything is posted.
        Engine.Frame();

        Toast("a", Jalrinor.UI.UIToaster.UIToastType.Queue);
        Toast("b", Jalrinor.UI.UIToaster.UIToastType.Queue);
        Engine.Frame();
        Assert.Equal(new[] { "show a" }, toaster.seen);
        // 31 more frames take a past its 1-second show time; it hides and b, next in the queue,
        // shows.
        Engine.Frames(31);
        Assert.Equal(new[] { "show a", "hide a", "show b" }, toaster.seen);

        // A Now toast does not wait for b's time: within one frame b is hidden and c is shown.
        Toast("c", Jalrinor.UI.UIToaster.UIToastType.Now);
        Engine.Frame();
        Assert.Equal(new[] { "show a", "hide a", "show b", "hide b", "show c" }, toaster.seen);
    }

    // ---- screen, device tier, native messages ----

    [Fact]
    public void ScreenHelperGivesPartsOfTheScreen()
    {
        // Half the width of the 854-pixel screen named in the next test: 0.5 × 854 = 427.
        Assert.Equal(427f, ScreenHelper.GetWidth(0.5f));
        // (1, 3) fits 500 lying in the second of two 427-wide columns and 470 in the fourth of
        // four 120-tall rows, counting from 0.
        Assert.Equal(new Vector2(1, 3), ScreenHelper.PartOfScreen(500f, 470f, 2, 4));
    }

    [Fact]
    public void ADeviceWithoutJavaSideAt854x480IsLowTier()
    {
        // With no Java side the version check gives false; the fixture cleared sInited, so the
        // tier is worked out afresh and comes out Low.
        Assert.False(AndroidManager.Instance.IsHigherThan23());
        Assert.Equal(SysInfoManager.SysLevel.Low, SysInfoManager.GetSysLevel);
    }

    [Fact]
    public void NativeMessagesReachUnityHandlerEvents()
    {
        List<string> seen = new List<string>();
        UnityHandler.Instance.onHandle += m => seen.Add("handle " + m);
        UnityHandler.Instance.onPurchaseSuccess += id => seen.Add("purchase " + id);
        UnityHandler.Instance.onGetServerTime += t => seen.Add("time " + t);

        // Native code reaches the game through SendMessage to this named object, which
        // UnityHandler.Instance has made.
        GameObject native = GameObject.Find("_UnityHandler");
        native.SendMessage("Handle", "onPause");
        native.SendMessage("Handle", "NETWORK_TIMEOUT");
        native.SendMessage("PurchaseSuccess", "2");
        native.SendMessage("GetServerTime", "1500000000000");
        // Clear drops every subscriber, so the onResume sent next is not recorded.
        UnityHandler.Instance.Clear();
        native.SendMessage("Handle", "onResume");

        Assert.Equal(new[] { "handle onPause", "handle NETWORK_TIMEOUT", "purchase 2", "time 1500000000000" }, seen);
    }

    // ---- the UI epic: dominators take over and step back, ministers assist ----

    class Recorder
    {
        public readonly List<string> calls = new List<string>();
    }

    abstract class Panel : AbsUIDominator
    {
        readonly Recorder recorder;
        protected Panel(Recorder recorder) { this.recorder = recorder; }
        /// <summary>
        /// Logs each call as "name verb other" so the test can check the order; the usurp with no
        /// predecessor is logged as "none".
        /// </summary>
        public override void Usurp(AbsUIEpic epic, AbsUIDominator usurped, object info) { recorder.calls.Add(Name + " usurps " + (usurped == null ? "none" : usurped.Name)); }
        public override void Usurped(AbsUIEpic epic, AbsUIDominator usurper, object info) { recorder.calls.Add(Name + " usurped by " + usurper.Name); }
        public override void Suppress(AbsUIEpic epic, AbsUIDominator suppressed, object info) { recorder.calls.Add(Name + " suppresses " + suppressed.Name); }
        public override void Suppressed(AbsUIEpic epic, AbsUIDominator suppresser, object info) { recorder.calls.Add(Name + " suppressed by " + suppresser.Name); }
        public override void Assist(AbsUIEpic epic, AbsUIMinister minister, object info) { recorder.calls.Add(Name + " assisted by " + minister.Name); }
        public override void Retire(AbsUIEpic epic, AbsUIMinister minister, object info) { recorder.calls.Add(Name + " retires " + minister.Name); }
    }

    class MainPanel : Panel
    {
        public MainPanel(Recorder recorder) : base(recorder) { }
        public override string KeyName() { return "main"; }
    }

    class ShopPanel : Panel
    {
        public ShopPanel(Recorder recorder) : base(recorder) { }
        public override string KeyName() { return "shop"; }
    }

    class Dialog : AbsUIMinister
    {
        readonly Recorder recorder;
        public Dialog(Recorder recorder) { this.recorder = recorder; }
        public override string KeyName() { return "dialog"; }
        public override void Assist(AbsUIEpic epic, AbsUIDominator dominator, object info) { recorder.calls.Add("dialog assists " + dominator.Name); }
        public override void Retire(AbsUIEpic epic, AbsUIDominator dominator, object info) { recorder.calls.Add("dialog retires from " + dominator.Name); }
    }

    class MenuEpic : AbsUIEpic
    {
        public readonly Recorder recorder = new Recorder();
        /// <summary>
        /// The originator is the dominator in charge at start; it is logged as "main usurps none"
        /// once the first frame runs.
        /// </summary>
        public override AbsUIDominator GenOriginator() { return new MainPanel(recorder); }
        public override Dictionary<string, AbsUIDominator> GenOppositions()
        {
            return new Dictionary<string, AbsUIDominator> { { "main", new MainPanel(recorder) }, { "shop", new ShopPanel(recorder) } };
        }
        public override Dictionary<string, AbsUIMinister> GenMinisters()
        {
            return new Dictionary<string, AbsUIMinister> { { "dialog", new Dialog(recorder) } };
        }
    }

    [Fact]
    public void AUsurperRemembersItsPredecessorSoSuppressGoesBack()
    {
        // The first frame starts the epic with its originator.
        MenuEpic epic = new GameObject("epic").AddComponent<MenuEpic>();
        Engine.Frame();
        epic.Usurp("shop");
        // Usurping with the dominator already in charge records nothing.
        epic.Usurp("shop");
        epic.Assist("dialog");
        epic.Retire("dialog");
        // Suppress hands control back to the predecessor that shop replaced, so main suppresses
        // shop.
        epic.Suppress();

        Assert.Equal(new[]
        {
            "main usurps none",
            "shop usurps main", "main usurped by shop",
            "shop assisted by dialog", "dialog assists shop",
            "shop retires dialog", "dialog retires from shop",
            "main suppresses shop", "shop suppressed by main",
        }, epic.recorder.calls);
        // After the suppress main is in charge again, lastMinister keeps dialog, and minister is
        // null because dialog retired.
        Assert.Equal("main", epic.potentate.Name);
        Assert.Equal("dialog", epic.lastMinister.Name);
        Assert.Null(epic.minister);
    }
}
