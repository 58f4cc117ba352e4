/*
 * Tests the download classes and the resource-loading helpers. Download tests start a loopback
 * Server whose handler shapes each reply: a full body, a 404, a chunked body, a body cut short, or
 * a stream held open on a ManualResetEvent. Each test then waits, with a time limit, for the
 * downloader's finish callback and checks its state, the target file and its ".tmp" file. Bodies
 * are seeded random bytes, compared by content and by lowercase MD5 hex. HeldContext holds
 * completions posted to a SynchronizationContext, so a test can let both workers of a
 * MultiDownloader end before running either completion. The rest load prefabs, asset bundles,
 * components and shaders through ResManager, PrefabHelper, ResLoader, ShaderLoader and
 * AbsUnityManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using jalriNor.Net;
using Jalrinor.Res;
using Jalrinor.Scenes;
using Jalrinor.Unity;
using UnityEngine;
using Xunit;

public class DownloadResourceTests : EngineFixture
{
    /// <summary>An HTTP server on 127.0.0.1 at a free port; each request is handled on its own thread.</summary>
    sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string url;

        /// <summary>
        /// The handler writes the response body; the Server closes the response after it returns.
        /// </summary>
        public Server(Action<HttpListenerContext> handle)
        {
            // Binding a TcpListener to port 0 makes the OS pick a free port, which is freed again
            // so HttpListener can take it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(url);
            listener.Start();
            // The accept loop runs on a background thread so it does not keep the test process
            // alive.
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    // GetContext throws once Dispose closes the listener, which ends the loop.
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    // Each request runs on a pool thread, so a handler that blocks on an event
                    // does not hold up other requests.
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        // Errors are swallowed, for example writes after a handler has aborted the
                        // response.
                        try { handle(context); context.Response.Close(); }
                        catch (Exception) { }
                    });
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() { listener.Close(); }
    }

    static byte[] Bytes(int length, int seed)
    {
        byte[] bytes = new byte[length];
        // A fixed seed gives the same bytes on every run; each test uses its own seed.
        new System.Random(seed).NextBytes(bytes);
        return bytes;
    }

    static string Md5(byte[] bytes)
    {
        // Lowercase hex, two characters per byte, 32 in all.
        return string.Concat(MD5.Create().ComputeHash(bytes).Select(b => b.ToString("x2")));
    }

    static void Send(HttpListenerContext context, byte[] body)
    {
        // HttpListener needs the length set before the first write, or it cannot send a fixed
        // Content-Length.
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
    }

    static bool WaitFor(Func<bool> condition)
    {
        // Polls every 10 ms for about 5 s, then checks once more, so the result holds even when
        // the condition becomes true right at the end.
        for (int i = 0; i < 500 && !condition(); i++) Thread.Sleep(10);
        return condition();
    }

    [Fact]
    public void DownloadManagerFetchesAFileThroughItsTmpFileWithProgress()
    {
        byte[] body = Bytes(20000, 1);
        // The file lands under DownloadManager.DIR named after the last segment of the URL,
        // without the V1 folder.
        string dst = DownloadManager.DIR + "weapon.unity3d";
        bool tmpWhileServing = false;
        IDownloader whileServing = null;
        using (Server server = new Server(c =>
        {
            c.Response.ContentLength64 = body.Length;
            c.Response.OutputStream.Write(body, 0, 10000);
            // Only half the body is sent and flushed, so the handler can look at the files while
            // the download is still running.
            c.Response.OutputStream.Flush();
            // Mid-download the data sits in the .tmp file and the target file does not exist yet.
            tmpWhileServing = WaitFor(() => File.Exists(dst + ".tmp")) && !File.Exists(dst);
            // While running, the downloader can be looked up by its ID.
            whileServing = DownloadManager.Instance.GetDownloader("WeaponInfo_01");
            c.Response.OutputStream.Write(body, 10000, 10000);
        }))
        {
            List<float> progress = new List<float>();
            ManualResetEvent finished = new ManualResetEvent(false);
            Action<IDownloader> onProgress = d => { lock (progress) progress.Add(((SingleDownloader)d).Progress); };
            Action<IDownloader> onFinish = d => finished.Set();
            // DownloadManager.Instance is shared, so the handlers are removed in the finally block
            // below.
            DownloadManager.Instance.onProgress += onProgress;
            DownloadManager.Instance.onFinish += onFinish;
            try
            {
                Assert.False(DownloadManager.Exists("V1/weapon.unity3d"));
                IDownloader downloader = DownloadManager.Instance.Download("WeaponInfo_01", server.url + "V1/weapon.unity3d", "", Md5(body));

                Assert.True(finished.WaitOne(10000));
                Assert.True(tmpWhileServing);
                Assert.Same(downloader, whileServing);
                // Once finished, the downloader is no longer listed under its ID.
                Assert.Null(DownloadManager.Instance.GetDownloader("WeaponInfo_01"));
                Assert.Equal(State.Completed, downloader.CurrentState);
                Assert.Equal(body, File.ReadAllBytes(dst));
                Assert.False(File.Exists(dst + ".tmp"));
                Assert.True(DownloadManager.Exists("V1/weapon.unity3d"));
                Assert.Equal(body.Length, downloader.TotalSize);
                Assert.Equal(body.Length, downloader.CurrentSize);
                Assert.Equal(1f, ((SingleDownloader)downloader).Progress);
                lock (progress)
                {
                    Assert.NotEmpty(progress);
                    Assert.All(progress, p => Assert.InRange(p, 0f, 1f));
                }
            }
            finally
            {
                DownloadManager.Instance.onProgress -= onProgress;
                DownloadManager.Instance.onFinish -= onFinish;
            }
        }
    }

    static SingleDownloader Fetch(string src, string dst, string md5)
    {
        ManualResetEvent finished = new ManualResetEvent(false);
        SingleDownloader downloader = new SingleDownloader("id", src, dst, md5);
        downloader.Start(d => finished.Set(), null, 5);
        Assert.True(finished.WaitOne(10000), "no onFinish");
        return downloader;
    }

    [Fact]
    public void SingleDownloaderFailuresGiveTheirStatesAndLeaveNoFile()
    {
        byte[] body = Bytes(3000, 2);
        using (Server server = new Server(c =>
        {
            if (c.Request.Url.AbsolutePath == "/a.bin") Send(c, body);
            else c.Response.StatusCode = 404;
        }))
        {
            string dst = dataPath + "/d/a.bin";
            // The MD5 of a single zero byte cannot match the body, so the download ends in
            // ErrorMd5 and both files are removed.
            Assert.Equal(State.ErrorMd5, Fetch(server.url + "a.bin", dst, Md5(new byte[1])).CurrentState);
            Assert.False(File.Exists(dst));
            Assert.False(File.Exists(dst + ".tmp"));

            SingleDownloader missing = Fetch(server.url + "missing.bin", dst, "");
            Assert.Equal(State.Error, missing.CurrentState);
            // The HTTP status shows up in the downloader's Error text.
            Assert.Contains("404", missing.Error);
            Assert.False(File.Exists(dst));
            Assert.False(File.Exists(dst + ".tmp"));
        }
    }

    [Fact]
    public void SingleDownloaderFetchesABodyOfUnknownLength()
    {
        byte[] body = Bytes(5000, 3);
        using (Server server = new Server(c =>
        {
            // A chunked reply has no Content-Length, so the downloader has to read until the
            // stream ends.
            c.Response.SendChunked = true;
            c.Response.OutputStream.Write(body, 0, body.Length);
        }))
        {
            string dst = dataPath + "/d/chunked.bin";
            SingleDownloader downloader = Fetch(server.url + "chunked.bin", dst, "");
            Assert.Equal(State.Completed, downloader.CurrentState);
            Assert.Equal(body, File.ReadAllBytes(dst));
        }
    }

    [Fact]
    public void SingleDownloaderFailsOnABodyCutShort()
    {
        byte[] body = Bytes(5000, 4);
        using (Server server = new Server(c =>
        {
            // The reply promises 10000 bytes, but only 5000 arrive before Abort.
            c.Response.ContentLength64 = 10000;
            c.Response.OutputStream.Write(body, 0, body.Length);
            c.Response.OutputStream.Flush();
            c.Response.Abort();
        }))
        {
            string dst = dataPath + "/d/short.bin";
            SingleDownloader downloader = Fetch(server.url + "short.bin", dst, "");
            Assert.Equal(State.Error, downloader.CurrentState);
            Assert.False(File.Exists(dst));
        }
    }

    [Fact]
    public void SingleDownloaderStoppedWhilePausedIsNotCompletedAndLeavesNoFile()
    {
        ManualResetEvent release = new ManualResetEvent(false);
        using (Server server = new Server(c =>
        {
            // Only 1 of the 10 promised bytes is sent; the handler then waits on release so the
            // download stays open.
            c.Response.ContentLength64 = 10;
            c.Response.OutputStream.Write(new byte[1], 0, 1);
            c.Response.OutputStream.Flush();
            release.WaitOne(10000);
        }))
        {
            string dst = dataPath + "/d/stopped.bin";
            ManualResetEvent finished = new ManualResetEvent(false);
            SingleDownloader downloader = new SingleDownloader("id", server.url + "stopped.bin", dst, "");
            downloader.Start(d => finished.Set(), null, 5);
            downloader.Pause();
            Assert.True(WaitFor(() => File.Exists(dst + ".tmp")));
            // Stopping a paused download still calls onFinish.
            downloader.Stop();
            Assert.True(finished.WaitOne(10000));
            // Released only after the asserts above, so the server thread ends even though the
            // client has stopped.
            release.Set();
            Assert.NotEqual(State.Completed, downloader.CurrentState);
            Assert.False(File.Exists(dst));
        }
    }

    [Fact]
    public void MultiDownloaderReportsTotalProgressAndFinishesOnceAllAreDone()
    {
        byte[] a = Bytes(3000, 5), b = Bytes(2000, 6);
        string dir = DownloadManager.DIR;
        ManualResetEvent release = new ManualResetEvent(false);
        using (Server server = new Server(c =>
        {
            // b.bin is held back until release, so a.bin ends first and the total is still in
            // progress.
            if (c.Request.Url.AbsolutePath == "/b.bin") release.WaitOne(10000);
            Send(c, c.Request.Url.AbsolutePath == "/a.bin" ? a : b);
        }))
        {
            int finishes = 0;
            ManualResetEvent finished = new ManualResetEvent(false);
            MultiDownloader multi = new MultiDownloader("MissionGroup_01", server.url + "a.bin," + server.url + "b.bin", "", Md5(a) + "," + Md5(b));
            multi.Start(d => { Interlocked.Increment(ref finishes); finished.Set(); }, null, 5);

            Assert.True(WaitFor(() => File.Exists(dir + "a.bin")));
            // With only a.bin's 3000 of 5000 bytes in, progress stays below 1.
            Assert.InRange(multi.Progress, 0f, 0.99f);
            Assert.False(finished.WaitOne(300));
            release.Set();

            Assert.True(finished.WaitOne(10000));
            // The extra wait lets a second onFinish call show up before the count is checked.
            Thread.Sleep(200);
            Assert.Equal(1, finishes);
            Assert.Equal(a, File.ReadAllBytes(dir + "a.bin"));
            Assert.Equal(b, File.ReadAllBytes(dir + "b.bin"));
            // TotalSize is the sum of both files, 3000 + 2000.
            Assert.Equal(a.Length + b.Length, multi.TotalSize);
            Assert.Equal(1f, multi.Progress);
            Assert.Equal(State.Completed, multi.CurrentState);
        }
    }

    [Fact]
    public void MultiDownloaderWithAFailedFileFinishesInError()
    {
        using (Server server = new Server(c =>
        {
            if (c.Request.Url.AbsolutePath != "/a.bin") c.Response.StatusCode = 404;
            else { Thread.Sleep(300); Send(c, Bytes(3000, 7)); }
        }))
        {
            int finishes = 0;
            ManualResetEvent finished = new ManualResetEvent(false);
            MultiDownloader multi = new MultiDownloader("MissionGroup_02", server.url + "a.bin," + server.url + "missing.bin");
            multi.Start(d => { Interlocked.Increment(ref finishes); finished.Set(); }, null, 5);

            Assert.True(finished.WaitOne(10000));
            Thread.Sleep(200);
            Assert.Equal(1, finishes);
            Assert.Equal(State.Error, multi.CurrentState);
            // A failed sibling does not remove the file that did download.
            Assert.True(File.Exists(DownloadManager.DIR + "a.bin"));
        }
    }

    /// <summary>A thread's context that holds what is posted to it until the test runs it.</summary>
    sealed class HeldContext : SynchronizationContext
    {
        public readonly List<Action> posts = new List<Action>();

        /// <summary>
        /// Post keeps the callback instead of running it, so the test decides when completions run.
        /// </summary>
        public override void Post(SendOrPostCallback callback, object state) { lock (posts) posts.Add(() => callback(state)); }
    }

    [Fact]
    public void MultiDownloaderWhoseFilesEndAtOnceFinishesOnce()
    {
        HeldContext context = new HeldContext();
        SynchronizationContext previous = SynchronizationContext.Current;
        // The downloader's completions are posted to this context; the previous context is put
        // back in the finally block.
        SynchronizationContext.SetSynchronizationContext(context);
        using (Server server = new Server(c => c.Response.StatusCode = 404))
        {
            try
            {
                int finishes = 0;
                MultiDownloader multi = new MultiDownloader("MissionGroup_03", server.url + "a.bin," + server.url + "b.bin");
                multi.Start(d => finishes++, null, 5);
                // both workers end before either's completion is run
                Assert.True(WaitFor(() => { lock (context.posts) return context.posts.Count == 2; }));
                // The two posts run one after the other, and the assert checks that only one of
                // them calls onFinish.
                context.posts.ForEach(post => post());
                Assert.Equal(1, finishes);
                Assert.Equal(State.Error, multi.CurrentState);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }
    }

    [Fact]
    public void ResManagerInstantiatesLocalPrefabsAndDownloadedBundles()
    {
        GameObject local = null, remote = null;
        ResManager.InstantiateAsync<GameObject>("l://Prefabs/Game", go => local = go);
        Assert.Equal("Game(Clone)", local.name);
        // The callback gets a clone, not the loaded prefab asset.
        Assert.NotSame(ResManager.Load("Prefabs/Game"), local);

        string path = "r://" + AssetBundleLoader.Instance.GetAssetBundleName("Static_Cargo_3") + ".Static_Cargo_3";
        ResManager.InstantiateAsync(path, o => remote = (GameObject)o);
        Assert.Null(remote);
        Directory.CreateDirectory(DownloadManager.DIR);
        // A one-byte file under the bundle's name with extension is enough for the load to go on
        // here.
        File.WriteAllBytes(DownloadManager.DIR + AssetBundleLoader.Instance.GetAssetBundleNameWithExt("Static_Cargo_3"), new byte[1]);
        ResManager.InstantiateAsync(path, o => remote = (GameObject)o);
        Assert.Equal("Static_Cargo_3(Clone)", remote.name);

        // an object of a chapter's downloaded missions comes from the chapter's pack (MissionInfo.pkg_name)
        File.WriteAllBytes(DownloadManager.DIR + "chapter5.unity3d", new byte[1]);
        ResManager.InstantiateAsync("r://" + AssetBundleLoader.Instance.GetAssetBundleName("terrain") + ".terrain", o => remote = (GameObject)o);
        Assert.Equal("terrain(Clone)", remote.name);
    }

    [Fact]
    public void InstantiateComponentCopiesTheOriginalsParentAndPose()
    {
        GameObject hud = new GameObject("hud");
        hud.transform.position = new Vector3(1, 2, 3);
        GameObject damage = new GameObject("damage");
        damage.transform.parent = hud.transform;
        damage.transform.localPosition = new Vector3(0, 5, 0);
        damage.transform.rotation = Quaternion.Euler(0, 90, 0);
        MeshRenderer original = damage.AddComponent<MeshRenderer>();

        // The copy is placed under the same parent, with the same world position and rotation as
        // the original.
        MeshRenderer copy = ResManager.InstantiateComponent<MeshRenderer>(damage);
        Assert.NotSame(original, copy);
        Assert.Same(hud.transform, copy.transform.parent);
        Assert.Equal(damage.transform.position, copy.transform.position);
        Assert.Equal(damage.transform.rotation, copy.transform.rotation);
    }

    class MissionPrefabs : LoadPrefab
    {
        public override List<PrefabInfo> GetPrefabsToLoad()
        {
            return new List<PrefabInfo>
            {
                new PrefabInfo { path = "Prefabs/Missions/Static_City_1", name = "static", parentName = "mission", mergeType = PrefabInfo.MergeType.Alone },
                new PrefabInfo { path = "Prefabs/Missions/Details_1_City_1", name = "details", parentName = "mission" },
            };
        }
    }

    [Fact]
    public void PrefabHelperInstantiatesTheSceneParamsPrefabsUnderTheirParents()
    {
        GameObject mission = new GameObject("mission");
        // Adds a MeshFilter to the prefab asset so that its instance carries one.
        Resources.Load<GameObject>("Prefabs/Missions/Static_City_1").AddComponent<MeshFilter>();
        SceneManager.Instance.SetSceneParam("PrefabHelperTest", new MissionPrefabs());

        PrefabHelper.LoadPrefab(SceneManager.Instance, "PrefabHelperTest");
        GameObject loaded = GameObject.Find("static");
        Assert.Same(mission.transform, loaded.transform.parent);
        Assert.Same(mission.transform, GameObject.Find("details").transform.parent);
        // The Mesh Merger receives exactly one filter, the one on the loaded instance.
        Assert.Same(loaded.GetComponent<MeshFilter>(), GameObject.Find("Mesh Merger").GetComponent<MeshMerger>().meshFilters.Single());
    }

    [Fact]
    public void ResLoaderAndShaderLoaderLoadOnAwake()
    {
        GameObject holder = new GameObject("holder");
        // The holder is kept inactive so that Awake of the added components runs only on
        // SetActive(true), after their fields are set.
        holder.SetActive(false);
        holder.AddComponent<ResLoader>().path = "Prefabs/_Global";
        holder.AddComponent<MeshRenderer>();
        ShaderLoader shaderLoader = holder.AddComponent<ShaderLoader>();
        shaderLoader.shaderNameHigh = "Mobile/Bumped Diffuse";
        shaderLoader.shaderNameLow = "Mobile/Diffuse";

        holder.SetActive(true);
        Assert.NotNull(GameObject.Find("_Global(Clone)"));
        // The high or low shader name is picked by SysInfoManager.IsSysLevelHigh.
        Assert.Equal(SysInfoManager.IsSysLevelHigh ? "Mobile/Bumped Diffuse" : "Mobile/Diffuse", holder.GetComponent<MeshRenderer>().material.shader.name);
    }

    class TestUnityManager : AbsUnityManager<TestUnityManager>
    {
        /// <summary>
        /// Makes the protected _Get callable from the test, once for a path and once for a Uri.
        /// </summary>
        public T Get<T>(string path) where T : class { return _Get<T>(path); }

        public T Get<T>(Uri uri) where T : class { return _Get<T>(uri); }
    }

    [Fact]
    public void AbsUnityManagerGetsObjectsByTheirUnity3dPaths()
    {
        GameObject panel = new GameObject("panel");
        MeshRenderer renderer = panel.AddComponent<MeshRenderer>();
        TestUnityManager manager = TestUnityManager.Instance;

        // The prefix picks the lookup: GameObject and Component find scene objects, while
        // ResourcesGo and ResourcesCp instantiate from Resources.
        Assert.Same(panel, manager.Get<GameObject>("GameObject/ui/panel"));
        Assert.Same(renderer, manager.Get<MeshRenderer>("Component/ui/panel"));
        Assert.Equal("Game(Clone)", manager.Get<GameObject>("ResourcesGo/Prefabs/Game").name);
        MeshRenderer copy = manager.Get<MeshRenderer>("ResourcesCp/Prefabs/Game");
        Assert.Equal("Game(Clone)", copy.gameObject.name);
        // An unknown prefix, or a Uri with an http host, finds nothing.
        Assert.Null(manager.Get<GameObject>("Other/panel"));
        Assert.Null(manager.Get<GameObject>(new Uri("http://127.0.0.1/GameObject/panel")));
    }
}
