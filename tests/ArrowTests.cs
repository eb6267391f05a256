using System.Linq;
using UnityEngine;
using Xunit;

public class ArrowTests
{
    // An arrow button pointing along its up: its raycast point (kept inside the touch detector, so
    // a click's OnMouseDown does not reach it), the last-touched sprite and the starting sprite.
    static GuzikArrow Arrow(Transform box, Scenes.Face face, EGuzikArrowType type = EGuzikArrowType.CIRCLE_ONE)
    {
        GuzikArrow arrow = Scenes.Button<GuzikArrow>(box, face);
        arrow.arrowType = type;
        GameObject point = Scenes.Child(arrow.transform, "RaycastPoint");
        point.tag = "EdgeDetectorRaycastPoint";
        // The offset is along the arrow's own x, so rotating the arrow moves this point with it.
        point.transform.localPosition = new Vector3(0.1f, 0, 0);
        point.AddComponent<BoxCollider>().size = new Vector3(1, 0.4f, 0.4f);
        point.AddComponent<EdgeDetectorRaycastPoint>();
        GameObject last = Scenes.Child(arrow.transform.Find("ButtonElements"), "LastTouchedArrow");
        last.AddComponent<SpriteRenderer>();
        last.AddComponent<LastTouchedArrow>();
        Scenes.Child(arrow.transform, "Cylinder").AddComponent<SpriteRenderer>();
        return arrow;
    }

    // Arrows on the right faces of a column of boxes, pointing up the column.
    static GuzikArrow[] Column(Transform root, float z, int count, EGuzikArrowType type = EGuzikArrowType.CIRCLE_ONE)
    {
        // Box y sits at height y, so neighbouring arrows are one unit apart and each one's up
        // points at the next.
        return Enumerable.Range(0, count).Select(y => Arrow(Scenes.Box(root, new Vector3(0, y, z)), Scenes.Face.Right, type)).ToArray();
    }

    // An edge detector node on the box's right edge at height y (top 0.52, bottom -0.52).
    static void Node(Transform box, float y)
    {
        GameObject node = Scenes.Child(box, "EdgeDetectorNode");
        // The node takes its name as both tag and layer.
        node.tag = node.name;
        node.layer = LayerMask.NameToLayer(node.name);
        // 0.52 is just past the unit box's half-width of 0.5, so the node sits on the right edge
        // outside the face.
        node.transform.localPosition = new Vector3(0.52f, y, 0);
        node.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
        node.AddComponent<EdgeDetectorNode>();
    }

    static void Click(params GuzikArrow[] arrows)
    {
        foreach (GuzikArrow a in arrows) Play.Click(a);
    }

    static string Pressed(params GuzikArrow[] arrows)
    {
        // One digit per arrow in the given order, e.g. "110" when only the first two are down.
        return string.Concat(arrows.Select(a => a.GetGuzik().IsPressed() ? "1" : "0"));
    }

    static bool Solved() { return SolutionManager.Get().IsFeatureSolved(EFeatureType.ARROW); }

    [Fact]
    public void ArrowsPressedInAChainSolveTheCircuitAndTheFeature()
    {
        GuzikArrow[] a = null;
        Play.Boot(() =>
        {
            a = Column(Scenes.Skeleton(), 0, 3);
            a[0].isStartingArrow = true;
        });
        Assert.Equal("button_arrow_start_1", a[0].transform.Find("Cylinder").GetComponent<SpriteRenderer>().sprite.name);

        Click(a[0], a[1]);
        // Two of three arrows leave the circuit open, so there is no closing sound and the feature
        // stays unsolved.
        Assert.Equal("110", Pressed(a));
        Assert.False(Play.Played("closedline1"));
        Assert.False(Solved());
        Click(a[2]);
        Assert.Equal("111", Pressed(a));
        Assert.True(Play.Played("closedline1"));
        Assert.True(Solved());
    }

    [Fact]
    public void UnpointedArrowRestartsChainLastOneUndoesAndBothCircuitsMakeArrow()
    {
        GuzikArrow[] a = null, b = null;
        Play.Boot(() =>
        {
            Transform root = Scenes.Skeleton();
            a = Column(root, 0, 3);
            b = Column(root, 2, 2, EGuzikArrowType.CIRCLE_TWO);
            b[0].isStartingArrow = true;
        });

        // a[0] points at a[1], not a[2], so pressing a[2] drops a[0] and the chain starts over
        // from a[2].
        Click(a[0], a[2]);
        Assert.Equal("001", Pressed(a));
        Assert.InRange(Play.FramesUntilBackground(ColorHelper.hexToColor("efb4b4")), 0, 29);
        // A second click on the last pressed arrow undoes it, so a[1] goes back up and only a[0]
        // stays down.
        Click(a[0], a[1], a[1]);
        Assert.Equal("100", Pressed(a));
        Click(a[1]);
        Assert.Equal("110", Pressed(a));

        // The other circuit clears this one; a starting arrow restarts rather than undoes.
        Click(b[1]);
        Assert.Equal("00001", Pressed(a) + Pressed(b));
        Click(b[0], b[0]);
        Assert.Equal("10", Pressed(b));
        Click(b[1]);
        Assert.True(Play.Played("closedline1"));
        // One closed circuit plays the closing sound but is not enough; both circuits must be
        // closed to solve ARROW.
        Assert.False(Solved());
        Click(a[0], a[1], a[2]);
        Assert.Equal("11111", Pressed(a) + Pressed(b));
        Assert.True(Solved());
    }

    [Fact]
    public void SkipTwoArrowJumpsOverOneArrow()
    {
        GuzikArrow[] a = null;
        Play.Boot(() =>
        {
            a = Column(Scenes.Skeleton(), 0, 3);
            a[0].skip = 2;
            // Turned 180 about X, a[2] points down the column at a[1], so the only full chain is
            // a[0], a[2], a[1].
            a[2].transform.localRotation = Quaternion.Euler(180, 0, 0);
        });

        // a[0] skips over a[1], so pressing a[1] restarts the chain from it, giving "010".
        Click(a[0], a[1]);
        Assert.Equal("010", Pressed(a));
        // This first click undoes a[1] before the chain is pressed in order.
        Click(a[1], a[0], a[2], a[1]);
        Assert.Equal("111", Pressed(a));
        Assert.True(Solved());
    }

    [Fact]
    public void ChainGoesStraightOverTakenNodesAndWrapsOverAFreeOne()
    {
        GuzikArrow[] a = null;
        Play.Boot(() =>
        {
            Transform root = Scenes.Skeleton();
            Transform low = Scenes.Box(root, Vector3.zero), high = Scenes.Box(root, Vector3.up);
            a = new[] { Arrow(low, Scenes.Face.Right), Arrow(high, Scenes.Face.Right), Arrow(high, Scenes.Face.Top) };
            Node(low, 0.52f);
            // The low box's top node sits at height 0.52 and the high box's bottom node at 0.48,
            // so their 0.1-wide colliders overlap.
            Node(high, -0.52f);
            // The high box's top edge, where its right-face arrow has to wrap onto the top face.
            Node(high, 0.52f);
            // A node just above the free one and clear of it leaves it free.
            Node(high, 0.64f);
        });

        Click(a);
        Assert.Equal("111", Pressed(a));
        Assert.True(Solved());
    }
}
