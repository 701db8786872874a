/*
 * Publishes this transform as the shared camera root. Each LateUpdate, it snaps back onto its
 * parent and then to the pixel grid of the scene's PixelPerfectCamera.
 */
using UnityEngine;
using UnityEngine.U2D;

public class CameraRoot : MonoBehaviour
{
    public static Transform Root { get; private set; }
    private void Awake()
    {
        Root = transform;
    }

    PixelPerfectCamera Camera;

    private void Start()
    {
        Camera = FindObjectOfType<PixelPerfectCamera>();
        // With no pixel-perfect camera in the scene, the component switches itself off, so
        // LateUpdate never runs without one.
        if (!Camera) { enabled = false; }
    }

    void LateUpdate()
    {
        transform.localPosition = Vector3.zero;
        // Rounding after the reset keeps the root within one pixel of its parent every frame.
        transform.position = Camera.RoundToPixel(transform.position);
    }
}
