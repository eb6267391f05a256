/*
 * A rotatable line piece in a puzzle of connected lines. A click turns it 90 degrees about local
 * Y, and when the tween ends the FeatureConnectionsLineManager refreshes node connections. Each
 * child ConnectionLineNode pairs with a touching node on another line, so the lines form a graph.
 * CheckNodesClosed, UnLockGuzikiForward and PressConnectedButtonsForward walk that graph
 * recursively and use per-node wasChecked marks to avoid revisiting; ResetWasChecked on the
 * manager clears them between walks. A terminator line binds at Start to a nearby GuzikTouchBlock,
 * whose connected and blocked states the lock and unlock paths set.
 */
using System.Collections.Generic;
using UnityEngine;



using DG.Tweening;
using DarkTonic.MasterAudio;


public class ConnectionLine : MonoBehaviour, ITouchable
{
    /// <summary>
    /// Child piece that PushInOut squeezes on each rotation; Awake deactivates it when the line
    /// cannot rotate.
    /// </summary>
    private ConnectionLinePodkladka podkladka;
    /// <summary>
    /// Set when a turn starts and cleared in OnRotationComplete, so clicks during a turn are
    /// ignored.
    /// </summary>
    bool isRotating;

    public bool isRotable = true;
    public bool isTerminator;
    public bool isVisible = true;
    ConnectionLineNode[] nodes;
    private BoxCollider collider;
    GuzikTouchBlock guzikTouchBlock;
    /// <summary>
    /// Set when a closure check starts from this line, so later CheckLinesClosed calls return at
    /// once until the flag is cleared.
    /// </summary>
    bool wasChecked;

    bool isClosedConnection;

    public LineHalfGlowScript[] lineGlows;
    CylinderGlowScript[] cylinderGlows;
    LineHalfScript[] lineHalfs;

    public Vector3 currentUp;
    /// <summary>
    /// Up vector that, when matched by currentUp in Start, makes this line adjust its halves' down
    /// positions before each rotation.
    /// </summary>
    Vector3 upTester;

    // this rotation requires updating line position before roating
    bool shouldAdjustDownPosition;

    /// <summary>
    /// Touch entry point; ignored while the line is hidden behind a box.
    /// </summary>
    public void OnClick()
    {
        if (isVisible)
        {
            OnMouseDownX();
        }
    }

    public void SetTouchDetector(TouchDetector touchDetectorIn)
    {
    }

    public Transform GetTransform()
    {
        return transform;
    }

