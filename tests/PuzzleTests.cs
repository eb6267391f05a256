/*
 * Plays each puzzle feature (order, jigsaw, math and black-and-white shapes) on a level built by
 * Row, which lines up boxes carrying one configured button each. Buttons are sorted by world x so
 * test indices match the order of the setups. Tests click by index and check which buttons stay
 * pressed, which sounds MasterAudio recorded and whether SolutionManager reports the feature
 * solved.
 */
using System;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;
using Sign = MathObject.MathObjectType;

public class PuzzleTests
{
    // A level with a row of boxes along the root's x, each with a button of feature T on its top
    // face, set up by its action.
    static Action Row<T>(params Action<T>[] setups) where T : MonoBehaviour
    {
        return () =>
        {
            Transform root = Scenes.Skeleton();
            for (int i = 0; i < setups.Length; i++)
            {
                // Box x is i - n/2 with integer division, so 3 setups sit at -1, 0, 1 and 4 at -2
                // to 1.
                setups[i](Scenes.Button<T>(Scenes.Box(root, new Vector3(i - setups.Length / 2, 0, 0)), Scenes.Face.Top));
            }
        };
    }

    /// <summary>
    /// The type groups order buttons and order is the rank within that group.
    /// </summary>
    static Action<GuzikOrder> Order(EGuzikOrderType type, int order) { return b => { b.orderType = type; b.order = order; }; }

    static Action<GuzikMath> Number(int n) { return b => { b.number = n; b.sign = Sign.None; }; }

    static Action<GuzikMath> Op(Sign sign) { return b => b.sign = sign; }

    static Action<GuzikJigsaw> Jigsaw(int type) { return b => b.type = type; }

