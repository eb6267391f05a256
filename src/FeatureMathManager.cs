/*
 * A single scene instance runs an arithmetic puzzle over GuzikMath tiles. Each click passes in a
 * MathObject, either a number or a sign, together with its tile. HandleGuzikClick adds clicks to
 * the chain only while numbers and signs alternate. The chain is kept in two index-aligned lists,
 * mathObjectsOrder and inProgress. When a number is clicked straight after an equals sign,
 * Calculator evaluates the left side and compares it with that number. A correct equation moves
 * its tiles to completed and blinks them, and a wrong one unpresses the chain. Check reports the
 * feature solved once every tile is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class FeatureMathManager : MonoBehaviour {
    private static FeatureMathManager instance;

    private GuzikMath[] guziki;

    private int newType = 0;

    /// <summary>
    /// Tiles of finished equations; they stay pressed, so HandleGuzikClick refuses them from then
    /// on.
    /// </summary>
    public List<GuzikMath> completed;
    public List<GuzikMath> inProgress;

    /// <summary>
    /// The current chain; it must stay the same length as inProgress, because PopBackGuziksOfType
    /// indexes inProgress by this list's count.
    /// </summary>
    public List<MathObject> mathObjectsOrder;

    private int currentValue = 0;

    private int lastType = -1;
    /// <summary>
    /// The last tile clicked, including a refused sign; it is used to spot a repeated click for
    /// undo.
    /// </summary>
    private GuzikMath lastGuzik;

    public static FeatureMathManager Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<FeatureMathManager>();
        }
        return instance;
    }


    public bool IsGuzikTypeCompleted(GuzikMath guzikMath)
    {
        if (completed.Contains(guzikMath))
        {
            return true;
        }
        return false;
    }


    private void Awake()
    {
        completed = new List<GuzikMath>();
    }

    // Use this for initialization
    void Start () {
        guziki = FindObjectsOfType<GuzikMath>();
    }

    /// <summary>
    /// An empty chain may only start with a number. After that, two numbers or two signs in a row
    /// are refused, and so is '=' before there are three items. For example, [3] then '=' is
    /// refused, while [3, +, 4] then '=' is allowed.
    /// </summary>
    private bool CheckIfClickOrderOk(MathObject mathObj, GuzikMath guzik)
    {
        if (mathObjectsOrder.Count == 0)
        {
            if (mathObj.GetSign() == MathObject.MathObjectType.None)
            {
                return true;
            } else
            {
                return false;
            }
        } else
        {
            if (mathObj.GetSign() == MathObject.MathObjectType.None && mathObjectsOrder[mathObjectsOrder.Count-1].GetSign() == MathObject.MathObjectType.None)
            {
                return false;
            }
           
            if (mathObj.GetSign() != MathObject.MathObjectType.None && mathObjectsOrder[mathObjectsOrder.Count - 1].GetSign() != MathObject.MathObjectType.None)
            {
                return false;
            }

            if (mathObjectsOrder.Count < 3 && mathObj.GetSign() == MathObject.MathObjectType.Equals)
            {
                return false;
            }
            return true;

        }
    }

    /// <summary>
    /// Numbers are added using the most recent sign, and '=' sets that sign to 0, so the result
    /// number adds nothing. For 3 + 4 - 2 = 5: 3, 7, 5, and then 5 × 0 leaves 5, which is compared
    /// with 5.
    /// </summary>
    private int Calculator()
    {
        int value = 0;
        int sign = 1;
        for (int i = 0; i < mathObjectsOrder.Count; i++)
        {
            if (mathObjectsOrder[i].GetSign() == MathObject.MathObjectType.None)
            {
                value += sign * mathObjectsOrder[i].GetNumber();
            }

            if (mathObjectsOrder[i].GetSign() == MathObject.MathObjectType.Plus)
            {
                sign = 1;
            }

            if (mathObjectsOrder[i].GetSign() == MathObject.MathObjectType.Equals)
            {
                sign = 0;
            }

            if (mathObjectsOrder[i].GetSign() == MathObject.MathObjectType.Minus)
            {
                sign = -1;
            }
        }

        return value;
    }

    private void RemoveLastFromLists()
    {
        mathObjectsOrder.RemoveAt(mathObjectsOrder.Count - 1);
        inProgress.RemoveAt(inProgress.Count - 1);
    }

    /// <summary>
    /// Calls PressThis, waits 0.1 s, then calls it again, so a refused sign only flashes.
    /// </summary>
    IEnumerator PressUnpress(GuzikMath guzik)
    {
        guzik.GetGuzik().PressThis();
        yield return new WaitForSeconds(0.1f);
        guzik.GetGuzik().PressThis();
    }

    public void HandleGuzikClick(MathObject mathObj,GuzikMath guzik)
    {

        // Clicking the last pressed tile again undoes one step while it is still in the chain; a
        // refused sign that is still flashing is refused again, like any other pressed tile.
        if (lastGuzik == guzik && guzik.GetGuzik().IsPressed() && inProgress.Contains(guzik))
        {
            // If the chain becomes empty, lastGuzik stays this tile. The Contains test then stops
            // a third click from removing items from empty lists.
            guzik.GetGuzik().PressThis();
            RemoveLastFromLists();
            if (inProgress.Count > 0)
            {
                lastGuzik = inProgress[inProgress.Count-1];
            }
            return;
        } else
        if (guzik.GetGuzik().IsPressed())
        {
            MasterAudio.PlaySound(AudioConfig.GUZIKI_FAIL, 0.5f);
            return;
        }

        //VALUE
        if (!CheckIfClickOrderOk(mathObj, guzik))
        {
            // A bad click wipes the current chain. A number then starts a new chain; a sign only
            // flashes and plays the fail sound.
            PopBackLastGuziks();
            if (mathObj.GetSign() == MathObject.MathObjectType.None)
            {
                guzik.GetGuzik().PressThis();
                mathObjectsOrder.Add(mathObj);
                inProgress.Add(guzik);
            }
            else
            {
                StartCoroutine(PressUnpress(guzik));
                MasterAudio.PlaySound(AudioConfig.GUZIKI_FAIL, 0.5f);
            }
        }
        else
        {
            mathObjectsOrder.Add(mathObj);
            inProgress.Add(guzik);
            guzik.GetGuzik().PressThis();

            //CALCULATE
            if (mathObjectsOrder.Count > 3 && mathObjectsOrder[mathObjectsOrder.Count - 2].GetSign() == MathObject.MathObjectType.Equals)
            {
                if (Calculator() == mathObj.GetNumber())
                {
                    // Blinking reads inProgress, so it has to run before the lists are cleared.
                    completed.AddRange(inProgress);
                    BlinkOnCompleteOfType();
                    mathObjectsOrder.Clear();
                    inProgress.Clear();
                    MasterAudio.PlaySound(AudioConfig.GUZIKI_OK);
                }
                else
                {
                    // The wrong result number has already been added, so it is unpressed together
                    // with the rest of the chain before it starts a new one.
                    PopBackLastGuziks();
                    if (mathObj.GetSign() == MathObject.MathObjectType.None)
                    {
                        guzik.GetGuzik().PressThis();
                        mathObjectsOrder.Add(mathObj);
                        inProgress.Add(guzik);
                    }
                    MasterAudio.PlaySound(AudioConfig.GUZIKI_FAIL, 0.5f);
                }
            }
        }
        
        lastGuzik = guzik;
    }

    void BlinkOnCompleteOfType()
    {
        float delayTime = 0.0f;
        SolutionManager.Get().BlinkCamera();
        for (int i = 0; i < inProgress.Count; i++)
        {
            inProgress[i].GetGuzik().Blink(delayTime);
            delayTime += 0.1f;

        }
    }

    bool CheckSolutionReadyOfGuziki(int guzikType)
    {
        bool ok = false;

        return ok;
    }

    public void PopBackLastGuziks()
    {

        // It unpresses first, because PopBackGuziksOfType reads both lists before they are
        // cleared.
        PopBackGuziksOfType();
        mathObjectsOrder.Clear();
        inProgress.Clear();
    }

    void PopBackGuziksOfType()
    {
        bool canBlink = false;
        // It plays no sound itself, and the camera only blinks if the chain had items.
        for (int i = 0; i < mathObjectsOrder.Count; i++)
        {
            inProgress[i].GetGuzik().UnPress();
            canBlink = true;
        }
        if (canBlink)
        {
            SolutionManager.Get().BlinkCameraError();
        }
    }

    /// <summary>
    /// An empty tile array counts as all pressed and reports MATH solved.
    /// </summary>
    public void Check()
    {
        int p = 0;
        foreach(GuzikMath guzik in guziki)
        {
            if (guzik.GetGuzik().IsPressed())
            {
                p++;
            }
        }
        if (guziki.Length == p)
        {
            SolutionManager.Get().SetFeatureSolved(EFeatureType.MATH);
        }
    }
}
