/*
 * Moves a spear through three phases on fixed steps: a 32-step wait, a 32-step charge that shifts
 * the projectile direction and arms the hitbox at step 15, then a fast flight until it sticks or
 * 300 steps pass. When Interruptable, a drop in the Source's HP plus bonus during the wait, or the
 * Source flinching during the charge, cancels the attack and lobs the spear away under gravity
 * with its hitbox off. Source and FromAbove are read only after one frame, so values set just
 * after instantiation are seen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightningSpear : MonoBehaviour, IAttackSpawnedObject
{
    public bool FromAbove;
    public bool Interruptable;
    public AudioClip GoSound;
    public GameObject Source { get; set; }
    public GameObject Target { get; set; }

    private void Awake()
    {
        StartCoroutine(Routine());
    }

    IEnumerator Routine()
    {
        var HitBox = GetComponent<PassiveHitbox>();
        HitBox.enabled = false;
        var Projectile = GetComponent<Projectile>();
        Projectile.enabled = false;
        GetComponent<Animator>().SetTrigger("reset");
        yield return null;
        var Mobile = Source?.GetComponent<Mobile>();
        var health = Source?.GetComponent<Health>();
        // Baseline of HP plus bonus for the interrupt test; 0 when the Source has no Health.
        var hp = (health == null) ? 0 : health.HPLeft + health.bonusHealthLeft;

        if (FromAbove)
        {
            transform.eulerAngles = new Vector3(0, 0, 90);
        }

        bool interrupted = false;

        for (int i = 0; i < 32; i++)
        {
            yield return new WaitForFixedUpdate();
            if (Interruptable && health.HPLeft + health.bonusHealthLeft < hp)
            {
                interrupted = true;
                break;
            }
        }

        if (!interrupted)
        {
            Projectile.enabled = true;
            Projectile.Direction = new Vector2(-1, 0);

            GetComponent<Animator>().SetTrigger("charge");

            for (int i = 0; i < 32; i++)
            {
                // Direction x climbs from −1 at step 0 to 0.24 at step 31 (−1 + 31/25).
                Projectile.Direction = new Vector2(-1 + i / 25.0f, 0);
                if (i == 15)
                {
                    HitBox.enabled = true;
                }
                yield return new WaitForFixedUpdate();
                if (Interruptable && Mobile.Flinching)
                {
                    interrupted = true;
                    break;
                }
            }
        }

        if (!interrupted)
        {
            Projectile.Direction = new Vector2(-25, 0);
            AudioPool.PlaySound(transform.position, GoSound);
            GetComponent<Animator>().SetTrigger("fly");

            for (int i = 0; i < 300; i++)
            {
                yield return new WaitForFixedUpdate();
                if (Projectile.Stuck)
                {
                    break;
                }
            }

            GetComponent<Animator>().SetTrigger("stick");
        }
        else
        {
            // Cancelled spear: thrown with direction (4, 7), gravity 18 and no sticking to the
            // ground.
            Projectile.enabled = true;
            Projectile.Direction = new Vector2(4, 7);
            Projectile.gravity = 18;
            Projectile.StickToGround = false;
            HitBox.enabled = false;
        }

        yield return null;
    }
}
