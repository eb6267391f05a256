/*
 * Drives one button on a box face: it decides whether the button can be clicked from the active
 * camera, tracks the pressed, pressed-forever and inner-cube-hidden states, and changes its scale,
 * sprite and sound with each. A click runs OnClick, which needs IsVisible, then
 * OnClickExternalCall and OnMouseDownX, which refresh the black flag and stop at a touch block,
 * and then Click. Click passes the feature type to SolutionManager, calls the attached
 * IGuzikFeature and asks SolutionManager to check completion. Awake gathers child components, sets
 * the base scale and spawns a TouchDetector child. The nested sort classes order buttons by
 * position.
 */
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;

[System.Serializable]
public class Guzik : MonoBehaviour, ITouchable
{
    /// <summary>
    /// Sorts buttons by the world position captured at construction: X_LEFT ascending x, X_RIGHT
    /// descending x, Y_UP descending y, Y_DOWN ascending y. Example with x values 1 and 3 under
    /// X_RIGHT: 1.CompareTo(3) is -1, negated to 1, so the button at 3 comes first.
    /// </summary>
    public class GuzikSort : System.IComparable<GuzikSort>
    {
        public enum SortType
        {
            X_LEFT,
            X_RIGHT,
            Y_UP,
            Y_DOWN,
        }

        SortType sortType;

        public Vector3 position;
        public Guzik guzik;

        public GuzikSort(Guzik guzikIn, SortType sortTypeIn)
        {
            guzik = guzikIn;
            // Vector3 is a struct, so this is a copy; moving the button later does not change its
            // sort key.
            position = guzik.transform.position;
            sortType = sortTypeIn;
        }

        public int CompareTo(GuzikSort other)
        {
            switch (sortType)
            {
                case SortType.X_LEFT:
                    return this.position.x.CompareTo(other.position.x);
                case SortType.X_RIGHT:
                    return this.position.x.CompareTo(other.position.x) * -1;
                case SortType.Y_UP:
                    return this.position.y.CompareTo(other.position.y) * -1;
                case SortType.Y_DOWN:
                    return this.position.y.CompareTo(other.position.y);
            }
            // Reached only for a value outside the four cases; falls back to ascending x.
            return this.position.x.CompareTo(other.position.x);
        }
    }

    /// <summary>
    /// Single-axis comparer that sorts ascending by the x captured at construction.
    /// </summary>
    public class GuzikSortX : System.IComparable<GuzikSortX>
    {
        public Vector3 position;
        public Guzik guzik;

        public GuzikSortX(Guzik guzikIn)
        {
            guzik = guzikIn;
            position = guzik.transform.position;
        }

        public int CompareTo(GuzikSortX other)
        {
            return this.position.x.CompareTo(other.position.x);
        }
    }

    /// <summary>
    /// Single-axis comparer that sorts ascending by the y captured at construction.
    /// </summary>
    public class GuzikSortY : System.IComparable<GuzikSortY>
    {
        public Vector3 position;
        public Guzik guzik;

        public GuzikSortY(Guzik guzikIn)
        {
            guzik = guzikIn;
            position = guzik.transform.position;
        }

        public int CompareTo(GuzikSortY other)
        {
            return this.position.y.CompareTo(other.position.y);
        }
    }

    EGuzikType guzikType;
    /// <summary>
    /// Current press state, written by Pressed, PressForever and UnPressForever.
    /// </summary>
    public bool pressed = false;
    /// <summary>
    /// While true, Click ignores input; only UnPressForever clears it.
    /// </summary>
    bool pressedForever = false;

    /// <summary>
    /// Base scale chosen in Awake by whether a GuzikInnerCubePress is attached; used for the
    /// unpressed state.
    /// </summary>
    Vector3 originalScale;
    /// <summary>
    /// Scale restored when the button returns from the inner cube; rewritten on every press change.
    /// </summary>
    Vector3 activeInInnerCubeScale;

    bool isHiddenInInnerCube = false;
    PressedCubeSpriteScript pressedSprite;

    IGuzikFeature guzikFeature;

    bool isTouchBlock = false;
    GuzikTouchBlock touchBlock;

    public bool isBlack = false;
    public bool isFeatureBlackAndWhite = false;

