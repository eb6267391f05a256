/*
 * Gives a quick press effect. PushInOut shrinks X and Z scale to 0.8 over 0.1 s, and when the Z
 * tween ends PushOut returns both to 1 over 0.1 s.
 */
using UnityEngine;

using DG.Tweening;

public class ConnectionLinePodkladka : MonoBehaviour {

    float originalLocalPositionY;
    bool isVisible;

	// Use this for initialization
	void Start () {
        originalLocalPositionY = transform.localPosition.y;
	}

    public void PushInOut()
    {
        transform.DOScaleX(0.8f, 1.0f / 10.0f);
        transform.DOScaleZ(0.8f, 1.0f / 10.0f).OnComplete(PushOut);
    }

    void PushOut()
    {
        transform.DOScaleX(1.0f, 1.0f / 10.0f);
        transform.DOScaleZ(1.0f, 1.0f / 10.0f);
    }
}
