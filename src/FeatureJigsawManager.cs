/*
 * A single scene instance runs a pairing puzzle over every GuzikJigsaw tile it finds at Start. It
 * first marks each type from 0 to 15 as black-and-white when that type has tiles of both colours.
 * Clicks come through HandleGuzikClick, which remembers the last clicked type and colour. Clicking
 * a different type, or the wrong colour, unpresses the earlier type's tiles unless that type is
 * already solved. A type counts as solved once exactly two of its tiles are pressed, and Check
 * reports the whole feature solved once every tile is pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class FeatureJigsawManager : MonoBehaviour {
    /// <summary>
    /// Cached by Get on first use.
    /// </summary>
    private static FeatureJigsawManager instance;

    private GuzikJigsaw[] guziki;

    private int newType = 0;
    /// <summary>
    /// -1 means nothing has been clicked yet; the first click takes its own type and goes down the
    /// same-type branch.
    /// </summary>
    private int lastType = -1;

    /// <summary>
    /// Type ids already solved; CheckSolutionReadyOfGuziki adds to it and skips counting for any id
    /// in it.
    /// </summary>
    public List<int> completed;

    /// <summary>
    /// Colour remembered from the last click, or -1 after PopBackGuziksOfType resets it; it is
    /// passed to BlackAndWhiteHelper to judge the next click.
    /// </summary>
    private int blackOrWhite = -1;

    public static FeatureJigsawManager Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<FeatureJigsawManager>();
        }
        return instance;
    }

    public bool IsGuzikTypeCompleted(int guzikType)
    {
        if (completed.Contains(guzikType))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The first pass stops as soon as both colours have been seen; the second flags every tile of
    /// the type. For example, a type with one black and one white tile gets both flagged, while a
    /// type with two black tiles is left alone.
    /// </summary>
    public void DetectFeatureBlackAndWhite(int featureTypeIn)
    {
        bool isBlack = false; ;
        bool isWhite = false;
        for (int i = 0; i < guziki.Length; i++)
        {
            if (guziki[i].GetGuzikType().Equals(featureTypeIn))
            {
                if (guziki[i].GetGuzik().IsBlack())
                {
                    isBlack = true;
                }
                else
                {
                    isWhite = true;
                }
                if (isWhite && isBlack)
                {
                    break;
                }
            }
        }

        if (isWhite && isBlack)
        {
            for (int i = 0; i < guziki.Length; i++)
            {
                if (guziki[i].GetGuzikType().Equals(featureTypeIn))
                {
                    guziki[i].GetGuzik().SetIsFeatureBlackAndWhite(true);
                }
            }
        }
    }

    private void Awake()
    {
        completed = new List<int>();
    }

    // Use this for initialization
    void Start () {
        // Every other method indexes guziki, so it has to be filled before any click or check
        // arrives.
        guziki = FindObjectsOfType<GuzikJigsaw>();

        // Only ids 0 through 15 are checked; tiles of any other type are never flagged.
        DetectFeatureBlackAndWhite(0);
        DetectFeatureBlackAndWhite(1);
        DetectFeatureBlackAndWhite(2);
        DetectFeatureBlackAndWhite(3);
        DetectFeatureBlackAndWhite(4);
        DetectFeatureBlackAndWhite(5);
        DetectFeatureBlackAndWhite(6);
        DetectFeatureBlackAndWhite(7);
        DetectFeatureBlackAndWhite(8);
        DetectFeatureBlackAndWhite(9);
        DetectFeatureBlackAndWhite(10);
        DetectFeatureBlackAndWhite(11);
        DetectFeatureBlackAndWhite(12);
        DetectFeatureBlackAndWhite(13);
        DetectFeatureBlackAndWhite(14);
        DetectFeatureBlackAndWhite(15);
    }

    /// <summary>
    /// Trace: the first click sets lastType to its own type and then takes the same-type path.
    /// Clicking type 4 after type 2 pops back type 2 (which does nothing if 2 is solved) and
    /// presses the new tile. After every branch, the type and colour are taken from this click.
    /// </summary>
    public void HandleGuzikClick(int guzikType, GuzikJigsaw guzik)
    {
        if (lastType == -1)
        {
            lastType = guzikType;
        }

        if (guzikType != lastType)
        {
            PopBackGuziksOfType(lastType);
            guzik.GetGuzik().PressThis();
        }
        else
        {
            // blackOrWhite is -1 after a pop-back, so the helper is then judging with no colour
            // chosen.
            bool goOn = BlackAndWhiteHelper.IsBlackAndWhiteOk(guzik.GetGuzik(), blackOrWhite);
            
            if (goOn)
            {
                lastType = guzikType;
                guzik.GetGuzik().PressThis();

                // This also returns true for a type that is already solved, so the OK sound plays
                // again on later clicks of that type.
                if (CheckSolutionReadyOfGuziki(guzikType))
                {
                    MasterAudio.PlaySound(AudioConfig.GUZIKI_OK);
                }
            }
            else
            {
                PopBackGuziksOfType(lastType);
                guzik.GetGuzik().PressThis();
            }
           
        }

        blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzik.GetGuzik());
        lastType = guzikType;
    }

    /// <summary>
    /// Tiles of the type blink one after another, 0.1 s apart: 0, 0.1, 0.2 and so on.
    /// </summary>
    void BlinkOnCompleteOfType(int guzikType)
    {
        float delayTime = 0.0f;

        SolutionManager.Get().BlinkCamera();
        for (int i = 0; i < guziki.Length; i++)
        {
            if (guziki[i].GetGuzikType() == guzikType)
            {
                guziki[i].GetGuzik().Blink(delayTime);
                delayTime += 0.1f;
            }
        }
    }

    /// <summary>
    /// A solved type returns true without counting. Otherwise it counts the pressed tiles of the
    /// type, leaving out those where IsUnpressOnInnerCubeActivation is true. Exactly two such tiles
    /// solve the type, so 1 or 3 returns false. On success the type is stored in completed and its
    /// tiles blink.
    /// </summary>
    bool CheckSolutionReadyOfGuziki(int guzikType)
    {
        bool ok = false;

        int p = 0;

        if (!IsGuzikTypeCompleted(guzikType))
        {
            for (int i = 0; i < guziki.Length; i++)
            {
                if (guziki[i].GetGuzik().IsPressed() && guziki[i].GetGuzikType() == guzikType && !guziki[i].GetGuzik().IsUnpressOnInnerCubeActivation())
                {
                    p++;
                }
            }

            if (p == 2)
            {
                ok = true;
            }
            if (ok) {
                completed.Add(guzikType);
                BlinkOnCompleteOfType(guzikType);
            }
        }
        else
        {
            ok = true;
        }
        return ok;
    }

    public void PopBackLastGuziks()
    {

        // If nothing has been clicked, lastType is -1. In that case the fail sound still plays, no
        // tile matches, no camera blink happens, and the colour is reset.
        PopBackGuziksOfType(lastType);
    }

    void PopBackGuziksOfType(int guzikType)
    {

        // A solved type is left pressed; only an unsolved type is cleared.
        bool isSolutionOk = CheckSolutionReadyOfGuziki(guzikType);
        if (!isSolutionOk)
        {
            bool canBlink = false;
            MasterAudio.PlaySound(AudioConfig.GUZIKI_FAIL, 0.5f);
            for (int i = 0; i < guziki.Length; i++)
            {
                if (guziki[i].GetGuzikType() == guzikType)
                {
                    guziki[i].GetGuzik().UnPress();
                    // The camera error blink only happens if at least one tile of the type exists.
                    canBlink = true;
                }
            }
            if (canBlink)
            {
                SolutionManager.Get().BlinkCameraError();
            }
            blackOrWhite = -1;
        }

    }

    /// <summary>
    /// Counts the pressed tiles across the whole feature; with no tiles found, 0 equals 0 and the
    /// feature is reported solved.
    /// </summary>
    public void Check()
    {
        int p = 0;
        foreach (GuzikJigsaw guzik in guziki)
        {
            if (guzik.GetGuzik().IsPressed())
            {
                p++;
            }
        }
        if (guziki.Length == p)
        {
            SolutionManager.Get().SetFeatureSolved(EFeatureType.JIGSAW);
        }
    }
}
