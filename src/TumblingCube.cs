/*
 * Moves a cube one step by tipping it over its bottom front edge with DOTween, or turns it 90° in
 * place about its local up axis. Before a step, short raycasts probe the cell ahead. A blocker
 * turns the step into a bounce-back animation, an unpressed Guzik is clicked partway through the
 * tumble, and an empty cell makes the cube roll 180° over the edge. Each move or turn sets
 * isTumbling and toggles the FloatingAnimation pause, and its completion callback toggles the
 * pause back and clears the flag. Until then GoDirection ignores calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;

public enum Directions { UP, DOWN, RIGHT, LEFT }

public class TumblingCube : MonoBehaviour
{
    private bool isTumbling = false;
    /// <summary>
    /// Pivot object created on every Move. The cube is parented to it while it rotates, and
    /// MoveEnded destroys it.
    /// </summary>
    private GameObject tempParent;
    public float tumblingDuration = 0.2f;
    /// <summary>
    /// Rotation that MoveEnded restores, so a 90° step moves the cube without changing its
    /// orientation. WhereAreWeUpdate may replace it before a 180° wrap.
    /// </summary>
    public Quaternion startingRotation;
    private bool willChangeUp = false;

    /// <summary>
    /// Child arrow sprite. It fades out during a successful tumble and fades back to 0.4 alpha when
    /// any move ends.
    /// </summary>
    SpriteRenderer arrow;
    public RaycastHit[] hits;
    public RaycastHit[] hits2;
    public RaycastHit[] hits3;

    public Directions whereAreWe;
    public Directions whereWeWent;
    public Directions whereWeGo;
    /// <summary>
    /// Unpressed Guzik found by the probes; PushButtonDelay clicks it while the cube is still
    /// turning.
    /// </summary>
    Guzik currentToPush;

    public float currentRotation = 0;


    private void Awake()
    {
        arrow = transform.GetComponentInChildren<SpriteRenderer>();
    }


    public void GoDirection()
    {
        if (isTumbling)
        {
            return;
        }

        Move();
    }

    public bool GetIsTumbling()
    {
        return isTumbling;
    }

    /// <summary>
    /// Turns the cube 90° about local y, negative when isLeft, over 0.2 s. SaveStartingPosition
    /// then stores the new rotation as the one later moves restore, and releases the lock.
    /// </summary>
    public void Rotate(bool isLeft)
    {
        isTumbling = true;
        FloatingAnimation.Get().ToggleFloatPause();

        int direction = 1;
        if(isLeft)
        {
            direction = -1;
        }

        transform.DOLocalRotateQuaternion(transform.localRotation * Quaternion.Euler(new Vector3(0, 90 * direction, 0)), 0.2f).OnComplete(() => SaveStartingPosition());
    }

    void SaveStartingPosition()
    {
        startingRotation = transform.localRotation;
        FloatingAnimation.Get().ToggleFloatPause();
        isTumbling = false;
    }

    void Move()
    {
        isTumbling = true;
        bool isGoodDirection = true;

        FloatingAnimation.Get().ToggleFloatPause();

        float rotationAngle = 90;

        willChangeUp = false;
        currentToPush = null;


        tempParent = new GameObject();
        tempParent.transform.SetParent(transform.parent);


        startingRotation = transform.localRotation;

        Vector3 rayDirection = transform.TransformDirection(Vector3.down);

        Vector3 rayDirection3 = transform.TransformDirection(Vector3.back) * 1f;

        MasterAudio.PlaySound(AudioConfig.AOG_CLICK_3, 0.8f, 0.8f);

        // Probes 0.6 units downward from one unit ahead along forward. The first hit that matches
        // decides the step: BOX_BLOCK, BoxControl, BoxDirection or Portal blocks it, and an
        // unpressed Guzik becomes the push target.
        hits = Physics.RaycastAll(transform.position + transform.forward, rayDirection, 0.6f);

        bool emptyHasLower = false;

        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.tag == LayersAndTags.Tag.BOX_BLOCK)
            {
                isGoodDirection = false;
                break;
            }
            else if (hits[i].transform.GetComponent<Guzik>() && !hits[i].transform.GetComponent<Guzik>().IsPressed())
            {
                currentToPush = hits[i].transform.GetComponent<Guzik>();
                break;
            }
            else if (hits[i].transform.GetComponent<Guzik_BoxControl>() || hits[i].transform.GetComponent<Guzik_BoxDirection>()
                || hits[i].transform.GetComponent<Guzik_Portal>())
            {
                currentToPush = null;
                isGoodDirection = false;
                break;
            }
        }

        print("jebane " + hits.Length);

        // Only an empty probe counts as no floor ahead; any hit, even a blocker, keeps the 90°
        // step or the bounce.
        if (hits.Length == 0)
        {
            emptyHasLower = true;
        }


        if (emptyHasLower)
        {
            rotationAngle = 180;
            willChangeUp = true;

            // For the 180° wrap, probes backward from one unit forward and one unit down, looking
            // for a button to push or a blocker.
            hits3 = Physics.RaycastAll(transform.position - transform.up + transform.forward, rayDirection3, 0.6f);



            for (int i = 0; i < hits3.Length; i++)
            {
                if (hits3[i].transform.GetComponent<Guzik>() && !hits3[i].transform.GetComponent<Guzik>().IsPressed())
                {
                    currentToPush = hits3[i].transform.GetComponent<Guzik>();
                    break;
                }
                else if (hits3[i].transform.GetComponent<Guzik_BoxControl>() || hits3[i].transform.GetComponent<Guzik_BoxDirection>()
                    || hits3[i].transform.GetComponent<Guzik_Portal>())
                {
                    currentToPush = null;
                    isGoodDirection = false;
                    break;
                }
            }
        }


        if (isGoodDirection)
        {

            MasterAudio.PlaySound(AudioConfig.TUMBLING_BOX, 0.75f, 0.9f, 0.1f);

            arrow.DOFade(0, 0.15f);


            if (willChangeUp)
            {
                WhereAreWeUpdate();
            }



            tempParent.transform.position = transform.position;
            tempParent.transform.localRotation = transform.localRotation;


            // Puts the pivot half a unit down and half a unit forward, at the bottom front edge of
            // a one-unit cube, so rotating it about local x tips the cube forward.
            tempParent.transform.position = transform.position - transform.up * 0.5f + transform.forward * 0.5f;



            transform.SetParent(tempParent.transform, true);


            // The push fires 0.07 s into the 0.2 s turn, or 0.1 s into the 0.3 s wrap.
            StartCoroutine(PushButtonDelay(rotationAngle));

            if (rotationAngle == 180)
            {

                tempParent.transform.DORotate(new Vector3(rotationAngle, 0, 0), 0.3f, RotateMode.LocalAxisAdd).OnComplete(() => MoveEnded()); ;
            }
            else
            {
                tempParent.transform.DORotate(new Vector3(rotationAngle, 0, 0), 0.2f, RotateMode.LocalAxisAdd).OnComplete(() => MoveEnded());
            }
        }
        else
        {
            print("back anim");

            tempParent.transform.position = transform.position;
            tempParent.transform.localRotation = transform.localRotation;


            tempParent.transform.position = transform.position - transform.up * 0.5f + transform.forward * 0.5f;



            transform.SetParent(tempParent.transform, true);




            // Bounce-back steps are +45°, -18°, +18° and -45°, which sum to 0°, so the cube ends
            // where it started.
            Sequence sequenceVar = DOTween.Sequence();


            sequenceVar.Append(tempParent.transform.DORotate(new Vector3(45, 0, 0), 0.1f, RotateMode.LocalAxisAdd));
            sequenceVar.SetDelay(0.1f);
            sequenceVar.Append(tempParent.transform.DORotate(new Vector3(-18, 0, 0), 0.15f, RotateMode.LocalAxisAdd));

            sequenceVar.Append(tempParent.transform.DORotate(new Vector3(18, 0, 0), 0.15f, RotateMode.LocalAxisAdd));
            // Append returns the Sequence, so OnComplete is attached to the whole sequence and
            // MoveEnded waits for all four steps.
            sequenceVar.Append(tempParent.transform.DORotate(new Vector3(-45, 0, 0), 0.1f, RotateMode.LocalAxisAdd)).OnComplete(() => MoveEnded());

        }
    }

    void Update()
    {
    }

    IEnumerator PushButtonDelay(float rotationAngle)
    {

        float time = 0.07f;

        if (rotationAngle == 180)
        {
            time = 0.1f;
        }

        yield return new WaitForSeconds(time);

        if (currentToPush != null)
        {
            currentToPush.OnClickBox();
        }

    }

    /// <summary>
    /// Undoes Move's setup in both branches. It returns the cube to the pivot's parent, destroys
    /// the pivot and snaps the rotation to startingRotation. Then it toggles floating back and
    /// clears isTumbling.
    /// </summary>
    void MoveEnded()
    {

        arrow.DOFade(0.4f, 0.15f);

        transform.parent = tempParent.transform.parent;
        Destroy(tempParent);

        transform.localRotation = startingRotation;

        FloatingAnimation.Get().ToggleFloatPause();

        isTumbling = false;
    }

    /// <summary>
    /// Runs before a 180° wrap. Compares the current local rotation, within 20°, with two reference
    /// rotations for the current face. On a match it changes face and replaces startingRotation,
    /// and MoveEnded then applies it. With no match nothing changes, and a LEFT value matches no
    /// branch.
    /// </summary>
    void WhereAreWeUpdate()
    {

        if (whereAreWe == Directions.UP)
        {
            if (Quaternion.Angle(transform.localRotation, new Quaternion(-0.7f, 0.7f, 0, 0)) < 20)
            {
                whereAreWe = Directions.RIGHT;

                startingRotation = new Quaternion(-0.5f, 0.5f, -0.5f, 0.5f);
            }
            else if (Quaternion.Angle(transform.localRotation, new Quaternion(-0.5f, 0.5f, -0.5f, -0.5f)) < 20)
            {
                whereAreWe = Directions.DOWN;

                startingRotation = new Quaternion(0.7f, 0, 0.7f, 0);
            }

        }
        else if (whereAreWe == Directions.RIGHT)
        {
            if (Quaternion.Angle(transform.localRotation, new Quaternion(0.5f, 0.5f, -0.5f, -0.5f)) < 20)
            {
                whereAreWe = Directions.UP;

                startingRotation = new Quaternion(0, 0, 0.7f, 0.7f);
            }
            else if (Quaternion.Angle(transform.localRotation, new Quaternion(0, -0.7f, 0.7f, 0)) < 20)
            {
                whereAreWe = Directions.DOWN;

                startingRotation = new Quaternion(0, 0, 1, 0);
            }
        }
        else if (whereAreWe == Directions.DOWN)
        {
            if (Quaternion.Angle(transform.localRotation, new Quaternion(0.7f, 0, -0.7f, 0)) < 20)
            {
                whereAreWe = Directions.UP;

                startingRotation = new Quaternion(-0.5f, 0.5f, 0.5f, 0.5f);
            }
            else if (Quaternion.Angle(transform.localRotation, new Quaternion(-1, 0, 0, 0)) < 20)
            {
                whereAreWe = Directions.RIGHT;

                startingRotation = new Quaternion(-0.7f, 0, 0, 0.7f);
            }
        }

    }

}
