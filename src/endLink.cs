/*
 * Opens an external web page in a new browser window when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class endLink : MonoBehaviour
{
    void Start ()
    {
	}

    void OnMouseDown()
    {
        Application.ExternalEval("window.open(\"http://tilecube.example\")");
    }
}
