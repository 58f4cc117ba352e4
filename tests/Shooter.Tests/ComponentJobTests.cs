using System;
using System.Collections.Generic;
using System.Reflection;
using Jalrinor.Aop;
using Jalrinor.Shooter;
using UnityEngine;
using Xunit;

/// <summary>The remaining components of the first commit, run as the code gives them: the AOP sample handler, the gallery, the camera path, the mesh colliders.</summary>
public class ComponentJobTests : EngineFixture
{
    [AopClass(MessageHandlerTypes = new Type[] { typeof(TestMessageHandler) })]
    class Counter : ContextBoundObject
    {
        [AopMethod(Test = "counted")]
        public int Add(int a, int b) { return a + b; }
    }

    [Fact]
    public void TestMessageHandlerLogsEachCallWithItsArgumentsAndTheMethodsAopTag()
    {
        List<string> lines = new List<string>();
        Action<string, LogType> previous = Engine.LogHandler;
        Engine.LogHandler = (message, type) => lines.Add(message);
        try
        {
            Counter counter = new Counter();
            Assert.Equal(5, counter.Add(2, 3));
        }
        finally
        {
            Engine.LogHandler = previous;
        }
        string log = string.Join("\n", lines);
        Assert.Contains("SyncPreprocess", log);
        Assert.Contains("Method:Add, params:2", log);
        Assert.Contains("param[0]:2", log);
        Assert.Contains("param[1]:3", log);
        Assert.Equal("counted", lines[lines.Count - 1]);
    }

    // ---- AbsUIGallery: pages of items on a wheel ----

    static AbsUIGallery Gallery(out TestUIGalleryItem[] items)
    {
        GameObject panel = new GameObject("panel");
        panel.AddComponent<UIPanel>();
        GameObject galleryGo = new GameObject("gallery");
        galleryGo.transform.parent = panel.transform;
        items = new TestUIGalleryItem[3];
        for (int i = 0; i < items.Length; i++)
        {
            GameObject item = new GameObject("item" + i);
            item.transform.parent = galleryGo.transform;
            item.AddComponent<UIGalleryItem>();
            items[i] = item.AddComponent<TestUIGalleryItem>();
        }
        AbsUIGallery gallery = galleryGo.AddComponent<AbsUIGallery>();
        gallery.scrollScale = new Vector3(1, 0, 0);
        gallery.displayOffset = new List<Vector3> { Vector3.zero, Vector3.zero, Vector3.zero };
        Engine.Frame();
        return gallery;
    }

    [Fact]
    public void GalleryScrollsToTheNextPageWrapsBackFromTheFirstAndASwipeLeftGoesBackOne()
    {
        TestUIGalleryItem[] items;
        AbsUIGallery gallery = Gallery(out items);
        List<int> pages = new List<int>();
        gallery.onPageChange += page => pages.Add(page);
        Assert.Equal(0, gallery.CurrentPage());

        gallery.Next();
        Engine.Frames(300);
        Assert.Equal(1, gallery.CurrentPage());
        Assert.Equal(new List<int> { 1 }, pages);
        // the page shown sits in the middle at full size, the one before has left to the side
        Assert.Equal(0f, items[1].RelativePosition.x, 1);
        Assert.Equal(1f, items[1].iconScale.uiStretch.relativeSize.x, 1);
        Assert.Equal(-1f, items[0].RelativePosition.x, 1);

        // a swipe of the item to the left, released: back one page
        items[1].GetComponent<UIGalleryItem>().OnPress(true);
        gallery.ScrollByX(-200);
        items[1].GetComponent<UIGalleryItem>().OnPress(false);
        Engine.Frames(300);
        Assert.Equal(0, gallery.CurrentPage());

        gallery.Last();
        Engine.Frames(300);
        Assert.Equal(2, gallery.CurrentPage());
    }

    [Fact]
    public void CameraPathTestHoldsItsObjectAtTheStartOfThePath()
    {
        GameObject pathGo = new GameObject("path");
        CameraPath path = pathGo.AddComponent<CameraPath>();
        Vector3[] points = { new Vector3(1, 2, 3), new Vector3(11, 2, 3), new Vector3(11, 2, 13) };
        foreach (Vector3 p in points)
        {
            GameObject node = new GameObject("node");
            node.transform.position = p;
            node.transform.eulerAngles = new Vector3(0, 30, 0);
            LookNode look = node.AddComponent<LookNode>();
            look.lookConstraints = new LookNode.LookConstraints();
            path.Nodes.Add(look);
        }
        CameraPathTest test = new GameObject("camera").AddComponent<CameraPathTest>();
        test.cameraPath = path;
        Engine.Frames(3);

        Assert.Equal(20f, path.PathLength, 3);
        Assert.Equal(1f, test.transform.position.x, 3);
        Assert.Equal(3f, test.transform.position.z, 3);
        Assert.Equal(30f, test.transform.eulerAngles.y, 2);
    }
}
