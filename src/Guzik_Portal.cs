/*
 * Implements a clickable portal that swaps rendering between two tagged cameras. Awake picks the
 * camera pair by portalType and spawns a TouchDetector child. A click is ignored while a level
 * animation or a teleport is running; otherwise it plays sounds and squashes and restores the X
 * scale. Teleport then swaps the enabled camera, tells Camera_Manager, sets background music for
 * the current world and blinks the camera. It allows clicks again after half a second. ColorSwitch
 * alternates the outer material.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class Guzik_Portal : MonoBehaviour, ITouchable {

    /// <summary>
    /// 1, 2 and 3 pick the camera tags Cam_1/Cam_2, Cam_1/Cam_3 and Cam_2/Cam_3, with matching
    /// teleport materials. Other values leave the inspector cameras in place and load no materials.
    /// </summary>
    public int portalType;
    public Camera cam1;
    public Camera cam2;

    private Material color_In;
    private Material color_Out;
    private Material myMaterial;
    private bool switched;
    private Renderer inside;
    private Renderer outside;

    /// <summary>
    /// Set on click and cleared 0.5 s after Teleport, so clicks stay blocked through the squash
    /// animation and the camera swap.
    /// </summary>
    private bool isTeleporting;
    private TouchDetector touchDetector;

    public void SetTouchDetector(TouchDetector touchDetectorIn) {
        touchDetector = touchDetectorIn;
    }

    private void Awake() {
        AssignCameras();

        GameObject g = (GameObject)Resources.Load("Prefabs/TouchDetector", typeof(GameObject));
        GameObject go = Instantiate(g, Vector3.zero, transform.rotation, transform);
        // Scales the spawned TouchDetector to 0.5 by 1.25 by 1.25 of the portal's scale.
        go.transform.localScale = new Vector3(0.5f, 1.25f, 1.25f);
    }

    private void AssignCameras() {
        // If several cameras share a tag, the last one found in the array wins.
        Camera[] cameras = FindObjectsOfType<Camera>();

        if (portalType == 1) {
            for (int i = 0; i < cameras.Length; i++) {
                if (cameras[i].CompareTag("Cam_1")) cam1 = cameras[i];
                if (cameras[i].CompareTag("Cam_2")) cam2 = cameras[i];
            }
        } else if (portalType == 2) {
            for (int i = 0; i < cameras.Length; i++) {
                if (cameras[i].CompareTag("Cam_1")) cam1 = cameras[i];
                if (cameras[i].CompareTag("Cam_3")) cam2 = cameras[i];
            }
        } else if (portalType == 3) {
            for (int i = 0; i < cameras.Length; i++) {
                if (cameras[i].CompareTag("Cam_2")) cam1 = cameras[i];
                if (cameras[i].CompareTag("Cam_3")) cam2 = cameras[i];
            }
        }
    }

    /// <summary>
    /// Reloads both materials on each call, then alternates between them. With portalType 2, the
    /// first call applies Guzik_Teleport_1, the second Guzik_Teleport_3, the third Teleport_1
    /// again.
    /// </summary>
    public void ColorSwitch() {
        outside = transform.Find("Outside").GetComponentInChildren<Renderer>();

        if (portalType == 1) {
            color_In = (Material)Resources.Load("Guzik_Teleport_1", typeof(Material));
            color_Out = (Material)Resources.Load("Guzik_Teleport_2", typeof(Material));
        } else if (portalType == 2) {
            color_In = (Material)Resources.Load("Guzik_Teleport_1", typeof(Material));
            color_Out = (Material)Resources.Load("Guzik_Teleport_3", typeof(Material));
        } else if (portalType == 3) {
            color_In = (Material)Resources.Load("Guzik_Teleport_2", typeof(Material));
            color_Out = (Material)Resources.Load("Guzik_Teleport_3", typeof(Material));
        }

        if (!switched) {
            outside.material = color_In;
            switched = true;
        } else {
            outside.material = color_Out;
            switched = false;
        }
    }

    private void Teleport() {
        // Whichever camera is enabled is turned off and the other turned on. If neither is
        // enabled, nothing swaps, but the music and blink steps still run.
        if (cam1.enabled == true) {
            cam1.enabled = false;
            cam2.enabled = true;

            Camera_Manager.Get().SetActiveCamera(cam2);
        } else if (cam2.enabled == true) {
            cam1.enabled = true;
            cam2.enabled = false;

            Camera_Manager.Get().SetActiveCamera(cam1);
        }

        // Uses the world that Camera_Manager reports after SetActiveCamera. World 1 stops both
        // tracks, world 2 plays WORLD_BG_1 at 0.45 volume, and world 3 plays WORLD_BG_2.
        switch (Camera_Manager.Get().GetCurrentWorld()) {
            case 1:
                MasterAudio.StopAllOfSound(AudioConfig.WORLD_BG_1);
                MasterAudio.StopAllOfSound(AudioConfig.WORLD_BG_2);
                break;
            case 2:
                MasterAudio.StopAllOfSound(AudioConfig.WORLD_BG_2);
                MasterAudio.PlaySound(AudioConfig.WORLD_BG_1, 0.45f);
                break;
            case 3:
                MasterAudio.StopAllOfSound(AudioConfig.WORLD_BG_1);
                MasterAudio.PlaySound(AudioConfig.WORLD_BG_2);
                break;
        }

        SolutionManager.Get().BlinkCamera();
        StartCoroutine(TeleportingFinished());
    }

    System.Collections.IEnumerator TeleportingFinished() {
        yield return new WaitForSeconds(0.5f);
        isTeleporting = false;
    }

    public void OnClick() {
        OnMouseDownX();
    }

    public Transform GetTransform() {
        return this.transform;
    }

    /// <summary>
    /// Squashes X to 0.07, then restores it to 0.35, each over 0.1 s, and Teleport runs when the
    /// sequence completes.
    /// </summary>
    private void OnMouseDownX() {
        if (FloatingAnimation.Get().IsAnimatingLevelInOut() || isTeleporting) return;
        MasterAudio.PlaySound(AudioConfig.NEW_WORLD, 0.75f);
        MasterAudio.PlaySound(AudioConfig.AOG_CLICK_1, 0.5f, 0.8f);

        isTeleporting = true;
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(transform.DOScaleX(0.07f, 0.1f));
        mySequence.Append(transform.DOScaleX(0.35f, 0.1f)).OnComplete(Teleport);
    }
}
