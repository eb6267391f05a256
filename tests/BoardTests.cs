/*
 * Exercises the board's moving pieces: rotators, the mover button, tumbling cubes with their
 * control and direction buttons, portals between two worlds, the black-and-white switch and the
 * auto-rotating par. Each test builds a small level inside the callback given to Play.Boot, then
 * clicks pieces and advances time with Player.Run. It then asserts on transforms, wall colours and
 * played sounds. Node, Part and Button are the shared builders the setups combine. Turned and At
 * compare with small tolerances, so interpolated motion that stops a hair short still passes.
 */
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class BoardTests
{
    /// <summary>
    /// SetParent with false keeps the values local, so position and euler are read in the parent's
    /// frame. A null parent leaves the node at the scene root, as the portal test uses for the
    /// second world.
    /// </summary>
    static Transform Node(Transform parent, Vector3 position, Vector3 euler = default(Vector3))
    {
        Transform t = new GameObject("Node").transform;
        t.SetParent(parent, false);
        t.localPosition = position;
        t.localEulerAngles = euler;
        return t;
    }

    /// <summary>
    /// Each part gets a node of its own holding only T, so tests add colliders, renderers or tags
    /// explicitly where a piece needs them.
    /// </summary>
    static T Part<T>(Transform parent, Vector3 position, Vector3 euler = default(Vector3)) where T : Component
    {
        return Node(parent, position, euler).gameObject.AddComponent<T>();
    }

    /// <summary>
    /// The shape type is set on the GuzikShape before the Guzik on the same object is returned.
    /// Buttons default to CIRCLE.
    /// </summary>
    static Guzik Button(Transform box, Scenes.Face face, EGuzikShapeType type = EGuzikShapeType.CIRCLE)
    {
        GuzikShape shape = Scenes.Button<GuzikShape>(box, face);
        shape.type = type;
        return shape.GetComponent<Guzik>();
    }

    /// <summary>
    /// Local centre of a box's top face, half a unit up, where pads and movers are placed.
    /// </summary>
    static Vector3 Top { get { return new Vector3(0, 0.5f, 0); } }
    /// <summary>
    /// Passes when the local rotation is within 0.01 degree of a pure turn of y about the vertical
    /// axis. Quaternion.Angle measures the shortest arc, so -90 and 270 match alike.
    /// </summary>
    static bool Turned(Transform t, float y) { return Quaternion.Angle(Quaternion.Euler(0, y, 0), t.localRotation) < 0.01f; }
    static bool At(Transform t, float x, float y, float z) { return (t.localPosition - new Vector3(x, y, z)).magnitude < 1e-3f; }
    /// <summary>
    /// Reads the tint of the first SpriteRenderer under the button. .material gives that renderer
    /// its own material instance, so each button's colour is read separately.
    /// </summary>
    static Color Wall(Guzik g) { return g.GetComponentInChildren<SpriteRenderer>().material.color; }

    // A rotator on a box of its own group, with a beam down to the box of another group.
    static Rotator RotatorLevel(Transform root, out Transform own, out Transform below)
    {
        // The two groups are separate nodes under root, so the tests can check that below turns
        // while own stays at 0 degrees.
        own = Node(root, Vector3.zero);
        Rotator pad = Part<Rotator>(Scenes.Box(own, Vector3.zero), Top);
        pad.rotateTrans = own;
        Part<RotatorBeam>(pad.transform, Vector3.zero);
        below = Node(root, new Vector3(0, -1, 0));
        Scenes.Box(below, Vector3.zero);
        return pad;
    }

    /// <summary>
    /// Only one quarter turn results from the two clicks, because the second arrives while below is
    /// still detached from root, that is, mid-turn.
    /// </summary>
    [Fact]
    public void RotatorTurnsTheGroupItsBeamPointsAtAndIgnoresClicksWhileTurning()
    {
        Rotator pad = null;
        Transform own = null, below = null;
        Guzik right = null, front = null;
        Play.Boot(() =>
        {
            pad = RotatorLevel(Scenes.Skeleton(), out own, out below);
            right = Button(below.GetChild(0), Scenes.Face.Right);
            front = Button(below.GetChild(0), Scenes.Face.Front);
        });
        Transform root = FloatingAnimation.Get().transform;
        // A quarter turn of the lower group swaps which of its two buttons shows the light tint,
        // as the asserts before and after the turn check.
        Color light = ColorHelper.hexToColor("2D7DC1FF"), normal = ColorHelper.hexToColor("BADFFFFF");
        Assert.Equal(normal, Wall(right));
        Assert.Equal(light, Wall(front));

        Play.Click(pad);
        Player.Run(0.3f);
        Play.Click(pad);
        // While turning, the lower group has been moved out from under root, and it must be back
        // under root once the turn ends.
        Assert.NotEqual(root, below.parent);
        Player.Run(0.3f);
        Assert.True(Play.Played("rotate_new"));
        Assert.Equal(root, below.parent);
        Assert.True(Turned(below, 90));
        Assert.True(Turned(own, 0));
        Assert.Equal(light, Wall(right));
        Assert.Equal(normal, Wall(front));
    }

    /// <summary>
    /// The 180-degree turn is still running at 0.55 s and has ended by 0.65 s.
    /// </summary>
    [Fact]
    public void RotatorOf180TurnsHalfRoundInALongerTurn()
    {
        Rotator pad = null;
        Transform own = null, below = null;
        Play.Boot(() =>
        {
            pad = RotatorLevel(Scenes.Skeleton(), out own, out below);
            pad.is180 = true;
        });
        Play.Click(pad);
        Player.Run(0.55f);
        Assert.True(pad.IsRotating());
        Player.Run(0.1f);
        Assert.False(pad.IsRotating());
        Assert.True(Turned(below, 180));
    }

    /// <summary>
    /// The second click comes right after the first and starts no slide of its own. After 0.3 s the
    /// block sits one unit toward -z and the lever is tilted to -40 degrees about X. A further
    /// click slides it back and tilts the lever to +40.
    /// </summary>
    [Fact]
    public void MoverButtonSlidesItsBlockBackAndForthWithItsLever()
    {
        MoverButton mover = null;
        Transform block = null, lever = null;
        Play.Boot(() =>
        {
            block = Node(Scenes.Skeleton(), new Vector3(2, 0, 0));
            mover = Part<MoverButton>(Scenes.Box(block, Vector3.zero), Top);
            lever = Node(mover.transform, Vector3.zero);
            // The asserts below read this node's rotation as the lever.
            lever.name = "Lever";
        });
        Play.Click(mover);
        Play.Click(mover);
        Player.Run(0.3f);
        Assert.True(At(block, 2, 0, -1));
        Assert.True(Quaternion.Angle(Quaternion.Euler(-40, 0, 0), lever.localRotation) < 0.01f);
        Assert.True(Play.Played("wyciskanie"));

        Play.Click(mover);
        Player.Run(0.3f);
        Assert.True(At(block, 2, 0, 0));
        Assert.True(Quaternion.Angle(Quaternion.Euler(40, 0, 0), lever.localRotation) < 0.01f);
    }

    /// <summary>
    /// Cube 0 lands on the box ahead and presses the target there. Cube 1 stays put in front of the
    /// BoxBlock. Cube 2 ends at (4, 0, 1). All three keep facing 0 degrees.
    /// </summary>
    [Fact]
    public void BoxControlTumblesEveryCubeAndBoxDirectionTurnsThem()
    {
        Transform[] cubes = new Transform[3];
        Guzik target = null;
        Guzik_BoxControl control = null;
        Guzik_BoxDirection direction = null;
        Play.Boot(() =>
        {
            Transform root = Scenes.Skeleton();
            for (int i = 0; i < 3; i++)
            {
                Scenes.Box(root, new Vector3(2 * i, 0, 0));
                cubes[i] = Part<TumblingCube>(root, new Vector3(2 * i, 1, 0)).transform;
                Part<SpriteRenderer>(cubes[i], Vector3.zero);
            }
            // Ahead of the first cube an unpressed button, of the second a BoxBlock, of the third nothing.
            target = Button(Scenes.Box(root, new Vector3(0, 0, 1)), Scenes.Face.Top);
            // With its own BoxCollider, this button ends up pressed once the first cube has
            // tumbled onto its box, as asserted after the first tumble.
            target.gameObject.AddComponent<BoxCollider>();
            // The square button marks the box at (-1, 0, 1), which the first cube tumbles onto
            // after the direction button turns the cubes left.
            Button(Scenes.Box(root, new Vector3(-1, 0, 1)), Scenes.Face.Front, EGuzikShapeType.SQUARE);
            GameObject block = Part<BoxCollider>(root, new Vector3(2, 0, 1)).gameObject;
            block.tag = "BoxBlock";
            block.AddComponent<BoxBlock>();
            Transform buttons = Scenes.Box(root, new Vector3(6, 0, 0));
            control = Part<Guzik_BoxControl>(buttons, new Vector3(0.5f, 0, 0));
            // The direction button is turned 90 degrees about Y and flagged left. After it is
            // clicked, the next tumble moves cube 0 from (0, 1, 1) to (-1, 1, 1) and turns it to
            // -90.
            direction = Part<Guzik_BoxDirection>(buttons, new Vector3(0, 0, -0.5f), new Vector3(0, 90, 0));
            direction.left = true;
        });

        Play.Click(control);
        Player.Run(0.7f);
        Assert.True(Play.Played("tumbling_box"));
        Assert.True(target.IsPressed());
        Assert.True(At(cubes[0], 0, 1, 1));
        Assert.True(At(cubes[1], 2, 1, 0));
        Assert.True(At(cubes[2], 4, 0, 1));
        Assert.True(cubes.All(c => Turned(c, 0)));

        Play.Click(direction);
        Player.Run(0.3f);
        Play.Click(control);
        Player.Run(0.7f);
        Assert.True(At(cubes[0], -1, 1, 1));
        Assert.True(Turned(cubes[0], -90));
    }

    /// <summary>
    /// Both portals use portalType 1 and sit half a unit along x from their box's centre.
    /// </summary>
    static Guzik_Portal Portal(Transform root)
    {
        Guzik_Portal portal = Part<Guzik_Portal>(Scenes.Box(root, Vector3.zero), new Vector3(0.5f, 0, 0));
        portal.portalType = 1;
        return portal;
    }

    [Fact]
    public void PortalSwitchesBetweenTheWorldsCamerasWithTheirMusic()
    {
        Guzik_Portal one = null, two = null;
        Camera cam2 = null;
        Play.Boot(() =>
        {
            one = Portal(Scenes.Skeleton());
            two = Portal(Node(null, new Vector3(30, 0, 0), new Vector3(-45, 0, 45)));
            // The direction (0, 0.169, -0.986) has unit length and points up and back at the
            // camera's 9.73-degree pitch. Placing the camera 20 units along it keeps the second
            // world's origin centred in view.
            cam2 = Part<Camera>(null, new Vector3(30, 0, 0) + new Vector3(0, 0.169f, -0.986f) * 20, new Vector3(9.73f, 0, 0));
            cam2.tag = "Cam_2";
            cam2.enabled = false;
        });
        Camera cam1 = Camera_Manager.Get().GetActiveCamera();
        // Cleared so the later asserts count only the background stops caused by the two portal
        // trips.
        MasterAudio.StoppedSounds.Clear();

        Play.Click(one);
        Play.Click(one); // still teleporting: ignored
        Player.Run(0.3f);
        // Exactly one new_world sound shows that the second click during the trip started nothing.
        Assert.Equal(1, MasterAudio.PlayedSounds.Count(s => s == "new_world"));
        Assert.True(cam2.enabled && !cam1.enabled);
        Assert.Equal(2, Camera_Manager.Get().GetCurrentWorld());
        Assert.True(Play.Played("world_bg_1"));
        Assert.Equal(new[] { "world_bg_2" }, MasterAudio.StoppedSounds);
        Assert.NotEqual(new Color(), cam2.backgroundColor);

        // Half a second more passes before the return trip, and that click on the second portal
        // must be accepted.
        Player.Run(0.5f);
        Play.Click(two);
        Player.Run(0.3f);
        Assert.True(cam1.enabled && !cam2.enabled);
        Assert.Equal(1, Camera_Manager.Get().GetCurrentWorld());
        // Stops accumulate across both trips in this order: world_bg_2 on the way out, then
        // world_bg_1 and world_bg_2 on the way back.
        Assert.Equal(new[] { "world_bg_2", "world_bg_1", "world_bg_2" }, MasterAudio.StoppedSounds);
    }

    [Fact]
    public void BlackAndWhiteSwitchFlipsBoxesAndKeepsTheTypeGoingOn()
    {
        BlackAndWhiteSwitch flip = null;
        Guzik black = null, white = null;
        Play.Boot(() =>
        {
            Transform root = Scenes.Skeleton();
            Transform box = Scenes.Box(root, new Vector3(-2, 0, 0));
            // isBlack is non-public, so reflection sets it on the left box before the level
            // starts, making that box and its button black.
            typeof(BoxScript).GetField("isBlack", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(box.GetComponent<BoxScript>(), true);
            black = Button(box, Scenes.Face.Top);
            white = Button(Scenes.Box(root, Vector3.zero), Scenes.Face.Top);
            flip = Part<BlackAndWhiteSwitch>(Scenes.Box(root, new Vector3(2, 0, 0)), Top);
        });
        BoxScript whiteBox = white.transform.parent.GetComponent<BoxScript>();
        // The type alternates colours: after the black button it wants the white one, which turns black.
        Play.Click(black);

        // A double click yields a single flip. After 0.25 s the switch is turned 180 degrees, and
        // the middle box and its button are black while the first button is not.
        Play.Click(flip);
        Play.Click(flip);
        Player.Run(0.25f);
        Assert.True(whiteBox.IsBlack() && white.IsBlack() && !black.IsBlack());
        Assert.True(Turned(flip.transform, 180));
        Material dark = Resources.Load<Material>("Materials/boxoBlack");
        foreach (string colour in new[] { "_FrontColor", "_TopColor", "_RightColor", "_RimColor" })
        {
            // The flipped box's own material takes each face and rim colour from the boxoBlack
            // material.
            Assert.Equal(dark.GetColor(colour), whiteBox.GetComponent<MeshRenderer>().material.GetColor(colour));
        }

        // The type is left unfinished by the flip: the now-black middle button is the one it
        // wanted next, and clicking it presses both.
        Play.Click(white);
        Assert.True(black.IsPressed() && white.IsPressed());
    }

    /// <summary>
    /// Five degrees a tenth of a second is 50 degrees a second. The window of 38 to 47 degrees
    /// after one second leaves room for frame timing. The reversed par turns the other way, so its
    /// angle is measured back from 360.
    /// </summary>
    [Fact]
    public void AutoRotatingParTurnsFiveDegreesATenthAfterItsDelay()
    {
        AutoRotatePar par = null, reverse = null;
        Play.Boot(() =>
        {
            Transform root = Scenes.Skeleton();
            par = Part<AutoRotatePar>(root, Vector3.zero);
            reverse = Part<AutoRotatePar>(root, Vector3.zero);
            par.startDelay = reverse.startDelay = 3.6f;
            reverse.reverseAnimation = true;
        });
        Assert.True(Turned(par.transform, 0));
        Player.Run(1f);
        Assert.InRange(par.transform.localEulerAngles.y, 38, 47);
        Assert.InRange(360 - reverse.transform.localEulerAngles.y, 38, 47);
    }
}