    // A circle shape button; on a black box (BoxScript's serialized isBlack, as a scene sets it) if asked.
    static Action<GuzikShape> Circle(bool black)
    {
        return b =>
        {
            b.type = EGuzikShapeType.CIRCLE;
            // isBlack is non-public, so reflection sets it on the button's parent box before the
            // level starts.
            typeof(BoxScript).GetField("isBlack", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(b.transform.parent.GetComponent<BoxScript>(), black);
        };
    }

    /// <summary>
    /// Sorting by x gives a fixed order, since the order FindObjectsOfType returns is not relied
    /// on.
    /// </summary>
    static Guzik[] Buttons() { return Play.All<Guzik>().OrderBy(g => g.transform.position.x).ToArray(); }

    static void Click(Guzik[] g, params int[] indices)
    {
        foreach (int i in indices) Play.Click(g[i]);
    }

    static bool[] Pressed(Guzik[] g) { return g.Select(b => b.IsPressed()).ToArray(); }

    static bool Solved(EFeatureType feature) { return SolutionManager.Get().IsFeatureSolved(feature); }

    [Fact]
    public void OrderButtonsArePressedInRisingOrder()
    {
        Play.Boot(Row(Order(EGuzikOrderType.BAR, 1), Order(EGuzikOrderType.BAR, 2), Order(EGuzikOrderType.BAR, 3)));
        Guzik[] g = Buttons();

        // Rank 2 before rank 1 is refused, so only the first button ends pressed, and the
        // background must turn to the given colour within ten frames.
        Click(g, 1, 0);
        Assert.Equal(new[] { true, false, false }, Pressed(g));
        Assert.InRange(Play.FramesUntilBackground(ColorHelper.hexToColor("efb4b4")), 0, 9);
        Click(g, 1, 2);
        Assert.Equal(new[] { true, true, true }, Pressed(g));
        Assert.True(Play.Played("closedline1"));
        Assert.True(Solved(EFeatureType.ORDER));
    }

    [Fact]
    public void OrderUndoesTheLastKeepsLowerOnesAndPushBackPopsUnfinishedTypes()
    {
        Play.Boot(Row(Order(EGuzikOrderType.BAR, 1), Order(EGuzikOrderType.BAR, 2), Order(EGuzikOrderType.BAR, 3),
            Order(EGuzikOrderType.CIRCLE, 1), Order(EGuzikOrderType.PUSH_BACK, 0)));
        Guzik[] g = Buttons();

        // Clicking rank 1 again after rank 2 keeps both; clicking rank 2, the last pressed, undoes
        // only it.
        Click(g, 0, 1, 0);
        Assert.Equal(new[] { true, true, false, false, false }, Pressed(g));
        Click(g, 1);
        Assert.Equal(new[] { true, false, false, false, false }, Pressed(g));
        // The circle press pops the unfinished bar chain back, and as the only circle it solves
        // its type at once.
        Click(g, 3);
        Assert.Equal(new[] { false, false, false, true, false }, Pressed(g));
        Assert.True(FratureOrderManager.Get().IsTypeSolved(EGuzikOrderType.CIRCLE));

        // Push-back pops the unfinished bars, leaving circle and push-back pressed, and the
        // feature is not solved.
        Click(g, 0, 1, 4);
        Assert.Equal(new[] { false, false, false, true, true }, Pressed(g));
        Assert.False(Solved(EFeatureType.ORDER));
        // Finishing the bars releases push-back, yet the feature counts as solved.
        Click(g, 0, 1, 2);
        Assert.Equal(new[] { true, true, true, true, false }, Pressed(g));
        Assert.True(Solved(EFeatureType.ORDER));
    }

    [Fact]
    public void JigsawPairsCompleteAndAnotherTypePopsTheUnfinishedOneBack()
    {
        Play.Boot(Row(Jigsaw(0), Jigsaw(0), Jigsaw(1), Jigsaw(1)));
        Guzik[] g = Buttons();

        // A button of another type pops the unfinished type-0 button back and plays the refusal
        // sound, not the completion one.
        Click(g, 0, 2);
        Assert.Equal(new[] { false, false, true, false }, Pressed(g));
        Assert.True(Play.Played("collapse multi"));
        Assert.False(Play.Played("closedline1"));
        // Clicking button 2 again after its pair completed leaves it pressed.
        Click(g, 3, 2);
        Assert.True(FeatureJigsawManager.Get().IsGuzikTypeCompleted(1));
        Assert.True(Play.Played("closedline1"));
        Click(g, 0, 1);
        Assert.Equal(new[] { true, true, true, true }, Pressed(g));
        Assert.True(Solved(EFeatureType.JIGSAW));
    }

    [Fact]
    public void MathRightResultKeepsTheChainPressed()
    {
        Play.Boot(Row(Number(3), Op(Sign.Plus), Number(4), Op(Sign.Equals), Number(7)));
        Guzik[] g = Buttons();

        // The chain 3 + 4 = stays pressed with no completion sound until the result 7 is clicked.
        Click(g, 0, 1, 2, 3);
        Assert.False(Play.Played("closedline1"));
        Click(g, 4);
        Assert.True(g.All(b => b.IsPressed()));
        Assert.True(Play.Played("closedline1"));
        Assert.True(Solved(EFeatureType.MATH));
    }

    [Fact]
    public void MathRefusesSignFirstAndPressedButtonsAndRestartsFromAWrongResult()
    {
        Play.Boot(Row(Number(3), Op(Sign.Plus), Number(4), Op(Sign.Equals), Number(7), Number(8)));
        Guzik[] g = Buttons();

        // A second click while the sign flashes is refused too.
        Click(g, 1, 1);
        // A sign clicked first shows pressed for a moment with the refusal sound, then is released
        // within 0.1 s.
        Assert.True(g[1].IsPressed());
        Assert.True(Play.Played("collapse multi"));
        Player.Run(0.1f);
        Assert.False(g[1].IsPressed());

        MasterAudio.PlayedSounds.Clear();
        // The wrong result 8 releases the whole chain and stays pressed as the start of a new one.
        Click(g, 0, 1, 2, 3, 5);
        Assert.Equal(new[] { false, false, false, false, false, true }, Pressed(g));
        Assert.True(Play.Played("collapse multi"));
        // Clicking the lone pressed 8 again releases it.
        Click(g, 5);
        Assert.False(g[5].IsPressed());

        Click(g, 0, 1);
        MasterAudio.PlayedSounds.Clear();
        // Clicking the already pressed 3 is refused with the refusal sound and leaves it pressed.
        Click(g, 0);
        Assert.True(g[0].IsPressed());
        Assert.True(Play.Played("collapse multi"));
        Click(g, 2, 3, 4);
        Assert.Equal(new[] { true, true, true, true, true, false }, Pressed(g));
        Assert.True(Play.Played("closedline1"));
    }

    [Fact]
    public void BlackAndWhiteButtonsMustAlternateColour()
    {
        Play.Boot(Row(Circle(false), Circle(true), Circle(false)));
        Guzik[] g = Buttons();

        Click(g, 0, 2);
        Assert.Equal(new[] { false, false, true }, Pressed(g));
        Assert.True(Play.Played("collapse multi"));
        Click(g, 1, 0);
        Assert.Equal(new[] { true, true, true }, Pressed(g));
        Assert.True(Play.Played("closedline1"));
        Assert.True(Solved(EFeatureType.SHAPE));
    }
}
