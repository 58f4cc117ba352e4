/*
 * Runs leftover components in isolation and checks their observable results. Calls on a
 * ContextBoundObject with an AOP attribute are logged by the handler, and the test captures that
 * log by swapping the engine's log handler. A three-item gallery is paged forward, swiped back and
 * wrapped, and a three-node camera path places its test object. Two mesh colliders on an enemy are
 * hit by ShooterHitHelper rays, whose points, distances and uvs are checked against a small
 * triangle.
 */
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
    /// <summary>
    /// The attribute names the handler type that intercepts calls; deriving from ContextBoundObject
    /// is what makes Counter's calls interceptable.
    /// </summary>
    [AopClass(MessageHandlerTypes = new Type[] { typeof(TestMessageHandler) })]
    class Counter : ContextBoundObject
    {
        // This Test value is the tag the handler is expected to log last.
        [AopMethod(Test = "counted")]
        public int Add(int a, int b) { return a + b; }
    }

    [Fact]
    public void TestMessageHandlerLogsEachCallWithItsArgumentsAndTheMethodsAopTag()
    {
        List<string> lines = new List<string>();
        Action<string, LogType> previous = Engine.LogHandler;
        // Every log line is captured for the assertions below; the previous handler is restored in
        // finally so later tests log normally even if the call throws.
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
        // The handler is expected to print the method name with its first argument, then each
        // argument by index.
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
        // One frame lets the gallery and its items run their start-up before a test pages them.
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
        // 300 frames give the scroll time to settle before the page is read.
        Engine.Frames(300);
        Assert.Equal(1, gallery.CurrentPage());
        Assert.Equal(new List<int> { 1 }, pages);
        // the page shown sits in the middle at full size, the one before has left to the side
        Assert.Equal(0f, items[1].RelativePosition.x, 1);
        Assert.Equal(1f, items[1].iconScale.uiStretch.relativeSize.x, 1);
        // Positions are relative to the shown page: the page before sits a whole step to the left,
        // at -1.
        Assert.Equal(-1f, items[0].RelativePosition.x, 1);

        // a swipe of the item to the left, released: back one page
        items[1].GetComponent<UIGalleryItem>().OnPress(true);
        // Pressed, scrolled 200 to the left and released: the test expects the release to settle
        // one page back.
        gallery.ScrollByX(-200);
        items[1].GetComponent<UIGalleryItem>().OnPress(false);
        Engine.Frames(300);
        Assert.Equal(0, gallery.CurrentPage());

        gallery.Last();
        Engine.Frames(300);
        // Last from page 0 wraps to the final page, index 2 of three.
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
            // Three nodes, each turned 30 degrees about y, form two 10-unit legs: (1,2,3) to
            // (11,2,3), then on to (11,2,13).
            path.Nodes.Add(look);
        }
        CameraPathTest test = new GameObject("camera").AddComponent<CameraPathTest>();
        test.cameraPath = path;
        Engine.Frames(3);

        // 10 + 10 gives the length of 20; the object is expected to stay at the first node's x 1
        // and z 3, with its 30-degree yaw.
        Assert.Equal(20f, path.PathLength, 3);
        Assert.Equal(1f, test.transform.position.x, 3);
        Assert.Equal(3f, test.transform.position.z, 3);
        Assert.Equal(30f, test.transform.eulerAngles.y, 2);
    }

    // ---- mesh colliders: what ShooterHitHelper hits on an enemy (layer Enermy) ----

    static GameObject Enemy(out SmcHandler handler)
    {
        GameObject enemy = new GameObject("enemy");
        // The layer is looked up by this name exactly as spelled.
        enemy.layer = LayerMask.NameToLayer("Enermy");
        enemy.transform.position = new Vector3(0, 0, 5);
        // The box spans 4 by 4 by 1 around z 5, enclosing the triangle's x and y range of -1..1.
        enemy.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
        handler = enemy.AddComponent<SmcHandler>();
        handler.skinnedMeshColliders = new List<SkinnedMeshCollider>();
        handler.staticMeshColliders = new List<StaticMeshCollider>();
        return enemy;
    }

    // one face towards -z: A(-1,-1) B(-1,1) C(1,-1), uv A(0,0) B(0,1) C(1,0)
    static Mesh Triangle(float z)
    {
        Mesh mesh = new Mesh();
        mesh.vertices = new[] { new Vector3(-1, -1, z), new Vector3(-1, 1, z), new Vector3(1, -1, z) };
        mesh.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 0) };
        mesh.triangles = new[] { 0, 1, 2 };
        return mesh;
    }

    [Fact]
    public void SkinnedMeshHitFollowsTheBoneAndIsNamedByTheTextureRegionAtItsUv()
    {
        SmcHandler handler;
        GameObject enemy = Enemy(out handler);
        GameObject bone = new GameObject("bone");
        bone.transform.position = new Vector3(0, 0, 5);
        GameObject body = new GameObject("body");
        body.transform.parent = enemy.transform;
        SkinnedMeshRenderer skin = body.AddComponent<SkinnedMeshRenderer>();
        skin.sharedMesh = Triangle(0);
        skin.sharedMesh.bindposes = new[] { Matrix4x4.identity };
        skin.sharedMesh.boneWeights = new BoneWeight[3];
        for (int i = 0; i < 3; i++) skin.sharedMesh.boneWeights[i].weight0 = 1;
        // With an identity bind pose and the bone at (0,0,5), the face built at z 0 is expected to
        // be hit at z 5.
        skin.bones = new[] { bone.transform };
        TextureMap map = body.AddComponent<TextureMap>();
        map.mapTexture = new Texture2D();
        // regions is private, so reflection sets the two colour-tagged regions that the hit looks
        // up by its uv.
        typeof(TextureMap).GetField("regions", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(map, new List<TextureMap.Reigon>
        {
            new TextureMap.Reigon { nameTag = "Body", ColorTag = Color.black },
            new TextureMap.Reigon { nameTag = "Head", ColorTag = Color.white },
        });
        handler.skinnedMeshColliders.Add(body.AddComponent<SkinnedMeshCollider>());
        Engine.Frame();

        AbsShooterHit hit;
        // A ray from (-0.5,0,-10) along +z meets the face at (-0.5,0,5), a distance of 15.
        Assert.True(ShooterHitHelper.Raycast(new Ray(new Vector3(-0.5f, 0, -10), Vector3.forward), out hit));
        ShooterSkinnedMeshHit skinHit = Assert.IsType<ShooterSkinnedMeshHit>(hit);
        Assert.Equal("Head", skinHit.hitTag);
        Assert.Equal(5f, skinHit.point.z, 3);
        Assert.Equal(15f, skinHit.distance, 3);
        // uv trace: on A(-1,-1) B(-1,1) C(1,-1), the point (-0.5,0) is A + 0.5(B-A) + 0.25(C-A),
        // so uv = 0.5·(0,1) + 0.25·(1,0) = (0.25,0.5).
        Assert.Equal(0.25f, skinHit.uv.x, 3);
        Assert.Equal(0.5f, skinHit.uv.y, 3);
    }

    [Fact]
    public void StaticMeshHitGivesTheFacesUvAndIgnoresItsBackFaceAndAPlainHitIsOnAnyLayer()
    {
        SmcHandler handler;
        GameObject enemy = Enemy(out handler);
        GameObject hull = new GameObject("hull");
        hull.transform.parent = enemy.transform;
        hull.AddComponent<MeshFilter>().sharedMesh = Triangle(5);
        handler.staticMeshColliders.Add(hull.AddComponent<StaticMeshCollider>());
        Engine.Frame();

        AbsShooterHit hit;
        Assert.True(ShooterHitHelper.Raycast(new Ray(new Vector3(0, -0.5f, -10), Vector3.forward), out hit));
        ShooterStaticMeshHit meshHit = Assert.IsType<ShooterStaticMeshHit>(hit);
        Assert.Same(hull, meshHit.gameObject);
        Assert.Equal(0.5f, meshHit.hit.uv.x, 3);
        // The same trace at (0,-0.5) gives weight 0.25 toward B and 0.5 toward C, so uv is
        // (0.5,0.25).
        Assert.Equal(0.25f, meshHit.hit.uv.y, 3);

        // From z 20 along -z, the ray meets the face from behind, and the test expects no hit at
        // all.
        Assert.False(ShooterHitHelper.Raycast(new Ray(new Vector3(0, -0.5f, 20), Vector3.back), out hit));

        // the plain raycast takes every layer, not 999 as a layer mask
        GameObject wall = new GameObject("wall");
        wall.layer = 31;
        wall.transform.position = new Vector3(10, 0, 5);
        wall.AddComponent<BoxCollider>();
        // The wall is on layer 31, away from the enemy's box at x 10, so this hit depends on
        // layers other than Enermy being taken.
        Assert.True(ShooterHitHelper.Raycast(new Ray(new Vector3(10, 0, -10), Vector3.forward), out hit));
        Assert.Same(wall, hit.gameObject);
    }
}
