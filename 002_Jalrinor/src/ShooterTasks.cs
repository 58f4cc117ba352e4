/*
 * Runs the shooter's end-of-mission sequence and a few small UI tasks through the task manager.
 * The reward coroutine grants experience and money and reveals a star for each finished objective.
 * It then counts the rewards up on labels and works out the new player level through
 * ThreadHandler. After that it either pushes the level-up screen or submits the rate check, which
 * shows a rating dialog once after the first mission is won. While these delayed callbacks run, a
 * nearly transparent overlay named "black" is shown and the result buttons are disabled.
 */
using System;
using System.Collections;
using UnityEngine;
using Jalrinor;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Res;
using Jalrinor.Shooter;
using Jalrinor.Tasks;
using Google.ProtocolBuffers;

public class RateCheckTask : AbsShooterNormalTask
{
    public override void OnProccess()
    {
        PlayingSceneParam param = SingletonScript<GameManager>.Instance.playingSceneParam;
        if (!Singleton<GameContext>.Instance.st_rated && Singleton<GameContext>.Instance.og_win && param.missionInfo.ID.Equals("MissionInfo_01"))
        {
            // The flag is set before the dialog opens, so the prompt appears at most once while
            // the context keeps this value, whichever button is pressed.
            Singleton<GameContext>.Instance.st_rated = true;

            // The overlay is on only for the 0.3 s delay and is switched off just before the
            // dialog is pushed.
            GameObjectPool.Instance.Find("black").SetActiveRecursively(true);
            GameObjectPool.Instance.FindComponent<UISprite>("black").alpha = 0.01f;
            SingletonScript<Handler>.Instance.HandleDelay(delegate (Handler.Message message)
             {
                 GameObjectPool.Instance.Find("black").SetActiveRecursively(false);
                 // Both dialog buttons pop the state with Last(), and only the first also calls
                 // Platform.Rate.
                 SingletonScript<ShooterUIManager>.Instance.Next("STATE_RATE", new TipsDialog.Message(string.Empty, "Enjoy Our Game?", "Rate us 5 stars in GooglePlay", "Rate", delegate
                 {
                     Platform.Rate("com.yx.sniper");
                     SingletonScript<ShooterUIManager>.Instance.Last();
                 }, delegate
                 {
                     SingletonScript<ShooterUIManager>.Instance.Last();
                 }, false));
             }, 0.3f);
        }
    }
}

/// <summary>
/// This coroutine yields once and ends, while the rest of the sequence runs in callbacks scheduled
/// on Handler and ThreadHandler.
/// </summary>
public class LevelUp : AbsShooterCoroutineTask
{
    public string levelGo;
    public string levelProgressGo;
    public string expGo;
    public string moneyGo;
    public bool showStar = true;

    public LevelUp(string levelGo, string levelProgressGo, string expGo, string moneyGo, bool showStar)
    {
        this.levelGo = levelGo;
        this.levelProgressGo = levelProgressGo;
        this.expGo = expGo;
        this.moneyGo = moneyGo;
        this.showStar = showStar;
    }

