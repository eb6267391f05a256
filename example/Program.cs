using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does Unity's part. It builds the scenes, loads scene 0, runs the player loop and
/// plays the level it lands in with mouse clicks on the buttons' screen points.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Player.Scenes.Add(Scenes.Bootstrap);
        Player.Scenes.Add(() => Scenes.ShapeLevel(EGuzikShapeType.CIRCLE, EGuzikShapeType.CIRCLE, EGuzikShapeType.SQUARE));
        Player.Scenes.Add(() => Scenes.ShapeLevel(EGuzikShapeType.TRIANGLE, EGuzikShapeType.SQUARE, EGuzikShapeType.TRIANGLE));
        Player.Scenes.Add(() => Scenes.ShapeLevel(EGuzikShapeType.SQUARE, EGuzikShapeType.SQUARE));

        Player.Start();
        Player.Run(4);
        int level = SceneManager.GetActiveScene().buildIndex;
        Console.WriteLine("Landed in level " + level);

        Camera camera = Camera_Manager.Get().GetActiveCamera();
        foreach (GuzikShape button in UnityEngine.Object.FindObjectsOfType<GuzikShape>().OrderBy(b => b.type))
        {
            Player.Click(camera.WorldToScreenPoint(button.transform.position));
        }
        Player.Run(4);
        Console.WriteLine("Solved level " + level + " by clicks, now in level " + SceneManager.GetActiveScene().buildIndex);
    }
}
