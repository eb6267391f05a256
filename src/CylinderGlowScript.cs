/*
 * Fades a glow on a cylinder. Awake puts in the connected material and sets its _Color at once to
 * the faded-out value. FadeIn tweens _Color to the glow colour in 0.2 s. FadeOut tweens back and
 * then puts the not-connected material in.
 */
using UnityEngine;

using DG.Tweening;

public class CylinderGlowScript : MonoBehaviour {

    MeshRenderer renderer;

    Color colorFadeIn;
    Color colorFadeOut;

    Material fadeInMaterial;
    Material basicMaterial;

    // Use this for initialization
    void Awake() {
        renderer = GetComponent<MeshRenderer>();

        colorFadeIn = ColorHelper.hexToColor("EAD0627D");

        colorFadeOut = ColorHelper.hexToColor("EAE76200");

        basicMaterial = Resources.Load("Materials/ConnectionLineNOT_CONNECTED", typeof(Material)) as Material;
        fadeInMaterial = Resources.Load("Materials/ConnectionLineCONNECTED", typeof(Material)) as Material;

        renderer.material = fadeInMaterial;

        renderer.material.DOColor(colorFadeOut, "_Color", 0.0f);
    }

    // Update is called once per frame
    void Update () {     
    }

    public void FadeIn()
    {
        // Killing running tweens on the material stops a half-finished fade, and its pending
        // material swap, from competing with the new one.
        renderer.material.DOKill();

        renderer.material.DOColor(colorFadeIn, "_Color", 0.2f);
    }

    public void FadeOut()
    {
        renderer.material.DOKill();

        renderer.material.DOColor(colorFadeOut, "_Color", 0.2f).OnComplete(RevertToBasicMaterial);
    }

    void RevertToBasicMaterial()
    {
        renderer.material = basicMaterial;
    }
}
