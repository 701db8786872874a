/*
 * Holds push and surface settings for other code, and moves itself onto the PhysicsTriggers layer.
 */
using UnityEngine;

public class PhysicsZone : MonoBehaviour
{
  public bool groundOnly;
  public Vector2 Push;
  public bool Slippery;
  public bool ForceSlide;
  private void Start()
  {
    gameObject.layer = LayerMask.NameToLayer("PhysicsTriggers");
  }
}
