/*
 * Enemy base on top of Mobile. It finds the player on first use and offers direction and distance
 * helpers. On each hit it applies flinch and pauses the passive hitbox, and on KO it removes push
 * and disables its colliders. Update ends an expired flinch before running Mobile's update.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
public class MobileEnemy : Mobile
{
    Mobile _player;
    public Mobile Player => _player ?? (_player = FindObjectOfType<PlatformingController>());
    protected Animator Animator;
    /// <summary>
    /// Mathf.Sign returns 1 when both x values are equal, so this is never zero.
    /// </summary>
    public float DirectionToPlayer => Mathf.Sign(Player.transform.position.x - transform.position.x);
    public float DistanceToPlayer => Vector2.Distance(Player.transform.position, transform.position);
    public float DeltaX => Mathf.Abs(Player.transform.position.x - transform.position.x);
    public float DeltaY => Mathf.Abs(Player.transform.position.y - transform.position.y);
    /// <summary>
    /// Returns how far they will be apart a  certain time in the future, when both are traveling at 
    /// there current velocity
    /// 
    /// </summary>
    public float InterceptDistance(float time)
    {
        // Adds the player's HMomentum times time, signed by direction, to the current horizontal
        // gap. For example, a gap of 5, momentum 2, time 1 and the player to the right gives 7.
        // Only the player's momentum enters the result.
        return DeltaX + Player.HMomentum * time * DirectionToPlayer;
    }

    /// <summary>
    /// Assigning true faces toward the player, and false faces away.
    /// </summary>
    public bool LookAtPlayer { set => FaceRight = value == (DirectionToPlayer > 0); }
    public PassiveHitbox PassiveHitbox { get; private set; }

    protected new void Start()
    {
        base.Start();
        Animator = GetComponent<Animator>();
        GetComponent<Health>().OnStruck += OnStruck;
        PassiveHitbox = GetComponentInChildren<PassiveHitbox>();
    }
    float flinchExpire;
    protected virtual void OnStruck(AttackData ad)
    {
        ApplyFlinch(ad);
        if (!ad.blocked && !ad.SuperArmor)
        {
            // Converts stun frames to seconds using the fixed timestep. For example, 30 frames at
            // 0.02 s ends the flinch 0.6 s from now.
            flinchExpire = ad.StunFrames * Time.fixedDeltaTime + Time.timeSinceLevelLoad;
            Flinching = true;
            flinchStartFrame = Time.frameCount;
        }
        if (PassiveHitbox && !ad.SuperArmor)
        {
            // The hitbox pause is the stun length plus 20, and is skipped for super armor.
            PassiveHitbox.Pause(ad.StunFrames+20);
        }
        if (Health.KO)
        {
            RemovePush();
            GetComponent<Collider2D>().enabled = false;
            if (PassiveHitbox)
            {
                PassiveHitbox.enabled = false;
                PassiveHitbox.Collider.gameObject.SetActive(false);
            }
        }
    }

    protected new void Update()
    {
        // The flinch is cleared before base.Update, so Mobile sees the updated state this frame.
        if (Flinching && flinchExpire <= Time.timeSinceLevelLoad)
        {
            Flinching = false;
        };

        base.Update();
    }
}
