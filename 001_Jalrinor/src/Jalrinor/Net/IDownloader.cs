/*
 * Contract for one download from Src to Dst. A caller starts it with finish and progress callbacks
 * and a timeout, may pause, continue or stop it, and reads its state, sizes, progress and error.
 */
using System;

namespace jalriNor.Net
{
    /// <summary>
    /// 下载器
    /// </summary>
    public interface IDownloader
    {
        string Id { get; set; }

        string Src { get; set; }

        string Dst { get; set; }

        string Md5 { get; set; }

        State CurrentState { get; set; }

        float Progress { get; set; }

        long TotalSize { get; set; }

        long CurrentSize { get; set; }

        string Error { get; set; }

        /// <summary>
        /// 开始下载，timeout单位秒
        /// </summary>
        void Start(Action<IDownloader> onFinish, Action<IDownloader> onProgress, int timeout);

        void Stop();

        void Pause();

        void Continue();
    }
}
