using UnityEngine;

public class ParScript : MonoBehaviour
{
  public Vector3 originalPosition;
  public Vector3 originalLocalPosition;

  void Awake()
  {
    originalPosition = transform.position;
    originalLocalPosition = transform.localPosition;
  }

  // Start is called before the first frame update
  void Start()
  {
    
  }

  // Update is called once per frame
  void Update()
  {
    
  }

  /// <summary>
  /// Restores only the local position captured in Awake, so the object returns to its start
  /// relative to its current parent.
  /// </summary>
  public void RoundPosition()
  {
    transform.localPosition = originalLocalPosition;
  }
}
