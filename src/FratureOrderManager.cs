/*
 * Enforces an order puzzle over every GuzikOrder found in the scene at Start: within each of the
 * BAR, CIRCLE and PUSH types, buttons must be pressed by rising order, and blackOrWhite holds the
 * colour state that BlackAndWhiteHelper checks each press against. HandleGuzikClick is the entry
 * point. It keeps one pressed list per type, the last touched button and the colour state, and on
 * a wrong step it unpresses the whole type through PopBackLastGuziksOfType. IsTypeSolved latches a
 * type as done once its list holds as many buttons as the scene has of that type, and IsSolved
 * combines the three types for Check.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class FratureOrderManager : MonoBehaviour {

    /// <summary>
    /// Cached by Get on its first lookup; stays null while the scene has no manager.
    /// </summary>
    static FratureOrderManager instance;

    /// <summary>
    /// Every GuzikOrder in the scene, gathered once in Start; buttons created after that are not
    /// included.
    /// </summary>
    GuzikOrder[] guziki;

    /// <summary>
    /// Latched true by CheckSolutionReady and never cleared in this class; once true, IsSolved
    /// returns it without rechecking the types.
    /// </summary>
    bool isSolutionReady = false;

    /// <summary>
    /// One list per order type holding the pressed buttons in press order; the last element is what
    /// GetLastGuzikFromList and CanAddToListOfType compare against. PUSH_BACK buttons are never
    /// stored in any list.
    /// </summary>
    public List<GuzikOrder> pressedGuziksCircle;
    public List<GuzikOrder> pressedGuziksBars;
    public List<GuzikOrder> pressedGuziksPush;
    /// <summary>
    /// Starts at -1; read by IsTheSameAsLastTouchedOrder and CheckLastOrderSmallerThan.
    /// </summary>
    public int lastTouchedOrder = -1;

    /// <summary>
    /// Per-type solved flags, set by IsTypeSolved and never reset in this class.
    /// </summary>
    bool isBarsSolved = false;
    bool isCirclesSolved = false;
    bool isPushSolved = false;

    /// <summary>
    /// Assigned only on the first click, on a PUSH_BACK click and when the clicked type differs
    /// from it, so its type marks which order type the current run belongs to.
    /// </summary>
    GuzikOrder lastTouchedGuzik; //last touched over the whole array
	//-1 - noBlackAndWhite, 0-white, 1-black
	public int blackOrWhite = -1;

	public FratureOrderManager(){}

    /// <summary>
    /// Looks the manager up with FindObjectOfType only while the cache is empty; returns null if
    /// the scene has none.
    /// </summary>
    public static FratureOrderManager Get()
    {
		if (instance == null) {
			instance = FindObjectOfType<FratureOrderManager> ();
		}
        return instance;
    }

	/// <summary>
	/// Flips between 0 and 1; -1 means no colour state yet and is left unchanged.
	/// </summary>
	public void SwitchBlackAndWhite() {
		if (blackOrWhite == -1) {
			return;
		}

		if (blackOrWhite == 0) {
			blackOrWhite = 1;
		} else {
			blackOrWhite = 0;
		}
	}

    /// <summary>
    /// The lists and guziki are created here, so HandleGuzikClick, the pop-back methods and
    /// IsTypeSolved rely on Start having run first.
    /// </summary>
    void Start () {
        pressedGuziksBars = new List<GuzikOrder>();
        pressedGuziksCircle = new List<GuzikOrder>();
        pressedGuziksPush = new List<GuzikOrder>();

        guziki = FindObjectsOfType<GuzikOrder>();

        UpdateIsBlackAndWhite();
    }

    /// <summary>
    /// Only BAR and CIRCLE are scanned; PUSH buttons are never flagged by this method.
    /// </summary>
    public void UpdateIsBlackAndWhite() {
        DetectFeatureBlackAndWhite(EGuzikOrderType.BAR);
        DetectFeatureBlackAndWhite(EGuzikOrderType.CIRCLE);
    }

    void AddGuzikToList(GuzikOrder guzik) {
        switch (guzik.GetOrderType())
        {
            case EGuzikOrderType.BAR:
                pressedGuziksBars.Add(guzik);
                break;
            case EGuzikOrderType.CIRCLE:
                pressedGuziksCircle.Add(guzik);
                break;
            case EGuzikOrderType.PUSH:
                pressedGuziksPush.Add(guzik);
                break;
        }
    }

    /// <summary>
    /// Two passes: the first stops as soon as both a black and a white button of the type are seen,
    /// the second marks every button of that type. Example: three bars with one black gives both
    /// flags, so all three bars are flagged. Flags are only ever set true, so a single-colour type
    /// is left untouched.
    /// </summary>
    public void DetectFeatureBlackAndWhite(EGuzikOrderType featureTypeIn) {
        bool isWhite = false;
        bool isBlack = false;

        //all same order guziks check if they are balck or white.
        for (int i = 0; i < guziki.Length; i++)
        {
            if (guziki[i].GetOrderType().Equals(featureTypeIn))
            {
                if (guziki[i].GetGuzik().IsBlack()) {
                    isBlack = true;
                }
                else {
                    isWhite = true;
                }

                if (isBlack && isWhite) {
                    break;
                }
            }
        }

        if (isBlack && isWhite)
        {
            //found black and white inside the level.
            for (int i = 0; i < guziki.Length; i++)
            {
                if (guziki[i].GetOrderType().Equals(featureTypeIn))
                {
                    guziki[i].GetGuzik().SetIsFeatureBlackAndWhite(true);
                }
            }
        }
    }

    void RemoveGuzikFromList(GuzikOrder guzik) {
        switch (guzik.GetOrderType())
        {
            case EGuzikOrderType.BAR:
                pressedGuziksBars.Remove(guzik);
                break;
            case EGuzikOrderType.CIRCLE:
                pressedGuziksCircle.Remove(guzik);
                break;
            case EGuzikOrderType.PUSH:
                pressedGuziksPush.Remove(guzik);
                break;
        }
    }

    /// <summary>
    /// Returns the most recently pressed button of the clicked button's type, or null when that
    /// list is empty or the type is PUSH_BACK, which has no list.
    /// </summary>
    GuzikOrder GetLastGuzikFromList(GuzikOrder guzik) {
        GuzikOrder returnGuzik = null;
        switch (guzik.GetOrderType())
        {
            case EGuzikOrderType.BAR:
                if (pressedGuziksBars.Count > 0) {
                    returnGuzik = pressedGuziksBars[pressedGuziksBars.Count - 1];
                }
                break;
            case EGuzikOrderType.CIRCLE:
                if (pressedGuziksCircle.Count > 0) {
                    returnGuzik = pressedGuziksCircle[pressedGuziksCircle.Count - 1];
                }
                break;
            case EGuzikOrderType.PUSH:
                if (pressedGuziksPush.Count > 0) {
                    returnGuzik = pressedGuziksPush[pressedGuziksPush.Count - 1];
                }
                break;
        }

        return returnGuzik;
    }

    /// <summary>
    /// True when no button of the same type with a strictly lower order is still unpressed.
    /// Example: orders 1, 2 and 3 with only 1 pressed; clicking 3 gives false because 2 is
    /// unpressed, while clicking 2 gives true. The button's own order and higher ones are not
    /// checked.
    /// </summary>
    bool AreAllButtonsOfOrderPressed(GuzikOrder guzik) {
        bool isAllPressed = true;
        for (int i = 0; i < guziki.Length; i++)
        {
            if (!guziki[i].GetGuzik().IsPressed() && guziki[i].GetOrderType() == guzik.GetOrderType() && guziki[i].GetOrder() < guzik.GetOrder()) {
                isAllPressed = false;
                break;
            }
        }

        return isAllPressed;
    }

    /// <summary>
    /// An empty list accepts any button, so a run may begin at any order. Otherwise the new order
    /// must be at least the last pressed one, with equal orders allowed, and every lower order must
    /// be pressed. PUSH_BACK matches no case and gets false.
    /// </summary>
    bool CanAddToListOfType(GuzikOrder guzik) {
        bool isSmaller = false;
        switch (guzik.GetOrderType())
        {
            case EGuzikOrderType.BAR:
                if (pressedGuziksBars.Count == 0) {
                    isSmaller = true;
                }
                else
                {
                    isSmaller = pressedGuziksBars[pressedGuziksBars.Count - 1].GetOrder() <= guzik.GetOrder() && AreAllButtonsOfOrderPressed(guzik);
                }
                break;
            case EGuzikOrderType.CIRCLE:
                if (pressedGuziksCircle.Count == 0) {
                    isSmaller = true;
                }
                else
                {
                    isSmaller = pressedGuziksCircle[pressedGuziksCircle.Count - 1].GetOrder() <= guzik.GetOrder() && AreAllButtonsOfOrderPressed(guzik);
                }
                break;
            case EGuzikOrderType.PUSH:
                if (pressedGuziksPush.Count == 0) {
                    isSmaller = true;
                }
                else
                {
                    isSmaller = pressedGuziksPush[pressedGuziksPush.Count - 1].GetOrder() <= guzik.GetOrder() && AreAllButtonsOfOrderPressed(guzik);
                }
                break;
        }

        return isSmaller;
    }

    void ClearListOfType(EGuzikOrderType type) {
        switch (type)
        {
            case EGuzikOrderType.BAR:
                pressedGuziksBars.Clear();
                break;
            case EGuzikOrderType.CIRCLE:
                pressedGuziksCircle.Clear();
                break;
            case EGuzikOrderType.PUSH:
                pressedGuziksPush.Clear();
                break;
        }
    }

    /// <summary>
    /// Checks run in a fixed sequence and most branches return at once: solved type, PUSH_BACK,
    /// type switch, ignored press below the end of the run, undo of the last press, colour
    /// mismatch, out-of-order restart, toggle-off, and finally a normal append that may complete
    /// the puzzle.
    /// </summary>
    public void HandleGuzikClick(GuzikOrder guzikPressed) {
        if (IsTypeSolved(guzikPressed.GetOrderType())) {
            //guzik type already solved
            return;
        }
        // The first click only records the button and then continues through the normal checks
        // below.
        if (lastTouchedGuzik == null)
        {
            lastTouchedGuzik = guzikPressed;
        }
        else
        {
            // A PUSH_BACK click on a different button than the last touched one resets every type;
            // clicking the same one again only toggles its own press.
            if (guzikPressed.GetOrderType().Equals(EGuzikOrderType.PUSH_BACK)) {
                //handle push back
                if (!guzikPressed.GetInstanceID().Equals(lastTouchedGuzik.GetInstanceID())) {
                    PopBackLastGuziks();
                }
                guzikPressed.GetGuzik().PressThis();
                lastTouchedGuzik = guzikPressed;
                return;
            }
            // Switching to another type wipes the previous type's progress, then starts the new
            // type's list with this button.
            if (!lastTouchedGuzik.GetOrderType().Equals(guzikPressed.GetOrderType()))
            {
                //pop back the whole order type not this one!
                PopBackLastGuziksOfType(lastTouchedGuzik.GetOrderType());
                guzikPressed.GetGuzik().PressThis();
                AddGuzikToList(guzikPressed);
                lastTouchedGuzik = guzikPressed;
                blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzikPressed.GetGuzik(), false);
                return;
            }
        }

        if (GetLastGuzikFromList(guzikPressed) != null)
        {
            // A pressed button below the current end of the list is ignored, so a run can only be
            // undone from its end.
            if (guzikPressed.GetOrder() < GetLastGuzikFromList(guzikPressed).GetOrder() && guzikPressed.GetGuzik().IsPressed())
            {
                //it is smaller then last guzik pressed and it is pressed, so you cant unpress it out of list.
                return;
            }
            // Clicking the last pressed button undoes it; blackOrWhite is then taken from the new
            // last button, or -1 once the list is empty.
            if (guzikPressed.Equals(GetLastGuzikFromList(guzikPressed)) && guzikPressed.GetGuzik().IsPressed())
            {
                //this one is last pressed so take it out of the list.
                RemoveGuzikFromList(guzikPressed);
                guzikPressed.GetGuzik().UnPress();
                if (GetLastGuzikFromList(guzikPressed) != null) {
                    blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(GetLastGuzikFromList(guzikPressed).GetGuzik(), false);
                }
                else {
                    //empty list
                    blackOrWhite = -1;
                }
                return;
            }
        }

        //check black and white -----
        bool isOk = BlackAndWhiteHelper.IsBlackAndWhiteOk(guzikPressed.GetGuzik(), blackOrWhite);
        // A colour mismatch resets this type and restarts it from the clicked button.
        // PopBackLastGuziksOfType sets blackOrWhite to -1, so it is reassigned after the press.
        if (!isOk) {
            PopBackLastGuziksOfType(guzikPressed.GetOrderType());
            guzikPressed.GetGuzik().PressThis();
            AddGuzikToList(guzikPressed);
            blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzikPressed.GetGuzik(), false);
            return;
        }
        blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzikPressed.GetGuzik(), false);
        //-----

        if (!CanAddToListOfType(guzikPressed)) {
            //else set it to ready and clear and add this one.
            PopBackLastGuziksOfType(guzikPressed.GetOrderType());
            // The pop back has just unpressed every visible pressed button of this type, the
            // clicked one included, so PressThis presses it here.
            guzikPressed.GetGuzik().PressThis();
            AddGuzikToList(guzikPressed);
            blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzikPressed.GetGuzik(), false);
        }
        else if (guzikPressed.GetGuzik().IsPressed())
        {
            // An already pressed button that still passes CanAddToListOfType is removed from the
            // list, and PressThis toggles it off.
            RemoveGuzikFromList(guzikPressed);
            guzikPressed.GetGuzik().PressThis();
            if (GetLastGuzikFromList(guzikPressed) != null)
            {
                blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(GetLastGuzikFromList(guzikPressed).GetGuzik(), false);
            }
            else
            {
                //empty list
                blackOrWhite = -1;
            }
        }
        else
        {
            //can add and press it, does this one complete if necessary: normal mode
            AddGuzikToList(guzikPressed);
            // The button is added before it is pressed, and the solution check comes last so the
            // new entry is counted.
            guzikPressed.GetGuzik().PressThis();
            blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzikPressed.GetGuzik(), false);

            // True only on the call that first finds every type solved; the IsTypeSolved calls
            // inside also fire the completion blink of any type that has just been completed.
            if (CheckSolutionReady())
            {

            }
        }
    }

    public bool IsSolutionReady() {
        return isSolutionReady;
    }

    /// <summary>
    /// A lastTouchedOrder of 0 never counts as a match; any other value must equal newOrder.
    /// </summary>
    public bool IsTheSameAsLastTouchedOrder(int newOrder)
    {
        if (lastTouchedOrder == 0) {
            return false;
        }
        return lastTouchedOrder == newOrder;
    }

    void SetLastTouchedOrder(int newOrder) {
        lastTouchedOrder = newOrder;
    }

    /// <summary>
    /// True when lastTouchedOrder is at most newOrder, so an equal order also passes.
    /// </summary>
    bool CheckLastOrderSmallerThan(int newOrder) {
        return lastTouchedOrder <= newOrder;
    }

    /// <summary>
    /// Latches isSolutionReady and returns true only on the call that first sets it; later calls
    /// return false even though the puzzle stays solved.
    /// </summary>
    bool CheckSolutionReady() {
        bool isComplete = false;
        if (!isSolutionReady) {
            if (IsSolved())
            {
                isSolutionReady = true;
                isComplete = true;
            } else {
                //incomplete
            }
        }

        return isComplete;
    }

    /// <summary>
    /// Plays the success sound and camera blink once, then blinks each button of the type with
    /// delays rising by 0.1 s in scene-array order: four bars get 0, 0.1, 0.2 and 0.3.
    /// </summary>
    void BlinkOnCompleteOfType(EGuzikOrderType type) {
        if (guziki.Length == 0) {
            return;
        }
        float delay = 0f;
        MasterAudio.PlaySound(AudioConfig.GUZIKI_OK);
        SolutionManager.Get().BlinkCamera();
        for (int i = 0; i < guziki.Length; i++)
        {
            if (guziki[i].GetOrderType().Equals(type))
            {	
				guziki[i].GetGuzik().Blink(delay);
				delay += 0.1f;
            }
        }
    }

    /// <summary>
    /// Reports ORDER as solved to SolutionManager when all three types are complete; the IsSolved
    /// call may also blink types completed just now.
    /// </summary>
    public void Check() {
        if (IsSolved()) {
            SolutionManager.Get().SetFeatureSolved(EFeatureType.ORDER);
        }
    }
    
    /// <summary>
    /// Each type is evaluated into its own variable, so every IsTypeSolved call runs and can latch
    /// and blink its type instead of stopping at the first unsolved one.
    /// </summary>
    bool IsSolved() {
        if (isSolutionReady) {
            return isSolutionReady;
        }
        bool isComplete = IsTypeSolved(EGuzikOrderType.BAR);
        bool isComplete1 = IsTypeSolved(EGuzikOrderType.CIRCLE);
        bool isComplete2 = IsTypeSolved(EGuzikOrderType.PUSH);

        return isComplete && isComplete1 && isComplete2;
    }

    //public for external checks.
    public bool IsTypeSolved(EGuzikOrderType type) {
        // Counts the scene's buttons of the type and latches solved when the pressed list holds
        // that many; a type with no buttons is solved at once without a blink. The latch makes the
        // blink fire only once. Example: three circles with three listed is solved and blinks.
        // PUSH_BACK has no case and always returns false.
        bool isComplete = false;
        switch (type)
        {
            case EGuzikOrderType.BAR:
                if (!isBarsSolved)
                {
                    int exists = 0;
                    for (int i = 0; i < guziki.Length; i++)
                    {
                        if (guziki[i].GetOrderType().Equals(type))
                        {
                            exists++;
                        }
                    }

                    if (exists == 0)
                    {
                        isBarsSolved = true;
                    }
                    else {
                        if (exists == pressedGuziksBars.Count) {
                            isBarsSolved = true;
                            BlinkOnCompleteOfType(type);
                        }
                    }
                }

                isComplete = isBarsSolved;

                break;
            case EGuzikOrderType.CIRCLE:
                if (!isCirclesSolved)
                {
                    int exists = 0;
                    for (int i = 0; i < guziki.Length; i++)
                    {
                        if (guziki[i].GetOrderType().Equals(type))
                        {
                            exists++;
                        }
                    }

                    if (exists == 0)
                    {
                        isCirclesSolved = true;
                    }
                    else
                    {
                        if (exists == pressedGuziksCircle.Count)
                        {
                            isCirclesSolved = true;
                            BlinkOnCompleteOfType(type);
                        }
                    }
                }

                isComplete = isCirclesSolved;

                break;
            case EGuzikOrderType.PUSH:
                if (!isPushSolved)
                {
                    int exists = 0;
                    for (int i = 0; i < guziki.Length; i++)
                    {
                        if (guziki[i].GetOrderType().Equals(type))
                        {
                            exists++;
                        }
                    }

                    if (exists == 0)
                    {
                        isPushSolved = true;
                    }
                    else
                    {
                        if (exists == pressedGuziksPush.Count)
                        {
                            isPushSolved = true;
                            BlinkOnCompleteOfType(type);
                        }
                    }
                }

                isComplete = isPushSolved;

                break;
        }

        return isComplete;
    }

    //only for order type buttons
    public void PopBackLastGuziksOfType(EGuzikOrderType type)
    {
        // Does nothing once the whole puzzle or this type is solved, so finished progress is never
        // undone.
        if (IsSolved())
        {
            return;
        }
        if (IsTypeSolved(type))
        {
            //already completed
            return;
        }

        bool isOneToPopBack = false;
        // Every visible pressed button of the type is unpressed and dropped from its list, while
        // buttons hidden in the inner cube stay pressed and listed. For PUSH_BACK only the press
        // is cleared, since it has no list.
        for (int i = 0; i < guziki.Length; i++)
        {
            if (guziki[i].GetGuzik().IsPressed() && !guziki[i].GetGuzik().IsHiddenInInnerCube())
            {
                if (guziki[i].GetOrderType().Equals(type))
                {
					guziki[i].GetGuzik().UnPress();
                    RemoveGuzikFromList(guziki[i]);
                    isOneToPopBack = true;
                }
            }
        }

        // The error camera blink plays only if at least one button was actually unpressed.
        if (isOneToPopBack) {
            SolutionManager.Get().BlinkCameraError();
        }

        // The colour state is reset even when nothing was popped.
        blackOrWhite = -1;
    }

    public void PopBackLastGuziks()
    {
        // Resets all four types in turn; each call is skipped on its own if its type, or the whole
        // puzzle, is solved.
        PopBackLastGuziksOfType(EGuzikOrderType.BAR);
        PopBackLastGuziksOfType(EGuzikOrderType.CIRCLE);
        PopBackLastGuziksOfType(EGuzikOrderType.PUSH);
        PopBackLastGuziksOfType(EGuzikOrderType.PUSH_BACK);
    }

    void Update () {
    }
}
