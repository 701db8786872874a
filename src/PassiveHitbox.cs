using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages a hitbox that can be active or inactive. It strikes whatever it touches while active.
/// </summary>
public class PassiveHitbox : MonoBehaviour
{
    public int damage = 200;
    [Range(0, 60)]
    public int stunframes = 20;
    [Range(0,7)]
    public float force = 1;
    public GameObject HitFab;
    public AudioClip HitSound;
    public Collider2D Collider;
    public bool Active { get; private set; } = false;
    public bool startActive = false;
    public int verticalForce;

    public bool KnocksForward;

    public bool Sweep=false;
    private int cooldown = 0;
    private int pauseFrames = 0;
    public bool fullRotation;
    List<IStrikeable> Struck = new List<IStrikeable>();

    public event Action<AttackData> OnHit;
    // Start is called before the first frame update
    void Start()
    {
        if (startActive)
            Activate();
        else
            Deactivate();
    }

    public void Pause(int frames)
    {
        pauseFrames = frames;
    }

    /// <summary>
    /// Struck is cleared when either a pause or the cooldown runs out, letting the same victim be
    /// hit again.
    /// </summary>
    void FixedUpdate()
    {
        if (pauseFrames > 0)
        {
            pauseFrames--;
            if(pauseFrames == 0)
                Struck.Clear();
        }

        if (cooldown > 0)
        {
            cooldown--;
            if (cooldown == 0)
                Struck.Clear();
        }

        if (Active && pauseFrames<=0)
        {
            // Only Health results are iterated, so other IStrikeable targets never get hurt here.
            foreach (Health fren in this.Strike(Collider))
            {
                if(!Struck.Contains(fren))
                    Hurt(fren);
            }
        }
    }

    void Hurt(IStrikeable h)
    {
        int sign = 1;
        
        if (fullRotation)
        {
            Vector3 rot = transform.eulerAngles;

            // With full rotation, facing flips when unrotated on y and again when z points
            // leftward (between 90 and 270), so both flips cancel.
            if (rot.y < 1 && rot.y > -1)
                sign *= -1;
            if (rot.z > 90 && rot.z < 270)
                sign *= -1;
            
        }
        else
            sign = Mathf.RoundToInt(KnocksForward ? UsefulShit.Forward(transform) : 1);
        // force is truncated to int, so values below 1 give no knockback and 1.9 gives 1.
        AttackData data = new AttackData { Damage = damage, ForceAndDirection = (int)force * sign, VerticalForce = verticalForce, RelativeKnockback = !KnocksForward, StunFrames=stunframes, passive = true, Sweep=Sweep };

        h.Strike(data);
        Struck.Add(h);
        OnHit?.Invoke(data);

        // Any hit restarts a 45 step cooldown for all victims, so a second target touched within
        // it is still struck once each, then all may be hit again.
        cooldown = 45;

        if (HitSound)
            AudioPool.PlaySound(transform.position, HitSound, .5f, 1);

        if (HitFab)
        {
            // The hit effect spawns halfway between the victim and this hitbox.
            GameObject go =Instantiate(HitFab, ((h.Position + (Vector2)transform.position) * .5f), Quaternion.identity);
            UsefulShit.SetForward(go.transform,UsefulShit.Forward( transform));
        }
    }
    /// <summary>
    /// In the case that this passive hitbox is allowing friendly fire, then to avoid two instances of attack happening, this forces the hitbox to not hurt the already struck victim.
    /// </summary>
    public void ForceOnToStruck(Health fren)
    {
        // Earlier victims stay in the struck list, so all may be hit again after the 30 step
        // cooldown.
        if (!Struck.Contains(fren))
            Struck.Add(fren);
        cooldown = 30;
    }

    public void Activate()
    {
        Active = true;
    }

    public void Deactivate()
    {
        Active = false;
        // Deactivating forgets victims, so reactivating can hit them immediately.
        Struck.Clear();
    }
}
