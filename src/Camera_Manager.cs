/*
 * Lazily found singleton that maps the active camera's tag to a world number and to one of three
 * parent transforms. The camera starts as the Camera on this object and can be replaced with
 * SetActiveCamera.
 */
using UnityEngine;

public class Camera_Manager : MonoBehaviour
{
    private static Camera_Manager instance;
    private Camera activeCamera;
    public Transform par1;
    public Transform par2;
    public Transform par3;

    public static Camera_Manager Get()
    {
        if (instance == null)
        {
           
            instance =(Camera_Manager)FindObjectOfType(typeof(Camera_Manager));
        }

        return instance;
    }

   

    public void Awake()
    {
        this.activeCamera = GetComponent<Camera>();
    }

    public void SetActiveCamera(Camera cam)
    {
        this.activeCamera = cam;
    }


    public int GetCurrentWorld()
    {
        if (this.activeCamera.CompareTag("Cam_1"))
        {
            return 1;
        }
        else if (this.activeCamera.CompareTag("Cam_2"))
        {
            return 2;
        }
        else if (this.activeCamera.CompareTag("Cam_3"))
        {
            return 3;
        }

        // Any tag other than Cam_1 to Cam_3 falls back to world 1.
        return 1;
    }

    public Transform GetCurrentPar() {
        if (this.activeCamera.CompareTag ("Cam_1")) {
            return par1;
        } else if (this.activeCamera.CompareTag ("Cam_2")) {
            return par2;
        } else if (this.activeCamera.CompareTag ("Cam_3")) {
            return par3;
        }

        // An unknown tag gives null here, so GetGuzikiOnScreen needs the active camera tagged
        // Cam_1, Cam_2 or Cam_3.
        return null;
    }

    public bool IsPortalLevel()
    {
        // Searches the whole scene on each call; one Guzik_Portal anywhere is enough to make this
        // a portal level.
        Guzik_Portal[] guzikPortalList = FindObjectsOfType<Guzik_Portal>();
        if (guzikPortalList.Length > 0) {
            return true;
        }
        return false;
    }

    public Guzik[] GetGuzikiOnScreen()
    {
        // Lists Guzik components under the parent picked for the active camera's tag.
        return GetCurrentPar().GetComponentsInChildren<Guzik>();
    }


    public Camera GetActiveCamera()
    {
        return activeCamera;
    }
}
