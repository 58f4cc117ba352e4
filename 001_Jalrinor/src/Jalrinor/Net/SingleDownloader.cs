using UnityEngine;
using System;
using System.IO;
using System.Net;
using Dev;
using System.ComponentModel;
using System.Security.Cryptography;

namespace jalriNor.Net
{
    /// <summary>
    /// 单一下载器
    /// </summary>
    public class SingleDownloader : IDownloader
    {
        // temp file suffix
        private const string TMP = ".tmp";
        /// <summary>
        /// In seconds. The request timeout is this value times 1000 milliseconds.
        /// </summary>
        private const int sDefaultTimeout = 10;
        /// <summary>
        /// Size of the read buffer. The Read call passes 1024 directly, so both must change
        /// together.
        /// </summary>
        private const int sBufferSize = 1024;
        // BackgroundWorker
        private BackgroundWorker downloadWorker;
        // WebResponse
        private WebResponse webResponse;
        // A request for a URI
        private WebRequest webRequest;
        // Lets only one worker use the temp file and request/response at a time
        private readonly object workLock = new object();

        private int timeout = SingleDownloader.sDefaultTimeout;
        private byte[] bytes;
        private Action<IDownloader> onFinish;
        private Action<IDownloader> onProgress;

        /// <summary>
        /// Initializes a new instance of the <see cref="Jalrinor.Net.SingleDownloader"/> class.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="src">Source.</param>
        /// <param name="dst">Dst.</param>
        /// <param name="md5">Md5.</param>
        public SingleDownloader(string id, string src, string dst, string md5)
        {
            Id = id;
            Src = src;
            Dst = dst;
            Md5 = md5;
            // TotalSize -1 means no response has been received yet.
            CurrentState = State.Idle;
            Error = string.Empty;
            Progress = 0;
            bytes = new byte[SingleDownloader.sBufferSize];
            TotalSize = -1;
            CurrentSize = 0;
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
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the total size.
        /// </summary>
        /// <value>The total size.</value>
        public long TotalSize
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the size of the current.
        /// </summary>
        /// <value>The size of the current.</value>
        public long CurrentSize
        {
            get;
            set;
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
        /// Determines whether the specified <see cref="object"/> is equal to the current <see cref="Jalrinor.Net.SingleDownloader"/>.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare with the current <see cref="Jalrinor.Net.SingleDownloader"/>.</param>
        /// <returns><c>true</c> if the specified <see cref="object"/> is equal to the current
        /// <see cref="Jalrinor.Net.SingleDownloader"/>; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            // Equality and hash use only Id, so two downloaders with the same Id and different
            // sources compare equal.
            if (obj is SingleDownloader)
            {
                return Id.Equals(((SingleDownloader)obj).Id);
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Serves as a hash function for a <see cref="Jalrinor.Net.SingleDownloader"/> object.
        /// </summary>
        /// <returns>A hash code for this instance that is suitable for use in hashing algorithms and data structures such as a hash table.</returns>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Start the specified onFinish, onProgress and timeout.
        /// </summary>
        /// <param name="onFinish">On finish.</param>
        /// <param name="onProgress">On progress.</param>
        /// <param name="timeout">Timeout.</param>
        public void Start(Action<IDownloader> onFinish = null, Action<IDownloader> onProgress = null, int timeout = SingleDownloader.sDefaultTimeout)
        {
            // The private Start stores the same callbacks again and applies the same start rules.
            this.onFinish = onFinish;
            this.onProgress = onProgress;
            this.Start(Src, Dst, Md5, onFinish, onProgress, timeout);
        }

        /// <summary>
        /// Start the specified src, dst, md5, onFinish, onProgress and timeout.
        /// </summary>
        /// <param name="src">Source.</param>
        /// <param name="dst">Dst.</param>
        /// <param name="md5">Md5.</param>
        /// <param name="onFinish">On finish.</param>
        /// <param name="onProgress">On progress.</param>
        /// <param name="timeout">Timeout.</param>
        private void Start(string src, string dst, string md5, Action<IDownloader> onFinish = null, Action<IDownloader> onProgress = null, int timeout = SingleDownloader.sDefaultTimeout)
        {
            // Ignored while downloading or paused. Any other state starts a fresh worker with the
            // given values.
            if (CurrentState == State.Downloading || CurrentState == State.Paused)
            {
                return;
            }
            Src = src;
            Dst = dst;
            Md5 = md5;
            this.onFinish = onFinish;
            this.onProgress = onProgress;
            this.timeout = timeout;
            // A new worker is created for every run. OnDownloadCompleted ignores a worker that has
            // been replaced by a later Start.
            downloadWorker = new BackgroundWorker();
            // Set before RunWorkerAsync so the loop's state check already sees Downloading on its
            // first pass.
            CurrentState = State.Downloading;
            downloadWorker.DoWork += new DoWorkEventHandler(OnDoDownloadWork);
            downloadWorker.ProgressChanged += new ProgressChangedEventHandler(OnDownloadProgressChanged);
            downloadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnDownloadCompleted);
            downloadWorker.WorkerReportsProgress = true;
            downloadWorker.WorkerSupportsCancellation = true;
            downloadWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Stop this instance.
        /// </summary>
        public void Stop()
        {
            // CancelAsync only requests a stop, which the loop sees on its next pass. Abort makes
            // a pending GetResponse or Read throw, and that exception is then treated as a cancel.
            // Progress is reset even when idle.
            if (CurrentState == State.Downloading || CurrentState == State.Paused)
            {
                if (downloadWorker != null)
                {
                    downloadWorker.CancelAsync();
                    downloadWorker = null;
                }
                if (webRequest != null)
                {
                    webRequest.Abort();
                    webRequest = null;
                }
                CurrentState = State.Idle;
            }
            Progress = 0;
        }

        /// <summary>
        /// 暂停下载
        /// </summary>
        public void Pause()
        {
            // Only the state changes. The worker loop keeps running without reading, and the
            // connection stays open until Continue or Stop.
            if (CurrentState == State.Downloading)
            {
                CurrentState = State.Paused;
            }
        }

        /// <summary>
        /// 继续下载
        /// </summary>
        public void Continue()
        {
            if (CurrentState == State.Paused)
            {
                CurrentState = State.Downloading;
            }
        }

        /// <summary>
        /// Raises the do download work event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        public void OnDoDownloadWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            // Serialises workers, so a run started right after Stop waits until the previous one
            // has released the temp file and response.
            lock (workLock)
            {
            try
            {
                try
                {
                    // Clears an existing Dst whose hash differs from Md5, and any leftover temp
                    // file. Cleanup failures are swallowed so the download still goes ahead. A
                    // file that matches is kept here but is still downloaded again and replaced
                    // below.
                    if (!Directory.Exists(Path.GetDirectoryName(Dst)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(Dst));
                    }
                    if (File.Exists(Dst) && !GetMd5Hash(Dst).Equals(Md5))
                    {
                        File.Delete(Dst);
                    }
                    if (File.Exists(Dst + SingleDownloader.TMP))
                    {
                        File.Delete(Dst + SingleDownloader.TMP);
                    }
                }
                catch (Exception)
                {
                }
                webRequest = WebRequest.Create(Src);
                // WebRequest.Timeout is in milliseconds: 30 becomes 30000.
                webRequest.Timeout = timeout * 1000;
                webResponse = webRequest.GetResponse();
                Stream responseStream = webResponse.GetResponseStream();
                // FileMode.Create truncates any temp file that survived the cleanup.
                FileStream fileStream = new FileStream(Dst + SingleDownloader.TMP, FileMode.Create);
                try
                {
                    // ContentLength is -1 when the server sends no length. The loop then runs
                    // until a read returns 0.
                    TotalSize = webResponse.ContentLength;
                    CurrentSize = 0;
                    int ratio = 0;
                    while (CurrentSize < TotalSize || TotalSize < 0)
                    {
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            break;
                        }
                        // While paused the loop keeps checking without reading, and a cancel is
                        // still noticed.
                        if (CurrentState != State.Downloading)
                        {
                            continue;
                        }
                        int leng = responseStream.Read(bytes, 0, 1024);
                        if (leng == 0)
                        {
                            // 长度已知时提前结束为出错，长度未知(-1)时读到结束为止
                            if (TotalSize >= 0)
                            {
                                throw new EndOfStreamException();
                            }
                            // With an unknown length, the end of the stream fixes the total at the
                            // bytes received. That ends the loop after this pass; the zero-length
                            // write does nothing.
                            TotalSize = CurrentSize;
                        }
                        fileStream.Write(bytes, 0, leng);
                        CurrentSize += leng;
                        // This guards the division when the length is 0 or unknown. For example,
                        // 512 of 2048 bytes gives a ratio of 25 and Progress 0.25. The multiply is
                        // done in long, so large files do not overflow it.
                        if (TotalSize > 0)
                        {
                            ratio = (int)(CurrentSize * 100 / TotalSize);
                        }
                        Progress = ratio * 0.01f;
                        worker.ReportProgress(ratio);
                    }
                }
                catch (Exception ex)
                {
                    Log.E(ex.ToString());
                    Error = ex.ToString();
                    // An exception caused by Stop aborting the request counts as a cancel, not an
                    // Error.
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        CurrentState = State.Error;
                    }
                }
                finally
                {
                    // The file must be closed before it is hashed and moved.
                    fileStream.Close();
                    responseStream.Close();
                    webResponse.Close();

                    // The temp file is checked before it replaces Dst, so Dst is only overwritten
                    // by a file that matches. When an md5 is set, a partial file after a read
                    // error usually fails this check too, and ErrorMd5 replaces Error.
                    if (!e.Cancel && !IsMatchMd5(Dst + SingleDownloader.TMP))
                    {
                        CurrentState = State.ErrorMd5;
                        File.Delete(Dst + SingleDownloader.TMP);
                    }
                    else if (CurrentState != State.Error && !e.Cancel)
                    {
                        // The old Dst is removed because File.Move fails if the destination
                        // exists.
                        if (File.Exists(Dst))
                        {
                            File.Delete(Dst);
                        }
                        File.Move(Dst + SingleDownloader.TMP, Dst);
                    }
                }
            }
            catch (Exception ex)
            {
                // This catches failures before the inner try, such as creating the request,
                // getting the response or opening the temp file, and also failures raised in the
                // finally block. The temp file is removed in every case.
                Log.E(ex.ToString());
                Error = ex.ToString();
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                }
                else
                {
                    CurrentState = State.Error;
                }
                File.Delete(Dst + SingleDownloader.TMP);
            }
            }
        }