    /// <summary>
    /// Casts from the active camera through a point 0.2 units along the line's right axis and finds
    /// the nearest box-tagged hit. Box distance is measured to the box's pivot, not the hit point.
    /// The line counts as visible only if the point is closer than that box: with the point at 8
    /// units and a box pivot at 6, it is hidden. With no box hit the distance stays 1000, so the
    /// line is visible. The result is also stored in isVisible.
    /// </summary>
    public bool IsVisible()
    {
        Vector3 checkPos = transform.position + transform.right * 0.2f;

        float distanceGuzikToCamera = (Vector3.Distance(Camera_Manager.Get().GetActiveCamera().transform.position, checkPos));

        bool isVisible = true;

        float distanceToClosestBox = 1000.0f;

        Debug.DrawRay(checkPos, checkPos, Color.red, 2.0f);

        RaycastHit[] hits = Physics.RaycastAll(Camera_Manager.Get().GetActiveCamera().transform.position, checkPos - Camera_Manager.Get().GetActiveCamera().transform.position, 200);

        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.CompareTag(LayersAndTags.Tag.BOX))
            {
                float tempDistance = Vector3.Distance(hits[i].transform.position, Camera_Manager.Get().GetActiveCamera().transform.position);

                Debug.Log("distanceGuzikToCamera: " + distanceGuzikToCamera + " Closest box to camera detection: " + hits[i].transform.name + " from guzik: " + transform.name + " tempDistance: " + tempDistance);

                if (tempDistance < distanceToClosestBox)
                {
                    distanceToClosestBox = tempDistance;
                }

            }
        }

        Debug.Log(transform.name + " distanceGuzikToCamera: " + distanceGuzikToCamera + " distanceToBox: " + distanceToClosestBox);

        if (distanceGuzikToCamera < distanceToClosestBox)
        {
            isVisible = true;
        }
        else
        {
            isVisible = false;
        }

        this.isVisible = isVisible;

        return isVisible;
    }

    public bool IsClosedConnection()
    {
        return isClosedConnection;
    }

    public void SetClosedConnection(bool state)
    {
        isClosedConnection = state;
    }

    public bool WasChecked()
    {
        return wasChecked;
    }

    public void SetWasChecked(bool state)
    {
        wasChecked = state;
    }

    /// <summary>
    /// Gathers child components once. These lists are what the graph walks and the glow fades use
    /// later.
    /// </summary>
    void Awake()
    {
        isVisible = true;

        nodes = GetComponentsInChildren<ConnectionLineNode>();
        collider = GetComponent<BoxCollider>();

        podkladka = GetComponentInChildren<ConnectionLinePodkladka>();

        lineGlows = GetComponentsInChildren<LineHalfGlowScript>();

        lineHalfs = GetComponentsInChildren<LineHalfScript>();

        if (!isRotable)
        {
            podkladka.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called by the box trigger. Hiding a line clears each node's partner through SetVisibility,
    /// so its nodes stop counting as paired.
    /// </summary>
    public void HandleVisibilityChange(bool isVisibleIn)
    {
        Debug.Log("HandleVisibilityChange VISIBILITY:  " + transform.name + " set to: " + isVisibleIn);

        isVisible = isVisibleIn;

        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].SetVisibility(isVisible);
        }
    }

    // Use this for initialization
    void Start ()
    {
        upTester = new Vector3(-0.7f, 0.5f, -0.5f);
        // currentUp is compared with Equals, which needs an exact match, so each component first
        // goes through MathHelper.Round with 1.
        currentUp = new Vector3(MathHelper.Round(transform.up.x, 1), MathHelper.Round(transform.up.y, 1), MathHelper.Round(transform.up.z, 1));

        cylinderGlows = GetComponentsInChildren<CylinderGlowScript>();

        if (currentUp.Equals(upTester))
        {
            shouldAdjustDownPosition = true;
        }

        if (isTerminator)
        {
            guzikTouchBlock = null;

            // Looks inside this line's collider size for a Guzik-tagged collider other than itself
            // whose centre is under 0.2 units away. It binds to that collider's GuzikTouchBlock,
            // and the first one found wins.
            Collider[] hitColliders = Physics.OverlapBox(transform.position, collider.size, transform.rotation);

            for (int i = 0; i < hitColliders.Length; i++)
            {
                if (hitColliders[i].transform.CompareTag(LayersAndTags.Tag.GUZIK))
                {
                    if (!hitColliders[i].transform.GetInstanceID().Equals(transform.GetInstanceID()))
                    {
                        if (Vector3.Distance(hitColliders[i].transform.position, transform.position) < 0.2f)
                        {
                            guzikTouchBlock = hitColliders[i].transform.GetComponentInChildren<GuzikTouchBlock>();

                            if (guzikTouchBlock != null)
                            {
                                guzikTouchBlock.SetAttachedConnectionLine(this);

                                break;
                            }
                        }
                    }
                }
            }

            // The terminator's own collider is switched off after the search, so it no longer
            // appears in raycasts or overlaps.
            collider.enabled = false;
        }
    }

    public void CheckIsVisible()
    {
        IsVisible();
    }

    // Update is called once per frame
    void Update () {

	}

    /// <summary>
    /// Rotates this line when it is rotatable and forwards the click to the bound Guzik, if one
    /// exists. Unlike OnClick, this path does not check isVisible.
    /// </summary>
    public void CallOnMouseClick()
    {
        OnMouseDownX();

        if (guzikTouchBlock != null)
        {
            guzikTouchBlock.GetGuzik().OnClickExternalCall();
        }
    }

    /// <summary>
    /// Starts a closure check from this line and collects every reached line through
    /// CheckNodesClosed. If the manager's state is still true afterwards, no unpaired node was met:
    /// the marks are reset and UnLockGuziki runs. Otherwise every collected line is locked and its
    /// glow fades out. At the end the marks are reset and the state is set back to true for the
    /// next check. Terminators and already-checked lines return at once.
    /// </summary>
    public void CheckLinesClosed()
    {
        if (isTerminator)
        {
            return;
        }

        if (WasChecked())
        {
            return;
        }

        SetWasChecked(true);

        List<ConnectionLine> foundLines = new List<ConnectionLine>();

        bool allNodesConnected = true;

        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].GetConnectionLineParent().CheckNodesClosed(ref allNodesConnected, ref foundLines);
        }

        if (FeatureConnectionsLineManager.Get().GetCheckedConnectionState())
        {
            FeatureConnectionsLineManager.Get().ResetWasChecked();

            UnLockGuziki();
        }
        else
        {
            for (int i = 0; i < foundLines.Count; i++)
            {
                foundLines[i].LockGuzik();
            }
        }
        FeatureConnectionsLineManager.Get().ResetWasChecked();
        FeatureConnectionsLineManager.Get().SetCheckedConnectionState(true);
    }

    /// <summary>
    /// Depth-first walk. Each unvisited node is marked and its line is added to the list once. An
    /// unpaired node sets the manager's state to false; a paired node continues the walk into its
    /// partner's line. CheckLinesClosed reads the manager's state, not allNodesPaired.
    /// </summary>
    public void CheckNodesClosed(ref bool allNodesPaired, ref List<ConnectionLine> connectionLines)
    {
        for (int i = 0; i < nodes.Length; i++)
        {
            if (!nodes[i].WasChecked())
            {
                nodes[i].SetWasChecked(true);

                allNodesPaired = nodes[i].IsConnected();

                if (!connectionLines.Contains(nodes[i].GetConnectionLineParent()))
                {
                    connectionLines.Add(nodes[i].GetConnectionLineParent());
                }

                if (!allNodesPaired)
                {
                    FeatureConnectionsLineManager.Get().SetCheckedConnectionState(false);
                }
                else
                {
                    nodes[i].GetConnectedNode().GetConnectionLineParent().CheckNodesClosed(ref allNodesPaired, ref connectionLines);
                }
            }
        }
    }

    /// <summary>
    /// A terminator marks its touch block connected and unblocked. Unlocking then spreads through
    /// the nodes' lines, and this line's glows fade in.
    /// </summary>
    public void UnLockGuziki()
    {
        if (isTerminator)
        {
            guzikTouchBlock.SetIsConnected(true);
            guzikTouchBlock.SetBlockModeTo(false);
        }

        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].GetConnectionLineParent().UnLockGuzikiForward();
        }

        GlowLines();
    }

    void GlowLines()
    {
        for (int i = 0; i < cylinderGlows.Length; i++)
        {
            cylinderGlows[i].FadeIn();
        }

        for (int i = 0; i < lineGlows.Length; i++)
        {
            lineGlows[i].FadeIn();
        }
    }

    void UnGlowLines()
    {
        for (int i = 0; i < lineGlows.Length; i++)
        {
            lineGlows[i].FadeOut();
        }

        // some of the rotatable connections does not have cylinders/caps
        if (cylinderGlows != null)
        {
            for (int i = 0; i < cylinderGlows.Length; i++)
            {
                cylinderGlows[i].FadeOut();
            }
        }
    }

    /// <summary>
    /// Locks one line: a bound terminator block is marked not connected and blocked, and the glows
    /// fade out.
    /// </summary>
    public void LockGuzik()
    {
        if (isTerminator && guzikTouchBlock != null)
        {
            guzikTouchBlock.SetIsConnected(false);
            guzikTouchBlock.SetBlockModeTo(true);
        }

        UnGlowLines();
    }

    /// <summary>
    /// Spreads unlocking across paired nodes. When a node's line is a terminator, this line unlocks
    /// its own bound block, if any, and glows. Marked nodes are skipped, so loops in the graph end.
    /// </summary>
    public void UnLockGuzikiForward()
    {
        for (int i = 0; i < nodes.Length; i++)
        {
            if (!nodes[i].WasChecked())
            {
                nodes[i].SetWasChecked(true);

                if (nodes[i].GetConnectionLineParent().IsTerminator())
                {
                    if (guzikTouchBlock != null)
                    {
                        guzikTouchBlock.SetIsConnected(true);
                        guzikTouchBlock.SetBlockModeTo(false);
                    }

                    GlowLines();
                }

                nodes[i].GetConnectedNode().GetConnectionLineParent().UnLockGuzikiForward();
            }
        }


    }

    /// <summary>
    /// Walks the connected graph, marking each node once and passing didWeClickOnButton along. A
    /// terminator marks itself checked first. The marks are reset through the manager when the walk
    /// ends.
    /// </summary>
    public void PressConnectedButtons(bool didWeClickOnButton)
    {
        if (isTerminator)
        {
            Debug.Log("guzikTouchBlock OFFFFFF");
            SetWasChecked(true);
        }

        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].GetConnectionLineParent().PressConnectedButtonsForward(didWeClickOnButton);
        }

        FeatureConnectionsLineManager.Get().ResetWasChecked();
    }

    public void PressConnectedButtonsForward(bool didWeClickOnButton)
    {
        for (int i = 0; i < nodes.Length; i++)
        {
            if (!nodes[i].WasChecked())
            {
                nodes[i].SetWasChecked(true);

                nodes[i].GetConnectedNode().GetConnectionLineParent().PressConnectedButtonsForward(didWeClickOnButton);
            }
        }
    }

    public bool IsTerminator()
    {
        return isTerminator;
    }

    /// <summary>
    /// Ignored during a turn or on fixed lines. When shouldAdjustDownPosition is set, every
    /// LineHalfScript updates its down positions before the turn. The line then turns 90 degrees
    /// about local Y over 0.3 s with InOutElastic easing, plays a sound and pushes the child piece.
    /// </summary>
    void OnMouseDownX()
    {
        if (isRotating)
        {
            return;
        }

        if (isRotable)
        {
            if (shouldAdjustDownPosition)
            {
                for (int i = 0; i < lineHalfs.Length; i++)
                {
                    lineHalfs[i].UpdateDownPositionsBeforeRotate();
                }
            }

            isRotating = true;
            transform.DOLocalRotateQuaternion(transform.localRotation * Quaternion.Euler(new Vector3(0.0f, 90.0f, 0.0f)), 3.0f / 10.0f).SetEase(Ease.InOutElastic).OnComplete(OnRotationComplete);

            MasterAudio.PlaySound(AudioConfig.ROTATE_LEFT, 0.4f, 1.3f, 0, null, false, false);
            podkladka.PushInOut();
        }
    }

    /// <summary>
    /// Connections are recomputed only once the turn has ended, since node overlaps depend on the
    /// final pose. isRotating is cleared after the update, so no new turn starts before it.
    /// </summary>
    void OnRotationComplete()
    {
        FeatureConnectionsLineManager.Get().UpdateNodeConnections();

        isRotating = false;
    }
}