    public override IEnumerator OnProccess()
    {
        int player_exp_orig = Singleton<GameContext>.Instance.player_exp;
        // A lost game keeps half the earned experience and money, rounded down by integer
        // division, so 101 becomes 50.
        int player_exp_tmp_orig = Singleton<GameContext>.Instance.og_win ? Singleton<GameContext>.Instance.player_exp_tmp : Singleton<GameContext>.Instance.player_exp_tmp / 2;
        int player_money_tmp_orig = Singleton<GameContext>.Instance.og_win ? Singleton<GameContext>.Instance.player_money_tmp : Singleton<GameContext>.Instance.player_money_tmp / 2;

        // tmp_game_exp and tmp_game_cash act as multipliers, and the bonus is the part above 1,
        // truncated. Example: a base of 100 with 1.5 gives an extra 50 and a total of 150 below,
        // shown as "+100 [00ff00]+ 50[-]" in NGUI colour markup.
        int extra_exp = (int)(player_exp_tmp_orig * (Singleton<GameContext>.Instance.tmp_game_exp - 1));
        int extra_money = (int)(player_money_tmp_orig * (Singleton<GameContext>.Instance.tmp_game_cash - 1));

        NGUIRes.SetText(levelGo, "lv." + Singleton<GameContext>.Instance.player_level);
        // Shows the bar's position within the current level band before rewards are added: (exp −
        // currentExpStep) / (nextExpStep − currentExpStep).
        NGUIRes.SetProgress(levelProgressGo, (Singleton<GameContext>.Instance.player_exp - ShooterData.Instance.currentExpStep) * 1.0f / (ShooterData.Instance.nextExpStep - ShooterData.Instance.currentExpStep));

        string expStr = "+" + player_exp_tmp_orig + (extra_exp > 0 ? " [00ff00]+ " + extra_exp + "[-]" : string.Empty);
        string moneyStr = "+" + player_money_tmp_orig + (extra_money > 0 ? " [00ff00]+ " + extra_money + "[-]" : string.Empty);
        NGUIRes.SetText(expGo, string.Empty);
        NGUIRes.SetText(moneyGo, string.Empty);

        int player_exp_tmp = (int)(player_exp_tmp_orig * Singleton<GameContext>.Instance.tmp_game_exp);
        int player_money_tmp = (int)(player_money_tmp_orig * Singleton<GameContext>.Instance.tmp_game_cash);

        // Experience goes into the context at once, while the money update runs through
        // ThreadHandler. The on-screen counters only animate these values.
        Singleton<GameContext>.Instance.player_exp += player_exp_tmp;
        SingletonScript<ThreadHandler>.Instance.Run(() => ShooterData.Instance.UpdateItemInfo("Mission", "item01", player_money_tmp, false, true));

        // Stars and result buttons start hidden. The buttons are enabled again only in the final
        // callbacks below.
        GameObjectPool.Instance.FindComponent<UISprite>("win_01_star01").enabled = false;
        GameObjectPool.Instance.FindComponent<UISprite>("win_01_star02").enabled = false;
        GameObjectPool.Instance.FindComponent<UISprite>("win_01_star03").enabled = false;

        GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn01").enabled = false;
        GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn11").enabled = false;
        GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn02").enabled = false;
        GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn12").enabled = false;
        GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn03").enabled = false;
        GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn13").enabled = false;

        // Each finished objective adds 0.4 s to delayTime, including the first, whose star appears
        // at once. With objectives 1 and 3 finished, star 1 shows at 0 s, star 3 at 0.8 s, and the
        // reward counting starts at 1.8 s.
        float delayTime = 0;
        PlayingSceneParam param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
        if (showStar)
        {
            // Reads taskInfos[0] to [2], so the mission must have at least three task infos when
            // showStar is set.
            if (param.missionInfo.taskInfos[0].IsFinished())
            {
                GameObjectPool.Instance.FindComponent<UISprite>("win_01_star01").enabled = true;
                TweenScale ts = GameObjectPool.Instance.FindComponent<TweenScale>("win_01_star01");
                TweenAlpha ta = GameObjectPool.Instance.FindComponent<TweenAlpha>("win_01_star01");
                ts.ResetToBeginning();
                ts.enabled = true;
                ta.ResetToBeginning();
                ta.enabled = true;
                SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_levelup1", false);

                delayTime += 0.4f;
                Singleton<TaskManager>.Instance.Submit(new UIParticleTask(ts.GetComponent<UIAnchor>(), "UIHalo103Loader", 1));
            }

            if (param.missionInfo.taskInfos[1].IsFinished())
            {
                delayTime += 0.4f;
                SingletonScript<Handler>.Instance.HandleDelay(delegate (Handler.Message _)
                {
                    GameObjectPool.Instance.FindComponent<UISprite>("win_01_star02").enabled = true;
                    TweenScale ts = GameObjectPool.Instance.FindComponent<TweenScale>("win_01_star02");
                    TweenAlpha ta = GameObjectPool.Instance.FindComponent<TweenAlpha>("win_01_star02");
                    ts.ResetToBeginning();
                    ts.enabled = true;
                    ta.ResetToBeginning();
                    ta.enabled = true;
                    SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_levelup1", true);
                    Singleton<TaskManager>.Instance.Submit(new UIParticleTask(ts.GetComponent<UIAnchor>(), "UIHalo103Loader", 1));
                }, delayTime);
            }

            if (param.missionInfo.taskInfos[2].IsFinished())
            {
                delayTime += 0.4f;
                SingletonScript<Handler>.Instance.HandleDelay(delegate (Handler.Message _)
                {
                    GameObjectPool.Instance.FindComponent<UISprite>("win_01_star03").enabled = true;
                    TweenScale ts = GameObjectPool.Instance.FindComponent<TweenScale>("win_01_star03");
                    TweenAlpha ta = GameObjectPool.Instance.FindComponent<TweenAlpha>("win_01_star03");
                    ts.ResetToBeginning();
                    ts.enabled = true;
                    ta.ResetToBeginning();
                    ta.enabled = true;
                    SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_levelup1", true);
                    Singleton<TaskManager>.Instance.Submit(new UIParticleTask(ts.GetComponent<UIAnchor>(), "UIHalo103Loader", 1));
                }, delayTime);
            }
        }


        SingletonScript<Handler>.Instance.HandleDelay(delegate (Handler.Message _)
        {
            Singleton<TaskManager>.Instance.Submit(new UILabelRandomTask(GameObjectPool.Instance.FindComponent<UILabel>(expGo), 0, player_exp_tmp, expStr, "+{0}"));
            Singleton<TaskManager>.Instance.Submit(new UILabelRandomTask(GameObjectPool.Instance.FindComponent<UILabel>(moneyGo), 0, player_money_tmp, moneyStr, "+{0}"));
            // The bar animates from the pre-reward fraction (player_exp_orig) to the fraction
            // after adding player_exp_tmp, both measured in the current level band. It can
            // therefore go past 1 when the reward crosses a level.
            Singleton<TaskManager>.Instance.Submit(new UISpriteProgressTask(GameObjectPool.Instance.FindComponent<UISprite>(levelProgressGo), (player_exp_orig - ShooterData.Instance.currentExpStep) * 1.0f / (ShooterData.Instance.nextExpStep - ShooterData.Instance.currentExpStep), (player_exp_orig + player_exp_tmp - ShooterData.Instance.currentExpStep) * 1.0f / (ShooterData.Instance.nextExpStep - ShooterData.Instance.currentExpStep)));
            // levelOld is read before the level is recalculated, while player_exp already includes
            // the reward added earlier.
            int levelOld = Singleton<GameContext>.Instance.player_level;
            int player_exp = Singleton<GameContext>.Instance.player_exp;
            Levelup levelup = null;

            GameObjectPool.Instance.Find("black").SetActiveRecursively(true);
            GameObjectPool.Instance.FindComponent<UISprite>("black").alpha = 0.01f;
            // The new level returned by CalcPlayerInfo is passed to the callback, which also reads
            // the levelup object filled through the out parameter.
            SingletonScript<ThreadHandler>.Instance.Run(() => ShooterData.Instance.CalcPlayerInfo(player_exp, out levelup), delegate (int levelNew)
            {

                // A result below 1 leaves level and hp unchanged in the context and is compared as
                // level 1.
                if (levelNew >= 1)
                {
                    Singleton<GameContext>.Instance.player_level = levelNew;
                    Singleton<GameContext>.Instance.player_hp = levelup.hp;
                }
                else
                {
                    levelNew = 1;
                }

                // On a level-up the bar refills from 0 after 0.5 s, using the step values read at
                // that moment. The label shows the new level, and after 1 s the overlay is
                // removed, the level-up screen is pushed and the buttons return.
                if (levelOld < levelNew)
                {
                    SingletonScript<Handler>.Instance.HandleDelay(delegate (Handler.Message message1)
                    {
                        Singleton<TaskManager>.Instance.Submit(new UISpriteProgressTask(GameObjectPool.Instance.FindComponent<UISprite>(levelProgressGo), 0f, (Singleton<GameContext>.Instance.player_exp - ShooterData.Instance.currentExpStep) * 1.0f / (ShooterData.Instance.nextExpStep - ShooterData.Instance.currentExpStep)));
                    }, 0.5f);
                    NGUIRes.SetText(levelGo, "lv." + levelNew);
                    SingletonScript<Handler>.Instance.HandleDelay(delegate (Handler.Message messages)
                    {
                        GameObjectPool.Instance.Find("black").SetActiveRecursively(false);
                        if (levelOld < levelNew)
                        {
                            SingletonScript<ShooterUIManager>.Instance.Next("STATE_LEVELUP");
                        }

                        GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn01").enabled = true;
                        GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn11").enabled = true;
                        GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn02").enabled = true;
                        GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn12").enabled = true;
                        GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn03").enabled = true;
                        GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn13").enabled = true;
                    }, 1);
                }
                else
                {
                    // Without a level-up the rate check is submitted instead, so in this task the
                    // rating dialog never follows the level-up screen.
                    GameObjectPool.Instance.Find("black").SetActiveRecursively(false);

                    Singleton<TaskManager>.Instance.Submit(new RateCheckTask());

                    GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn01").enabled = true;
                    GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn11").enabled = true;
                    GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn02").enabled = true;
                    GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn12").enabled = true;
                    GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn03").enabled = true;
                    GameObjectPool.Instance.FindComponent<UIWidget>("win_01_btn13").enabled = true;
                }

                Singleton<FlurryLogger>.Instance.Bucks_Out("Mission", player_money_tmp);
            });
        }, delayTime + 1);
        // Scheduled callbacks keep running after this single yield ends the coroutine.
        yield return null;
    }
}

