/*
 * On screens narrower than 16:9, enlarges an orthographic camera's size so the horizontal extent
 * matches a 16:9 layout. Awake also stores this component in the static instance.
 */
using UnityEngine;

public class CameraRatioScript : MonoBehaviour {

    public static CameraRatioScript instance;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start () {
        float targetRatio = 1.77777778f;
        float screenRatio = (float)Screen.width / Screen.height;

        float ratio = screenRatio / targetRatio;

        Camera c = GetComponent<Camera>();

        if (ratio < 1)
        {
            // Example: on 4:3 the screen ratio is 1.333, so the size is multiplied by
            // 1.7778/1.3333 = 1.333 and a size of 5 becomes about 6.67. Screens at 16:9 or wider
            // keep their size.
            c.orthographicSize = c.orthographicSize * (targetRatio / screenRatio);
        }
    }
}