    /// <summary>
    /// Set when an unpress arrives while the button is hidden, and applied by ActivateInInnerCube.
    /// </summary>
    bool unpressOnInnerCubeActivation = false;

    Mesh BasicMesh;
    Mesh CornerMesh;

    TouchDetector touchDetector;
    public Transform buttonElements;

    EFeatureType featureType = EFeatureType.NONE;

    /// <summary>
    /// Holds the result of the last IsVisible call.
    /// </summary>
    public bool isVisible = false;
    public Vector3 localUp;

    public void SetTouchDetector(TouchDetector touchDetectorIn) {
        touchDetector = touchDetectorIn;
    }

    public void SetIsFeatureBlackAndWhite(bool state) {
        isFeatureBlackAndWhite = state;
    }

    public bool IsFeatureBlackAndWhite() {
        return isFeatureBlackAndWhite;
    }

    // Use this for initialization
    void Start()
    {
        // SetTouchBlock enables or disables touchDetector, so SetTouchDetector must have been
        // called before Start.
        if (touchBlock != null)
        {
            SetTouchBlock(true);
        }
        else
        {
            SetTouchBlock(false);
        }
    }

    public bool IsVisible()
    {
        // A button that VectorKeeper rejects for its facing direction is treated as hidden at
        // once.
        if (!VectorKeeper.IsGuzikVisible(transform.right)) {
            isVisible = false;
            return false;
        }

        // Samples a point 0.2 units along the face normal, raycasts from the camera toward it up
        // to 200 units, and compares the camera's distance to that point with its distance to the
        // nearest BOX-tagged hit. Nearer than every box means visible; with no box hits, the 1000
        // default makes any point closer than 1000 visible.
        Vector3 innerGuzikCalc = transform.position + transform.right * 0.2f;
        float toGuzikFromCamera = Vector3.Distance(Camera_Manager.Get().GetActiveCamera().transform.position, innerGuzikCalc);
        bool isOk = true;

        float minBoxDistance = 1000;
        Debug.DrawRay(innerGuzikCalc, innerGuzikCalc, Color.red, 2.0f);

		RaycastHit[] hits = Physics.RaycastAll(Camera_Manager.Get().GetActiveCamera().transform.position, innerGuzikCalc - Camera_Manager.Get().GetActiveCamera().transform.position, 200);
        for (int i = 0; i < hits.Length; i++) {
            if (hits[i].transform.CompareTag(LayersAndTags.Tag.BOX)) {
                // Measured to the box's transform position, not to the ray's hit point.
                float distance = Vector3.Distance(hits[i].transform.position, Camera_Manager.Get().GetActiveCamera().transform.position);
                if (distance < minBoxDistance) {
                    minBoxDistance = distance;
                }
            }
        }
        if (toGuzikFromCamera < minBoxDistance)
        {
            //below inner cube surface
            isOk = true;
        }
        else {
            //above surface
            isOk = false;
        }

        isVisible = isOk;
        return isOk;
    }

    public EFeatureType GetFeatureType() {
        return featureType;
    }

    public bool IsBlack()
    {
        return isBlack;
    }

    public bool IsHiddenInInnerCube()
    {
        return isHiddenInInnerCube;
    }

    public void CallToggleTouchBlockerInEditor()
    {
        // Removes the first GuzikTouchBlock found among the children with DestroyImmediate and
        // clears isTouchBlock.
        GuzikTouchBlock currentBlock = GetComponentInChildren<GuzikTouchBlock>();

        if (currentBlock == null)
        {
            return;
        }

        isTouchBlock = false;
        DestroyImmediate(currentBlock.gameObject);
    }

    //-----
    public void OnClick() {
        // Clicks from a camera that cannot see the button are dropped before the touch block or
        // Click are reached.
        if (IsVisible())
        {
            OnClickExternalCall();
        }
    }

    public Transform GetTransform() {
        return transform;
    }

