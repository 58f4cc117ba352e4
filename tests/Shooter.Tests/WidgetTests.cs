/*
 * Tests two UI pieces. PvpRewardedAdapter turns a list of reward messages into views made from a
 * template and reuses those views across Reset calls. UIActionHandler receives button clicks
 * through NGUIClick.
 */
using System.Collections.Generic;
using com.veltevia.gameserver.shooter;
using Jalrinor.UI;
using UnityEngine;
using Xunit;

public class WidgetTests : EngineFixture
{
    static ShooterResponse.Types.Reward Reward(string icon, int count)
    {
        // Builds a reward message through its builder, setting only the icon and the count.
        return new ShooterResponse.Types.Reward.Builder { ItemIcon = icon, ItemCount = count }.Build();
    }

    static string CountText(GameObject view)
    {
        // Reads the count label of one reward view.
        return view.transform.Find("chestreward1_dialog_reward_count").GetComponent<UILabel>().text;
    }

    [Fact]
    public void ListAdapterMakesReusesAndHidesViewsToMatchItems()
    {
        GameObject list = new GameObject("list");
        GameObject template = new GameObject("reward");
        template.transform.parent = list.transform;
        // The template needs both children, the icon sprite and the count label, because every
        // view made from it is filled through them.
        new GameObject("chestreward1_dialog_reward_icon").AddComponent<UISprite>().transform.parent = template.transform;
        new GameObject("chestreward1_dialog_reward_count").AddComponent<UILabel>().transform.parent = template.transform;
        PvpRewardedAdapter adapter = new GameObject("PvpRewardedAdapter").AddComponent<PvpRewardedAdapter>();
        adapter.template = template;

        adapter.Items = new List<ShooterResponse.Types.Reward> { Reward("UI/All0.gold_01", 5), Reward("UI/weapons.medal_01", 2), Reward("", 1) };
        adapter.Reset();
        Assert.Equal(3, adapter.Views.Count);
        // Counts show as x followed by the number. The icon path's part after the dot becomes the
        // sprite name, as medal_01 shows.
        Assert.Equal(new[] { "x5", "x2", "x1" }, adapter.Views.ConvertAll(CountText).ToArray());
        Assert.Equal("medal_01", adapter.Views[1].transform.Find("chestreward1_dialog_reward_icon").GetComponent<UISprite>().spriteName);
        // Views are placed under the template's parent, not under the template.
        Assert.All(adapter.Views, v => Assert.Same(list.transform, v.transform.parent));
        List<GameObject> made = new List<GameObject>(adapter.Views);

        // Fewer items: the first view shows the new item, the others are hidden but kept.
        adapter.Items = new List<ShooterResponse.Types.Reward> { Reward("UI/All0.gold_01", 9) };
        adapter.Reset();
        // The same views in the same order: Reset reuses the views instead of making new ones.
        Assert.Equal(made, adapter.Views);
        Assert.Equal("x9", CountText(made[0]));
        Assert.Equal(new[] { true, false, false }, made.ConvertAll(v => v.activeSelf).ToArray());

        // More items again: the hidden views come back before any new one is made.
        adapter.Items = new List<ShooterResponse.Types.Reward> { Reward("", 7), Reward("", 8) };
        adapter.Reset();
        Assert.Equal(made, adapter.Views);
        Assert.Equal(new[] { true, true, false }, made.ConvertAll(v => v.activeSelf).ToArray());
        Assert.Equal("x8", CountText(made[1]));
    }

    [Fact]
    public void ClickOnABlankButtonReachesTheUIActionHandlerByNameAndOpensNoScene()
    {
        Engine.Placeholders = true;
        UIActionHandler handler = new GameObject("_UI").AddComponent<UIActionHandler>();
        List<string> seen = new List<string>();
        handler.onHandleAction += (uiAction, actionValue, uiEvent) =>
        {
            seen.Add(uiAction + " " + uiEvent.gameObject.name);
            return false;
        };

        // The player's `click` on a scene button that no code made: the button gets a blank NGUIClick.
        Player.Run("click mainmenu_01_btn01");
        // The listener returns false, and in the next frames no level load starts and _UI
        // survives.
        Assert.Equal(new[] { "None mainmenu_01_btn01" }, seen.ToArray());
        Engine.Frames(3);
        Assert.False(Application.isLoadingLevel);
        Assert.NotNull(GameObject.Find("_UI"));

        // A button an adapter listens to: its listener gets the object it carries, then the handler sees the click too.
        NGUIClick click = GameObject.Find("mainmenu_01_btn01").GetComponent<NGUIClick>();
        object got = null;
        // obj is the value the click hands to its onClick listeners.
        click.obj = 42;
        click.onClick += (go, obj) => got = obj;
        Player.Run("click mainmenu_01_btn01");
        Assert.Equal(42, got);
        Assert.Equal(2, seen.Count);
    }
}
