using UnityEngine;
using System;
using System.Collections.Generic;

namespace jalriNor.Net
{
    /// <summary>
    /// 复合下载器
    /// </summary>
    public class MultiDownloader : IDownloader
    {
        /// <summary>
        /// One entry of a batch. An empty or null dst falls back to DownloadManager.DIR plus the
        /// file name taken from src.
        /// </summary>
        public class MultiInfo
        {
            public string id;
            public string src;
            public string dst;
            public string md5;

            public MultiInfo(string id, string src, string dst = null, string md5 = null)
            {
                this.id = id;
                this.src = src;
                this.dst = dst;
                this.md5 = md5;
                if (string.IsNullOrEmpty(dst))
                {
                    this.dst = DownloadManager.DIR + DownloadManager.GetFileNameWithExt(src);
                }
            }
        }

        // Completed callback
        private Action<IDownloader> onFinish;
        // Progress callback
        private Action<IDownloader> onProgress;

        // IDownloader list
        private List<IDownloader> downloaders;

        /// <summary>
        /// Initializes a new instance of the <see cref="Jalrinor.Net.MultiDownloader"/> class.
        /// </summary>
        /// <param name="ids">Identifiers.</param>
        /// <param name="srcs">Sources.</param>
        /// <param name="dsts">Dst.</param>
        /// <param name="md5s">Md5s.</param>
        public MultiDownloader(string ids, string srcs, string dsts = "", string md5s = "")
        {
            // ids, srcs, dsts and md5s are comma-separated lists. Each child id is the whole ids
            // string followed by its index, so ids "pack" gives "pack0", "pack1" and so on.
            Id = ids;
            string[] idArray = ids.Split(',');
            string[] srcArray = srcs.Split(',');
            string[] dstArray = dsts.Split(',');
            string[] md5Array = md5s.Split(',');
            downloaders = new List<IDownloader>();

            // The number of sources sets the number of children. A shorter dsts or md5s list
            // reuses its last entry for the rest: with srcs "a,b,c" and md5s "x,y", "c" is checked
            // against "y". The default "" splits to one empty entry, so every child derives its
            // own dst and skips the md5 check.
            for (int i = 0; i < srcArray.Length; i++)
            {
                MultiInfo info = new MultiInfo(ids + i, srcArray[i], dstArray[i >= dstArray.Length - 1 ? dstArray.Length - 1 : i], md5Array[i >= md5Array.Length - 1 ? md5Array.Length - 1 : i]);
                SingleDownloader downloader = new SingleDownloader(info.id, info.src, info.dst, info.md5);
                downloaders.Add(downloader);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jalrinor.Net.MultiDownloader"/> class.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="infos">Infos.</param>
        public MultiDownloader(string id, params MultiInfo[] infos)
        {
            Id = id;
            downloaders = new List<IDownloader>();
            // Each entry is used as given; the composite Id does not have to match any child id.
            for (int i = 0; i < infos.Length; i++)
            {
                MultiInfo info = infos[i];
                SingleDownloader downloader = new SingleDownloader(info.id, info.src, info.dst, info.md5);
                downloaders.Add(downloader);
            }
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>The source.</value>
        public string Src
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the dst.
        /// </summary>
        /// <value>The dst.</value>
        public string Dst
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the md5.
        /// </summary>
        /// <value>The md5.</value>
        public string Md5
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the state of the current.
        /// </summary>
        /// <value>The state of the current.</value>
        public State CurrentState
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the progress.
        /// </summary>
        /// <value>The progress.</value>
        public float Progress
        {
            // With no children this is 0f / 0, which gives NaN rather than throwing.
            get
            {
                // 各下载器进度的平均；未收到响应的TotalSize为-1，不能按大小算
                float progress = 0;
                for (int i = 0; i < downloaders.Count; i++)
                {
                    progress += downloaders[i].Progress;
                }
                return progress / downloaders.Count;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the total size.
        /// </summary>
        /// <value>The total size.</value>
        public long TotalSize
        {
            // The total is the sum of the children. A child with no response yet, or with no
            // length from the server, reports -1, which lowers the total by one per such child.
            get
            {
                long total = 0;
                for (int i = 0; i < downloaders.Count; i++)
                {
                    total += downloaders[i].TotalSize;
                }
                return total;
            }
            // Assignments are ignored; the value is always recomputed from the children.
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the size of the current.
        /// </summary>
        /// <value>The size of the current.</value>
        public long CurrentSize
        {
            get
            {
                long current = 0;
                for (int i = 0; i < downloaders.Count; i++)
                {
                    current += downloaders[i].CurrentSize;
                }
                return current;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the error.
        /// </summary>
        /// <value>The error.</value>
        public string Error
        {
            get;
            set;
        }

        /// <summary>
        /// Start the specified onFinish, onProgress and timeout.
        /// </summary>
        /// <param name="onFinish">On finish.</param>
        /// <param name="onProgress">On progress.</param>
        /// <param name="timeout">Timeout.</param>
        public void Start(Action<IDownloader> onFinish = null, Action<IDownloader> onProgress = null, int timeout = 30)
        {
            // A start is ignored while downloading or paused. From Idle, Completed or an error
            // state, every child is started again.
            if (CurrentState == State.Downloading || CurrentState == State.Paused)
            {
                return;
            }
            this.onFinish = onFinish;
            this.onProgress = onProgress;
            CurrentState = State.Downloading;
            for (int i = 0; i < downloaders.Count; i++)
            {
                // Children report to this object's handlers, not to the caller's callbacks, so the
                // composite can decide when the whole batch is done.
                downloaders[i].Start(OnChildFinish, OnChildProgress, timeout);
            }
        }

        /// <summary>
        /// Stop this instance.
        /// </summary>
        public void Stop()
        {
            // Only a running or paused batch is stopped; the state goes back to Idle once every
            // child has been told to stop.
            if (CurrentState == State.Downloading || CurrentState == State.Paused)
            {
                for (int i = 0; i < downloaders.Count; i++)
                {
                    downloaders[i].Stop();
                }
                CurrentState = State.Idle;
            }
        }

        /// <summary>
        /// Pause this instance.
        /// </summary>
        public void Pause()
        {
            // Pausing is only possible from Downloading, and Continue only from Paused, so the
            // children and the composite change state together.
            if (CurrentState == State.Downloading)
            {
                for (int i = 0; i < downloaders.Count; i++)
                {
                    downloaders[i].Pause();
                }
                CurrentState = State.Paused;
            }
        }

        /// <summary>
        /// Continue this instance.
        /// </summary>
        public void Continue()
        {
            if (CurrentState == State.Paused)
            {
                for (int i = 0; i < downloaders.Count; i++)
                {
                    downloaders[i].Continue();
                }
                CurrentState = State.Downloading;
            }
        }

        /// <summary>
        /// Raises the child finish event.
        /// </summary>
        /// <param name="downloader">Downloader.</param>
        private void OnChildFinish(IDownloader downloader)
        {
            // Runs on every child completion. The batch is done when every child is Completed,
            // Error or ErrorMd5, and it completes only if all are Completed. Any other mix,
            // including an md5 failure, is reported as Error.
            bool isTotalDone = true;
            bool isTotalCompleted = true;
            for (int i = 0; i < downloaders.Count; i++)
            {
                isTotalDone &= downloaders[i].CurrentState == State.Completed || downloaders[i].CurrentState == State.Error || downloaders[i].CurrentState == State.ErrorMd5;
                isTotalCompleted &= downloaders[i].CurrentState == State.Completed;
            }
            // The scan above runs outside the lock. The lock only covers the check and change of
            // CurrentState, so just one caller moves the batch out of Downloading.
            lock (downloaders)
            {
                // 同时结束的两个子下载器都看到全部结束，只有先到的结束整体
                isTotalDone &= CurrentState == State.Downloading;
                if (isTotalDone)
                {
                    CurrentState = isTotalCompleted ? State.Completed : State.Error;
                }
            }
            // onFinish runs outside the lock, and only for the caller that changed the state. It
            // therefore fires at most once per run.
            if (isTotalDone && onFinish != null)
            {
                onFinish(this);
            }
        }

        /// <summary>
        /// Raises the child progress event.
        /// </summary>
        /// <param name="downloader">Downloader.</param>
        private void OnChildProgress(IDownloader downloader)
        {
            // Any child's progress is forwarded with this object, so the receiver reads the
            // aggregated Progress and sizes.
            if (onProgress != null)
            {
                onProgress(this);
            }
        }
    }
}
