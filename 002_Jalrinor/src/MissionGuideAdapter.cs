/*
 * Fills the mission briefing for the mission stored in the ShooterPlaying scene parameters. It
 * resets the game context and writes the mission name, then for each task it initialises the task,
 * labels its view with the task ID and marks its star as finished or not.
 */
using System;
using Jalrinor.Cs;
using Jalrinor.Excel;
using UnityEngine;
using System.Collections.Generic;

public class MissionGuideAdapter : MonoBehaviour
{
    public UILabel missionName;

    public List<TaskView> taskViews;

    public bool alphaStar = true;

    private MissionInfo missionInfo;

    private List<TaskInfo> taskInfos;

    void Start()
    {
        GameContext.Instance.OgReset();
        PlayingSceneParam playingSceneParam = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
        missionInfo = playingSceneParam.missionInfo;

        taskInfos = ShooterData.Instance.GetMissionTaskInfos(missionInfo);

        NGUIRes.SetText(missionName, missionInfo.name);

        if (taskInfos != null)
        {
            // taskViews needs at least as many entries as there are tasks, or the indexing throws.
            for (int i = 0; i < taskInfos.Count; ++i)
            {
                TaskInfo taskInfo = taskInfos[i];

                taskInfo.Init();

                taskViews[i].name.text = taskInfo.ID;

                UISprite star = taskViews[i].star;
                if (star != null)
                {
                    // With alphaStar true, unfinished stars are greyed; with it false, they are
                    // hidden instead.
                    if (alphaStar)
                    {
                        star.color = taskInfo.IsFinished() ? Color.white : Color.gray;
                    }
                    else
                    {
                        star.enabled = taskInfo.IsFinished();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Serializable so the label and star pairs can be assigned in the Unity Inspector.
    /// </summary>
    [Serializable]
    public class TaskView
    {
        public UILabel name;
        public UISprite star;
    }
}
