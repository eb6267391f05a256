using UnityEngine;
using DG.Tweening;

//SCALES IN WHEN APPEARS ON THE SOLUTION PREVIEW CAMERA
public class ShadowScaleTween : MonoBehaviour {

    private Vector3 myscale;
    private Sequence scaleSequence;

	// Use this for initialization
	void Start () {
        myscale = transform.localScale;
        // Starts near zero; the scale read just before is the target for ScaleIn and the pulse.
        transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
    }
	
    public void ScaleIn() {
        transform.DOScale(myscale, 3f).OnComplete(scale);
    }

    void scale()
    {
        // Every level animator scales in, so an earlier pulse is replaced rather than doubled.
        scaleSequence.Kill();
        scaleSequence = DOTween.Sequence();
        scaleSequence.SetEase(Ease.Linear);
        scaleSequence.SetLoops(-1);
        // Pulses 0.1 below full size on each axis and back, 10 s a cycle, repeating until killed.
        scaleSequence.Append(transform.DOScale(new Vector3(myscale.x - 0.1f, myscale.y - 0.1f, myscale.z - 0.1f), 5f));
        scaleSequence.Append(transform.DOScale(myscale, 5f));
    }

    public void EndAnimation() {
        // Stops the pulse, ends at 0.01 rather than zero, then deactivates the object.
        scaleSequence.Kill();
        transform.DOScale(0.01f, 2.5f).OnComplete(OnScaleOutComplete);
    }

    void OnScaleOutComplete()
    {
        gameObject.SetActive(false);
    }
}