public class NameInputTask : AbsCoroutineTask
{
    private TouchScreenKeyboard nameKey;
    private UILabel nameText;

    private string goName;

    public NameInputTask(string goName)
    {
        this.goName = goName;
    }

    public override IEnumerator OnProccess()
    {
        nameText = GameObjectPool.Instance.FindComponent<UILabel>(goName);
        string name = nameText.text;
        // Opens the on-screen keyboard prefilled with the label's current text.
        nameKey = TouchScreenKeyboard.Open(name, TouchScreenKeyboardType.NamePhonePad);
        // Polls every 0.1 s while the label exists and its object is active, so hiding the label
        // ends the task.
        while (nameText != null && nameText.gameObject.active)
        {
        	// Empty keyboard text leaves the label as it was. Longer input is cut to its first 20
        	// characters before StringUtils.Name is applied.
        	if(nameKey != null && nameText != null && !string.IsNullOrEmpty(nameKey.text)) {
        		if(nameKey.text.Length >= 20) {
        			nameText.text = StringUtils.Name(nameKey.text.Substring(0, 20));
        		} else {
        			nameText.text = StringUtils.Name(nameKey.text);
        		}
        	}
            yield return new WaitForSeconds(0.1f);
        }
    }
}

public class UIBossComingTask : AbsTask
{
    /// <summary>
    /// Shows the warning panel with its alpha tween restarted, then turns both off after 5 s.
    /// </summary>
    public override void Proccess(Action<ITask> onStart, Action<ITask> onFinish)
    {
        UIPanel panel = GameObjectPool.Instance.FindComponent<UIPanel>("warningpanel");
        TweenAlpha ta = GameObjectPool.Instance.FindComponent<TweenAlpha>("warningpanel");
        panel.enabled = true;
        ta.ResetToBeginning();
        ta.enabled = true;

        SingletonScript<Handler>.Instance.HandleDelay(delegate (Handler.Message message)
        {
            panel.enabled = false;
            ta.enabled = false;
        }, 5);
    }
}

/// <summary>
/// Keys for values that tasks share through Get and Set: MovingTask stores POSITION, which
/// SoundEffectTask can read. The movement tasks read OBJECT, and ValueOperatorTask reads ITEMS.
/// </summary>
public class TaskKey
{
    public static string OBJECT = "OBJECT";
    public static string ITEMS = "ITEMS";
    public static string POSITION = "POSITION";
    public static string HITS_IN_SPHERE = "HITS_IN_SPHERE";
}
