/*
 * Switches a box between a dark look and a white look by tweening four shader colours. Start loads
 * two reference materials from Resources. SwitchBlackAndWhite flips isBlack and tweens the colours
 * toward the target material's values: on the child INSIDER renderer if it exists, otherwise on
 * this object's own renderer. It then has every Guzik below the box re-check the box state through
 * DetectAndSetBlackBox. CallToggleBlackBoxInEditor only logs which way a switch would go.
 */
using UnityEngine;

using DG.Tweening;

[System.Serializable]
public class BoxScript : MonoBehaviour {

    /// <summary>
    /// Used only as colour sources and never assigned to a renderer; they are loaded in Start, so
    /// SwitchBlackAndWhite depends on Start having run.
    /// </summary>
    Material materialBoxDark;
    Material materialBoxWhite;

    [SerializeField] bool isBlack = false;


    /// <summary>
    /// Shader property names; each is read from the source material and tweened on the target, so
    /// both shaders must define all four.
    /// </summary>
    string FRONT_COLOR = "_FrontColor";
    string TOP_COLOR = "_TopColor";
    string RIGHT_COLOR = "_RightColor";
    string RIM_COLOR = "_RimColor";

    public bool leaveScaleFromEditor;
    
    /// <summary>
    /// Only logs the state a switch would produce; isBlack and the colours stay as they are.
    /// </summary>
    public void CallToggleBlackBoxInEditor()
    {
        if (!isBlack)
        {
            Debug.Log("Switch to BLACK BOX");
        }
        else
        {
            Debug.Log("Switch to WHITE BOX");
        }
    }

    public void SwitchBlackAndWhite()
    {
        if (!isBlack)
        {
            isBlack = true;

            // When a child named INSIDER exists, its renderer is recoloured and this object's own
            // renderer is left alone.
            if (transform.Find("INSIDER") != null)
            {
                var tr = transform.Find("INSIDER").GetComponent<MeshRenderer>();

                // Reading .material gives the renderer its own material instance, so the 0.2 s
                // tweens recolour only this box and not the shared asset.
                tr.material.DOColor(materialBoxDark.GetColor(FRONT_COLOR), FRONT_COLOR, 0.2f);

                tr.material.DOColor(materialBoxDark.GetColor(TOP_COLOR), TOP_COLOR, 0.2f);

                tr.material.DOColor(materialBoxDark.GetColor(RIGHT_COLOR), RIGHT_COLOR, 0.2f);

                tr.material.DOColor(materialBoxDark.GetColor(RIM_COLOR), RIM_COLOR, 0.2f);

            }
            else
            {
                transform.GetComponent<MeshRenderer>().material.DOColor(materialBoxDark.GetColor(FRONT_COLOR), FRONT_COLOR, 0.2f);

                transform.GetComponent<MeshRenderer>().material.DOColor(materialBoxDark.GetColor(TOP_COLOR), TOP_COLOR, 0.2f);

                transform.GetComponent<MeshRenderer>().material.DOColor(materialBoxDark.GetColor(RIGHT_COLOR), RIGHT_COLOR, 0.2f);

                transform.GetComponent<MeshRenderer>().material.DOColor(materialBoxDark.GetColor(RIM_COLOR), RIM_COLOR, 0.2f);
            }


            Debug.Log("Switch to BLACK BOX");
        }
        else
        {
            isBlack = false;

            if (transform.Find("INSIDER") != null)
            {
                var tr = transform.Find("INSIDER").GetComponent<MeshRenderer>();

                tr.material.DOColor(materialBoxWhite.GetColor(FRONT_COLOR), FRONT_COLOR, 0.2f);

                tr.material.DOColor(materialBoxWhite.GetColor(TOP_COLOR), TOP_COLOR, 0.2f);

                tr.material.DOColor(materialBoxWhite.GetColor(RIGHT_COLOR), RIGHT_COLOR, 0.2f);

                tr.material.DOColor(materialBoxWhite.GetColor(RIM_COLOR), RIM_COLOR, 0.2f);
            }
            else
            {
                transform.GetComponent<MeshRenderer>().material.DOColor(materialBoxWhite.GetColor(FRONT_COLOR), FRONT_COLOR, 0.2f);

                transform.GetComponent<MeshRenderer>().material.DOColor(materialBoxWhite.GetColor(TOP_COLOR), TOP_COLOR, 0.2f);

                transform.GetComponent<MeshRenderer>().material.DOColor(materialBoxWhite.GetColor(RIGHT_COLOR), RIGHT_COLOR, 0.2f);

                transform.GetComponent<MeshRenderer>().material.DOColor(materialBoxWhite.GetColor(RIM_COLOR), RIM_COLOR, 0.2f);

            }

            Debug.Log("Switch to WHITE BOX");
        }

        // Children are told only after isBlack has changed, so any call to IsBlack made during
        // DetectAndSetBlackBox returns the new state.
        Guzik[] guziki = GetComponentsInChildren<Guzik>();

        for (int i = 0; i < guziki.Length; i++)
        {
            guziki[i].DetectAndSetBlackBox();
        }
    }

    public bool IsBlack()
    {
        return isBlack;
    }

    // Use this for initialization
    void Start () {

        // Resources.Load returns null when no asset exists at the given path inside a Resources
        // folder.
        materialBoxDark = Resources.Load("Materials/boxoBlack", typeof(Material)) as Material;
        materialBoxWhite= Resources.Load("Materials/boxo", typeof(Material)) as Material;
    }

    // Update is called once per frame
    void Update () {
		
	}
}
