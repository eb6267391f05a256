using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helpers over the host surface: a fresh engine with scene 0 and the given levels, and
/// clicks on what the active camera shows.
/// </summary>
public static class Play
{
    public static void Scenes(params Action[] levels)
    {
        Player.Reset();
        Player.Scenes.Clear();
        Player.Scenes.Add(global::Scenes.Bootstrap);
        Player.Scenes.AddRange(levels);
    }

    // Starts from scene 0 and waits until the level has arrived.
    public static void Boot(params Action[] levels)
    {
        Scenes(levels);
        Player.Start();
        Player.Run(3.5f);
    }

    public static int Scene { get { return SceneManager.GetActiveScene().buildIndex; } }

    public static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>(); }

    public static void Click(Component target)
    {
        Player.Click(Camera_Manager.Get().GetActiveCamera().WorldToScreenPoint(target.transform.position));
    }

    // Frames until the active camera's background is the colour, or -1 after a second.
    public static int FramesUntilBackground(Color color)
    {
        for (int i = 0; i < 60; i++, Player.Frame())
        {
            if (Camera_Manager.Get().GetActiveCamera().backgroundColor == color) return i;
        }
        return -1;
    }

    public static bool Played(string sound) { return DarkTonic.MasterAudio.MasterAudio.PlayedSounds.Contains(sound); }
}
