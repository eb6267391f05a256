/*
 * A clickable lever button that, when the camera can see it, slides its grandparent transform one
 * step along the button's forward axis and reverses direction on each press. OnClick runs the
 * visibility ray test and then starts the press. The press pauses the floating animation, squashes
 * the button, and tweens the grandparent while turning the lever. OnMoveComplete fires when the
 * tween ends; it snaps the final position, toggles the pause back and asks the solution and
 * connection managers to refresh.
 */
using DG.Tweening;
using UnityEngine;

public class MoverButton : MonoBehaviour, ITouchable
{
  public float moveStep = 1f;
  public int activeMovePosition = 1;
  public Transform rotateTrans;
  /// <summary>
  /// Field set only by SetTouchDetector; Awake's instantiated detector goes into a local of the
  /// same name instead.
  /// </summary>
  GameObject newParent;
  Vector3 originalScale;
  bool isHiddenInInnerCube;
  bool isMoving = false;
  Transform lever;
  float direction;

  TouchDetector touchDetector;
  public bool isVisible = false;

  public void SetTouchDetector(TouchDetector touchDetectorIn)
  {
    this.touchDetector = touchDetectorIn;
    
  }

  public bool IsVisible()
  {
    // Aims at a point 0.2 units along the button's up axis instead of its pivot.
    Vector3 p = transform.position + transform.up * 0.2f;

    float distToButton = Vector3.Distance(Camera_Manager.Get().GetActiveCamera().transform.position, p);
    bool visibility = true;
    float distToCube = 1000f;

    Debug.DrawRay(p, p, Color.red, 2f);

    RaycastHit[] hits = Physics.RaycastAll(Camera_Manager.Get().GetActiveCamera().transform.position, p - Camera_Manager.Get().GetActiveCamera().transform.position, 200f);

    for (int i = 0; i < hits.Length; i++)
    {
      if (hits[i].transform.CompareTag(LayersAndTags.Tag.BOX))
      {
        // Distance is to the box's transform position, not to the ray's hit point.
        float dist = Vector3.Distance(hits[i].transform.position, Camera_Manager.Get().GetActiveCamera().transform.position);
        if (dist < distToCube)
        {
          distToCube = dist;
        }
      }
    }

    // With no BOX hit, distToCube stays 1000, so the button counts as visible when it is nearer
    // than that.
    if (distToButton < distToCube)
    {
      visibility = true;
    }
    else
    {
      visibility = false;      
    }
    isVisible = visibility;
    return visibility;
  }

  void Awake()
  {
    originalScale = transform.localScale;
    lever = transform.Find("Lever").transform;
    // Start side: position 2 sets direction -1 with the lever at -40 degrees, any other value sets
    // direction 1 with the lever at +40.
    if (activeMovePosition == 2)
    {
      direction = -1;
      lever.localEulerAngles = new Vector3(-40, 0, 0);

    }
    else
    {
      direction = 1;
      lever.localEulerAngles = new Vector3(40, 0, 0);
    }

    GameObject touchDetectorPrefab = Resources.Load("Prefabs/TouchDetector", typeof(GameObject))as GameObject;
    GameObject touchDetector = Instantiate(touchDetectorPrefab, Vector3.zero, transform.rotation, this.transform);
    touchDetector.transform.localScale = new Vector3(1.25f, 0.5f, 1.25f);

  }

  public void OnClick()
  {
    if (IsVisible())
    {OnMouseDownX();}
  }


  public Transform GetTransform()
  {
    return transform;
  }

  void OnMoveComplete(Vector3 newPosition)
  {
    isMoving = false;
    FloatingAnimation.Get().ToggleFloatPause();


    // Sets the tween's exact end point on the grandparent before the managers read positions.
    transform.parent.parent.position = newPosition;

    SolutionManager.Get().UpdateEdgeDetectionNodes();
    SolutionManager.Get().UpdateGuziksVisibility();

    FeatureConnectionsLineManager.Get().UpdateNodeConnections();
    // Turns off the per-frame beam updates switched on at the press, then does one final update.
    SolutionManager.Get().UpdateRotatorBeamsInUpdate(false);
    SolutionManager.Get().UpdateRotatorBeams();

  }

  void SwitchSwitcher()
  {
    // Adds 80*direction to the lever's current angle, using the direction already flipped by the
    // press: from +40 with direction -1 it ends at -40.
    lever.DOLocalRotate(new Vector3(80 * direction, 0, 0), 0.19f, RotateMode.LocalAxisAdd);
  }

  void OnMouseDownX()
  {
    // While a move runs, the float animation is paused, so this check also rejects repeated
    // presses.
    if (FloatingAnimation.Get().IsAnimatingLevelInOut() ||
      isHiddenInInnerCube ||
      FloatingAnimation.Get().IsFloatPause())
    { return; }

    if (!isMoving)
    {
      FloatingAnimation.Get().ToggleFloatPause();

      Sequence playSequence = DOTween.Sequence();
      playSequence.Append(transform.DOScaleY(transform.localScale.y * 0.5f, 0.1f));
      playSequence.Append(transform.DOScaleY(originalScale.y, 0.1f));

      isMoving = true;

      SolutionManager.Get().UpdateRotatorBeamsInUpdate(true);
      // Flipped before use, so with activeMovePosition 1 the first press moves by -moveStep along
      // forward, and the next press moves back.
      direction = -direction;

      Vector3 newPosition = transform.parent.parent.position + transform.forward * moveStep * direction;      
      transform.parent.parent.DOMove(newPosition, 0.2f).OnComplete(()=>OnMoveComplete(newPosition));
      DarkTonic.MasterAudio.MasterAudio.PlaySound(AudioConfig.WYCISKANIE, 0.6f, 0.8f);

      SwitchSwitcher();
    }
  }
}
