/*
 * A touchable control that rotates every TumblingCube found at Awake toward the side given by
 * left. It plays a rotate sound and a click sound and squashes itself along X. Clicks are ignored
 * while any cube is tumbling, while a level animates in or out, or once the level is complete. At
 * Start it spawns a TouchDetector child loaded from Resources.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class Guzik_BoxDirection : MonoBehaviour , ITouchable
{
    private TumblingCube[] tumblingCubes;
    public bool left;
    private TouchDetector touchDetector;

    public void SetTouchDetector(TouchDetector touchDetectorIn)
    {
        touchDetector = touchDetectorIn;
    }

    void Awake()
    {
        tumblingCubes = FindObjectsOfType<TumblingCube>();
    }

    void Start()
    {
        GameObject detectorPrefab = Resources.Load("Prefabs/TouchDetector", typeof(GameObject)) as GameObject;
        GameObject touchDetectorInstance = Instantiate(detectorPrefab, Vector3.zero, transform.rotation, transform);
        // The spawned detector sits at the world origin and is scaled to 0.7, 1.5, 1.5.
        touchDetectorInstance.transform.localScale = new Vector3(0.7f, 1.5f, 1.5f);
    }

    public void OnClick()
    {
        OnMouseDownX();
    }

    public Transform GetTransform()
    {
        return transform;
    }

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
        // If any guard matches, the method returns before the rotation, the sounds and the tween.
        if (AreTumbling())
        {
            return;
        }
        if (FloatingAnimation.Get().IsAnimatingLevelInOut())
        {
            return;
        }
        if (SolutionManager.Get().IsLevelComplete())
        {
            return;
        }

        for (int i = 0; i < tumblingCubes.Length; i++)
        {
            // Every cube gets the same direction flag.
            tumblingCubes[i].Rotate(left);
        }

		MasterAudio.PlaySound(AudioConfig.TUMBLING_ROTATE, 0.3f, 0.8f);
		MasterAudio.PlaySound(AudioConfig.AOG_CLICK_3, 0.6f, 0.8f);

		Sequence s = DOTween.Sequence();
        s.Append(transform.DOScaleX(0.07f, 0.1f));
        s.Append(transform.DOScaleX(0.35f, 0.1f));
    }
}
