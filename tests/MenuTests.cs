/*
 * Exercises the in-game menu of a three-level game through the player host. Each test builds scene
 * 0 plus three identical shape levels, seeds saved progress in PlayerPrefs, starts the player and
 * waits for the level, then drives the menu with Escape, button presses and scene clicks. The
 * helpers read a button's image alpha and its interactable flag, which the assertions treat as its
 * shown and enabled state. Every action runs the player a little afterwards so fades settle before
 * anything is checked.
 */
using System;
using System.IO;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// All three levels are the same circle-and-square level, so only the scene index tells them
    /// apart.
    /// </summary>
    static void Level() { Scenes.ShapeLevel(EGuzikShapeType.CIRCLE, EGuzikShapeType.SQUARE); }

    static UIScript Menu { get { return UIScript.Get(); } }

    /// <summary>
    /// Reads the first Image in the item or its children: 1 means shown, 0 hidden, and 0.4 is the
    /// dimmed look the mute tests expect for a muted toggle.
    /// </summary>
    static float Alpha(Component item) { return item.GetComponentInChildren<Image>().color.a; }

    static bool Interactable(Component item) { return item.GetComponent<Button>().interactable; }

    /// <summary>
    /// The 0.3 s run lets the menu's fade finish before assertions read alpha or interactable.
    /// </summary>
    static void Press(Component item)
    {
        Player.Press(item.GetComponent<Button>());
        Player.Run(0.3f);
    }

    /// <summary>
    /// Escape toggles the menu, so the same call opens it when closed and closes it when open.
    /// </summary>
    static void Toggle()
    {
        Player.Key(KeyCode.Escape);
        Player.Run(0.3f);
    }

    // Scene 0 and three levels, with the given progress saved, landing on the given level.
    static void Start(int level, int progress, string pref = null)
    {
        Play.Scenes(Level, Level, Level);
        // Written before Player.Start so the boot already sees the landing level and progress.
        PlayerPrefs.SetInt("last_level", level);
        PlayerPrefs.SetInt("level_progress", progress);
        // Sets a flag key such as "mute_state" to 1, so the game starts already muted.
        if (pref != null) PlayerPrefs.SetInt(pref, 1);
        Player.Start();
        // 3.5 s lets scene 0 load the level and lets the drop-in animation, still running at 0.3 s
        // in StartTests, settle.
        Player.Run(3.5f);
    }

    [Fact]
    public void MenuOpensAndClosesByEscapeMenuButtonAndSceneClick()
    {
        Start(1, 1);
        // Before opening, only the menu button is shown.
        Assert.Equal(1, Alpha(Menu.menuButton));
        Toggle();
        Assert.True(Menu.IsMenuOpened());
        Assert.True(Play.Played("grab"));
        // Mute, music mute and exit must all be fully shown and clickable while the menu is open.
        foreach (Component item in new Component[] { Menu.muteButton, Menu.muteButtonMusic, Menu.exitButton })
        {
            Assert.Equal(1, Alpha(item), 3);
            Assert.True(Interactable(item));
        }
        Text link = Menu.fullLinkScript.GetComponentInChildren<Text>();
        Assert.True(Menu.fullLinkScript.gameObject.activeSelf && link.raycastTarget && Interactable(Menu.fullLinkScript));
        Assert.Equal(1, link.color.a, 3);
        // On level 1 with progress 1 neither level arrow is enabled.
        Assert.False(Interactable(Menu.nextLevelButton) || Interactable(Menu.previousLevelButton));
        // The menu button hides and is disabled while the menu is open.
        Assert.Equal(0, Alpha(Menu.menuButton), 3);
        Assert.False(Interactable(Menu.menuButton));

        Toggle();
        Assert.False(Menu.IsMenuOpened());
        Assert.Equal(0, Alpha(Menu.exitButton), 3);
        Assert.False(Interactable(Menu.muteButton) || Interactable(Menu.exitButton) || Interactable(Menu.fullLinkScript));
        Assert.False(Menu.fullLinkScript.gameObject.activeSelf);
        Assert.Equal(1, Alpha(Menu.menuButton), 3);
        Assert.True(Interactable(Menu.menuButton));

        // The menu button opens the menu as well; a click on a scene button then closes it and
        // also reaches that button, which ends pressed.
        Press(Menu.menuButton);
        Assert.True(Menu.IsMenuOpened());
        Play.Click(Play.All<Guzik>()[0]);
        Assert.False(Menu.IsMenuOpened());
        Assert.True(Play.All<Guzik>()[0].IsPressed());
    }

    [Fact]
    public void NextLevelShowsOnlyWithProgressBeyondTheLevel()
    {
        // Progress 1 is not beyond level 1, so next stays hidden and pressing it leaves the scene
        // at 1.
        Start(1, 1);
        Toggle();
        Assert.Equal(0, Alpha(Menu.nextLevelButton), 3);
        Press(Menu.nextLevelButton);
        Assert.Equal(1, Play.Scene);

        // Progress 3 is beyond level 1: next shows, moves to level 2, and there both arrows are
        // enabled.
        Start(1, 3);
        Toggle();
        Assert.Equal(1, Alpha(Menu.nextLevelButton), 3);
        Press(Menu.nextLevelButton);
        Assert.Equal(2, Play.Scene);
        Assert.True(Interactable(Menu.nextLevelButton) && Interactable(Menu.previousLevelButton));
    }

    [Fact]
    public void PreviousLevelGoesBackAndWrapsOnceEveryLevelIsDone()
    {
        // Level 1 has no earlier level, so previous is disabled even with progress 3.
        Start(1, 3);
        Toggle();
        Assert.False(Interactable(Menu.previousLevelButton));

        Start(2, 3);
        Toggle();
        Assert.Equal(1, Alpha(Menu.previousLevelButton), 3);
        Press(Menu.previousLevelButton);
        Assert.Equal(1, Play.Scene);

        // Progress 4 is past all three levels, so previous on level 1 wraps round to scene 3, the
        // last level.
        Start(1, 4);
        Toggle();
        Press(Menu.previousLevelButton);
        Assert.Equal(3, Play.Scene);
    }

    [Fact]
    public void MuteSoundsSilencesTheSfxBusAndIsKept()
    {
        Start(1, 1);
        Toggle();
        Press(Menu.muteButton);
        Assert.Equal(1, PlayerPrefs.GetInt("mute_state"));
        Assert.Equal(0.4f, Alpha(Menu.muteButton), 3);
        // Cleared so that only sounds caused by the following click are counted.
        MasterAudio.PlayedSounds.Clear();
        Play.Click(Play.All<Guzik>()[0]);
        Assert.Empty(MasterAudio.PlayedSounds);

        Start(1, 1, "mute_state");
        Play.Click(Play.All<Guzik>()[0]);
        Assert.Empty(MasterAudio.PlayedSounds);
        Toggle();
        Assert.Equal(0.4f, Alpha(Menu.muteButton), 3);
        Press(Menu.muteButton);
        Assert.Equal(0, PlayerPrefs.GetInt("mute_state"));
        // The second button is used because the first was already clicked in this run.
        Play.Click(Play.All<Guzik>()[1]);
        Assert.True(Play.Played("sfx_weapon_charge"));
    }

    [Fact]
    public void MuteMusicMutesThePlaylistAndIsKept()
    {
        Start(1, 1);
        Toggle();
        Press(Menu.muteButtonMusic);
        Assert.True(MasterAudio.PlaylistsMuted);
        Assert.Equal(1, PlayerPrefs.GetInt("mute_state_music"));
        Assert.Equal(0.4f, Alpha(Menu.muteButtonMusic), 3);

        Start(1, 1, "mute_state_music");
        Assert.True(MasterAudio.PlaylistsMuted);
        Toggle();
        Press(Menu.muteButtonMusic);
        Assert.False(MasterAudio.PlaylistsMuted);
        Assert.Equal(0, PlayerPrefs.GetInt("mute_state_music"));
    }

    [Fact]
    public void ExitEndsTheGameOnlyFromTheOpenMenu()
    {
        Start(1, 1);
        // With the menu closed the exit button is hidden and disabled, so pressing it leaves the
        // player running.
        Press(Menu.exitButton);
        Assert.True(Player.Running);
        Toggle();
        Press(Menu.exitButton);
        Assert.False(Player.Running);
    }

    [Fact]
    public void LinksOpenTheGamePageThroughTheHostingPage()
    {
        endLink end = null;
        Play.Scenes(() =>
        {
            Scenes.ShapeLevel(EGuzikShapeType.CIRCLE);
            // The end link gets a collider and sits at x 4 so that a click at its screen point can
            // hit it.
            end = new GameObject("EndLink").AddComponent<endLink>();
            end.gameObject.AddComponent<BoxCollider>();
            end.transform.position = new Vector3(4, 0, 0);
        });
        Player.Start();
        Player.Run(3.5f);
        // Console output is captured because both links are expected to print a window.open call;
        // the finally block restores it for later tests.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Toggle();
            Press(Menu.fullLinkScript);
            Assert.Contains("window.open(\"http://tilecube.example\")", output.ToString());
            // Cleared so the second assertion proves the end link printed its own call.
            output.GetStringBuilder().Clear();
            Play.Click(end);
            Assert.Contains("window.open(\"http://tilecube.example\")", output.ToString());
        }
        finally
        {
            Console.SetOut(console);
        }
    }
}