    void Awake()
    {
        tag = LayersAndTags.Tag.GUZIK;
        // Each local axis is passed through MathHelper.Round with 1, so DetectBlackBox below
        // raycasts from the adjusted position.
        transform.localPosition = new Vector3(MathHelper.Round(transform.localPosition.x, 1), MathHelper.Round(transform.localPosition.y, 1), MathHelper.Round(transform.localPosition.z, 1));

        touchBlock = GetComponentInChildren<GuzikTouchBlock>();

        // Inner-cube press buttons get a larger base scale.
        if (GetComponent<GuzikInnerCubePress>() != null)
        {
            originalScale = new Vector3(0.5f, 0.7f, 0.7f);
        }
        else
        {
            originalScale = new Vector3(0.35f, 0.5f, 0.5f);
        }

        activeInInnerCubeScale = originalScale;

        pressedSprite = GetComponentInChildren<PressedCubeSpriteScript>();

        // An IGuzikFeature on the same object is required; its feature type is cached for Click.
        guzikFeature = GetComponent<IGuzikFeature>();
        featureType = guzikFeature.GetFeatureType();

        GameObject prefab = Resources.Load("Prefabs/TouchDetector", typeof(GameObject)) as GameObject;
        GameObject touchDetectorObject = Instantiate(prefab, Vector3.zero, transform.rotation, transform);
        // The detector is scaled 2x on x and 2.5x on y and z of the base scale; 0.35, 0.5, 0.5
        // gives 0.7, 1.25, 1.25.
        touchDetectorObject.transform.localScale = new Vector3(2 * originalScale.x, 2.5f * originalScale.y, 2.5f * originalScale.z);

        isBlack = DetectBlackBox(); //not in start to prevent null ref at play time.

        // PressForever and UnPressForever move buttonElements, so they need this child.
        if (transform.Find("ButtonElements")) {
            //not existing for inner cube button
            buttonElements = transform.Find("ButtonElements");
        }
    }

