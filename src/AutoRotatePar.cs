/*
 * Spins the object about its local Y axis for as long as it exists. Start flips the sign of
 * direction when reverseAnimation is set and starts a coroutine. The coroutine waits startDelay
 * seconds and then calls AnimateLoop, which chains short DOTween rotations that each restart it on
 * completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


using DG.Tweening;

public class AutoRotatePar : MonoBehaviour
{
    public enum EAnimationType
    {
        ROTATION, MOVE
    }

    public EAnimationType animationType;

    public bool reverseAnimation;

    public float startDelay;

    /// <summary>
    /// Sign of each rotation step; Start changes it to -1 when reverseAnimation is true.
    /// </summary>
    int direction = 1;

    // Use this for initialization
    void Start()
    {
        if (reverseAnimation)
        {
            direction *= -1;
        }

        StartCoroutine(StartAnimationCO());
    }

    IEnumerator StartAnimationCO()
    {
        yield return new WaitForSeconds(startDelay);

        AnimateLoop();
    }

    void AnimateLoop()
    {
        switch (animationType)
        {
            case EAnimationType.ROTATION:

                // Each step turns 5 degrees in 0.1 s with linear easing, so the object turns 50
                // degrees per second. The step is multiplied onto the current localRotation, and
                // OnComplete calls AnimateLoop again to chain the next step.
                transform.DOLocalRotateQuaternion(transform.localRotation * Quaternion.Euler(new Vector3(0.0f, 5 * direction, 0.0f)), 1.0f / 10.0f).SetEase(Ease.Linear).OnComplete(AnimateLoop);

                break;
        }


    }

    // Update is called once per frame
    void Update()
    {

    }
}
