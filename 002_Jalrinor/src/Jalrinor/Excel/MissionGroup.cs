/*
 * Describes a mission group row and drives the download of its asset files. download_urls is a
 * comma-separated list; Download starts a DownloadManager job for each entry not yet present
 * locally and keeps the returned downloaders, which CurrentSize, TotalSize, Progress and
 * isDownloading then read. isDownloaded instead asks DownloadManager about every listed entry, so
 * it reflects files already present, not only the jobs started here.
 */
namespace Jalrinor.Excel
{
    using System;
    using System.Collections.Generic;
    using Jalrinor.Datas.Sqlites.Orm;
    using Jalrinor.Datas.Sqlites.Orm.Attributes;
    using jalriNor.Net;

    [Serializable]
    public class MissionGroup : IDataItem<string>
    {
        /// <summary>
        /// Set only by Download and null before it, which the size and state readers treat as no
        /// downloads.
        /// </summary>
        [Column(Ignore=true)]
        private List<IDownloader> downloaders;
        [Column(IsPrimaryKey=true)]
        public string ID;
        [Column(Upgrade=true)]
        public string group_title;
        [Column(Upgrade=true)]
        public string group_info;
        [Column(Upgrade=true)]
        public string group_icon;
        [Column(Upgrade=true)]
        public string group_size;
        [Column(Upgrade=true)]
        public string mission_group;
        [Column(Upgrade=true)]
        public string download_urls;

        public override bool Equals(object obj)
        {
            return this.ID.Equals(((MissionGroup) obj).ID);
        }

        public void Download()
        {
            // Split on commas with no trimming, so an entry after ", " keeps its leading space,
            // and an empty download_urls yields one empty entry.
            string[] urls = this.download_urls.Split(new char[] { ',' });
            // A new list on each call, so progress covers only jobs started by the latest call.
            this.downloaders = new List<IDownloader>();
            for (int i = 0; i < urls.Length; i++)
            {
                string url = urls[i];
                if (!DownloadManager.Exists(url))
                {
                    // The job key joins ID and index, e.g. ID "G2" and index 1 give "G2_1"; the
                    // URL is the SHOOTER_DOWNLOADS environment variable, or a built-in base when
                    // it is unset, followed by the entry.
                    IDownloader downloader = Jalrinor.Cs.Singleton<DownloadManager>.Instance.Download(string.Format("{0}_{1}", this.ID, i), (Environment.GetEnvironmentVariable("SHOOTER_DOWNLOADS") ?? "http://s3.amazonaws.com/folder-sample/EliteKiller/V1/") + url, string.Empty, string.Empty, false, null, null);
                    this.downloaders.Add(downloader);
                }
            }
        }

        public float Progress()
        {
            // Ratio of received to expected bytes across the held downloaders; with no downloaders
            // both sums are 0 and the float division gives NaN.
            return ((this.CurrentSize() * 1f) / this.TotalSize());
        }

        public long CurrentSize()
        {
            long size = 0L;
            if (this.downloaders != null)
            {
                for (int i = 0; i < this.downloaders.Count; i++)
                {
                    size += this.downloaders[i].CurrentSize;
                }
            }
            return size;
        }

        [Column(Ignore=true)]
        public virtual string DataId
        {
            get
            {
                return this.ID;
            }
            set
            {
                this.ID = value;
            }
        }

        public bool isDownloaded()
        {
            string[] urls = this.download_urls.Split(new char[] { ',' });
            bool downloaded = true;
            for (int i = 0; i < urls.Length; i++)
            {
                // &= keeps evaluating every entry and ends false if any entry is missing.
                downloaded &= DownloadManager.Exists(urls[i]);
            }
            return downloaded;
        }

        public bool isDownloading()
        {
            if (this.downloaders != null)
            {
                for (int i = 0; i < this.downloaders.Count; i++)
                {
                    if (this.downloaders[i].CurrentState == State.Downloading)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public long TotalSize()
        {
            long size = 0L;
            if (this.downloaders != null)
            {
                for (int i = 0; i < this.downloaders.Count; i++)
                {
                    size += this.downloaders[i].TotalSize;
                }
            }
            return size;
        }
    }
}
