/*
 * A touchable control that, when clicked, makes every TumblingCube found at Awake go in its
 * direction and briefly squashes itself along X. A click does nothing while any cube is tumbling,
 * while a level animates in or out, or once the level is complete. At Start it spawns a
 * TouchDetector child loaded from Resources.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class Guzik_BoxControl : MonoBehaviour , ITouchable
{
    private TumblingCube[] tumblingCubes;
    private TouchDetector touchDetector;

    public void SetTouchDetector(TouchDetector touchDetectorIn)
    {
        touchDetector = touchDetectorIn;
    }

    void Start()
    {
        GameObject detectorPrefab = Resources.Load("Prefabs/TouchDetector",typeof(GameObject)) as GameObject;
        // With a parent given, the position is in world space, so the detector spawns at the world
        // origin and is then scaled to 0.5, 1.5, 1.5.
        GameObject touchDetectorInstance = Instantiate(detectorPrefab, Vector3.zero,transform.rotation,transform);
        touchDetectorInstance.transform.localScale = new Vector3(0.5f,1.5f, 1.5f);
    }

    void Awake()
    {
        tumblingCubes = FindObjectsOfType<TumblingCube>();
    }
	
    public void OnClick()
    {
        OnMouseDownX();
    }

    public Transform GetTransform()
    {
        return transform;
    }

    /// <summary>
    /// Checks every cube with no early exit and returns true if any one of them is tumbling.
    /// </summary>
    public bool AreTumbling()
    {
        bool result = false;
        for (int i = 0; i < tumblingCubes.Length; i++)
        {
            if (tumblingCubes[i].GetIsTumbling())
            {
                result = true;
            }
        }

        return result;
    }

    void OnMouseDownX()
    {
        if(AreTumbling())
        {
            return;
        }
        if(FloatingAnimation.Get().IsAnimatingLevelInOut())
        {
            return;
        }
        if(SolutionManager.Get().IsLevelComplete())
        {
            return;
        }

        for (int i = 0; i < tumblingCubes.Length; i++)
        {
            tumblingCubes[i].GoDirection();
        }
        
        Sequence s = DOTween.Sequence();
        // Shrinks to 0.07 and then grows to 0.35, each step taking 0.1 seconds. It ends at 0.35
        // whatever the starting X scale was.
        s.Append(transform.DOScaleX(0.07f, 0.1f));
        s.Append(transform.DOScaleX(0.35f, 0.1f));
    }
}
