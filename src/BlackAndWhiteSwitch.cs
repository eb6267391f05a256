/*
 * Touchable switch that, on click, spins itself 180 degrees about its local Y axis over 0.2 s. It
 * also tells every BoxScript found at Awake, and the arrow, shape and order feature managers, to
 * switch black and white. The block flag is set before the tween and cleared when it completes, so
 * clicks during the spin are dropped. Clicks are also ignored during level in/out animation, after
 * the level is complete, and while the switch is hidden in the inner cube. While hidden its scale
 * is zero, and it is later tweened back to the scale saved in Awake.
 */
using UnityEngine;
using DG.Tweening;

public class BlackAndWhiteSwitch : MonoBehaviour, ITouchable {

    public Transform rotateTrans;

    Transform originalParent;
    Transform originalRotateTransParent;
    GameObject newParent;

    float rotationAngle = 90;
    Vector3 originalScale;
    bool isHiddenInInnerCube = false;
    public bool is180 = false;
    BoxScript[] boxes;
    bool block = false;

    TouchDetector touchDetector;

    public void SetTouchDetector(TouchDetector touchDetectorIn)
    {
        touchDetector = touchDetectorIn;
    }

    void Awake()
    {
        originalScale = transform.localScale;

        GameObject touchDetectorRes = (GameObject)Resources.Load("Prefabs/TouchDetector", typeof(GameObject));
        GameObject newTouchDetector = Instantiate(touchDetectorRes, Vector3.zero, transform.rotation, transform);
        newTouchDetector.transform.localScale = new Vector3(1.25f, 0.5f, 1.25f);

    

        // Boxes are collected only once, so BoxScripts created after Awake are not switched.
        boxes = FindObjectsOfType<BoxScript>();
    }

    public void OnClick() {
        OnMouseDownX();
    }

    public Transform GetTransform()
    {
        return transform;
    }

    void OnMouseDownX()
    {
        if (FloatingAnimation.Get ().IsAnimatingLevelInOut () || isHiddenInInnerCube || SolutionManager.Get ().IsLevelComplete() || block) {
            return;
        }

        Quaternion qtn = transform.localRotation * Quaternion.Euler(0, 180f, 0);

        block = true;
        transform.DOLocalRotateQuaternion(qtn, 0.2f)
           .OnComplete(UnBlock);

        for (int i = 0; i < boxes.Length; i++)
            boxes[i].SwitchBlackAndWhite();

        FeatureArrowManager.Get().SwitchBlackAndWhite();
        FeatureShapeManager.Get().SwitchBlackAndWhite();
        FratureOrderManager.Get().SwitchBlackAndWhite();
    }

    void UnBlock()
    {
        block = false;
    }


    public void DeactivateInInnerCube()
    {
        Debug.Log(transform.name + " DeactivateInInnerCube ");
        isHiddenInInnerCube = true;
        transform.localScale = Vector3.zero;
    }

    public void ActivateInInnerCube()
    {
        isHiddenInInnerCube = false;
        transform.DOScale(originalScale, 0.1f);
    }
}
