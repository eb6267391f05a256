/*
 * Checks click routing, camera blink feedback, shape-type solving and level completion through
 * simulated clicks and key presses. Buttons sorts every Guzik by world x, so indexes follow the
 * left-to-right layout of the shape levels. Background reads the active camera colour that the
 * blink checks return to. Each test boots a fresh level, acts, and then asserts on pressed state,
 * played sounds, manager state, the loaded scene index and saved progress.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using Steamworks;
using UnityEngine;
using Xunit;

public class ClickTests
{
    static Guzik[] Buttons() { return Play.All<Guzik>().OrderBy(g => g.transform.position.x).ToArray(); }

    static Color Background() { return Camera_Manager.Get().GetActiveCamera().backgroundColor; }

    [Fact]
    public void ClicksReachVisibleButtonsOnly()
    {
        GuzikShape top = null, away = null, hidden = null, front = null, direct = null;
        Play.Boot(() =>
        {
            Transform root = Scenes.Skeleton();
            // The level and the camera both shift by 6 along x, so the view is unchanged but hit
            // tests run away from the world origin.
            root.position = new Vector3(6, 0, 0);
            Object.FindObjectOfType<Camera>().transform.position += new Vector3(6, 0, 0);
            Transform box = Scenes.Box(root, Vector3.zero);
            top = Scenes.Button<GuzikShape>(box, Scenes.Face.Top);
            away = Scenes.Button<GuzikShape>(box, Scenes.Face.Top);
            // Moved to the box's underside and turned about Z, so this button faces away from the
            // camera and a click on it must press nothing.
            away.transform.localPosition = new Vector3(0, -0.5f, 0);
            away.transform.localRotation = Quaternion.Euler(0, 0, -90);
            Scenes.Box(root, new Vector3(2, 1, -1));
            hidden = Scenes.Button<GuzikShape>(Scenes.Box(root, new Vector3(3, 0, 0)), Scenes.Face.Top);
            front = Scenes.Button<GuzikShape>(Scenes.Box(root, new Vector3(3, 1, 0)), Scenes.Face.Front);
            direct = Scenes.Button<GuzikShape>(Scenes.Box(root, new Vector3(-3, 0, 0)), Scenes.Face.Front);
            direct.gameObject.AddComponent<BoxCollider>();
        });

        Play.Click(top);
        Assert.True(top.GetGuzik().IsPressed());
        Play.Click(away);
        Assert.False(away.GetGuzik().IsPressed());
        // The hidden button sits under the box at (3, 1, 0). Clicking toward it presses that box's
        // front button instead.
        Play.Click(hidden);
        Assert.False(hidden.GetGuzik().IsPressed());
        Assert.True(front.GetGuzik().IsPressed());

        Player.Key(KeyCode.Escape);
        Assert.True(UIScript.Get().IsMenuOpened());
        Player.Key(KeyCode.Escape);
        Assert.False(UIScript.Get().IsMenuOpened());

        // The cast to Object makes this a reference comparison between the two Guzik instances.
        // The test disables the touch detector of the direct button only.
        Play.All<TouchDetector>().First(d => (Object)d.GetGuzik() == direct.GetGuzik()).Disable();
        Player.Key(KeyCode.Escape);
        // With the menu opened by Escape, this click still presses the direct button, which
        // carries its own BoxCollider, and the menu ends up closed.
        Play.Click(direct);
        Assert.False(UIScript.Get().IsMenuOpened());
        Assert.True(direct.GetGuzik().IsPressed());
    }

    [Fact]
    public void CameraBlinksOnSuccessAndError()
    {
        Play.Boot(() => Scenes.ShapeLevel(EGuzikShapeType.CIRCLE, EGuzikShapeType.CIRCLE, EGuzikShapeType.SQUARE, EGuzikShapeType.TRIANGLE));
        Guzik[] g = Buttons();
        Color original = Background();

        // Clicking the square after starting the circles is an error, and the background reaches
        // the error colour 4 to 6 frames later. The triangle click then restores the original
        // colour within 11 to 13 frames.
        Play.Click(g[0]);
        Play.Click(g[2]);
        Assert.InRange(Play.FramesUntilBackground(ColorHelper.hexToColor("efb4b4")), 4, 6);
        Play.Click(g[3]);
        Assert.InRange(Play.FramesUntilBackground(original), 11, 13);

        // Completing the two circles gives the success colour within 4 to 6 frames, and the
        // original returns 23 to 25 frames after the second circle.
        Play.Click(g[0]);
        Assert.InRange(Play.FramesUntilBackground(ColorHelper.hexToColor("CACACA00")), 4, 6);
        Play.Click(g[1]);
        Assert.InRange(Play.FramesUntilBackground(original), 23, 25);
    }

    [Fact]
    public void ShapeTypesCompleteAndAnotherTypePopsTheUnfinishedOneBack()
    {
        Play.Boot(() => Scenes.ShapeLevel(EGuzikShapeType.CIRCLE, EGuzikShapeType.CIRCLE, EGuzikShapeType.SQUARE));
        Guzik[] g = Buttons();

        // A second click on a pressed button of an unfinished type unpresses it.
        Play.Click(g[0]);
        Play.Click(g[0]);
        Assert.False(g[0].IsPressed());
        Play.Click(g[0]);
        // Switching to the square while one circle is pressed pops that circle back with the
        // collapse multi sound.
        Play.Click(g[2]);
        Assert.False(g[0].IsPressed());
        Assert.True(g[2].IsPressed());
        Assert.True(Play.Played("collapse multi"));

        Play.Click(g[0]);
        Assert.True(FeatureShapeManager.Get().IsGuzikTypeCompleted(EGuzikShapeType.SQUARE));
        // Completing one type is not enough: the SHAPE feature counts as solved only once the
        // circles are done too.
        Assert.False(SolutionManager.Get().IsFeatureSolved(EFeatureType.SHAPE));
        Play.Click(g[1]);
        Assert.True(FeatureShapeManager.Get().IsGuzikTypeCompleted(EGuzikShapeType.CIRCLE));
        Assert.True(Play.Played("closedline1"));
        Assert.True(SolutionManager.Get().IsFeatureSolved(EFeatureType.SHAPE));
        Assert.True(g.All(b => b.IsPressed()));
    }

    [Fact]
    public void CompletedLevelBlinksFliesOutAndLoadsTheNextOne()
    {
        // Two scene builders are given, so the game can move from the first level to the second
        // and then back to the first after the last one.
        Play.Boot(() => Scenes.ShapeLevel(EGuzikShapeType.SQUARE, EGuzikShapeType.SQUARE), () => Scenes.ShapeLevel(EGuzikShapeType.CIRCLE));
        Transform root = FloatingAnimation.Get().transform;
        float y = root.position.y;
        Guzik[] g = Buttons();
        Transform sprite = g[0].GetComponentInChildren<PressedCubeSpriteScript>().transform;
        Play.Click(g[0]);
        Play.Click(g[1]);
        Assert.True(SolutionManager.Get().IsLevelComplete());
        Assert.True(Play.Played("finished_new"));
        Player.Run(0.1f);
        // Within 0.1 s one of the two pressed sprites is scaled above 1.01.
        Assert.True(sprite.localScale.x > 1.01f || g[1].GetComponentInChildren<PressedCubeSpriteScript>().transform.localScale.x > 1.01f);
        Player.Run(1.2f);
        // After a further 1.2 s the floating root has risen more than 2 units. After another
        // second scene 2 is loaded, progress is saved as 2, and ACHIEVEMENT_1 is still unset.
        Assert.True(root.position.y > y + 2);
        Player.Run(1);
        Assert.Equal(2, Play.Scene);
        Assert.Equal(2, PlayerPrefs.GetInt("level_progress"));
        SteamUserStats.GetAchievement(SteamWorksScript.ACHIEVEMENT_1, out bool achieved);
        Assert.False(achieved);

        Player.Run(3.5f);
        Guzik last = Buttons()[0];
        sprite = last.GetComponentInChildren<PressedCubeSpriteScript>().transform;
        Play.Click(last);
        // On the final level the pressed sprite stays at scale 1 for 20 frames, so no blink is
        // seen. Instead ACHIEVEMENT_1 is set, and the game wraps to scene 1 with progress 3.
        for (int i = 0; i < 20; i++)
        {
            Player.Frame();
            Assert.Equal(1, sprite.localScale.x, 3);
        }
        SteamUserStats.GetAchievement(SteamWorksScript.ACHIEVEMENT_1, out achieved);
        Assert.True(achieved);
        Player.Run(2.5f);
        Assert.Equal(1, Play.Scene);
        Assert.Equal(3, PlayerPrefs.GetInt("level_progress"));
    }
}