    //incase colliders are changed during play mode, it is no more child, if another box raycast takes this one.
    public void DetectParentBoxInEditor()
    {
        // The ray starts 1.2 units out along the face normal and runs 1.5 units back, ending 0.3
        // units inside the box. Among BOX hits whose hit point lies within 0.1 of the button, the
        // nearest wins; min starts at 2.0, above the ray length, so the first such hit always
        // qualifies.
        Vector3 calc = transform.right + transform.right.normalized * 0.2f;
        Vector3 innerGuzikCalc = transform.position + calc;
	RaycastHit[] hits = Physics.RaycastAll(innerGuzikCalc, transform.right * -1, 1.5f);
        float min = 2.0f;
        BoxScript minBox = null;
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.CompareTag(LayersAndTags.Tag.BOX))
            {
                //found box
                if (hits[i].distance < min)
                {
                    //distance box - guzik
                    float dist = Vector3.Distance(hits[i].point, transform.position);

                    if (dist < 0.1f)
                    {
                        min = hits[i].distance;
                        minBox = hits[i].transform.GetComponent<BoxScript>();
                        Debug.Log("Guzik: " + transform.name + " box under: " + hits[i].transform.name + " collider: " + hits[i].collider.name);
                    }
                }
            }
        }

        if (minBox != null)
        {
            // An inner cube becomes the parent only when IsOnPositionWhenVisible holds; an
            // ordinary box is assigned only when it differs from the current parent.
            if (minBox.transform.GetComponent<InnerCube>() != null)
            {
                if (minBox.transform.GetComponent<InnerCube>().IsOnPositionWhenVisible())
                {
                    transform.parent = minBox.transform;

                    Debug.Log("Guzik: TRY THE ASSIGNING INNER CUBE");
                }
            }
            else if (!transform.parent.GetInstanceID().Equals(minBox.transform.GetInstanceID()) && minBox.transform.GetComponent<InnerCube>() == null)
            {
                Debug.Log("Guzik: DO THE ASSIGNING NO INNER CUBE");
                transform.parent = minBox.transform;
            }
        }
    }

    public void DetectAndSetBlackBox()
    {
        isBlack = DetectBlackBox();
    }

    bool DetectBlackBox()
    {
        // Same ray and 0.1 contact test as DetectParentBoxInEditor; returns the nearest touching
        // box's IsBlack, or false if no box touches. This local shadows the field, which only the
        // callers set.
        bool isBlack = false;
        Vector3 calc = transform.right + transform.right.normalized * 0.2f;
        Vector3 innerGuzikCalc = transform.position + calc;

		RaycastHit[] hits = Physics.RaycastAll(innerGuzikCalc, transform.right * -1, 1.5f);
        float min = 2.0f;
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.CompareTag(LayersAndTags.Tag.BOX))
            {
                //found box
                if (hits[i].distance < min)
                {
                    //distance box - guzik
                    float dist = Vector3.Distance(hits[i].point, transform.position);

                    if (dist < 0.1f)
                    {
                        min = hits[i].distance;
                        isBlack = hits[i].transform.GetComponent<BoxScript>().IsBlack();
                    }
                }
            }
        }

        return isBlack;
    }

    public void ChangeMeshEdge()
    {
        // Swaps between the two loaded meshes: a button whose shared mesh is named "Guzik Cube"
        // gets the corner mesh and triangle sprite, any other gets the basic mesh and base sprite.
        BasicMesh = (Mesh)Resources.Load("boxRound 1", typeof(Mesh));
        CornerMesh = (Mesh)Resources.Load("trr", typeof(Mesh));

        if (GetComponent<MeshFilter>().sharedMesh.name == "Guzik Cube")
        {
            GetComponent<MeshFilter>().sharedMesh = CornerMesh;

            GetComponentInChildren<SpriteRenderer>().sprite = Resources.Load("button_base_triangle", typeof(Sprite)) as Sprite;
        }
        else
        {
            GetComponent<MeshFilter>().sharedMesh = BasicMesh;

            GetComponentInChildren<SpriteRenderer>().sprite = Resources.Load("button_base", typeof(Sprite)) as Sprite;
        }
    }

    /// <summary>
    /// Returns the press time (0.4 s, the size of the -0.4 slide) that callers keep the button
    /// down for; the slide runs only on the first call.
    /// </summary>
    public float PressForever()
    {
        float animationDuration = -0.4f;

        // Later calls skip the slide and state change but still return 0.4; pressedForever makes
        // Click ignore input until UnPressForever.
        if (!pressedForever)
        {
            pressed = true;
            pressedForever = true;
            buttonElements.DOLocalMoveX(animationDuration, 0.1f);
        }

        return -animationDuration;
    }

    public void UnPressForever()
    {
        // Slides buttonElements back to 0 over 0.1 s and clears both flags, only after
        // PressForever has latched.
        if (pressedForever)
        {
            pressed = false;
            pressedForever = false;
            buttonElements.DOLocalMoveX(0, 0.1f);
        }
    }

    public void BlinkLevelFinish(float delay, Color color, bool withSound = true)
    {
        // Skipped when there is no PressedCubeSpriteScript child.
        if (pressedSprite != null)
        {
            pressedSprite.ChangeColor(delay, color, withSound);
            pressedSprite.Blink(delay);
        }
    }

    public void Blink(float delay)
    {
        // Calls the sprite without a check, so a PressedCubeSpriteScript child is expected here.
        pressedSprite.Blink(delay);
    }

    public void CallPressed(bool isPressed)
    {
        // Passes dontHandleTouchBlock as true, so the touch block state is left as it is.
        Pressed(isPressed, true);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public bool IsUnpressOnInnerCubeActivation()
    {
        return unpressOnInnerCubeActivation;
    }

    void Pressed(bool isPressed, bool dontHandleTouchBlock = false)
    {
        // While hidden in the inner cube, presses are dropped and an unpress is deferred until
        // ActivateInInnerCube.
        if (isHiddenInInnerCube) {
            if (!isPressed) {
                unpressOnInnerCubeActivation = true;
            }
            return;
        }

        pressed = isPressed;

        if (pressed)
        {
            pressedSprite.FadeIn();
        }
        else
        {
            pressedSprite.FadeOut();
        }

        if (isPressed)
        {
            MasterAudio.PlaySound(AudioConfig.AOG_CLICK_3);

            // Scale x is 0.07 pressed and the base scale's x unpressed; the value is kept so
            // activation restores it.
            transform.localScale = new Vector3(0.07f, originalScale.y, originalScale.z);
            activeInInnerCubeScale = transform.localScale;

            if (!dontHandleTouchBlock && touchBlock != null && touchBlock.IsConnected())
            {
            }
        }
        else
        {
            MasterAudio.PlaySound(AudioConfig.AOG_CLICK_BACK, 1, 0.5f);

            transform.localScale = originalScale;
            activeInInnerCubeScale = transform.localScale;

            // On unpress, a disconnected touch block turns blocking on again, unless the caller
            // asked to leave it alone.
            if (!dontHandleTouchBlock && touchBlock != null && !touchBlock.IsConnected())
            {
                touchBlock.SetBlockModeTo(true);
            }
        }
    }

    public void UnPress()
    {
        // Afterwards block mode follows the connection state either way, on when disconnected and
        // off when connected; this runs even when the button is hidden and the unpress itself was
        // deferred.
        Pressed(false);

        if (touchBlock != null)
        {
            if (!touchBlock.IsConnected())
            {
                touchBlock.SetBlockModeTo(true);
            }
            else {
                touchBlock.SetBlockModeTo(false);
            }
        }
    }

    public bool IsPressed()
    {
        return pressed;
    }

    public void PressThis()
    {
        // Toggles the press; the hidden-button rules of Pressed still apply.
        if (pressed)
        {
            Pressed(false);
        }
        else
        {
            Pressed(true);
        }
    }

    //------ inner cube
    public void DeactivateInInnerCube()
    {
        // Zero scale hides the button; an ARROW feature also needs a GuzikArrow component on the
        // same object.
        isHiddenInInnerCube = true;
        transform.localScale = Vector3.zero;
        if (featureType.Equals(EFeatureType.ARROW)) {
            GetComponent<GuzikArrow>().DisableArrowInInnerCube();
        }
    }

    public void DeactivateInInnerCubeInEditor()
    {
        // Editor variant with no arrow handling.
        isHiddenInInnerCube = true;
        transform.localScale = Vector3.zero;
    }
    public void ActivateInInnerCubeInEditor()
    {
        // Sets the base scale immediately, not the scale saved from the last press change.
        isHiddenInInnerCube = false;
        if (GetComponent<GuzikInnerCubePress>() != null)
        {
            transform.localScale = new Vector3(0.5f, 0.7f, 0.7f);
        }
        else
        {
            transform.localScale = new Vector3(0.35f, 0.5f, 0.5f);
        }
    }

    public void ActivateInInnerCube()
    {
        isHiddenInInnerCube = false;
        // A deferred unpress runs Pressed(false), which sets originalScale directly; otherwise the
        // saved scale is tweened back over 0.1 s.
        if (unpressOnInnerCubeActivation) {
            unpressOnInnerCubeActivation = false;
            Pressed(false);
        }
        else
        {
            transform.DOScale(activeInInnerCubeScale, 0.1f);
        }

        if (featureType.Equals(EFeatureType.ARROW))
        {
            GetComponent<GuzikArrow>().EnableArrowInInnerCube();
        }
    }
    //------

    public void OnClickExternalCall()
    {
        // A touch-blocked button only plays the blocked animation.
        if (isTouchBlock)
        {
            touchBlock.AnimateBlockedTouch();

            return;
        }

        OnMouseDownX();
    }
    
    public void OnClickBox()
    {
        // Calls Click directly, with no visibility check, touch block test or black-box refresh.
        Click();
    }

    void Click()
    {
        // Buttons pressed forever and clicks while FloatingAnimation animates the level in or out
        // are ignored. SolutionManager's click handler runs before the feature's own OnClick, and
        // the completion check runs after both.
        if (pressedForever || FloatingAnimation.Get().IsAnimatingLevelInOut())
        {
            return;
        }

        SolutionManager.Get().HandleGuzikClick(featureType);

        guzikFeature.OnClick();

        SolutionManager.Get().CheckSolutionsComplete();
    }

    public void SetTouchBlock(bool state)
    {
        // Blocking disables the TouchDetector; unblocking enables it.
        isTouchBlock = state;
        if (isTouchBlock)
        {
            touchDetector.Disable();
        }
        else {
            touchDetector.Enable();
        }
    }

    void OnMouseDownX()
    {
        // Refreshes isBlack from the box under the button before Click, so anything run during
        // Click reads the current colour. The touch block test repeats the one in
        // OnClickExternalCall.
        DetectAndSetBlackBox();
	if (isTouchBlock)
	{
		touchBlock.AnimateBlockedTouch();

		return;
	}

	Click();
    }
}
