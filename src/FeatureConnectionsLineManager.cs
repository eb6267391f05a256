/*
 * Holds one lazily found instance that gathers every ConnectionLineNode and ConnectionLine present
 * at Start and runs batch passes over them. The passes update connections, refresh line visibility
 * and clear checked flags. Objects created after Start are not part of any pass. It also keeps a
 * shared checked-connection flag that other code reads and sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeatureConnectionsLineManager : MonoBehaviour
{
    private static FeatureConnectionsLineManager instance;
    
    ConnectionLineNode[] nodes;
    ConnectionLine[] connectionLines;
    public bool checkedConnectionState = true;

    public static FeatureConnectionsLineManager Get()
    {
        if (instance == null)
        {
            // Found by a scene search on the first call; stays null if no such object exists.
            instance = FindObjectOfType<FeatureConnectionsLineManager>();
        }
        return instance;
    }

    public bool GetCheckedConnectionState()
    {
        return checkedConnectionState;
    }

    public void SetCheckedConnectionState(bool state)
    {
        checkedConnectionState = state;
    }

    void Start ()
    {
        nodes = FindObjectsOfType<ConnectionLineNode>();
        connectionLines = FindObjectsOfType<ConnectionLine>();
    }

    /// <summary>
    /// Start must have run first, because the arrays are null until it fills them. Nodes are
    /// updated before lines.
    /// </summary>
    public void UpdateNodeConnections()
    {
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].CheckIsConnected();
        }
        for (int i = 0; i < connectionLines.Length; i++)
        {
            connectionLines[i].CheckLinesClosed();
        }
    }

    public void UpdateConnectionLinesVisibility()
    {
        for (int i = 0; i < connectionLines.Length; i++)
        {
            connectionLines[i].CheckIsVisible();
        }
    }

    public void ResetWasChecked()
    {
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].SetWasChecked(false);
        }
        for (int i = 0; i < connectionLines.Length; i++)
        {
            connectionLines[i].SetWasChecked(false);
        }
    }

    void Update ()
    {
		
	}
}
