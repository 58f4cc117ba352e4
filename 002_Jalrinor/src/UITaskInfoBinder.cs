/*
 * Copies a mission objective's name and description into two named labels. When an icon name is
 * given, that icon is enabled only if the objective is finished. A null task info leaves the UI
 * unchanged.
 */
using Jalrinor.Cs;
using Jalrinor.Excel;

public class UITaskInfoBinder : AbsShooterNormalTask
{
    public string taskNameGo;
    public string taskDescriptionGo;
    public string taskIconGo;
    public TaskInfo taskInfo;

    public UITaskInfoBinder(string taskNameGo, string taskDescriptionGo,
        string taskIconGo, TaskInfo taskInfo)
    {
        this.taskNameGo = taskNameGo;
        this.taskDescriptionGo = taskDescriptionGo;
        this.taskIconGo = taskIconGo;
        this.taskInfo = taskInfo;
    }

    public override void OnProccess()
    {
        if (taskInfo == null)
        {
            return;
        }
        NGUIRes.SetText(taskNameGo, taskInfo.name);
        NGUIRes.SetText(taskDescriptionGo, taskInfo.description);
        if (!string.IsNullOrEmpty(taskIconGo))
        {
            if (taskInfo.IsFinished())
            {
                NGUIRes.SetEnabled(taskIconGo, true);
            }
            else
            {
                NGUIRes.SetEnabled(taskIconGo, false);
            }
        }
    }
}
