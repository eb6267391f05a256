/*
 * Checks the boot path from scene 0: which level loads first, what it saves to PlayerPrefs, that
 * the bootstrap object outlives the load, and how a fresh level drops in, floats and picks its
 * playlist. Tests step single frames where the order of loads matters and run seconds where
 * animations must end.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using Xunit;

public class StartTests
{
    static void Level() { Scenes.ShapeLevel(EGuzikShapeType.CIRCLE, EGuzikShapeType.SQUARE); }

    [Fact]
    public void BootstrapLoadsLevelOneOrTheSavedLevelAndStaysLoaded()
    {
        Play.Scenes(Level, Level, Level);
        Player.Start();
        // One frame from scene 0 is enough to reach level 1 with 60 fps and single touch set.
        Player.Frame();
        Assert.Equal(1, Play.Scene);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.False(Input.multiTouchEnabled);
        Player.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("last_level"));
        Assert.True(BootstrapScript.Get() != null);

        Play.Scenes(Level, Level, Level);
        // A saved last_level of 2 wins over the default level 1.
        PlayerPrefs.SetInt("last_level", 2);
        Player.Start();
        Player.Run(0.1f);
        Assert.Equal(2, Play.Scene);
        Assert.Equal(2, PlayerPrefs.GetInt("last_level"));
    }

    [Fact]
    public void LevelOpenedWithoutBootstrapGoesThroughSceneZeroBackToItself()
    {
        Play.Scenes(Level, Level);
        // Opening level 2 directly goes to scene 0 on the first frame, which saves 2 as last
        // level, and returns to level 2 on the next.
        Player.Start(2);
        Player.Frame();
        Assert.Equal(0, Play.Scene);
        Assert.Equal(2, PlayerPrefs.GetInt("last_level"));
        Player.Frame();
        Assert.Equal(2, Play.Scene);
        Assert.True(BootstrapScript.Get() != null);
    }

    [Fact]
    public void LevelDropsInThenFloatsWithItsPlaylist()
    {
        Play.Scenes(Level, Level, Level);
        Player.Start();
        Player.Run(0.05f);
        Transform root = FloatingAnimation.Get().transform;
        Transform shadow = Object.FindObjectOfType<ShadowScaleTween>().transform;
        // At 0.05 s the level is still high at y 9 and turned an extra -50 degrees about z.
        Assert.Equal(9, root.position.y, 3);
        Assert.True(Quaternion.Angle(Quaternion.Euler(-45, 0, 45) * Quaternion.Euler(0, 0, -50), root.rotation) < 0.1f);
        Player.Run(0.25f);
        Assert.True(FloatingAnimation.Get().IsAnimatingLevelInOut());

        Player.Run(3f);
        Assert.Equal(0, root.position.y, 1);
        Assert.True(Quaternion.Angle(Quaternion.Euler(-45, 0, 45), root.rotation) < 0.1f);
        Assert.Equal(1, shadow.localScale.x, 1);
        Assert.False(FloatingAnimation.Get().IsAnimatingLevelInOut());
        PlaylistController playlist = PlaylistController.Instances[0];
        Assert.Equal("new playlist", playlist.PlaylistName);
        Assert.True(playlist.loopPlaylist);

        Player.Run(2.5f);
        // After settling the level keeps floating, rising above y 0.05.
        Assert.True(root.position.y > 0.05f);

        Play.Scenes(Level, Level, Level);
        // Landing on level 3, the last one, gives the "finish" playlist.
        PlayerPrefs.SetInt("last_level", 3);
        Player.Start();
        Player.Run(0.1f);
        Assert.Equal("finish", PlaylistController.Instances[0].PlaylistName);
    }
}
