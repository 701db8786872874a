/*
 * Exposes the world-space edges of the attached box collider, widened by padX and padY on each
 * side. Example: x 10, size.x 6, offset.x 1 and padX 0.5 give MaxX = 10 + 3 + 1 + 0.5 = 14.5.
 */
using UnityEngine;
[RequireComponent(typeof(BoxCollider2D))]
public class CameraConstraints : MonoBehaviour
{
  public float padY;
  public float padX;
  public float MaxX { get => transform.position.x+Collider.size.x/2+Collider.offset.x+padX; }
  public float MinX { get => transform.position.x - Collider.size.x / 2 + Collider.offset.x - padX; }
  public float MaxY { get => transform.position.y + Collider.size.y / 2 + Collider.offset.y + padY; }
  public float MinY { get => transform.position.y - Collider.size.y / 2 + Collider.offset.y - padY; }
  private BoxCollider2D Collider { get => GetComponent<BoxCollider2D>(); }
}
