/*
 * A single scene instance runs a shape-grouping puzzle. At Start it sorts GuzikShape tiles into
 * circle, triangle, square and empty lists, and flags each type whose tiles mix black and white.
 * HandleGuzikClick compares each click with the type of the last touched tile and the remembered
 * colour. Switching type pops back the earlier type unless it is solved. Within a type,
 * BlackAndWhiteHelper's colour test decides whether the tile is pressed, unpressed or starts the
 * group over. A type completes once all its tiles are pressed, which sets its flag and blinks it,
 * and Check reports the feature solved when every tile is pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class FeatureShapeManager : MonoBehaviour {

    private static FeatureShapeManager instance;

    /// <summary>
    /// Every shape tile in the scene; the four per-type lists below are built from it in Start.
    /// </summary>
    private GuzikShape[] guziki;

    private List<GuzikShape> guzikiTriangle;
    private List<GuzikShape> guzikiSquare;
    private List<GuzikShape> guzikiCircle;
    private List<GuzikShape> guzikiEmpty;

    /// <summary>
    /// Per-type solved flags; they are only ever set to true, by CheckSolutionReadyOfGuziki.
    /// </summary>
    private bool isTriangleComplete = false;
    private bool isSquareComplete = false;
    private bool isCircleComplete = false;
    private bool isEmptyComplete = false;

    /// <summary>
    /// -1 means no colour is remembered; SwitchBlackAndWhite turns 0 into 1 and any other value
    /// into 0.
    /// </summary>
    private int blackOrWhite = -1;

    /// <summary>
    /// NONE whenever no tile of the last touched type is still pressed; CheckLastGuzikIsTheSameAs
    /// treats NONE as a match for any type.
    /// </summary>
    private EGuzikShapeType lastTouchedGuzikType = EGuzikShapeType.NONE;
    private Guzik lastTouchedGuzik;
    private List<Guzik> lastTouchedGuzikiList;

    /// <summary>
    /// Does nothing while no colour is remembered, so -1 survives a switch.
    /// </summary>
    public void SwitchBlackAndWhite()
    {
        if (blackOrWhite == -1)
        {
            return;
        }
        if (blackOrWhite == 0)
        {
            blackOrWhite = 1;
        } else
        {
            blackOrWhite = 0;
        }
    }

    public static FeatureShapeManager Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<FeatureShapeManager>();
        }
        return instance;
    }

    /// <summary>
    /// NONE, or any value outside the four shapes, returns false.
    /// </summary>
    public bool IsGuzikTypeCompleted(EGuzikShapeType guzikType)
    {
        switch (guzikType)
        {
            case EGuzikShapeType.CIRCLE:
                return isCircleComplete;
            case EGuzikShapeType.TRIANGLE:
                return isTriangleComplete;
            case EGuzikShapeType.SQUARE:
                return isSquareComplete;
            case EGuzikShapeType.EMPTY:
                return isEmptyComplete;
        }
        return false;
    }

    /// <summary>
    /// The type is recorded only if some tile of that type is still pressed after the click. If the
    /// only pressed square is unpressed, the state resets to NONE, so the next click of any shape
    /// takes the same-type path. Passing NONE matches no case and also resets.
    /// </summary>
    public void SetLastTouchedGuzikType(EGuzikShapeType guzikType, Guzik lastTouchedGuzikIn)
    {

        bool isAnyFromType = false;
        switch (guzikType)
        {
            case EGuzikShapeType.CIRCLE:
                for (int i = 0; i < guzikiCircle.Count; i++)
                {
                    if (guzikiCircle[i].GetGuzik().IsPressed())
                    {
                        isAnyFromType = true;
                        break;
                    }
                }
                break;
            case EGuzikShapeType.EMPTY:
                for (int i = 0; i < guzikiEmpty.Count; i++)
                {
                    if (guzikiEmpty[i].GetGuzik().IsPressed())
                    {
                        isAnyFromType = true;
                        break;
                    }
                }
                break;
            case EGuzikShapeType.SQUARE:
                for (int i = 0; i < guzikiSquare.Count; i++)
                {
                    if (guzikiSquare[i].GetGuzik().IsPressed())
                    {
                        isAnyFromType = true;
                        break;
                    }
                }
                break;
            case EGuzikShapeType.TRIANGLE:
                for (int i = 0; i < guzikiTriangle.Count; i++)
                {
                    if (guzikiTriangle[i].GetGuzik().IsPressed())
                    {
                        isAnyFromType = true;
                        break;
                    }
                }
                break;
        }
        if (isAnyFromType)
        {
            lastTouchedGuzikType = guzikType;
            lastTouchedGuzik = lastTouchedGuzikIn;
        } else
        {
            lastTouchedGuzikType = EGuzikShapeType.NONE;
            lastTouchedGuzik = null;
        }
    }

    private void Awake()
    {
    }
    // Use this for initialization
    void Start () {
        // These lists exist only after Start, so clicks and checks depend on Start having run.
        lastTouchedGuzikiList = new List<Guzik>();
        guziki = FindObjectsOfType<GuzikShape>();

        guzikiTriangle = new List<GuzikShape>();
        guzikiSquare = new List<GuzikShape>();
        guzikiCircle = new List<GuzikShape>();
        guzikiEmpty = new List<GuzikShape>();


        for (int i = 0; i < guziki.Length; i++)
        {
            // A tile whose type is none of the four goes into no list, so it cannot complete a
            // type.
            switch(guziki[i].type)
            {
                case EGuzikShapeType.CIRCLE:
                    guzikiCircle.Add(guziki[i]);
                    break;

                case EGuzikShapeType.TRIANGLE:
                    guzikiTriangle.Add(guziki[i]);
                    break;

                case EGuzikShapeType.SQUARE:
                    guzikiSquare.Add(guziki[i]);
                    break;
                case EGuzikShapeType.EMPTY:
                    guzikiEmpty.Add(guziki[i]);
                    break;
            }
        }
        // Detection only ever sets the flag to true, so calling this again can add flags but never
        // clears them.
        UpdateIsBlackAndWhite();
    }

    public void UpdateIsBlackAndWhite()
    {
        DetectFeatureBlackAndWhite(EGuzikShapeType.CIRCLE);
        DetectFeatureBlackAndWhite(EGuzikShapeType.EMPTY);
        DetectFeatureBlackAndWhite(EGuzikShapeType.SQUARE);
        DetectFeatureBlackAndWhite(EGuzikShapeType.TRIANGLE);
    }

    /// <summary>
    /// Works like the jigsaw version: stop once both colours are seen, then flag every tile of the
    /// shape.
    /// </summary>
    public void DetectFeatureBlackAndWhite(EGuzikShapeType featureTypeIn)
    {
        bool isBlack = false; ;
        bool isWhite = false;
        for (int i = 0; i < guziki.Length; i++)
        {
            if (guziki[i].GetShapeType().Equals(featureTypeIn))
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
                if (guziki[i].GetShapeType().Equals(featureTypeIn))
                {
                    guziki[i].GetGuzik().SetIsFeatureBlackAndWhite(true);
                }
            }
        }
    }

    public void HandleGuzikClick(EGuzikShapeType guzikType, Guzik guzik)
    {
        // A new shape pops back the earlier shape, which does nothing if that shape is solved. The
        // clicked tile is then pressed, and both the type and the colour are taken from it.
        if (!CheckLastGuzikIsTheSameAs(guzikType))
        {
            PopBackGuziksOfType(lastTouchedGuzikType);
            guzik.PressThis();
            SetLastTouchedGuzikType(guzikType, guzik);
            blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzik) ;
        } else
        {
            // The remembered colour is -1 after a pop-back, so the helper is judging with no
            // colour chosen.
            bool goOn = BlackAndWhiteHelper.IsBlackAndWhiteOk(guzik, blackOrWhite);

            if (goOn)
            {
                if (guzik.IsPressed())
                {
                    // Clicking an already pressed tile of a black-and-white shape restarts the
                    // group from that tile instead of adding to it.
                    if (guzik.IsFeatureBlackAndWhite())
                    {
                        PopBackGuziksOfType(lastTouchedGuzikType);
                        guzik.PressThis();
                        SetLastTouchedGuzikType(guzikType, guzik);
                        blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzik);

                    }
                    else
                    {
                        guzik.PressThis();
                        SetLastTouchedGuzikType(guzikType, guzik);
                        blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzik);

                        if (CheckSolutionReadyOfGuziki(guzikType)) {
                            MasterAudio.PlaySound(AudioConfig.GUZIKI_OK);
                        }
                    }
                }
                else
                {
                    guzik.PressThis();
                    SetLastTouchedGuzikType(guzikType, guzik);
                    blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzik);

                    // The OK sound also plays on later clicks of a shape that is already complete,
                    // because the check then returns true at once.
                    if (CheckSolutionReadyOfGuziki(guzikType)) {
                        MasterAudio.PlaySound(AudioConfig.GUZIKI_OK);
                    }
                }
            }
            else
            {
                if (guzik.IsPressed())
                {

                    // A wrong-colour click on a pressed tile removes only that tile. The type is
                    // recorded after UnPress, so removing the last pressed tile resets it to NONE.
                    guzik.UnPress();
                    blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzik, true);
                    SetLastTouchedGuzikType(guzikType, guzik);
                }
                else
                {
                    // A wrong-colour click on an unpressed tile clears the group and starts over
                    // with this tile.
                    PopBackGuziksOfType(lastTouchedGuzikType);
                    guzik.PressThis();
                    blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzik);
                    SetLastTouchedGuzikType(guzikType, guzik);
                   
           
                }
            }


        }

    }

    /// <summary>
    /// A null last tile returns false; otherwise tiles are matched by Unity instance id.
    /// </summary>
    bool CheckIsTheSameGuzikTouched(Guzik guzikIn)
    {
        if (lastTouchedGuzik == null)
        {
            return false;
        }
        if (guzikIn.GetInstanceID().Equals(lastTouchedGuzik.GetInstanceID()))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// NONE counts as the same type, so the first click after a reset never pops anything back.
    /// </summary>
    bool CheckLastGuzikIsTheSameAs(EGuzikShapeType guzikType)
    {
        if (lastTouchedGuzikType == EGuzikShapeType.NONE)
        {
            return true;
        }
        if (lastTouchedGuzikType == guzikType)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tiles of the shape blink 0.1 s apart.
    /// </summary>
    void BlinkOnCompleteOfType(EGuzikShapeType guzikType)
    {
        float delayTime = 0.0f;
        SolutionManager.Get().BlinkCamera();
        for (int i = 0; i < guziki.Length; i++)
        {
            if (guziki[i].type.Equals(guzikType))
            {
                guziki[i].GetGuzik().Blink(delayTime);
                delayTime += 0.1f;
            }
        }
    }

    /// <summary>
    /// ok starts true and is only set to false by an unpressed tile. A shape that is already
    /// complete returns true without checking, and so does NONE. A shape with no tiles completes at
    /// once. For example, 3 circles with 2 pressed returns false; when all 3 are pressed, the
    /// circle flag is set and the circles blink.
    /// </summary>
    bool CheckSolutionReadyOfGuziki(EGuzikShapeType guzikType)
    {
        bool ok = true;
        switch (guzikType)
        {
            case EGuzikShapeType.CIRCLE:
                if (!isCircleComplete)
                {
                    for (int i = 0; i < guzikiCircle.Count; i++)
                    {
                        if (!guzikiCircle[i].GetGuzik().pressed)
                        {
                            ok = false;
                        }
                    }
                    if (ok)
                    {
                        isCircleComplete = true;
                        BlinkOnCompleteOfType(guzikType);
                    }
                }
                break;

            case EGuzikShapeType.TRIANGLE:
                if (!isTriangleComplete)
                {
                    for (int i = 0; i < guzikiTriangle.Count; i++)
                    {
                        if (!guzikiTriangle[i].GetGuzik().pressed)
                        {
                            ok = false;
                        }
                    }
                    if (ok)
                    {
                        isTriangleComplete = true;
                        BlinkOnCompleteOfType(guzikType);
                    }
                }
                break;

            case EGuzikShapeType.SQUARE:
                if (!isSquareComplete)
                {
                    for (int i = 0; i < guzikiSquare.Count; i++)
                    {
                        if (!guzikiSquare[i].GetGuzik().pressed)
                        {
                            ok = false;
                        }
                    }
                    if (ok)
                    {
                        isSquareComplete = true;
                        BlinkOnCompleteOfType(guzikType);
                    }
                }
                break;

            case EGuzikShapeType.EMPTY:
                if (!isEmptyComplete)
                {
                    for (int i = 0; i < guzikiEmpty.Count; i++)
                    {
                        if (!guzikiEmpty[i].GetGuzik().pressed)
                        {
                            ok = false;
                        }
                    }
                    if (ok)
                    {
                        isEmptyComplete = true;
                        BlinkOnCompleteOfType(guzikType);
                    }
                }
                break;
        }

        return ok;
    }

    public void PopBackLastGuziks()
    {
        // With NONE, the solution check returns true, so nothing is popped back.
        PopBackGuziksOfType(lastTouchedGuzikType);
    }

    void PopBackGuziksOfType(EGuzikShapeType guzikType)
    {
        // Solved shapes keep their tiles pressed.
        bool isSolutionOk = CheckSolutionReadyOfGuziki(guzikType);
        if (!isSolutionOk)
        {
            bool canBlink = false;
            // The error blink is requested before unpressing, and again below if any tile of the
            // shape exists.
            SolutionManager.Get().BlinkCameraError();
            MasterAudio.PlaySound(AudioConfig.GUZIKI_FAIL, 0.5f);
            for (int i = 0; i < guziki.Length; i++)
            {
                if (guziki[i].type.Equals(guzikType))
                {
                    guziki[i].GetGuzik().UnPress();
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
    /// An empty tile array counts as all pressed and reports SHAPE solved.
    /// </summary>
    public void Check()
    {
        int p = 0;
        foreach(GuzikShape guzik in guziki)
        {
            if (guzik.GetGuzik().IsPressed())
            {
                p++;
            }
        }
        if (guziki.Length == p)
        {
            SolutionManager.Get().SetFeatureSolved(EFeatureType.SHAPE);
        }
    }
}
