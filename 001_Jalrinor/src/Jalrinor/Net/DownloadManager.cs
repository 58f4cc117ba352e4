/*
 * Keeps one downloader per id while it runs. Download either joins a running id by adding its
 * callbacks, or starts a SingleDownloader or MultiDownloader under a new id. Both paths keep the
 * three dictionaries under the lock on downloaders. Per-id callbacks run before the manager-wide
 * onFinish and onProgress events.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using Jalrinor.Cs;

namespace jalriNor.Net
{
    /// <summary>
    /// 下载管理，下载中的下载器按id保存，完成后移除
    /// </summary>
    public class DownloadManager : Singleton<DownloadManager>
    {
        // 超时，秒
        private const int sTimeout = 30;

        // 所有下载完成回调
        public event Action<IDownloader> onFinish;
        // 所有下载进度回调
        public event Action<IDownloader> onProgress;

        /// <summary>
        /// An id is added to all three dictionaries together and removed from them when its
        /// download finishes.
        /// </summary>
        private Dictionary<string, IDownloader> downloaders = new Dictionary<string, IDownloader>();
        private Dictionary<string, Action<IDownloader>> finishHandlers = new Dictionary<string, Action<IDownloader>>();
        private Dictionary<string, Action<IDownloader>> progressHandlers = new Dictionary<string, Action<IDownloader>>();

        /// <summary>
        /// 下载目录
        /// </summary>
        public static string DIR
        {
            get
            {
                return Application.persistentDataPath + "/Download/";
            }
        }

        /// <summary>
        /// 地址中带扩展名的文件名
        /// </summary>
        public static string GetFileNameWithExt(string src)
        {
            return Path.GetFileName(src);
        }

        /// <summary>
        /// 文件是否已下载到下载目录
        /// </summary>
        public static bool Exists(string src)
        {
            // Only the file name counts, so sources in different folders with the same name map to
            // the same file.
            return File.Exists(DIR + GetFileNameWithExt(src));
        }

        /// <summary>
        /// 下载中的下载器，没有返回null
        /// </summary>
        public IDownloader GetDownloader(string id)
        {
            // Takes the same lock as Download and its finish callback, so a lookup doesn't
            // interleave with an add or a remove.
            lock (downloaders)
            {
                IDownloader downloader;
                downloaders.TryGetValue(id, out downloader);
                return downloader;
            }
        }

        /// <summary>
        /// 开始下载；dst为空时下载到DIR；isMulti时id、src、dst、md5为逗号分隔的列表
        /// </summary>
        public IDownloader Download(string id, string src, string dst = "", string md5 = "", bool isMulti = false, Action<IDownloader> onFinish = null, Action<IDownloader> onProgress = null)
        {
            IDownloader downloader;
            lock (downloaders)
            {
                if (downloaders.TryGetValue(id, out downloader))
                {
                    // Joins the running download by combining the new callbacks with the earlier
                    // ones; a null callback leaves them as they are.
                    finishHandlers[id] += onFinish;
                    progressHandlers[id] += onProgress;
                    return downloader;
                }
                if (isMulti)
                {
                    downloader = new MultiDownloader(id, src, dst, md5);
                }
                else
                {
                    // For example, with dst empty and src ending in /pics/b.png, the file goes to
                    // DIR + b.png.
                    downloader = new SingleDownloader(id, src, string.IsNullOrEmpty(dst) ? DIR + GetFileNameWithExt(src) : dst, md5);
                }
                downloaders.Add(id, downloader);
                finishHandlers[id] = onFinish;
                progressHandlers[id] = onProgress;
            }
            // Started after the lock is released; finish and progress reach the wrappers below,
            // with a timeout of sTimeout seconds.
            downloader.Start(delegate(IDownloader d)
            {
                Action<IDownloader> finishCallback;
                lock (downloaders)
                {
                    // The entries are removed before the callbacks run, so a finish callback that
                    // calls Download with the same id starts a new download.
                    downloaders.Remove(d.Id);
                    finishHandlers.TryGetValue(id, out finishCallback);
                    finishHandlers.Remove(id);
                    progressHandlers.Remove(id);
                }
                if (finishCallback != null)
                {
                    finishCallback(d);
                }
                if (this.onFinish != null)
                {
                    this.onFinish(d);
                }
            }, delegate(IDownloader d)
            {
                Action<IDownloader> progressCallback;
                lock (downloaders)
                {
                    // Looked up on each progress, so callbacks joined after the start are reached
                    // too.
                    progressHandlers.TryGetValue(id, out progressCallback);
                }
                if (progressCallback != null)
                {
                    progressCallback(d);
                }
                if (this.onProgress != null)
                {
                    this.onProgress(d);
                }
            }, sTimeout);
            return downloader;
        }
    }
}
