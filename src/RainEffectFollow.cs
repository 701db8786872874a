/*
 * Each LateUpdate, keeps this object on the camera root's x and y, shifted sideways by half the
 * player's horizontal momentum.
 */
using UnityEngine;

public class RainEffectFollow : MonoBehaviour
{
    Transform camera;
    PlatformingController player;

    void Start()
    {
        camera = FindObjectOfType<CameraRoot>().transform;
        player = FindObjectOfType<PlatformingController>();
    }

    private void LateUpdate()
    {
        // Casting to Vector2 sets this object's z to 0.
        transform.position = (Vector2)camera.transform.position + new Vector2(player.HMomentum * 0.5f, 0);
    }
}
