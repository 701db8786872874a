/*
 * Makes its box collider a trigger on the Pickups layer, and anything entering it shifts the
 * scene's CameraFollow focus by direction.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class CameraFocusShift : MonoBehaviour
{
  public Vector2 direction;
  private void Start()
  {
    GetComponent<BoxCollider2D>().isTrigger = true;
    gameObject.layer = LayerMask.NameToLayer("Pickups");
  }
  private void OnTriggerEnter2D()
  {
    ShiftCamera();
  }

  public void ShiftCamera()
  {
    FindObjectOfType<CameraFollow>().ShiftFocus(direction);
  }
}
