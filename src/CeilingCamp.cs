using UnityEngine;

/// <summary>
/// Keeps an enemy pressed to the ceiling until the player passes below it on screen, or it is hit;
/// then it lets go and disables itself. EnemyAnimator shows "Camping" while it is enabled.
/// </summary>
public class CeilingCamp : MonoBehaviour
{
    Mobile mobile;
    Transform player;

    void Start()
    {
        mobile = GetComponent<Mobile>();
        player = FindObjectOfType<PlatformingController>().transform;
    }

    void FixedUpdate()
    {
        if (mobile.KO || mobile.Flinching)
        {
            enabled = false;
            return;
        }
        // Upward momentum beats gravity, so the body stays against the ceiling.
        mobile.HMomentum = 0;
        mobile.VMomentum = 2;
        Vector2 delta = player.position - transform.position;
        if (delta.y < 0 && Mathf.Abs(delta.x) < 1f && UsefulShit.OnCamera(transform, -0.5f))
        {
            mobile.VMomentum = 0;
            enabled = false;
        }
    }
}