        /// <summary>
        /// Raises the download progress changed event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        public void OnDownloadProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (onProgress != null)
            {
                onProgress(this);
            }
        }

        /// <summary>
        /// Raises the download completed event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        public void OnDownloadCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Ignores completion from an older worker. After Stop the field is null, so a
            // cancelled run still reports here, with the state left as Stop set it.
            if (downloadWorker != null && sender != downloadWorker)
            {
                return;
            }
            // The final file is checked again. When an md5 is set and Dst does not match, ErrorMd5
            // overrides Error. A cancelled run keeps its state.
            if (!e.Cancelled && !IsMatchMd5())
            {
                CurrentState = State.ErrorMd5;
            }
            else if (CurrentState != State.Error && !e.Cancelled)
            {
                CurrentState = State.Completed;
            }
            Log.D("done:" + Src + ":" + CurrentState);
            if (onFinish != null)
            {
                onFinish(this);
            }
        }

        /// <summary>
        /// Gets the md5 hash.
        /// </summary>
        /// <returns>The md5 hash.</returns>
        /// <param name="path">Path.</param>
        public static string GetMd5Hash(string path)
        {
            try
            {
                // Returns the hash as lowercase hex, two digits per byte, or null if the file
                // cannot be opened or read.
                FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open);
                System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(fs);
                fs.Close();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Determines whether this instance is match md5.
        /// </summary>
        /// <returns><c>true</c> if this instance is match md5; otherwise, <c>false</c>.</returns>
        public bool IsMatchMd5()
        {
            return IsMatchMd5(Dst);
        }

        /// <summary>
        /// Determines whether this instance is match md5 the specified path.
        /// </summary>
        /// <returns><c>true</c> if this instance is match md5 the specified path; otherwise, <c>false</c>.</returns>
        /// <param name="path">Path.</param>
        public bool IsMatchMd5(string path)
        {
            // A null or empty Md5 turns the check off, so any file, even a missing one, matches.
            if (string.IsNullOrEmpty(Md5))
            {
                return true;
            }
            string actualMd5 = GetMd5Hash(path);
            // A missing or unreadable file counts as a mismatch.
            if (string.IsNullOrEmpty(actualMd5))
            {
                return false;
            }
            // The comparison is case-sensitive against lowercase hex, so expected values must be
            // lowercase.
            return Md5.CompareTo(actualMd5) == 0;
        }
    }
}
