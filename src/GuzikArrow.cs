/*
 * Provides the arrow feature of a Guzik object. It reports itself as an ARROW feature, hands
 * clicks to FeatureArrowManager, and exposes its child raycast point and last-touched-arrow
 * sprite. Awake caches the child components and, for a starting arrow, picks the start sprite from
 * arrowType and skip. Start then caches the pressed sprite that KillFirstArrowAnimation needs. An
 * editor helper flips the arrow between the two circle types and swaps its sprite to match.
 */
using UnityEngine;

[System.Serializable]
public class GuzikArrow : MonoBehaviour, IGuzikFeature {
    /// <summary>
    /// CIRCLE_ONE or CIRCLE_TWO selects which sprite family is loaded, both in Awake and in the
    /// editor toggle.
    /// </summary>
    [SerializeField] public EGuzikArrowType arrowType;

    private Guzik guzik;
    private EdgeDetectorRaycastPoint raycastPoint;
    private LastTouchedArrow lastTouchedArrowSprite;

    public bool isStartingArrow;
    public bool isEndingArrow;
    /// <summary>
    /// Selects the single (1) or double (2) sprite variants. Any other value makes Awake leave the
    /// sprite untouched and makes the editor toggle assign a null sprite.
    /// </summary>
    public int skip = 1;

    /// <summary>
    /// Assigned only in Start, and only for a starting arrow, so it stays null on every other
    /// arrow.
    /// </summary>
    private PressedCubeSpriteScript pressedSprite;  // used for STARTING ARROW

    public EFeatureType GetFeatureType() {
        return EFeatureType.ARROW;
    }

    public EGuzikArrowType GetArrowType() { return arrowType; }
    public EdgeDetectorRaycastPoint GetRaycastPoint() { return raycastPoint; }

    /// <summary>
    /// Uses raycastPoint, which is only found in Awake, so this and DisableArrowInInnerCube depend
    /// on Awake having run.
    /// </summary>
    public void EnableArrowInInnerCube() {
        raycastPoint.ChangeBoxColliderState(true);
    }

    public void DisableArrowInInnerCube() {
        raycastPoint.ChangeBoxColliderState(false);
    }

    /// <summary>
    /// The click is not handled here; this arrow is passed whole to the FeatureArrowManager
    /// singleton.
    /// </summary>
    public void OnClick() {
        FeatureArrowManager.Get().HandleGuzikClick(this);
    }

    /// <summary>
    /// Flips arrowType and loads the sprite of the new type. For example, CIRCLE_ONE with skip 2
    /// loads button_arrow_double_2 and becomes CIRCLE_TWO. If skip is neither 1 nor 2, or the type
    /// is neither circle, spr stays null.
    /// </summary>
    public void CallToggleArrowTypeInEditor() {
        ArrowSpriteScript arrowSprite = GetComponentInChildren<ArrowSpriteScript>();
        Sprite spr = null;

        if (arrowType.Equals(EGuzikArrowType.CIRCLE_ONE)) {
            if (GetSkip() == 1) {
                spr = (Sprite)Resources.Load("button_arrow_2", typeof(Sprite));
            } else if (GetSkip() == 2) {
                spr = (Sprite)Resources.Load("button_arrow_double_2", typeof(Sprite));
            }
            arrowType = EGuzikArrowType.CIRCLE_TWO;
        } else if (arrowType.Equals(EGuzikArrowType.CIRCLE_TWO)) {
            if (GetSkip() == 1) {
                spr = (Sprite)Resources.Load("button_arrow_1", typeof(Sprite));
            } else if (GetSkip() == 2) {
                spr = (Sprite)Resources.Load("button_arrow_double_1", typeof(Sprite));
            }
            arrowType = EGuzikArrowType.CIRCLE_ONE;
        }

        // Runs in every branch, so a null spr clears the child sprite.
        arrowSprite.GetComponent<SpriteRenderer>().sprite = spr;
    }

    public int GetSkip() {
        return skip;
    }

    private void Start() {
        if (isStartingArrow) {
            this.pressedSprite = GetComponentInChildren<PressedCubeSpriteScript>();
        }
    }

    public bool IsEndingArrow() { return isEndingArrow; }

    /// <summary>
    /// The guard is needed because pressedSprite is only set for starting arrows.
    /// </summary>
    public void KillFirstArrowAnimation() {
        if (isStartingArrow) {
            this.pressedSprite.KillAnimation();
        }
    }

    private void Awake() {
        this.guzik = GetComponent<Guzik>();
        this.lastTouchedArrowSprite = GetComponentInChildren<LastTouchedArrow>();
        this.raycastPoint = GetComponentInChildren<EdgeDetectorRaycastPoint>();

        // SELECT SINGLE OR DOUBLE SPRITE FOR THIS STARTING ARROW
        if (isStartingArrow) {
            if (arrowType.Equals(EGuzikArrowType.CIRCLE_ONE)) {
                if (GetSkip() == 1) {
                    // Looks up a child named Cylinder by name; it must exist and carry a
                    // SpriteRenderer for the start sprite to be set.
                    transform.Find("Cylinder").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("button_arrow_start_1");
                } else if (GetSkip() == 2) {
                    transform.Find("Cylinder").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("button_arrow_double_start_1");
                }
            } else if (arrowType.Equals(EGuzikArrowType.CIRCLE_TWO)) {
                if (GetSkip() == 1) {
                    transform.Find("Cylinder").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("button_arrow_start_2");
                } else if (GetSkip() == 2) {
                    transform.Find("Cylinder").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("button_arrow_double_start_2");
                }
            }
        }
    }

    public LastTouchedArrow GetLastTouchedArrow() {
        return lastTouchedArrowSprite;
    }

    public Guzik GetGuzik() { return guzik; }
}
