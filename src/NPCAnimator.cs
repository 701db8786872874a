/*
 * Drives an NPC's Animator from the player's position each physics step: it flags when the player
 * is within minDistance and turns the NPC to face them, firing Turn on the step it flips.
 */
using UnityEngine;

public class NPCAnimator : MonoBehaviour
{
    public float minDistance = 3f;

    PlatformingController player;
    Animator animator;

    void Start()
    {
        player = FindObjectOfType<PlatformingController>();
        animator = GetComponent<Animator>();
    }

    void FixedUpdate()
    {
        var vector = player.transform.position - transform.position;
        // Compares squared lengths, so a minDistance of 3 means within 9 squared units.
        animator.SetBool("PlayerClose", vector.sqrMagnitude < minDistance * minDistance);

        if(transform.Forward() != Mathf.Sign(vector.x))
        {
            transform.SetForward(vector.x);
            animator.SetTrigger("Turn");
        }else
        {
            animator.ResetTrigger("Turn");
        }
    }
}
