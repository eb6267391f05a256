using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

/// <summary>
/// Builds the game's scenes in code, as the Unity scenes held them: scene 0 with the bootstrap and
/// the menu, and levels made of a camera, the managers, a floating root with boxes and buttons,
/// and a shadow.
/// </summary>
public static class Scenes
{
    public enum Face { Right, Top, Front }

    // Scene 0: BootstrapScript with the input and audio parts kept beside it, and the menu canvas.
    public static void Bootstrap()
    {
        GameObject boot = new GameObject("Bootstrap");
        boot.AddComponent<BootstrapScript>();
        boot.AddComponent<TouchManager>();
        boot.AddComponent<EventSystem>();
        Child(boot.transform, "PlaylistController").AddComponent<PlaylistController>();
        Child(boot.transform, "SteamWorks").AddComponent<SteamWorksScript>();

        GameObject canvas = new GameObject("Canvas");
        UIScript ui = canvas.AddComponent<UIScript>();
        ui.menuButton = MenuItem<MenuButton>(canvas, "MenuButton", b => b.ToggleMenu);
        ui.nextLevelButton = MenuItem<NextLevelButton>(canvas, "NextLevelButton", b => b.GoToNextLevel);
        ui.previousLevelButton = MenuItem<PreviousLevelButton>(canvas, "PreviousLevelButton", b => b.GoToPreviousLevel);
        ui.muteButton = MenuItem<MuteButton>(canvas, "MuteButton", b => b.ToggleMute);
        ui.muteButtonMusic = MenuItem<MuteButtonMusic>(canvas, "MuteButtonMusic", b => b.ToggleMute);
        ui.exitButton = MenuItem<ExitButton>(canvas, "ExitButton", b => b.ExitGame);

        GameObject link = Child(canvas.transform, "FullLink");
        link.AddComponent<Button>();
        ui.fullLinkScript = link.AddComponent<fullLink>();
        link.GetComponent<Button>().onClick.AddListener(ui.fullLinkScript.Open);
        Child(link.transform, "Text").AddComponent<Text>();
    }

    static T MenuItem<T>(GameObject canvas, string name, Func<T, Action> click) where T : MonoBehaviour
    {
        GameObject item = Child(canvas.transform, name);
        T script = item.AddComponent<T>();
        item.AddComponent<Button>().onClick.AddListener(click(script));
        GameObject image = Child(item.transform, "Image");
        image.AddComponent<Image>();
        image.AddComponent<InnerImageScript>();
        return script;
    }

    public static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The parts every level has: a camera tagged Cam_1 with Camera_Manager, SolutionManager with
    /// the feature managers, the level root with FloatingAnimation (turned so that its +X, +Y and
    /// -Z faces are the ones VectorKeeper counts as visible), and the shadow. Returns the root.
    /// </summary>
    public static Transform Skeleton()
    {
        GameObject camera = new GameObject("Camera");
        camera.tag = "Cam_1";
        camera.AddComponent<Camera>();
        camera.AddComponent<Camera_Manager>();
        camera.transform.position = new Vector3(0, 0.169f, -0.986f) * 100;
        camera.transform.rotation = Quaternion.Euler(9.73f, 0, 0);

        GameObject managers = new GameObject("Managers");
        managers.AddComponent<SolutionManager>();
        managers.AddComponent<FeatureShapeManager>();
        managers.AddComponent<FratureOrderManager>();
        managers.AddComponent<FeatureJigsawManager>();
        managers.AddComponent<FeatureArrowManager>();
        managers.AddComponent<FeatureMathManager>();
        managers.AddComponent<FeatureConnectionsLineManager>();

        GameObject root = new GameObject("Level");
        root.AddComponent<FloatingAnimation>();
        root.transform.rotation = Quaternion.Euler(-45, 0, 45);

        GameObject shadow = new GameObject("Shadow");
        shadow.AddComponent<ShadowScaleTween>();
        shadow.transform.position = new Vector3(0, -3, 0);
        return root.transform;
    }

    public static Transform Box(Transform parent, Vector3 localPosition)
    {
        GameObject box = Child(parent, "Box");
        box.tag = "Box";
        box.transform.localPosition = localPosition;
        box.AddComponent<BoxCollider>();
        box.AddComponent<MeshRenderer>();
        box.AddComponent<BoxScript>();
        return box.transform;
    }

    /// <summary>
    /// A button on one face of a box, with its feature, the ButtonElements child and the pressed
    /// sprite under it.
    /// </summary>
    public static T Button<T>(Transform box, Face face) where T : MonoBehaviour
    {
        GameObject button = Child(box, "Guzik");
        switch (face)
        {
            case Face.Right:
                button.transform.localPosition = new Vector3(0.5f, 0, 0);
                break;
            case Face.Top:
                button.transform.localPosition = new Vector3(0, 0.5f, 0);
                button.transform.localRotation = Quaternion.Euler(0, 0, 90);
                break;
            case Face.Front:
                button.transform.localPosition = new Vector3(0, 0, -0.5f);
                button.transform.localRotation = Quaternion.Euler(0, 90, 0);
                break;
        }
        button.transform.localScale = new Vector3(0.35f, 0.5f, 0.5f);
        button.AddComponent<Guzik>();
        T feature = button.AddComponent<T>();
        GameObject sprite = Child(Child(button.transform, "ButtonElements").transform, "Sprite");
        sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<PressedCubeSpriteScript>();
        return feature;
    }

    /// <summary>
    /// A shape level: a row of boxes along the root's x, each with a button of the given type on
    /// its top face.
    /// </summary>
    public static void ShapeLevel(params EGuzikShapeType[] types)
    {
        Transform root = Skeleton();
        for (int i = 0; i < types.Length; i++)
        {
            Button<GuzikShape>(Box(root, new Vector3(i - types.Length / 2, 0, 0)), Face.Top).type = types[i];
        }
    }
}
