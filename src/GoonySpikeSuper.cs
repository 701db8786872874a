/*
 * The first time the attached PassiveHitbox reports a hit, the player's Health is healed by 2; the
 * hit flag makes later hits do nothing.
 */
using UnityEngine;

public class GoonySpikeSuper : MonoBehaviour
{
    private bool hit;

    private void Start()
    {
        GetComponent<PassiveHitbox>().OnHit += GoonySpikeSuper_OnHit;
    }

    private void GoonySpikeSuper_OnHit(AttackData data)
    {
        if (!hit)
        {
            hit = true;
            FindObjectOfType<PlatformingController>().GetComponent<Health>().Heal(2);
        }
    }
}
