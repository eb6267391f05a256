using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class ConnectionLineTests
{
    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject go = Scenes.Child(parent.transform, name);
        go.transform.localPosition = localPosition;
        return go;
    }

    // A button on the box's top face behind a touch block, with a collider of its own.
    static void BlockedButton(Transform box)
    {
        GuzikShape button = Scenes.Button<GuzikShape>(box, Scenes.Face.Top);
        button.type = EGuzikShapeType.CIRCLE;
        button.gameObject.AddComponent<BoxCollider>();
        GameObject block = Child(button.gameObject, "TouchBlock", Vector3.zero);
        block.AddComponent<MeshRenderer>();
        block.AddComponent<GuzikTouchBlock>();
    }

    // A line on the box's top face, turned about the face normal, with a node at each local z.
    static void Line(Transform box, float turn, bool rotable, params float[] nodes)
    {
        GameObject line = Child(box.gameObject, "Line", new Vector3(0, 0.5f, 0));
        line.tag = "ConnectionLine";
        line.transform.localRotation = Quaternion.Euler(0, turn, 0);
        line.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.1f, 1);
        ConnectionLine script = line.AddComponent<ConnectionLine>();
        script.isRotable = rotable;
        script.isTerminator = !rotable;
        Child(line, "Podkladka", Vector3.zero).AddComponent<ConnectionLinePodkladka>();
        GameObject check = Child(line, "VisibilityCheck", new Vector3(0, 0.1f, 0));
        check.transform.localScale = new Vector3(0.3f, 0.1f, 0.3f);
        check.AddComponent<BoxCollider>().isTrigger = true;
        check.AddComponent<ConnectionLineVisibilityCheck>();
        foreach (float z in nodes)
        {
            GameObject half = Child(Child(line, "Half", Vector3.zero), "LineHalf", Vector3.zero);
            half.AddComponent<SpriteRenderer>();
            half.AddComponent<LineHalfScript>();
            GameObject node = Child(half, "Node", new Vector3(0, 0, z));
            node.tag = node.name = "ConnectionLineNode";
            node.layer = LayerMask.NameToLayer("ConnectionLineNode");
            node.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
            node.AddComponent<ConnectionLineNode>();
        }
    }

    // Button G on the top face of the first box of a row of three, at the end of a fixed terminator
    // line; a rotatable line on the middle box lies across the row. The full level adds G2 and its
    // terminator on the third box, and a box above and behind the middle one with a mover button
    // on top that slides it over the line. Returns the third box.
    static Transform Level(bool full, bool cover)
    {
        Transform root = Scenes.Skeleton();
        Transform a = Scenes.Box(root, new Vector3(-1, 0, 0)), b = Scenes.Box(root, Vector3.zero), c = Scenes.Box(root, new Vector3(1, 0, 0));
        BlockedButton(a);
        Line(a, 90, false, 0.5f);
        Line(b, 0, true, -0.5f, 0.5f);
        if (cover) Scenes.Box(root, new Vector3(1, 1, 0));
        if (!full) return c;
        BlockedButton(c);
        Line(c, 90, false, -0.5f);
        GameObject mover = Child(Child(Scenes.Box(root, new Vector3(0, 1, 1)).gameObject, "Holder", Vector3.zero), "Mover", new Vector3(0, 0.5f, 0));
        Child(mover, "Lever", Vector3.zero);
        mover.AddComponent<MoverButton>();
        return c;
    }

    static void Level() { Level(true, false); }

    static int Count(string sound) { return MasterAudio.PlayedSounds.Count(s => s == sound); }

    [Fact]
    public void TurningALineClosesAndOpensThePathOfTheTouchBlocks()
    {
        Play.Boot(Level);
        ConnectionLine line = Play.All<ConnectionLine>().First(l => l.isRotable);
        GuzikTouchBlock[] blocks = Play.All<GuzikTouchBlock>();
        Quaternion start = line.transform.localRotation;
        Assert.DoesNotContain(blocks, b => b.IsConnected());

        // The second click comes during the 0.3 s turn and is ignored.
        Play.Click(line);
        Player.Run(0.1f);
        Play.Click(line);
        Player.Run(0.15f);
        Assert.Equal(1, Count("rotate_left"));
        Assert.DoesNotContain(blocks, b => b.IsConnected());
        Player.Run(0.05f);
        Assert.True(Quaternion.Angle(start * Quaternion.Euler(0, 90, 0), line.transform.localRotation) < 0.1f);
        Assert.True(blocks.All(b => b.IsConnected()));
        Assert.Equal(2, Count("slide loop"));

        Play.Click(line);
        Player.Run(0.55f);
        Assert.DoesNotContain(blocks, b => b.IsConnected());
        Assert.Equal(4, Count("slide loop"));
        Assert.All(Play.All<CylinderGlowScript>(), c => Assert.Equal("ConnectionLineNOT_CONNECTED", c.GetComponent<Renderer>().sharedMaterial.name));

        // A third turn closes the path again; then the mover slides a box over the line and back.
        Play.Click(line);
        Player.Run(0.35f);
        Assert.True(blocks.All(b => b.IsConnected()));
        Play.Click(Play.All<MoverButton>()[0]);
        Player.Run(0.3f);
        Assert.False(line.isVisible);
        Assert.DoesNotContain(blocks, b => b.IsConnected());
        Play.Click(Play.All<MoverButton>()[0]);
        Player.Run(0.3f);
        Assert.True(line.isVisible);
        Assert.True(blocks.All(b => b.IsConnected()));
    }

    [Fact]
    public void ABlockedButtonFlashesUntilItsPathIsClosed()
    {
        Play.Boot(Level);
        GuzikTouchBlock block = Play.All<GuzikTouchBlock>()[0];
        Renderer front = block.GetComponent<Renderer>();
        Guzik g = block.GetGuzik();
        Play.Click(g);
        Assert.False(g.IsPressed());
        Assert.Equal("colorro_flash", front.sharedMaterial.name);
        Play.Click(g);
        Assert.Equal(1, Count("aog-click-synth-pure"));
        Player.Run(0.2f);
        Assert.Equal("colorro", front.sharedMaterial.name);

        Play.Click(Play.All<ConnectionLine>().First(l => l.isRotable));
        Player.Run(0.35f);
        Play.Click(g);
        Assert.True(g.IsPressed());

        // A closed path whose other terminator has no button unblocks this one all the same, and
        // the line turns again.
        Play.Boot(() => Line(Level(false, false), 90, false, -0.5f));
        g = Play.All<GuzikTouchBlock>()[0].GetGuzik();
        ConnectionLine line = Play.All<ConnectionLine>().First(l => l.isRotable);
        Play.Click(line);
        Player.Run(0.35f);
        Play.Click(g);
        Assert.True(g.IsPressed());
        Play.Click(line);
        Player.Run(0.35f);
        Assert.Equal(2, Count("rotate_left"));
    }

    [Fact]
    public void AnOpenEndKeepsTheButtonBlockedAndALineBehindABoxIgnoresClicks()
    {
        Play.Boot(() => Level(false, false));
        Play.Click(Play.All<ConnectionLine>().First(l => l.isRotable));
        Player.Run(0.35f);
        Assert.Equal(1, Count("rotate_left"));
        Assert.False(Play.All<GuzikTouchBlock>()[0].IsConnected());
        Assert.Equal(0, Count("slide loop"));

        // The click lands on the line's end, clear of the box over the third box; the point the
        // line samples on arrival to tell its visibility lies behind that box.
        Play.Boot(() => Level(false, true));
        Transform line = Play.All<ConnectionLine>().First(l => l.isRotable).transform;
        Player.Click(Camera_Manager.Get().GetActiveCamera().WorldToScreenPoint(line.TransformPoint(new Vector3(0, 0, -0.4f))));
        Player.Run(0.35f);
        Assert.Equal(0, Count("rotate_left"));
    }
}
