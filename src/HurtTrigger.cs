/*
 * Trigger opens a strike window that tests the collider once per physics step for up to the given
 * frames. It stops at the first hit or when Interrupt clears Active, then plays the hit or miss
 * sound. Damage is scaled down on easy enemies.
 */
using System.Collections;
using UnityEngine;

public class HurtTrigger : MonoBehaviour
{
    public int damage = 100;
    [Range(0, 1)]
    public float EasyMultiplier = 1;
    public int stun = 10;
    public int force = 3;
    public Collider2D Collider;

    public AudioClip HitSound;
    public AudioClip MissSound;

    /// <summary>
    /// Rounded: 100 × 0.5 gives 50, and 100 × 0.33 gives 33.
    /// </summary>
    int Damage => Difficulty.EasyEnemies ? Mathf.RoundToInt(damage * EasyMultiplier) : damage;

    public bool Active { get; set; }

    public void Interrupt()
    {
        Active = false;
    }

    public void Trigger(int frames)
    {
        StartCoroutine(HurtRoutine(frames));
    }
    IEnumerator HurtRoutine(int duration)
    {
        Active = true;
        // A request of 0 or fewer frames still tests once.
        if (duration < 1)
        {
            duration = 1;
        }
        bool hit = false;
        for (int i = 0; i < duration; i++)
        {
            var newhits = this.Strike(Collider, new AttackData()
            {
                Damage = Damage,
                StunFrames = stun,
                ForceAndDirection = UsefulShit.Forward(transform) * force,
                Source = gameObject,
            }, null);
            hit = newhits > 0;
            if (hit)
            {
                break;
            }
            // Active is checked after the wait, so Interrupt takes effect from the next physics
            // step.
            yield return new WaitForFixedUpdate();
            if (!Active)
            {
                break;
            }
        }
        if (hit && HitSound != null)
        {
            AudioPool.PlaySound(transform.position, HitSound, 0.5f);
        }
        else if (!hit && MissSound != null)
        {
            AudioPool.PlaySound(transform.position, MissSound, 0.5f);
        }
        Active = false;
    }
}
