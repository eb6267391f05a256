/*
 * Positions one half of a connection line. Awake finds the child cylinder and sphere and spawns a
 * CylinderGlow child. Start hides the renderer, tints it, sets the positions and places the glow
 * differently on terminator lines. The rounded up vector of the transform is compared with fixed
 * test vectors to choose a down or normal position for the cylinder and sphere, either at once or
 * 0.15 s later before a rotation.
 */
using UnityEngine;
using DG.Tweening;

public class LineHalfScript : MonoBehaviour {
    private SpriteRenderer spriteRenderer;
    public Vector3 currentUp;

    private Vector3 downTester;
    private Vector3 rightTester;

    private CylinderScript cylinder;
    private SphereOutScript sphereOut;

    private GameObject myCylinderGlow;

    private void Awake() {
        cylinder = GetComponentInChildren<CylinderScript>();
        sphereOut = GetComponentInChildren<SphereOutScript>();
        // Fixed up-vector patterns. They are matched exactly against the up vector after each
        // component is passed through MathHelper.Round with argument 1.
        downTester = new Vector3(0f, -0.7f, -0.7f);
        rightTester = new Vector3(0.7f, 0.5f, -0.5f);

        spriteRenderer = GetComponent<SpriteRenderer>();

        GameObject g = (GameObject)Resources.Load("Prefabs/CylinderGlow", typeof(GameObject));
        // Start later overwrites this glow's local position, depending on whether the line is a
        // terminator.
        myCylinderGlow = Instantiate(g, new Vector3(0, 0.25f, 0), transform.rotation, transform);
    }

    void Start () {
        spriteRenderer.sortingOrder = 1;
        spriteRenderer.material.DOColor(ColorHelper.hexToColor(ColorConfig.CONNECTION_LINE_TOUCH_LOCK), 0f);

        // disable line unlit by default (enable it in animating method)
        spriteRenderer.enabled = false;

        UpdateDownPositions();

        // A ConnectionLine must sit on the grandparent, since its IsTerminator result is used
        // unchecked.
        ConnectionLine parent = transform.parent.parent.GetComponent<ConnectionLine>();

        if (parent.IsTerminator()) {
            myCylinderGlow.transform.localPosition = new Vector3(0, 0.364f, 0);
            myCylinderGlow.transform.localScale = new Vector3(0.07f, 0.14f, 0.07f);
        } else {
            myCylinderGlow.transform.localPosition = new Vector3(0f, 0.25f, 0);
        }
    }

    public void UpdateDownPositions() {
        // Without a cylinder child there is nothing to position. The sphere is assumed to be
        // present whenever the cylinder is.
        if (cylinder == null) {
            return;
        }

        currentUp = new Vector3(MathHelper.Round(transform.up.x, 1), MathHelper.Round(transform.up.y, 1), MathHelper.Round(transform.up.z, 1));

        // Vector3.Equals compares components exactly, which is why the up vector is rounded first.
        if (currentUp.Equals(downTester)) {
            cylinder.SetDownPosition();
            sphereOut.SetDownPosition();
        } else {
            cylinder.SetNormalPosition();
            sphereOut.SetNormalPosition();
        }
    }

    /// <summary>
    /// Decides from the up vector before the rotation: a match with rightTester selects the down
    /// position, anything else the normal one, and the change is applied 0.15 s later.
    /// </summary>
    public void UpdateDownPositionsBeforeRotate() {
        if (cylinder == null) {
            return;
        }

        currentUp = new Vector3(MathHelper.Round(transform.up.x, 1), MathHelper.Round(transform.up.y, 1), MathHelper.Round(transform.up.z, 1));

        if (currentUp.Equals(rightTester)) {
            StartCoroutine(UpdatePositionsDelayCO(true));
        } else {
            StartCoroutine(UpdatePositionsDelayCO(false));
        }
    }

    private System.Collections.IEnumerator UpdatePositionsDelayCO(bool downPosition) {
        yield return new WaitForSeconds(0.15f);
        if (downPosition) {
            cylinder.SetDownPosition();
            sphereOut.SetDownPosition();
        } else {
            cylinder.SetNormalPosition();
            sphereOut.SetNormalPosition();
        }
    }

    void Update () {

    }
}
