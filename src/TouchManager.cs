/*
 * Turns left clicks and Escape into game input each frame; Escape toggles the menu. A click that
 * is not over UI first closes any open menu, then casts a ray from the active camera and picks one
 * target. Hits tagged BOX set a blocking distance, and GUZIK, GUZIK_ARROW and CONNECTION_LINE hits
 * are clicked directly. Touch detectors are only the fallback, and one is clicked only after a
 * second ray from its touchable toward the camera finds nothing in the way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchManager : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.X))
        {
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UIScript.Get().ToggleMenu();
        }


        if (Input.GetMouseButtonDown(0))
        {
            // Clicks that land on any UI element are left to the UI, and no world target is
            // picked.
            if (!IsPointerOverUIObject())
            {
                if (UIScript.Get().IsMenuOpened())
                {
                    UIScript.Get().ToggleMenu();
                }

                float distanceToClosestPlaytime = 1000;
                float distanceToTouchDetector = 1000;
                float closestDistanceTD = 1000;
                TouchDetector closestTouchDetector = null;
                ITouchable closestPlaytime = null;

                float blockDistance = 1000;

                RaycastHit[] hits = Physics.RaycastAll(Camera_Manager.Get().GetActiveCamera().ScreenPointToRay(Input.mousePosition));

                // RaycastAll returns every collider along the ray, so both passes scan the whole
                // array. This pass keeps the nearest BOX hit. With no box on the ray,
                // blockDistance stays 1000 and nothing is blocked.
                for (int i = 0; i < hits.Length; i++)
                {

                    if (hits[i].transform.CompareTag(LayersAndTags.Tag.BOX))
                    {
                        if (hits[i].distance < blockDistance)
                        {
                            blockDistance = hits[i].distance;
                        }
                    }

                }



                for (int k = 0; k < hits.Length; k++)
                {
                    
                    if (hits[k].transform.CompareTag(LayersAndTags.Tag.GUZIK) || hits[k].transform.CompareTag(LayersAndTags.Tag.GUZIK_ARROW)
                        || hits[k].transform.CompareTag(LayersAndTags.Tag.CONNECTION_LINE))
                    {

                        if (hits[k].distance < distanceToClosestPlaytime)
                        {
                            distanceToClosestPlaytime = hits[k].distance;

                            // A touchable is kept only if it is not behind the nearest box, and a
                            // tie counts as in front. Example: with a box at 4, a Guzik at 3 is
                            // chosen and a Guzik at 5 is not.
                            if (blockDistance >= distanceToClosestPlaytime)
                            {
                                closestPlaytime = hits[k].transform.GetComponent<ITouchable>();
                            }


                        }
                    }

                    // Touch detectors are ranked by screen-pixel distance from the cursor to their
                    // touchable's position, not by ray distance. The detector whose touchable is
                    // drawn nearest the pointer wins, unless a Box is nearer along the ray.
                    if (hits[k].transform.CompareTag(LayersAndTags.Tag.TOUCH_DETECTOR))
                    {

                        float distanceFromMouse = Vector2.Distance(Camera_Manager.Get().GetActiveCamera().WorldToScreenPoint(hits[k].transform.GetComponent<TouchDetector>().GetGuzik().GetTransform().position),
                                            Input.mousePosition);

                        if (distanceFromMouse < closestDistanceTD)
                        {
                            distanceToTouchDetector = hits[k].distance;

                            // The detector nearest the cursor is recorded only if its ray distance
                            // is within the box distance. A detector behind a box cannot win,
                            // however close it is drawn to the pointer.
                            if (blockDistance >= distanceToTouchDetector)
                            {
                                closestDistanceTD = distanceFromMouse;
                                closestTouchDetector = hits[k].transform.GetComponent<TouchDetector>();
                            }




                        }
                    }

                }


                // Direct touchables take priority; a detector is used only when no GUZIK, arrow or
                // connection line was picked.
                if (closestPlaytime != null)
                {
                    closestPlaytime.OnClick();
                }
                else if (closestTouchDetector != null)
                {

                    float distanceFromCamera = Vector3.Distance(Camera_Manager.Get().GetActiveCamera().transform.position, closestTouchDetector.GetGuzik().GetTransform().position);

                    bool emptyPath = true;

                    // Casts up to 200 units from the touchable back toward the camera to test line
                    // of sight.
                    RaycastHit[] hits2 = Physics.RaycastAll(closestTouchDetector.GetGuzik().GetTransform().position, Camera_Manager.Get().GetActiveCamera().transform.position - closestTouchDetector.GetGuzik().GetTransform().position, 200);
                    for (int i = 0; i < hits2.Length; i++)
                    {
                        // Other touch detectors never block. Anything else blocks when its
                        // transform position, not its hit point, is nearer the camera than the
                        // touchable. Example: with the touchable 10 units from the camera, an
                        // object whose pivot is 6 units away cancels the click.
                        if (!hits2[i].transform.CompareTag(LayersAndTags.Tag.TOUCH_DETECTOR) && Vector3.Distance(Camera_Manager.Get().GetActiveCamera().transform.position, hits2[i].transform.position) < distanceFromCamera)
                        {
                            emptyPath = false;
                            break;
                        }
                    }

                    if (emptyPath)
                    {
                        closestTouchDetector.OnClickExternalCall();
                    }
                    else
                    {

                    }
                }
            }
        }
    }


    /// <summary>
    /// Runs an EventSystem raycast at the mouse position and returns true if it hits at least one
    /// UI element. EventSystem.current is used directly, so the scene needs an EventSystem.
    /// </summary>
    public bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }
}
