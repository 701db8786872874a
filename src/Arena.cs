/*
 * Describes a rectangular arena whose transform marks the middle of its floor; xSize spans left to
 * right, ySize rises upward, and every edge and corner derives from these.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Arena : MonoBehaviour
{
    public float xSize, ySize;

    public float Left => transform.position.x - xSize / 2;
    public float Right => transform.position.x + xSize / 2;
    public float Floor => transform.position.y;

    /// <summary>
    /// With the transform at (4, 1), xSize 6 and ySize 3, BottomLeft is (1, 1) and TopRight is (7,
    /// 4).
    /// </summary>
    public Vector2 BottomLeft => transform.position + new Vector3(-xSize / 2, 0);
    public Vector2 BottomRight => transform.position + new Vector3(+xSize / 2, 0);
    public Vector2 TopLeft => transform.position + new Vector3(-xSize / 2, ySize);
    public Vector2 TopRight => transform.position + new Vector3(+xSize / 2, ySize);
}
