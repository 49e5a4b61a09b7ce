/*
 * Keeps this object at the offset from MoveablePlatform that it had at Start, following the
 * platform each frame.
 */
using UnityEngine;

public class ParentWaterWheelTrigger : MonoBehaviour
{
  public Transform MoveablePlatform;
  Vector3 dir;
  void Start()
  {
    dir = MoveablePlatform.position - transform.position;
  }

  void Update()
  {
    transform.position = MoveablePlatform.transform.position - dir;
  }
}
