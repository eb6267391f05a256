/*
 * Gives an ITouchable in its parents a separate box-collider hit area. Awake registers the
 * detector with that touchable, zeroes its local position, then moves it under the touchable's
 * parent while keeping its world position, so it becomes a sibling at the same spot. TouchManager
 * forwards clicks through OnClickExternalCall, and Enable or Disable decide whether rays can hit
 * the collider.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchDetector : MonoBehaviour
{

    private ITouchable guzik;
    private BoxCollider collider;
    public Vector3 originalScale;

    void Awake()
    {
        collider = GetComponent<BoxCollider>();

        guzik = GetComponentInParent<ITouchable>();

        guzik.SetTouchDetector(this);

        transform.localPosition = Vector3.zero;
        transform.parent = guzik.GetTransform().parent;

        transform.tag = LayersAndTags.Tag.TOUCH_DETECTOR;
    }

    public void OnClickExternalCall()
    {
        guzik.OnClick();
    }

    public void Disable()
    {
        collider.enabled = false;
    }

    public void Enable()
    {
        collider.enabled = true;
    }


    void Start()
    {
    }

    public ITouchable GetGuzik()
    {
        return guzik;
    }

    void Update()
    {

    }

}
