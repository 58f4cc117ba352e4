/*
 * Shows one chapter of missions at a time on the level screen. Goto wraps the requested index into
 * 0..totalCount-1 and loads that chapter's missions into the MissionInfoAdapter. It then shows
 * only the arrows that lead away from the ends, updates the chapter label and stores the index.
 * Reset, Next and Last all go through Goto.
 */
using Jalrinor.Cs;
using UnityEngine;

public class MissionGroupAdapter : MonoBehaviour
{
    public Camera uiCamera;

    public UILabel startCountLabel;

    public UISprite next;

    public UISprite last;

    //当前关卡
    public UILabel chapter;

    public UISprite bg;

    //当前地图分关索引
    public int currentIndex = 0;

    public MissionInfoAdapter missionInfoAdapter;

    //匹配数据大小
    public int totalCount = 10;

    public void Awake()
    {
        Init();
    }

    public void Init()
    {
        // Both branches give totalCount 10, the number of chapters that Goto cycles through.
        if (SysInfoManager.IsSysLevelHigh)
        {
            totalCount = 10;
        }
        else
        {
            totalCount = 10;
        }

        //init start count
        startCountLabel.text = ShooterData.Instance.GetMissionStarCount().ToString();
    }

    //复位
    public void Reset()
    {
        Goto(currentIndex);
    }

    //下一个
    public void Next()
    {
        Goto(currentIndex + 1);
    }

    //上个
    public void Last()
    {
        Goto(currentIndex - 1);
    }

    public void Goto(int index)
    {
        // Wraps by one lap: from the first chapter, Last asks for -1, which becomes 9; from the
        // last chapter, Next asks for 10, which becomes 0.
        if (index < 0)
        {
            index += totalCount;
        }
        else if (index >= totalCount)
        {
            index %= totalCount;
        }

        // GetMissionInfos takes a 1-based chapter number, so index 0 loads chapter 1.
        missionInfoAdapter.Items = ShooterData.Instance.GetMissionInfos(index + 1);
        missionInfoAdapter.Reset();

        if (index == 0)
        {
            next.enabled = true;
            last.enabled = false;
            next.gameObject.SetActiveRecursively(true);
            last.gameObject.SetActiveRecursively(false);
        }
        else if (index == totalCount - 1)
        {
            next.enabled = false;
            last.enabled = true;
            next.gameObject.SetActiveRecursively(false);
            last.gameObject.SetActiveRecursively(true);
        }
        else
        {
            next.enabled = true;
            last.enabled = true;
            next.gameObject.SetActiveRecursively(true);
            last.gameObject.SetActiveRecursively(true);
        }

        currentIndex = index;
        chapter.text = string.Format("Chapter {0}", index + 1);

        // The background is hidden while the adapter's isDownload is set.
        bg.enabled = !missionInfoAdapter.isDownload;
    }
}
