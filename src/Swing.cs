/*
 * Moves the swing object along an arc of the given radius around this object. It swings
 * sinusoidally between ±angle from straight down, and the arc is drawn as editor gizmos.
 */
using UnityEngine;

public class Swing : MonoBehaviour
{
  public Transform swing;
  public float radius = 2;
  [Range(0, 3.14f)]
  public float angle = Mathf.PI * 0.25f;
  public float frequency = 1;
  public float offset;

  public Vector3 PositionForRelative(float f)
  {
    // f in [-1, 1] scales the angle. Example: angle π/4, radius 2 and f 1 give an offset of about
    // (1.41, -1.41).
    return NormalizedVectorFor(f * angle) * radius + transform.position;
  }

  private static Vector3 NormalizedVectorFor(float angle)
  {
    // Measuring from straight down means 0 gives (0, -1).
    angle -= Mathf.PI * 0.5f;
    return new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);
  }

  private void FixedUpdate()
  {
    swing.transform.position = PositionForRelative(Mathf.Sin((Time.timeSinceLevelLoad * frequency) + offset));
  }

  private void OnDrawGizmos()
  {
    Gizmos.DrawLine(transform.position, PositionForRelative(1));
    Gizmos.DrawLine(transform.position, PositionForRelative(-1));
    Gizmos.DrawLine(PositionForRelative(1), PositionForRelative(0.5f));
    Gizmos.DrawLine(PositionForRelative(0.5f), PositionForRelative(0f));
    Gizmos.DrawLine(PositionForRelative(0), PositionForRelative(-0.5f));
    Gizmos.DrawLine(PositionForRelative(-0.5f), PositionForRelative(-1f));
    // Drawing gizmos in the editor also moves the swing to its rest point.
    swing.transform.position = PositionForRelative(0);
  }
}
