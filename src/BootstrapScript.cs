/*
 * Start-up object that sets 60 fps and single touch, keeps itself across scene loads and loads the
 * scene index saved under LAST_LEVEL, or the next build index when that reads 0 or less, as a
 * missing key does.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BootstrapScript : MonoBehaviour
{
    static BootstrapScript instance;

    public static BootstrapScript Get () {
        if (instance == null) {
            instance = (BootstrapScript)FindObjectOfType (typeof (BootstrapScript));
        }
        return instance;
    }

    void Start()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;
        StartNextLevel();
        DontDestroyOnLoad(this);
    }

    void StartNextLevel () {
        int preferenceLevel = SceneManager.GetActiveScene ().buildIndex + 1;

        if (PlayerPrefs.GetInt (PrefsConfig.LAST_LEVEL) > 0) {
            preferenceLevel = PlayerPrefs.GetInt (PrefsConfig.LAST_LEVEL);
        }

        SceneManager.LoadScene (preferenceLevel);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
