/*
 * Runs an arrow puzzle made of GuzikArrow buttons split into two circle types, and decides whether
 * each click extends the chain of pressed arrows, undoes its last step or restarts it.
 * HandleGuzikClick is the entry point: it keeps, for each type, a press-ordered list, plus
 * lastTouchedArrow and a shared colour state blackOrWhite. To accept a new link it calls
 * LookForLastPressedArrow and CheckIsDetectedArrowPointingClickedArrow, which both trace physics
 * rays through RaycastForArrow. A ray in RaycastForArrow can bend at edge-detector nodes. When
 * every arrow of a type is in its list, IsTypeSolved marks that type solved and blinks it, and
 * once both types are solved further clicks are ignored. Start must run before any click because
 * it fills the arrow array and the lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class FeatureArrowManager : MonoBehaviour
{
    /// <summary>
    /// Cached result for Get, filled lazily by a scene search the first time Get runs while it is
    /// null.
    /// </summary>
    private static FeatureArrowManager instance;

    /// <summary>
    /// Every GuzikArrow in the scene, captured once in Start. All counts, colour scans and
    /// pop-backs iterate this array, so arrows created later are never seen.
    /// </summary>
    private GuzikArrow[] guziki;

    /// <summary>
    /// Once true, HandleGuzikClick returns at once and IsSolved short-circuits to true. Nothing
    /// shown here sets it back to false.
    /// </summary>
    private bool isSolutionReady;

    /// <summary>
    /// Pressed arrows of each type in the order they joined the chain. The last element is the
    /// chain's current end, which undo compares against, and IsTypeSolved compares the list's
    /// length with the number of arrows of that type.
    /// </summary>
    public List<GuzikArrow> pressedGuziksArrowsCircleOne;
    public List<GuzikArrow> pressedGuziksArrowsCircleTwo;
    /// <summary>
    /// Per-type solved flags, set only by IsTypeSolved. While a flag is set, clicks on that type
    /// and pop-backs of that type are ignored.
    /// </summary>
    private bool isArrowsCircleOneSolved;
    private bool isArrowsCircleTwoSolved;

    /// <summary>
    /// Colour state shared by both types. -1 means unset; otherwise it holds the value
    /// BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik gave for the current chain end. Click handling
    /// and the black-and-white raycast checks pass it to IsBlackAndWhiteOk.
    /// </summary>
    public int blackOrWhite = -1;

    /// <summary>
    /// The arrow most recently made the chain end, of either type. It is null before the first
    /// click and again after IsTypeSolved completes a type. Its GetSkip value selects which raycast
    /// rules apply.
    /// </summary>
    private GuzikArrow lastTouchedArrow;

    /// <summary>
    /// When lastTouchedArrow has skip 2, HandleGuzikClick clears this and then fills it with the
    /// arrow the first ray reaches. RaycastForArrow reads it in its non-black-and-white skip-2
    /// rule, where it accepts only that arrow.
    /// </summary>
    private GuzikArrow detectedMiddleArrow = null;

    /// <summary>
    /// Returns the cached instance or searches the scene for one; the result is null if the scene
    /// has none.
    /// </summary>
    public static FeatureArrowManager Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<FeatureArrowManager>();
        }

        return instance;
    }

    /// <summary>
    /// The lists are created here rather than at declaration, so a click that arrives before Start
    /// would find them null.
    /// </summary>
    private void Start()
    {
        pressedGuziksArrowsCircleOne = new List<GuzikArrow>();
        pressedGuziksArrowsCircleTwo = new List<GuzikArrow>();

        // The array is filled before UpdateIsBlackAndWhite, because that method scans it.
        guziki = FindObjectsOfType<GuzikArrow>();

        UpdateIsBlackAndWhite();
    }

    /// <summary>
    /// Checks each circle type independently, so one type can become a black-and-white feature
    /// while the other does not.
    /// </summary>
    public void UpdateIsBlackAndWhite()
    {
        DetectFeatureBlackAndWhite(EGuzikArrowType.CIRCLE_ONE);
        DetectFeatureBlackAndWhite(EGuzikArrowType.CIRCLE_TWO);
    }

    /// <summary>
    /// Does nothing while the colour is unset, so -1 never turns into a real colour here. Otherwise
    /// 0 becomes 1 and any other value becomes 0.
    /// </summary>
    public void SwitchBlackAndWhite()
    {
        if (blackOrWhite == -1) { return; }

        if (blackOrWhite == 0)
        {
            blackOrWhite = 1;
        }
        else
        {
            blackOrWhite = 0;
        }
    }

    /// <summary>
    /// Works in two passes: the first detects whether the type mixes black and white buttons, and
    /// the second flags every arrow of that type. It only ever sets the flag to true, so a type
    /// that qualified once stays flagged. For example, a type with three black buttons and no white
    /// one leaves every arrow unflagged.
    /// </summary>
    public void DetectFeatureBlackAndWhite(EGuzikArrowType featureTypeIn)
    {
        bool hasBlack = false;
        bool hasWhite = false;

        for (int i = 0; i < guziki.Length; i++)
        {
            if (guziki[i].GetArrowType().Equals(featureTypeIn))
            {
                if (guziki[i].GetGuzik().IsBlack())
                {
                    hasBlack = true;
                }
                else
                {
                    hasWhite = true;
                }

                // Both colours are already known, so the rest of the array cannot change the
                // answer.
                if (hasWhite && hasBlack)
                {
                    break;
                }
            }
        }

        if (hasWhite && hasBlack)
        {
            for (int i = 0; i < guziki.Length; i++)
            {
                if (guziki[i].GetArrowType().Equals(featureTypeIn))
                {
                    guziki[i].GetGuzik().SetIsFeatureBlackAndWhite(true);
                }
            }
        }
    }

    /// <summary>
    /// Arrows whose type is neither circle are ignored. Add does not look for an existing entry, so
    /// callers decide whether an arrow may join the list.
    /// </summary>
    private void AddGuzikToList(GuzikArrow guzik)
    {
        switch (guzik.GetArrowType())
        {
            case EGuzikArrowType.CIRCLE_ONE:
                pressedGuziksArrowsCircleOne.Add(guzik);
                break;
            case EGuzikArrowType.CIRCLE_TWO:
                pressedGuziksArrowsCircleTwo.Add(guzik);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// List.Remove drops the first matching entry and does nothing if the arrow is absent.
    /// </summary>
    private void RemoveGuzikFromList(GuzikArrow guzik)
    {
        switch (guzik.GetArrowType())
        {
            case EGuzikArrowType.CIRCLE_ONE:
                pressedGuziksArrowsCircleOne.Remove(guzik);
                break;
            case EGuzikArrowType.CIRCLE_TWO:
                pressedGuziksArrowsCircleTwo.Remove(guzik);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the chain end for the type. It returns null when that list is empty or when the type
    /// is neither circle.
    /// </summary>
    private GuzikArrow GetLastGuzikFromList(EGuzikArrowType guzikArrowType)
    {
        GuzikArrow returnGuzik = null;

        switch (guzikArrowType)
        {
            case EGuzikArrowType.CIRCLE_ONE:
                if (pressedGuziksArrowsCircleOne.Count > 0)
                {
                    returnGuzik = pressedGuziksArrowsCircleOne[pressedGuziksArrowsCircleOne.Count - 1];
                }
                break;
            case EGuzikArrowType.CIRCLE_TWO:
                if (pressedGuziksArrowsCircleTwo.Count > 0)
                {
                    returnGuzik = pressedGuziksArrowsCircleTwo[pressedGuziksArrowsCircleTwo.Count - 1];
                }
                break;
            default:
                break;
        }

        return returnGuzik;
    }

    /// <summary>
    /// Returns true only when the arrow's type list is still empty. Types other than the two
    /// circles give false.
    /// </summary>
    private bool CanAddToListOfType(GuzikArrow guzik)
    {
        bool result = false;

        switch (guzik.GetArrowType())
        {
            case EGuzikArrowType.CIRCLE_ONE:
                if (pressedGuziksArrowsCircleOne.Count == 0)
                {
                    result = true;
                }
                break;
            case EGuzikArrowType.CIRCLE_TWO:
                if (pressedGuziksArrowsCircleTwo.Count == 0)
                {
                    result = true;
                }
                break;
            default:
                break;
        }

        return result;
    }

    /// <summary>
    /// Wraps a hit so that List.Sort orders hits nearest first. For example, distances 3.2, 0.5 and
    /// 1.7 sort as 0.5, 1.7, 3.2.
    /// </summary>
    public class RaycastResult : IComparable<RaycastResult>
    {
        public float distance;
        public RaycastHit hit;

        public RaycastResult(RaycastHit hitIn)
        {
            this.distance = hitIn.distance;
            this.hit = hitIn;
        }

        public int CompareTo(RaycastResult other)
        {
            return distance.CompareTo(other.distance);
        }
    }

    /// <summary>
    /// The direction a ray chain started in. It is read only when a ray turns at a second or later
    /// edge node, to choose the rotation axis.
    /// </summary>
    private enum RaycastDirection
    {
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    /// <summary>
    /// Replaced on every RaycastForArrow call, so it holds only the sorted hits of the most recent
    /// ray.
    /// </summary>
    List<RaycastResult> hitList = new List<RaycastResult>();
    private int raycastCount = 0;

    /// <summary>
    /// Casts a ray and walks its hits nearest first, looking for the raycast point of an arrow of
    /// the same type as lastTouchArrowIn that sits in front of any box and any edge node. If an
    /// acceptable arrow is found, it goes into detectedArrow. If not, and an edge node was hit, the
    /// method recurses from that node in a turned direction, so the search follows a bent path.
    /// Some rejections write null; a ray with no arrow and no edge node leaves detectedArrow
    /// unchanged.
    /// </summary>
    private void RaycastForArrow(GuzikArrow lastTouchArrowIn, GuzikArrow guzikPressed, RaycastDirection raycastDirection, Vector3 positionFrom, Vector3 directionIn, Vector3 nextDirection, float upOrDownIn, bool isFirst, ref GuzikArrow detectedArrow, bool isCheckBack, bool isCheckBackCross = false)
    {
        // upOrDownIn is used as a sign of ±1 that flips the ray. The ray reaches at most 100
        // units, and RaycastAll returns hits in no order, which is why they are sorted below.
        RaycastHit[] hits = Physics.RaycastAll(positionFrom, directionIn * upOrDownIn, 100f);

        if (isCheckBack)
        {
            Debug.DrawRay(positionFrom, directionIn * upOrDownIn, Color.red, 1f);
        }

        // The starting distances of 1000 and 400 exceed the 100-unit ray length, so any real hit
        // is nearer than them.
        float distanceEdgeDetector = 1000;
        bool found = false;
        bool boxFound = false;
        EdgeDetectorNode edgeHit = null;
        GuzikArrow gTemp = null;

        float distanceBox = 400;
        // Finds the nearest BOX hit. Arrows and edge nodes at or beyond that distance are treated
        // as hidden behind it.
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.CompareTag(LayersAndTags.Tag.BOX))
            {
                if (hits[i].distance < distanceBox)
                {
                    boxFound = true;
                    distanceBox = hits[i].distance;
                }
            }
        }
        boxFound = false;

        // Picks the nearest edge node that lies between 0.2 units and the box. The 0.2 floor stops
        // a ray that starts at a node's own position from picking that node again. An occupied
        // node counts only when it sits within 0.2 of the box. For example, a box at 5.0 and an
        // occupied node at 4.85 give 0.15, so the node is taken and boxFound is set, while an
        // occupied node at 3.0 is skipped.
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.CompareTag(LayersAndTags.Tag.EDGE_DETECTOR_NODE))
            {
                if (hits[i].distance < distanceEdgeDetector && hits[i].distance > 0.2f && hits[i].distance < distanceBox)
                {
                    EdgeDetectorNode edge = hits[i].transform.GetComponent<EdgeDetectorNode>();
                    if (edge.IsFree())
                    {
                        distanceEdgeDetector = hits[i].distance;
                        edgeHit = edge;
                    }
                    else
                    {
                        float checkOffsetBack = 0.2f;

                        if (distanceBox - hits[i].distance <= checkOffsetBack)
                        {
                            distanceEdgeDetector = hits[i].distance;
                            edgeHit = edge;
                            boxFound = true;
                        }
                    }
                }
            }
        }

        // Counts accepted candidates in this call. The plain non-skip rule stops at the first one.
        int hitsFound = 0;

        hitList = new List<RaycastResult>();
        for (int i = 0; i < hits.Length; i++)
        {
            hitList.Add(new RaycastResult(hits[i]));
        }

        hitList.Sort();

        for (int i = 0; i < hitList.Count; i++)
        {
            // Only raycast-point children count as hits; the owning arrow is read from the parent.
            // Arrows of the other circle type are passed over.
            if (hitList[i].hit.transform.CompareTag(LayersAndTags.Tag.EDGE_DETECTOR_RAYCAST_POINT))
            {
                GuzikArrow hitArrow = hitList[i].hit.transform.GetComponentInParent<GuzikArrow>();

                if (hitArrow.GetArrowType().Equals(lastTouchArrowIn.GetArrowType()))
                {
                    bool check = true;
                    if (!hitList[i].hit.transform.GetInstanceID().Equals(transform.GetInstanceID()))
                    {
                        // The arrow must be nearer than both the box and the chosen edge node,
                        // otherwise it is out of reach on this segment.
                        if (hitList[i].hit.distance < distanceBox)
                        {
                            if (hitList[i].hit.distance < distanceEdgeDetector)
                            {
                                gTemp = hitList[i].hit.transform.GetComponentInParent<GuzikArrow>();
                                // Because && binds tighter than ||, this reads as (pressed and not
                                // lastTouchArrowIn) or (pressed and a check-back ray). Pressed
                                // arrows are normally not accepted: the scan moves past them to
                                // farther hits.
                                if (gTemp.GetGuzik().IsPressed() && !gTemp.GetInstanceID().Equals(lastTouchArrowIn.GetInstanceID()) || gTemp.GetGuzik().IsPressed() && isCheckBack)
                                {
                                    // Reaching the clicked arrow while it is already pressed means
                                    // the path runs into it, so the search ends with null.
                                    if (gTemp.GetInstanceID().Equals(guzikPressed.GetInstanceID()))
                                    {
                                        detectedArrow = null;
                                        return;
                                    }

                                    check = false;
                                    // On a check-back ray, meeting lastTouchedArrow ends the
                                    // search with null unless that arrow has skip 2. With skip 2
                                    // the arrow is let through: check stays true and gTemp is read
                                    // again in the check-back rules below.
                                    if (isCheckBack)
                                    {
                                        if (gTemp.GetInstanceID().Equals(lastTouchedArrow.GetInstanceID()))
                                        {
                                            if (lastTouchedArrow.GetSkip() == 2)
                                            {
                                                check = true;
                                                gTemp = null;
                                                found = false;
                                            }
                                            else
                                            {
                                                detectedArrow = null;
                                                return;
                                            }
                                        }
                                    }

                                    if (!check)
                                    {
                                        gTemp = null;
                                        found = false;
                                    }
                                }

                                // An acceptable candidate was found. The rules that follow decide
                                // whether to stop (break) or to keep scanning farther hits.
                                // Clearing found in those rules means "keep looking".
                                if (check)
                                {
                                    found = true;

                                    hitsFound++;

                                    if (!isCheckBack)
                                    {
                                        // The forward-ray rules for black-and-white arrows, in
                                        // order. If lastTouchArrowIn is the skip-2 chain end
                                        // itself, the scan stops at the first hit that passes the
                                        // colour check. If instead lastTouchedArrow has skip 2,
                                        // the same colour check applies. Otherwise the scan stops
                                        // only on lastTouchArrowIn itself.
                                        if (lastTouchArrowIn.GetGuzik().IsFeatureBlackAndWhite())
                                        {
                                            if (lastTouchArrowIn.GetSkip() == 2)
                                            {
                                                if (lastTouchArrowIn.GetInstanceID().Equals(lastTouchedArrow.GetInstanceID()))
                                                {
                                                    bool checkSuccess = BlackAndWhiteHelper.IsBlackAndWhiteOk(gTemp.GetGuzik(), blackOrWhite);

                                                    if (checkSuccess)
                                                    {
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        found = false;
                                                    }
                                                }
                                            }
                                            else if (lastTouchedArrow.GetSkip() == 2)
                                            {
                                                bool checkSuccess = BlackAndWhiteHelper.IsBlackAndWhiteOk(gTemp.GetGuzik(), blackOrWhite);

                                                if (checkSuccess)
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    found = false;
                                                }
                                            }
                                            else
                                            {
                                                if (gTemp.GetInstanceID().Equals(lastTouchArrowIn.GetInstanceID()))
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    found = false;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // For a skip-2 source: once a middle arrow is known,
                                            // only that arrow is accepted, and any other hit
                                            // clears the output. With no middle arrow yet, the
                                            // first hit is taken.
                                            if (lastTouchArrowIn.GetSkip() == 2)
                                            {
                                                if (detectedMiddleArrow != null)
                                                {
                                                    if (gTemp.GetInstanceID().Equals(detectedMiddleArrow.GetInstanceID()))
                                                    {
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        found = false;
                                                        detectedArrow = null;
                                                    }
                                                }
                                                else
                                                {
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                // hitsFound is 1 on the first accepted candidate, so
                                                // the scan stops at the nearest one.
                                                if (hitsFound == 1)
                                                {
                                                    break;
                                                }
                                            }

                                        }

                                        // This is reached only when no rule above stopped the
                                        // scan. A candidate that is the clicked arrow ends the
                                        // search and leaves detectedArrow as it was.
                                        if (guzikPressed.GetInstanceID().Equals(gTemp.GetInstanceID()))
                                        {
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        // The check-back rules. gTemp is read again from the hit
                                        // because the pressed-arrow branch above may have set it
                                        // to null. For black-and-white arrows, the scan stops at
                                        // the first hit that passes the colour check.
                                        if (lastTouchArrowIn.GetGuzik().IsFeatureBlackAndWhite())
                                        {
                                            if (lastTouchedArrow.GetSkip() == 2)
                                            {
                                                gTemp = hitList[i].hit.transform.GetComponentInParent<GuzikArrow>();

                                                bool checkSuccess = BlackAndWhiteHelper.IsBlackAndWhiteOk(gTemp.GetGuzik(), blackOrWhite);

                                                if (checkSuccess)
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    found = false;
                                                }
                                            }
                                            else
                                            {
                                                gTemp = hitList[i].hit.transform.GetComponentInParent<GuzikArrow>();

                                                bool checkSuccess = BlackAndWhiteHelper.IsBlackAndWhiteOk(gTemp.GetGuzik(), blackOrWhite);

                                                if (checkSuccess)
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    found = false;
                                                }
                                            }
                                        }
                                        else if (lastTouchedArrow.GetSkip() == 2)
                                        {
                                            gTemp = hitList[i].hit.transform.GetComponentInParent<GuzikArrow>();
                                            if (gTemp.GetInstanceID().Equals(guzikPressed.GetInstanceID()))
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                if (gTemp.GetInstanceID().Equals(lastTouchedArrow.GetInstanceID()))
                                                {
                                                    found = false;
                                                }
                                                else
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // With no special case, the check-back ray takes the
                                            // nearest accepted arrow.
                                            gTemp = hitList[i].hit.transform.GetComponentInParent<GuzikArrow>();
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        if (found)
        {
            detectedArrow = gTemp;
        }
        else
        {
            // This branch runs when no arrow was accepted and an edge node lies ahead. The sign
            // defaults to -1 and becomes +1 when the node sits against a box.
            if (edgeHit != null)
            {
                float checkOffset = -1;

                if (boxFound)
                {
                    checkOffset = 1;
                }

                // On the first turn the ray leaves the node along nextDirection, which every
                // caller here passes as a transform's right vector, scaled by the sign.
                if (isFirst)
                {
                    RaycastForArrow(lastTouchArrowIn, guzikPressed, raycastDirection, edgeHit.transform.position, nextDirection, nextDirection, checkOffset, false, ref detectedArrow, isCheckBack);
                }
                else
                {
                    // On a later turn the current direction is rotated 90 degrees about an axis
                    // chosen by the starting direction. Vector3.forward stays only if the enum
                    // value matches no case.
                    Vector3 nextDir = Vector3.forward;
                    switch (raycastDirection)
                    {
                        case RaycastDirection.UP:
                            nextDir = Quaternion.AngleAxis(90.0f, guzikPressed.GetRaycastPoint().transform.forward) * nextDirection;
                            break;
                        case RaycastDirection.DOWN:
                            nextDir = Quaternion.AngleAxis(90.0f, guzikPressed.GetRaycastPoint().transform.forward * -1) * nextDirection;
                            break;
                        case RaycastDirection.LEFT:
                            nextDir = Quaternion.AngleAxis(90.0f, guzikPressed.transform.up) * nextDirection;
                            break;
                        case RaycastDirection.RIGHT:
                            nextDir = Quaternion.AngleAxis(90.0f, guzikPressed.transform.up * -1) * nextDirection;
                            break;
                        default:
                            break;
                    }

                    // Without a box, a +1 sign carries over. With a box, a sign equal to the
                    // incoming one is flipped. For example, upOrDownIn = 1 with boxFound gives
                    // checkOffset 1, which equals it and becomes -1.
                    if (!boxFound)
                    {
                        if (upOrDownIn == 1)
                        {
                            checkOffset = 1;
                        }
                    }
                    else
                    {
                        if (checkOffset == upOrDownIn)
                        {
                            checkOffset *= -1;
                        }
                    }

                    RaycastForArrow(lastTouchArrowIn, guzikPressed, raycastDirection, edgeHit.transform.position, nextDir, nextDir, checkOffset, false, ref detectedArrow, isCheckBack);
                }
            }
        }
    }


    /// <summary>
    /// Tries four rays from the clicked arrow's raycast point, in the order below: down its up
    /// axis, up it, along the raycast point's forward, then against it. Each candidate must pass
    /// the back-check, and the first direction that passes wins. The result is null when none
    /// passes.
    /// </summary>
    private GuzikArrow LookForLastPressedArrow(GuzikArrow guzikPressed, GuzikArrow lastTouchArrowIn)
    {
        GuzikArrow detectedLastPressedArrow = null;

        bool found = false;
        if (!found)
        {
            RaycastForArrow(lastTouchArrowIn, guzikPressed, RaycastDirection.UP, guzikPressed.GetRaycastPoint().transform.position, guzikPressed.transform.up * -1, guzikPressed.transform.right, -1, true, ref detectedLastPressedArrow, false);
            found = CheckIsDetectedArrowPointingClickedArrow(detectedLastPressedArrow, guzikPressed, lastTouchArrowIn, false);
        }

        if (!found)
        {
            RaycastForArrow(lastTouchArrowIn, guzikPressed, RaycastDirection.DOWN, guzikPressed.GetRaycastPoint().transform.position, guzikPressed.transform.up, guzikPressed.transform.right, -1, true, ref detectedLastPressedArrow, false);
            found = CheckIsDetectedArrowPointingClickedArrow(detectedLastPressedArrow, guzikPressed, lastTouchArrowIn, false);
        }

        if (!found)
        {
            RaycastForArrow(lastTouchArrowIn, guzikPressed, RaycastDirection.LEFT, guzikPressed.GetRaycastPoint().transform.position, guzikPressed.GetRaycastPoint().transform.forward, guzikPressed.transform.right, -1, true, ref detectedLastPressedArrow, false);
            found = CheckIsDetectedArrowPointingClickedArrow(detectedLastPressedArrow, guzikPressed, lastTouchArrowIn, true);
        }

        if (!found)
        {
            RaycastForArrow(lastTouchArrowIn, guzikPressed, RaycastDirection.RIGHT, guzikPressed.GetRaycastPoint().transform.position, guzikPressed.GetRaycastPoint().transform.forward * -1, guzikPressed.transform.right, -1, true, ref detectedLastPressedArrow, false);
            found = CheckIsDetectedArrowPointingClickedArrow(detectedLastPressedArrow, guzikPressed, lastTouchArrowIn, true);
        }

        if (!found)
        {
            detectedLastPressedArrow = null;
        }

        return detectedLastPressedArrow;
    }

    /// <summary>
    /// Confirms a two-way link by casting a check-back ray from the detected arrow along its own
    /// negative up axis, which must reach the clicked arrow. When lastTouchedArrow has skip 2, that
    /// hit must also differ from lastTouchArrowIn. Otherwise the detected arrow must itself be
    /// lastTouchedArrow. A null detectedArrow fails at once.
    /// </summary>
    private bool CheckIsDetectedArrowPointingClickedArrow(GuzikArrow detectedArrow, GuzikArrow clickedArrow/*the pressed one*/, GuzikArrow lastTouchArrowIn, bool allowDoubleArrowSideCheck = false)
    {
        if (detectedArrow == null)
        {
            return false;
        }

        GuzikArrow detectedArrow2 = null;
        RaycastForArrow(lastTouchArrowIn, detectedArrow, RaycastDirection.UP, detectedArrow.GetRaycastPoint().transform.position, detectedArrow.transform.up * -1, detectedArrow.transform.right, -1, true, ref detectedArrow2, true);

        if (lastTouchedArrow.GetSkip() == 2)
        {
            if (detectedArrow2 == null)
            {
                return false;
            }

            if (detectedArrow2.GetInstanceID().Equals(clickedArrow.GetInstanceID()))
            {
                if (!detectedArrow2.GetInstanceID().Equals(lastTouchArrowIn.GetInstanceID()))
                {
                    return true;
                }
            }

            return false;
        }
        else
        {
            if (detectedArrow2 == null)
            {
                return false;
            }

            if (detectedArrow2.GetInstanceID().Equals(clickedArrow.GetInstanceID()))
            {
                if (detectedArrow.GetInstanceID().Equals(lastTouchedArrow.GetInstanceID()))
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Handles one click. It ignores clicks once the puzzle or the clicked type is solved. In order
    /// it then handles the first press, a restart on a starting arrow or a type switch, undo of the
    /// chain end, and a colour mismatch, and only then tries to extend the chain by raycasting. The
    /// final assignment makes the clicked arrow the chain end, except on the paths that return
    /// early.
    /// </summary>
    public void HandleGuzikClick(GuzikArrow guzikPressed)
    {
        if (isSolutionReady)
        {
            return;
        }

        switch (guzikPressed.GetArrowType())
        {
            case EGuzikArrowType.CIRCLE_ONE:
                if (isArrowsCircleOneSolved)
                {
                    return;
                }
                break;
            case EGuzikArrowType.CIRCLE_TWO:
                if (isArrowsCircleTwoSolved)
                {
                    return;
                }
                break;
            default:
                break;
        }

        // With no chain yet, the clicked arrow starts one and sets the colour only if it is still
        // unset.
        if (lastTouchedArrow == null)
        {
            lastTouchedArrow = guzikPressed;
            guzikPressed.GetLastTouchedArrow().FadeIn();
            AddGuzikToList(guzikPressed);
            guzikPressed.GetGuzik().PressThis();

            if (blackOrWhite == -1)
            {
                blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzikPressed.GetGuzik(), false);
            }
        }
        else
        {
            // A starting arrow or an arrow of the other type clears both chains (pop-backs of
            // solved types are skipped) and starts a new chain from the clicked arrow.
            if (guzikPressed.isStartingArrow)
            {
                PopBackLastGuziks();

                lastTouchedArrow.GetLastTouchedArrow().FadeOut();

                guzikPressed.GetGuzik().PressThis();

                guzikPressed.GetLastTouchedArrow().FadeIn();
                AddGuzikToList(guzikPressed);
                blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzikPressed.GetGuzik(), false);
                lastTouchedArrow = guzikPressed;

                return;
            }
            else if (!guzikPressed.GetArrowType().Equals(lastTouchedArrow.GetArrowType()))
            {
                PopBackLastGuziks();

                lastTouchedArrow.GetLastTouchedArrow().FadeOut();

                guzikPressed.GetGuzik().PressThis();

                guzikPressed.GetLastTouchedArrow().FadeIn();
                AddGuzikToList(guzikPressed);
                blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzikPressed.GetGuzik(), false);
                lastTouchedArrow = guzikPressed;

                return;
            }
            
            if (GetLastGuzikFromList(guzikPressed.GetArrowType()) != null)
            {
                // Clicking the chain end again undoes one step. The previous list entry becomes
                // lastTouchedArrow and sets the colour. If the list is now empty, the colour
                // returns to -1.
                if (guzikPressed.GetInstanceID().Equals(GetLastGuzikFromList(guzikPressed.GetArrowType()).GetInstanceID()))
                {
                    guzikPressed.GetGuzik().PressThis();
                    RemoveGuzikFromList(guzikPressed);

                    lastTouchedArrow.GetLastTouchedArrow().FadeOut();
                    lastTouchedArrow = GetLastGuzikFromList(guzikPressed.GetArrowType());

                    if (lastTouchedArrow != null)
                    {
                        blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(lastTouchedArrow.GetGuzik(), false);

                        lastTouchedArrow.GetLastTouchedArrow().FadeIn();
                    }
                    else
                    {
                        blackOrWhite = -1;
                    }

                    return;
                }
            }

            if (blackOrWhite == -1)
            {
                blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzikPressed.GetGuzik(), false);
            }
            else
            {
                // A colour mismatch clears this type's chain and restarts it from the clicked
                // arrow.
                if (!BlackAndWhiteHelper.IsBlackAndWhiteOk(guzikPressed.GetGuzik(), blackOrWhite))
                {
                    PopBackLastGuziksOfType(guzikPressed.GetArrowType());

                    guzikPressed.GetGuzik().PressThis();
                    AddGuzikToList(guzikPressed);

                    lastTouchedArrow.GetLastTouchedArrow().FadeOut();
                    lastTouchedArrow = guzikPressed;

                    lastTouchedArrow.GetLastTouchedArrow().FadeIn();

                    blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzikPressed.GetGuzik(), false);

                    return;
                }
            }

            GuzikArrow detectedLastPressedArrow = null;
            // A skip-2 chain end links through a middle arrow. The first ray finds that middle
            // arrow, and then the link search runs against it instead of the chain end.
            if (lastTouchedArrow.GetSkip() == 2)
            {
                detectedMiddleArrow = null;
                RaycastForArrow(lastTouchedArrow, lastTouchedArrow, RaycastDirection.UP, lastTouchedArrow.GetRaycastPoint().transform.position, lastTouchedArrow.transform.up * -1, lastTouchedArrow.transform.right, -1, true, ref detectedMiddleArrow, false);

                if (detectedMiddleArrow != null)
                {                
                    detectedLastPressedArrow = LookForLastPressedArrow(guzikPressed, detectedMiddleArrow);

                    if (detectedLastPressedArrow != null)
                    {
                        GuzikArrow checkLastGuzik = null;
                        // The candidate is kept only if it is the middle arrow itself, or if a
                        // check-back ray from the middle arrow reaches the clicked arrow.
                        RaycastForArrow(detectedMiddleArrow, detectedMiddleArrow, RaycastDirection.UP, detectedMiddleArrow.GetRaycastPoint().transform.position, detectedMiddleArrow.transform.up * -1, detectedMiddleArrow.transform.right, -1, true, ref checkLastGuzik, true);

                        bool checkResult = false;
                        if (checkLastGuzik != null)
                        {
                            checkResult = checkLastGuzik.GetInstanceID().Equals(guzikPressed.GetInstanceID());
                        }

                        if (!detectedLastPressedArrow.GetInstanceID().Equals(detectedMiddleArrow.GetInstanceID()) && !checkResult)
                        {
                            detectedLastPressedArrow = null;
                        }
                    }
                }
            }
            else
            {
                detectedLastPressedArrow = LookForLastPressedArrow(guzikPressed, lastTouchedArrow);
            }

            // A link was found. If the clicked arrow was already pressed, its type's chain is
            // cleared and restarted from it. Otherwise it is appended and the solved checks run.
            if (detectedLastPressedArrow != null)
            {
                if (guzikPressed.GetGuzik().IsPressed())
                {
                    lastTouchedArrow.GetLastTouchedArrow().FadeOut();

                    PopBackLastGuziksOfType(guzikPressed.GetArrowType());


                    guzikPressed.GetGuzik().PressThis();
                    guzikPressed.GetLastTouchedArrow().FadeIn();
                    blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzikPressed.GetGuzik(), false);
                    AddGuzikToList(guzikPressed);
                }
                else
                {
                    lastTouchedArrow.GetLastTouchedArrow().FadeOut();
                    guzikPressed.GetGuzik().PressThis();
                    guzikPressed.GetLastTouchedArrow().FadeIn();
                    AddGuzikToList(guzikPressed);
                    blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzikPressed.GetGuzik(), false);

                    CheckSolutionReady();
                    // A solved type has already cleared lastTouchedArrow, and returning here keeps
                    // it null instead of reaching the final assignment.
                    if (IsTypeSolved(guzikPressed.GetArrowType()))
                    {
                        return;
                    }
                }
            }
            else
            {
                // No link from the chain end: both chains are cleared and the clicked arrow starts
                // a new one.
                PopBackLastGuziks();

                lastTouchedArrow.GetLastTouchedArrow().FadeOut();
                guzikPressed.GetGuzik().PressThis();
                guzikPressed.GetLastTouchedArrow().FadeIn();
                AddGuzikToList(guzikPressed);
                blackOrWhite = BlackAndWhiteHelper.GetBlackOrWhiteFromGuzik(guzikPressed.GetGuzik(), false);
            }
        }

        lastTouchedArrow = guzikPressed;
    }

    public bool IsSolutionReady()
    {
        return isSolutionReady;
    }

    /// <summary>
    /// Sets the flag at most once. The result is true only on the call that sets it.
    /// </summary>
    private bool CheckSolutionReady()
    {
        bool result = false;


        if (!isSolutionReady)
        {
            if (IsSolved())
            {
                isSolutionReady = true;
                result = true;
            }
        }


        return result;
    }

    /// <summary>
    /// Plays the success sound, blinks the camera, then blinks each arrow of the type with a
    /// staggered delay. In array order the delays are 0, 0.1, 0.2 and so on.
    /// </summary>
    private void BlinkOnCompleteOfType(EGuzikArrowType type)
    {

        if (guziki.Length == 0) { return; }

        float offset = 0;
        MasterAudio.PlaySound(AudioConfig.GUZIKI_OK, 1, 1, 0f);
        SolutionManager.Get().BlinkCamera();
        for (int i = 0; i < guziki.Length; i++)
        {
            if (guziki[i].GetArrowType().Equals(type))
            {
                guziki[i].GetGuzik().Blink(offset);
                offset += 0.1f;
            }
        }
    }

    /// <summary>
    /// Reports the ARROW feature to SolutionManager. Calling IsSolved can also trigger per-type
    /// completion effects.
    /// </summary>
    public void Check()
    {
        if (IsSolved())
        {
            SolutionManager.Get().SetFeatureSolved(EFeatureType.ARROW);
        }
    }

    /// <summary>
    /// Both types are evaluated before the &amp;&amp; combines them, so each type's completion side
    /// effects run even when the first type is unsolved.
    /// </summary>
    private bool IsSolved()
    {
        if (isSolutionReady) { return isSolutionReady; }

        bool typeOneSolved = IsTypeSolved(EGuzikArrowType.CIRCLE_ONE);
        bool typeTwoSolved = IsTypeSolved(EGuzikArrowType.CIRCLE_TWO);

        return typeOneSolved && typeTwoSolved;
    }

    /// <summary>
    /// This check is not read-only. The first time a type's list length equals the number of its
    /// arrows, it fades the end marker, sets the flag, resets the colour, blinks the type and
    /// clears lastTouchedArrow. For example, six arrows of a type and six list entries complete it.
    /// A type with no arrows counts as solved without any effects.
    /// </summary>
    public bool IsTypeSolved(EGuzikArrowType type)
    {
        bool result = false;

        switch (type)
        {
            case EGuzikArrowType.CIRCLE_ONE:
                if (!isArrowsCircleOneSolved) 
                {
                    int count = 0;
                    for (int i = 0; i < guziki.Length; i++)
                    {
                        if (guziki[i].GetArrowType().Equals(type))
                        {
                            count++;
                        }
                    }

                    if (count == 0)
                    {
                        isArrowsCircleOneSolved = true;
                    }
                    else if (count == pressedGuziksArrowsCircleOne.Count)
                    {
                        GetLastGuzikFromList(EGuzikArrowType.CIRCLE_ONE).GetLastTouchedArrow().FadeOut();
                        isArrowsCircleOneSolved = true;
                        blackOrWhite = -1;
                        BlinkOnCompleteOfType(type);
                        lastTouchedArrow = null;
                    }
                }
                result = isArrowsCircleOneSolved;
                break;
            case EGuzikArrowType.CIRCLE_TWO:
                if (!isArrowsCircleTwoSolved)
                {
                    int count = 0;
                    for (int i = 0; i < guziki.Length; i++)
                    {
                        if (guziki[i].GetArrowType().Equals(type))
                        {
                            count++;
                        }
                    }

                    if (count == 0)
                    {
                        isArrowsCircleTwoSolved = true;
                    }
                    else if (count == pressedGuziksArrowsCircleTwo.Count)
                    {
                        GetLastGuzikFromList(EGuzikArrowType.CIRCLE_TWO).GetLastTouchedArrow().FadeOut();
                        isArrowsCircleTwoSolved = true;
                        BlinkOnCompleteOfType(type);
                        blackOrWhite = -1;
                        lastTouchedArrow = null;
                    }
                }
                result = isArrowsCircleTwoSolved;
                break;
            default:
                break;
        }

        return result;
    }

    /// <summary>
    /// Does nothing once the whole puzzle or this type is solved. Otherwise it unpresses every
    /// pressed arrow of the type, found by scanning the array rather than the list. The error blink
    /// plays only if something was unpressed, but the colour is reset either way.
    /// </summary>
    public void PopBackLastGuziksOfType(EGuzikArrowType type)
    {
        if (IsSolved())
        {
            return;
        }
        
        if (IsTypeSolved(type))
        {
            return;
        }

        bool anyPressed = false;
        for (int i = 0; i < guziki.Length; i++)
        {
            if (guziki[i].GetGuzik().IsPressed())
            {
                if (guziki[i].GetArrowType().Equals(type))
                {
                    guziki[i].GetLastTouchedArrow().FadeOut();
                    guziki[i].GetGuzik().UnPress();
                    RemoveGuzikFromList(guziki[i]);

                    anyPressed = true;
                }
            }
        }

        if (anyPressed)
        {
            SolutionManager.Get().BlinkCameraError();
        }

        blackOrWhite = -1;
    }

    /// <summary>
    /// Clears both types in turn, so the error blink can play twice, and a solved type keeps its
    /// chain.
    /// </summary>
    public void PopBackLastGuziks()
    {
        PopBackLastGuziksOfType(EGuzikArrowType.CIRCLE_ONE);
        PopBackLastGuziksOfType(EGuzikArrowType.CIRCLE_TWO);
    }
}
