/*
 * Tests buttons that reveal inner cubes and buttons that drive shape and level animators. Cube
 * makes a box that slides between a hidden spot one unit below its visible spot. Opener makes a
 * GuzikInnerCubePress listing the cubes it reveals, and Entangle pairs two such buttons both ways.
 * Animator and Par add ShapeAnimator and LevelAnimator rigs with their marker children. The tests
 * click and step time, and compare positions with Near's 0.02 tolerance because the moves are
 * interpolated. Play.Scenes followed by Player.Start is used where the level's opening seconds are
 * themselves being checked.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class InnerCubeTests
{
    /// <summary>
    /// Unlike the board helper, this one names the node and takes no rotation; SetParent with false
    /// keeps the position local.
    /// </summary>
    static Transform Node(Transform parent, string name, Vector3 localPosition)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent, false);
        t.localPosition = localPosition;
        return t;
    }

    static T Add<T>(Transform parent, Vector3 localPosition) where T : Component
    {
        // The node is named after the component type, so each marker can be told apart in the
        // hierarchy.
        return Node(parent, typeof(T).Name, localPosition).gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Each button is set as the other's partner. The tests then expect pressing one to release the
    /// other.
    /// </summary>
    static void Entangle(GuzikInnerCubePress a, GuzikInnerCubePress b)
    {
        a.entangledButton = b;
        b.entangledButton = a;
    }

    static GuzikShape Shape(Transform box, EGuzikShapeType type)
    {
        GuzikShape shape = Scenes.Button<GuzikShape>(box, Scenes.Face.Top);
        shape.type = type;
        return shape;
    }

    // A box that slides between its hidden local position and the visible one above it, with a
    // button on top.
    static InnerCube Cube(Transform root, Vector3 visible, bool startsVisible = false)
    {
        // The box is placed at its hidden or visible spot to match isInitVisible. For example,
        // visible (1, 0, 0) gives hidden (1, -1, 0).
        Transform box = Scenes.Box(root, startsVisible ? visible : visible + Vector3.down);
        Shape(box, EGuzikShapeType.CIRCLE);
        InnerCube cube = box.gameObject.AddComponent<InnerCube>();
        cube.localPositionWhenHidden = visible + Vector3.down;
        cube.localPositionWhenVisible = visible;
        cube.isInitVisible = startsVisible;
        return cube;
    }

    static GuzikInnerCubePress Opener(Transform root, Vector3 at, params InnerCube[] cubes)
    {
        // The cubes are appended to the opener's list. With none given, the opener only drives the
        // shape animators added later.
        GuzikInnerCubePress opener = Scenes.Button<GuzikInnerCubePress>(Scenes.Box(root, at), Scenes.Face.Top);
        opener.innerCubes.AddRange(cubes);
        return opener;
    }

    static bool Near(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.02f; }

    static bool Hidden(InnerCube cube) { return Near(cube.transform.localPosition, cube.localPositionWhenHidden); }

    static Guzik ButtonOn(InnerCube cube) { return cube.GetComponentInChildren<Guzik>(); }

    [Fact]
    public void InnerCubeButtonShowsItsCubeAndAnEntangledButtonSwapsThem()
    {
        GuzikInnerCubePress a = null, b = null;
        InnerCube c1 = null, c2 = null;
        Play.Boot(() =>
        {
            Transform root = Scenes.Skeleton();
            c1 = Cube(root, new Vector3(1, 0, 0));
            c2 = Cube(root, new Vector3(2, 0, 0));
            a = Opener(root, new Vector3(-2, 0, 0), c1);
            b = Opener(root, new Vector3(-1, 0, 0), c2);
            Entangle(a, b);
        });
        Guzik inner = ButtonOn(c1);
        // A hidden cube sits at scale 0.9 and its top button at scale zero. Once revealed they are
        // 1 and 0.35.
        Assert.Equal(0.9f, c1.transform.localScale.x, 3);
        Assert.Equal(Vector3.zero, inner.transform.localScale);

        Play.Click(a);
        Assert.True(a.GetGuzik().IsPressed());
        Player.Run(0.3f);
        Assert.True(Play.Played("wyciskanie"));
        Assert.True(c1.IsOnPositionWhenVisible());
        Assert.Equal(1, c1.transform.localScale.x, 3);
        Assert.Equal(0.35f, inner.transform.localScale.x, 3);
        Play.Click(inner);
        Assert.True(inner.IsPressed());

        // Clicking the already pressed opener plays grab exactly once and leaves its cube shown.
        Play.Click(a);
        Player.Run(0.3f);
        Assert.Equal(1, MasterAudio.PlayedSounds.FindAll(x => x == "grab").Count);
        Assert.True(c1.IsOnPositionWhenVisible());

        // Pressing the entangled partner shows its own cube, hides the first one, shrinks that
        // cube's button back to zero and releases the first opener.
        Play.Click(b);
        Player.Run(0.3f);
        Assert.True(b.GetGuzik().IsPressed());
        Assert.True(c2.IsOnPositionWhenVisible());
        Assert.True(Hidden(c1));
        Assert.Equal(Vector3.zero, inner.transform.localScale);
        Assert.False(a.GetGuzik().IsPressed());
    }

    [Fact]
    public void InnerCubesStaggerTurnBackIgnoreMovingPressesAndKeepUnpresses()
    {
        GuzikInnerCubePress a = null, b = null;
        InnerCube c1 = null, c2 = null, c3 = null, c4 = null;
        GuzikShape square = null;
        Play.Boot(() =>
        {
            Transform root = Scenes.Skeleton();
            c1 = Cube(root, new Vector3(1, 0, 0));
            c2 = Cube(root, new Vector3(2, 0, 0));
            c3 = Cube(root, new Vector3(3, 0, 0));
            c4 = Cube(root, new Vector3(4, 0, 0), true);
            Shape(Scenes.Box(root, Vector3.zero), EGuzikShapeType.CIRCLE);
            square = Shape(Scenes.Box(root, new Vector3(-3, 0, 0)), EGuzikShapeType.SQUARE);
            // c4 starts visible, so revealing this set sends it the other way, down to its hidden
            // spot.
            a = Opener(root, new Vector3(-2, 0, 0), c1, c3, c4);
            b = Opener(root, new Vector3(-1, 0, 0), c2);
            Entangle(a, b);
        });
        Play.Click(a);
        Player.Run(0.1f);
        // b is clicked 0.1 s into a's moves and is ignored. At that moment c1 has left its hidden
        // spot but c3 has not, which shows the cubes start one after another.
        Play.Click(b);
        Assert.False(b.GetGuzik().IsPressed());
        Assert.False(Hidden(c1));
        Assert.True(Hidden(c3));
        Player.Run(0.5f);
        Assert.True(c3.IsOnPositionWhenVisible());
        Assert.True(Hidden(c4));

        Guzik inner = ButtonOn(c1);
        Play.Click(inner);
        Play.Click(b);
        Player.Run(0.5f);
        Assert.True(c4.IsOnPositionWhenVisible());
        // Clicking the square while the circle on c1 is pressed pops that circle back. Once a
        // shows c1 again, its button is still unpressed.
        Play.Click(square);
        Play.Click(a);
        Player.Run(0.5f);
        Assert.True(c1.IsOnPositionWhenVisible());
        Assert.False(inner.IsPressed());
    }

    // A shape under the root with its animator and the animator's start, finish and pivot markers.
    static ShapeAnimator Animator(Transform root, ShapeAnimator.EAnimationType type, Vector3 at)
    {
        // The shape node sits at the given point with the animator at its origin. The finish
        // marker is 2 units toward -z and the pivot 1 unit along x; turns are about Z.
        ShapeAnimator animator = Add<ShapeAnimator>(Node(root, "Shape", at), Vector3.zero);
        animator.animationType = type;
        animator.rotationAxis = ShapeAnimator.ERotationAxis.Z;
        Add<ShapeAnimatorStartPosition>(animator.transform, Vector3.zero);
        Add<ShapeAnimatorFinishPosition>(animator.transform, new Vector3(0, 0, -2));
        Add<ShapeAnimatorPivot>(animator.transform, new Vector3(1, 0, 0));
        return animator;
    }

    [Fact]
    public void ShapeAnimatorsMoveAndTurnOnAPressAndLoopsStartOnArrival()
    {
        GuzikInnerCubePress s = null;
        ShapeAnimator move = null, rotate = null, moveLoop = null, rotateLoop = null;
        Vector3 start = Vector3.zero, finish = Vector3.zero;
        Play.Scenes(() =>
        {
            Transform root = Scenes.Skeleton();
            Shape(Scenes.Box(root, new Vector3(2, 0, 0)), EGuzikShapeType.CIRCLE);
            s = Opener(root, new Vector3(-2, 0, 0));
            move = Animator(root, ShapeAnimator.EAnimationType.MOVE, new Vector3(0, 0, 3));
            rotate = Animator(root, ShapeAnimator.EAnimationType.ROTATE, new Vector3(0, 2, 3));
            moveLoop = Animator(root, ShapeAnimator.EAnimationType.MOVE_LOOP, new Vector3(0, 4, 3));
            rotateLoop = Animator(root, ShapeAnimator.EAnimationType.ROTATE_LOOP, new Vector3(0, 6, 3));
            s.shapeAnimators.Add(move);
            s.shapeAnimators.Add(rotate);
            start = move.transform.position;
            finish = move.GetComponentInChildren<ShapeAnimatorFinishPosition>().transform.position;
        });
        Player.Start();
        Player.Run(3.1f);
        Transform root = FloatingAnimation.Get().transform;
        Transform moveShape = move.transform.parent, rotateShape = rotate.transform.parent;
        Transform moveLoopShape = moveLoop.transform.parent, rotateLoopShape = rotateLoop.transform.parent;
        Vector3 loopAt = new Vector3(0, 4, 3);
        // The root may float, so the loop shape is compared in the root's frame.
        Assert.True(Near(root.InverseTransformPoint(moveLoopShape.position), loopAt));
        // At 3.1 s the loop animators have not yet moved. By 0.4 s later the move loop has left
        // its spot and the rotate loop has turned more than 5 degrees.
        Assert.Equal(Quaternion.identity, rotateLoopShape.localRotation);
        Player.Run(0.4f);
        Assert.False(Near(root.InverseTransformPoint(moveLoopShape.position), loopAt));
        Assert.True(Quaternion.Angle(root.rotation, rotateLoopShape.rotation) > 5);

        Play.Click(s);
        Player.Run(0.35f);
        Assert.True(Near(moveShape.position, finish));
        Assert.True(Quaternion.Angle(rotateShape.localRotation, Quaternion.Euler(0, 0, 90)) < 0.1f);
        // The rotate shape starts at (0, 2, 3) and pivots about (1, 2, 3). Its offset (-1, 0, 0)
        // turned 90 degrees about Z becomes (0, -1, 0), which gives (1, 1, 3).
        Assert.True(Near(rotateShape.localPosition, new Vector3(1, 1, 3)));
        Assert.True(s.GetGuzik().IsPressed());
        // Without a partner, the button releases itself about 0.1 s after its animation ends.
        Player.Run(0.1f);
        Assert.False(s.GetGuzik().IsPressed());

        Play.Click(s);
        Player.Run(0.35f);
        Assert.True(Near(moveShape.position, start));
        Assert.True(Quaternion.Angle(rotateShape.localRotation, Quaternion.identity) < 0.1f);
    }

    [Fact]
    public void EntangledShapeAnimatorButtonsStayDownUntilTheOtherIsPressed()
    {
        GuzikInnerCubePress s1 = null, s2 = null;
        ShapeAnimator move = null;
        Vector3 start = Vector3.zero, finish = Vector3.zero;
        Play.Boot(() =>
        {
            Transform root = Scenes.Skeleton();
            Shape(Scenes.Box(root, new Vector3(2, 0, 0)), EGuzikShapeType.CIRCLE);
            s1 = Opener(root, new Vector3(-2, 0, 0));
            s2 = Opener(root, new Vector3(-1, 0, 0));
            move = Animator(root, ShapeAnimator.EAnimationType.MOVE, new Vector3(0, 0, 3));
            s1.shapeAnimators.Add(move);
            s2.shapeAnimators.Add(move);
            Entangle(s1, s2);
            start = move.transform.position;
            finish = move.GetComponentInChildren<ShapeAnimatorFinishPosition>().transform.position;
        });
        Transform shape = move.transform.parent;
        // Both buttons drive the same animator. The pressed one stays down until its partner is
        // clicked, and the shape moves to the finish and back.
        Play.Click(s1);
        Player.Run(0.5f);
        Assert.True(s1.GetGuzik().IsPressed());
        Assert.True(Near(shape.position, finish));
        Play.Click(s2);
        Player.Run(0.35f);
        Assert.True(s2.GetGuzik().IsPressed());
        Assert.False(s1.GetGuzik().IsPressed());
        Assert.True(Near(shape.position, start));

        // A press while the shape still moves leaves that move alone, and the next press returns.
        Play.Click(s1);
        Player.Run(0.1f);
        Play.Click(s2);
        Player.Run(0.35f);
        // The s2 press came mid-move and was dropped, so the shape still reached the finish. The
        // next press on s1 brings it back.
        Assert.True(Near(shape.position, finish));
        Play.Click(s1);
        Player.Run(0.35f);
        Assert.True(Near(shape.position, start));
    }

    // A par under the root with a box and a square button, carried by a level animator with its
    // starting and finish markers (in the par's frame).
    static LevelAnimator Par(Transform root, Vector3 at, Vector3 from, Vector3 to)
    {
        Transform par = Node(root, "Par", at);
        // The par node gets a ParScript and a box with a square button. The animator's markers are
        // its children, so they are read in the par's frame.
        par.gameObject.AddComponent<ParScript>();
        Shape(Scenes.Box(par, Vector3.zero), EGuzikShapeType.SQUARE);
        LevelAnimator animator = Add<LevelAnimator>(par, Vector3.zero);
        Add<LevelAnimatorStartingPosition>(animator.transform, from);
        Add<LevelAnimatorFinishPosition>(animator.transform, to);
        return animator;
    }

    [Fact]
    public void LevelAnimatorsFlyTheParsInAndOutAndTheLastToLeaveLoadsTheNextLevel()
    {
        Vector3 placed1 = Vector3.zero, placed2 = Vector3.zero, placed3 = Vector3.zero, from = Vector3.zero, to = Vector3.zero;
        Transform par1 = null, par2 = null, par3 = null;
        Play.Scenes(() =>
        {
            Transform root = Scenes.Skeleton();
            par1 = Par(root, new Vector3(-1, 0, 0), Vector3.zero, Vector3.zero).transform.parent;
            // Overriding the starting position makes the second par fly in from its starting
            // marker. Its finish delay makes it leave one second later than the others.
            LevelAnimator second = Par(root, new Vector3(1, 0, 0), new Vector3(4, 0, 0), new Vector3(0, 0, 4));
            second.overrideStartingPosition = true;
            second.finishDelay = 1;
            par2 = second.transform.parent;
            // The third comes in turned 90 about X, after a start delay.
            LevelAnimator third = Par(root, new Vector3(0, 0, -2), Vector3.zero, Vector3.zero);
            third.overrideAnimation = true;
            third.rotationAmountStartOverride = 90;
            third.startDelay = 0.4f;
            par3 = third.transform.parent;
            placed1 = par1.position;
            placed2 = par2.position;
            placed3 = par3.position;
            from = second.GetComponentInChildren<LevelAnimatorStartingPosition>().transform.position;
            to = second.GetComponentInChildren<LevelAnimatorFinishPosition>().transform.position;
        }, () => Scenes.ShapeLevel(EGuzikShapeType.CIRCLE));
        Player.Start();
        Player.Run(0.1f);
        Transform root = FloatingAnimation.Get().transform;
        // At 0.1 s the first par, using the default start, is 9 units above its place, while the
        // second sits at its own starting marker.
        Assert.True(Near(par1.position, placed1 + new Vector3(0, 9, 0)));
        Assert.True(Near(par2.position, from));
        Assert.True(Near(root.position, Vector3.zero));
        Assert.True(Quaternion.Angle(root.rotation, par3.rotation) < 0.1f);
        Player.Run(0.4f);
        // The third par's start delay of 0.4 s holds its turn back; by 0.5 s it is at 90 degrees
        // from the root, with zero decimal places of precision.
        Assert.Equal(90, Quaternion.Angle(root.rotation, par3.rotation), 0);

        // By 3.7 s the intro has ended, and every par is back at its placed position and aligned
        // with the root.
        Player.Run(3.2f);
        Assert.False(FloatingAnimation.Get().IsAnimatingLevelInOut());
        Assert.True(Near(par1.position, placed1));
        Assert.True(Near(par2.position, placed2));
        Assert.True(Quaternion.Angle(root.rotation, par1.rotation) < 0.1f);
        Assert.True(Near(par3.position, placed3));
        Assert.True(Quaternion.Angle(root.rotation, par3.rotation) < 0.1f);

        Play.Click(par1.GetComponentInChildren<Guzik>());
        Play.Click(par2.GetComponentInChildren<Guzik>());
        Play.Click(par3.GetComponentInChildren<Guzik>());
        Assert.True(SolutionManager.Get().IsLevelComplete());
        float y = par1.position.y;
        Transform shadow = Object.FindObjectOfType<ShadowScaleTween>().transform;
        // After 3.4 s the first par has risen 10 units and the shadow has shrunk to 0.01, but
        // scene 1 stays loaded while the delayed second par is still leaving.
        Player.Run(3.4f);
        Assert.Equal(y + 10, par1.position.y, 1);
        Assert.Equal(0.01f, shadow.localScale.x, 3);
        Assert.Equal(1, Play.Scene);
        Player.Run(0.75f);
        // Only after the second par reaches its finish marker does scene 2 load, within the next
        // 0.2 s.
        Assert.True(Near(par2.position, to));
        Player.Run(0.2f);
        Assert.Equal(2, Play.Scene);
    }
}
