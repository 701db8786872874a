/*
 * Parallax: after each frame's movement, offsets the element by the camera's offset from this
 * object, scaled by distance.
 */
using UnityEngine;
public class BackgroundElement : MonoBehaviour
{
    [Range(-0.15f,1)]
    public float distance = 0.8f;
    public Transform element;
    Transform Camera;
    void Start()
    {
        Camera = FindObjectOfType<CameraFollow>().CameraOffsetRoot;
    }

    private void LateUpdate()
    {
        element.localPosition = ((Vector2)(Camera.position - transform.position) * distance);
    }
}
