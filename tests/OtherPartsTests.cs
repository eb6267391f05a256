/*
 * Covers game parts outside the puzzles: face highlighting on a generated plane, camera sizing on
 * narrow screens, start-up logging, a type check helper and inspector helpers for inner cubes and
 * rotators. Each test boots scene 0 into a level built by a lambda through Boot, which swaps
 * Console.Out for a StringWriter while the player runs and returns what was printed. The test then
 * finds scene objects with Play.All and checks their state.
 */
using System;
using System.IO;
using System.Linq;
using DG.Tweening;
using FlyingWormConsole3;
using ProBuilder2.Common;
using UnityEngine;
using Xunit;

public class OtherPartsTests
{
    // Runs the game from scene 0 into a level made by the builder, catching what it prints.
    static string Boot(Action level, float seconds = 1)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Play.Scenes(level);
            Player.Start();
            Player.Run(seconds);
        }
        finally
        {
            // Restored in finally so a failing start does not leave later tests writing into this
            // writer.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void HighlightsTheFaceNearestTheMovingObject()
    {
        Boot(() =>
        {
            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("Mover").AddComponent<HighlightNearestFace>();
        }, 0.5f);
        // This level adds no plane itself, so the single pb_Object found is created at run time.
        pb_Object plane = Play.All<pb_Object>().Single();
        Transform mover = Play.All<HighlightNearestFace>().Single().transform;
        Assert.Equal(625, plane.faces.Length);
        Assert.Equal(new Vector3(25, 40, 0), Camera.main.transform.position);

        // A face counts as blue only when every one of its distinct vertices is blue.
        pb_Face[] blue = plane.faces.Where(f => f.distinctIndices.All(i => plane.colors[i] == Color.blue)).ToArray();
        Assert.Single(blue);
        Vector3 local = plane.transform.InverseTransformPoint(mover.position);
        // Vertices are in plane space, so the mover is converted first; a face's centre is the
        // mean of its four distinct vertices, e.g. (0,0,0),(1,0,0),(0,0,1),(1,0,1) give
        // (0.5,0,0.5).
        pb_Face nearest = plane.faces.OrderBy(f => Vector3.Distance(local, f.distinctIndices.Aggregate(Vector3.zero, (c, i) => c + plane.vertices[i]) / 4)).First();
        Assert.Same(nearest, blue[0]);
        // The other 624 faces are all white, so exactly one face is highlighted.
        Assert.Equal(624, plane.faces.Count(f => f.distinctIndices.All(i => plane.colors[i] == Color.white)));
    }

    [Fact]
    public void NarrowScreensWidenTheCameraToKeepTheWidth()
    {
        Action level = () =>
        {
            Scenes.Skeleton();
            UnityEngine.Object.FindObjectOfType<Camera>().gameObject.AddComponent<CameraRatioScript>();
        };
        Play.Scenes(level);
        // 1024 by 768 is 4:3, narrower than 16:9.
        Player.SetScreen(1024, 768);
        Player.Start();
        Player.Run(0.1f);
        // Expected size is 5 × (16/9) / (4/3) ≈ 6.667, so the width that size 5 shows at 16:9
        // still fits.
        Assert.Equal(5 * (16f / 9) / (4f / 3), Camera_Manager.Get().GetActiveCamera().orthographicSize, 3);

        // The second run sets no screen size and expects the untouched size 5.
        Boot(level, 0.1f);
        Assert.Equal(5, Camera_Manager.Get().GetActiveCamera().orthographicSize, 3);
    }

    [Fact]
    public void SteamPersonaAndConsoleServerAreLoggedAtStart()
    {
        // The printed start-up log must hold the OS user name and the remote console server's
        // release-mode notice.
        string output = Boot(() => new GameObject("Console").AddComponent<ConsoleProRemoteServer>(), 0.1f);
        Assert.Contains(Environment.UserName, output);
        Assert.Contains("Console Pro Remote Server is disabled in release mode", output);
    }

    [Fact]
    public void SameOrSubclassChecksTheComponentsType()
    {
        Boot(() => Scenes.ShapeLevel(EGuzikShapeType.CIRCLE), 0.1f);
        Guzik guzik = Play.All<Guzik>().Single();
        // True for the component's own type and for an interface it implements, false for an
        // unrelated component type.
        Assert.True(guzik.IsSameOrSubclassOf<Guzik>());
        Assert.True(guzik.IsSameOrSubclassOf<ITouchable>());
        Assert.False(guzik.IsSameOrSubclassOf<Rotator>());
    }

    [Fact]
    public void LevelDesignHelpersSwitchInnerCubesAndRotate()
    {
        // Assigned inside the level lambda so the test can reach these objects after the boot.
        GuzikInnerCubePress press = null, entangled = null;
        InnerCube first = null, second = null;
        Rotator rotator = null;
        Transform group = null;
        Boot(() =>
        {
            Transform root = Scenes.Skeleton();
            press = Scenes.Button<GuzikInnerCubePress>(Scenes.Box(root, new Vector3(-3, 0, 0)), Scenes.Face.Top);
            entangled = Scenes.Button<GuzikInnerCubePress>(Scenes.Box(root, new Vector3(3, 0, 0)), Scenes.Face.Top);
            first = Scenes.Box(root, Vector3.zero).gameObject.AddComponent<InnerCube>();
            second = Scenes.Box(root, new Vector3(0, 0, 2)).gameObject.AddComponent<InnerCube>();
            // Only the second cube starts visible, so the two cubes begin in opposite states.
            second.isInitVisible = true;
            foreach (InnerCube cube in new[] { first, second })
            {
                cube.localPositionWhenVisible = cube.transform.localPosition + Vector3.up;
                cube.localPositionWhenHidden = cube.transform.localPosition;
                Scenes.Button<GuzikShape>(cube.transform, Scenes.Face.Right);
            }
            press.innerCubes.Add(first);
            entangled.innerCubes.Add(second);
            // The entangled button switches the second cube whenever press switches the first,
            // opposite to it.
            press.entangledButton = entangled;

            group = new GameObject("Group").transform;
            group.SetParent(root, false);
            group.localPosition = new Vector3(0, 0, -3);
            Scenes.Box(group, Vector3.zero);
            rotator = new GameObject("Rotator").AddComponent<Rotator>();
            rotator.transform.SetParent(group, false);
            rotator.transform.localPosition = new Vector3(0, 0.5f, 0);
            rotator.rotateTrans = group;
            rotator.is180 = true;
        }, 3.5f);
        Guzik onFirst = first.GetComponentInChildren<Guzik>(), onSecond = second.GetComponentInChildren<Guzik>();

        // Second state shows the first cube with its button at (0.35, 0.5, 0.5) and hides the
        // second with its button scaled to zero.
        press.SwitchToSecondStateInEditor();
        Assert.Equal(first.localPositionWhenVisible, first.transform.localPosition);
        Assert.Equal(new Vector3(0.35f, 0.5f, 0.5f), onFirst.transform.localScale);
        Assert.Equal(second.localPositionWhenHidden, second.transform.localPosition);
        Assert.Equal(Vector3.zero, onSecond.transform.localScale);

        press.SwitchToDefaultStateInEditor();
        Assert.Equal(first.localPositionWhenHidden, first.transform.localPosition);
        Assert.True(onFirst.IsHiddenInInnerCube());
        Assert.Equal(second.localPositionWhenVisible, second.transform.localPosition);
        Assert.False(onSecond.IsHiddenInInnerCube());

        // Both cubes are moved, but only the first, under press, has its visible position stored;
        // the second keeps (0,1,2), its hidden position plus up.
        first.transform.localPosition = new Vector3(0, 2, 0);
        second.transform.localPosition = new Vector3(0, 2, 2);
        press.CallStorePositionWhenVisibleInEditor();
        Assert.Equal(new Vector3(0, 2, 0), first.localPositionWhenVisible);
        Assert.Equal(new Vector3(0, 1, 2), second.localPositionWhenVisible);

        Quaternion before = group.rotation;
        // With is180 set, one call turns the group half a turn.
        rotator.CallRotateInEditor();
        Assert.Equal(180, Quaternion.Angle(before, group.rotation), 1);

        Guzik edge = Play.All<Guzik>()[0];
        // The test expects a mesh named "Guzik Cube" to be swapped for mesh "trr" and the sprite
        // "button_base_triangle".
        edge.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Guzik Cube" };
        edge.ChangeMeshEdge();
        Assert.Equal("trr", edge.GetComponent<MeshFilter>().sharedMesh.name);
        Assert.Equal("button_base_triangle", edge.GetComponentInChildren<SpriteRenderer>().sprite.name);
    }
}
