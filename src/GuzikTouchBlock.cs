/*
 * Drives a touch block on a Guzik. The block slides between a blocking and an open position with
 * DOTween and sound, and flashes a material when a blocked touch is animated. It also tracks a
 * connected flag and an attached connection line. Awake pins the local X to -0.04 and loads the
 * materials. Start finds the parent Guzik, which SetBlockModeTo notifies on every mode change.
 */
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class GuzikTouchBlock : MonoBehaviour {
    /// <summary>
    /// Starts true, so an initial SetBlockModeTo(true) does nothing; only a change of mode moves
    /// the block.
    /// </summary>
    private bool isBlockMode = true;
    /// <summary>
    /// Guards against overlapping flashes. It is set when a flash starts and cleared in
    /// MaterialBackAndUnblock.
    /// </summary>
    private bool isAnimatingBlockTouch;
    private float blockPositionX;
    private Guzik guzik;
    private bool isConnected;
    public Material basicMaterial;
    private ConnectionLine attachedConnectionLine;

    private Material flashMaterial;

    Color FrontColor;
    Color FrontColorFlashed;

    void Awake() {
        Vector3 localPos = new Vector3(-0.04f, transform.localPosition.y, transform.localPosition.z);
        transform.localPosition = localPos;

        // Read after the X has been forced, so it is always -0.04, and the open position is -0.54.
        blockPositionX = transform.localPosition.x;
        // These are the two endpoints of the _FrontColor tween on the flash material.
        FrontColor = ColorHelper.hexToColor("CA4F4F00");
        FrontColorFlashed = ColorHelper.hexToColor("FFB6B600");

        basicMaterial = (Material)Resources.Load("colorro", typeof(Material));
        flashMaterial = (Material)Resources.Load("colorro_flash", typeof(Material));
    }

    private void Start() {
        guzik = GetComponentInParent<Guzik>();
    }

    public Guzik GetGuzik() { return guzik; }

    public void SetAttachedConnectionLine(ConnectionLine connectionLineIn) {
        attachedConnectionLine = connectionLineIn;
    }

    /// <summary>
    /// Repeat calls during a flash are ignored. The renderer switches to flashMaterial and tweens
    /// _FrontColor to the bright color over 0.07 s and back over 0.12 s, about 0.19 s in all,
    /// before the basic material returns.
    /// </summary>
    public void AnimateBlockedTouch() {
        if (isAnimatingBlockTouch) {
            return;
        }
        isAnimatingBlockTouch = true;

        transform.GetComponentInChildren<Renderer>().material = flashMaterial;

        // setup sound
        MasterAudio.PlaySound(AudioConfig.AOG_CLICK_1, 0.7f, 0.25f);

        Sequence mySequence = DOTween.Sequence();

        mySequence.Append(flashMaterial.DOColor(FrontColorFlashed, "_FrontColor", 0.07f));
        mySequence.Append(flashMaterial.DOColor(FrontColor, "_FrontColor", 0.12f)).OnComplete(MaterialBackAndUnblock);
    }

    private void MaterialBackAndUnblock() {
        transform.GetComponentInChildren<Renderer>().material = basicMaterial;
        isAnimatingBlockTouch = false;
    }

    public void SetIsConnected(bool state) {
        this.isConnected = state;
    }

    public bool IsConnected() { return this.isConnected; }

    /// <summary>
    /// true slides back to blockPositionX over 0.3 s; false slides 0.5 units left, to -0.54, over
    /// 0.2 s. Before Start has run, guzik is null and the Guzik is not told.
    /// </summary>
    public void SetBlockModeTo(bool shouldBlock) {
        if (shouldBlock != isBlockMode) {
            isBlockMode = shouldBlock;

            // set block position
            if (isBlockMode) {
                transform.DOLocalMoveX(blockPositionX, 0.3f);
                MasterAudio.PlaySound(AudioConfig.GUZIK_TOUCH_BLOCK_ON);
            } else {
                transform.DOLocalMoveX(blockPositionX - 0.5f, 0.2f);
                MasterAudio.PlaySound("slide loop", 1f, 1.1f);
            }

            // refresh TouchQueue on Block change
            if (guzik != null) {
                guzik.SetTouchBlock(isBlockMode);
            }
        }
    }

    void Update() {

    }
}
