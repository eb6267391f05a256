using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does Unity's part. It builds the scenes, loads scene 0 and runs the player loop.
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
        Console.WriteLine("Landed in level " + SceneManager.GetActiveScene().buildIndex);
    }
}
