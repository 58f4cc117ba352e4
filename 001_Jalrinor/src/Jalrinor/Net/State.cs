/*
 * Values for IDownloader.CurrentState. An alias equals its target, so one switch cannot list both
 * as case labels.
 */
namespace jalriNor.Net
{
    /// <summary>
    /// 下载状态
    /// </summary>
    public enum State
    {
        Idle,
        Downloading,
        Paused,
        Completed,
        Error,
        ErrorMd5,
        TIMEOUT,
        FileWriteError,
        // 游戏中使用的别名
        Finish = Completed,
        COMPLETED = Completed,
        FAILED = Error
    }
}
