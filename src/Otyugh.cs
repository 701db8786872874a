/*
 * A stationary enemy run as a state machine like Knight. Idle chooses between a melee Strike and a
 * lobbed projectile. Any hit forces Block, which after 45 steps turns into a SuperArmor counter
 * strike. OnStruck also handles knockout, which disables the collider and destroys the body.
 */
using System;
using UnityEngine;

public class Otyugh : MobileEnemy
{
    Action State;
    int stateDuration;
    public Collider2D StrikeHitbox;
    public Collider2D CounterHitbox;
    public Projectile Projectile;
    public GameObject ProjetileSpawnPoint;

    protected void FixedUpdate()
    {
        if (State == null)
            EnterState(S_Idle);

        stateDuration++;
        State();
        base.FixedUpdate();
    }

    protected override void OnStruck(AttackData ad)
    {
        if (State == S_KO)
            return;

        // A hit interrupts Attack or Toss. Hits during Block do not restart it, so Block still
        // ends 45 steps after the first hit.
        if (State != S_SuperArmor
            && State != S_Block)
            EnterState(S_Block);

        if (State != S_SuperArmor)
            Animator.SetTrigger("Block");

        // Only a hit with force turns the Otyugh to face its source.
        if (ad.Source && ad.ForceAndDirection != 0)
        {
            FaceRight = ad.Source.transform.position.x > transform.position.x;
        }
        ApplyFlinch(ad);
        VMomentum = 0;
        if (KO)
        {
            Destroy(gameObject, 1);
            Animator.Play("KO");
            Animator.ResetTrigger("Block");
            EnterState(S_KO);
            GetComponent<Collider2D>().enabled = false;
            // On KO it slides 2 units of momentum away from its facing, which S_KO damps by 10%
            // per step once grounded.
            HMomentum -= Forward * 2;
        }
    }

    void EnterState(Action state)
    {
        stateDuration = 0;
        if (state == S_Attack)
        {
            Animator.SetTrigger("Strike");
            this.LookAtPlayer = true;
        }
        if (state == S_SuperArmor)
        {
            Animator.SetTrigger("Counter");
            this.LookAtPlayer = true;
        }
        if (state == S_Toss)
        {
            Animator.SetTrigger("Toss");
            this.LookAtPlayer = true;
        }
        State = state;
    }

    void S_KO()
    {
        if (Grounded)
            HMomentum *= .9f;
    }

    void S_Idle()
    {
        // On easy difficulty it waits 20 steps before acting, and it never acts off camera.
        if (Difficulty.EasyEnemies && stateDuration < 20)
            return;
        if (!UsefulShit.OnCamera(transform, -.5f))
            return;
        // Melee is checked at steps 5, 11, 17 and so on, and a toss at 5, 17, 29. Each toss check
        // shares a step with a melee check, which is tried first.
        if (stateDuration % 6 == 5
            && DeltaY < .6f
            && InterceptDistance(.4f) < 1 + UnityEngine.Random.value)
        {
            EnterState(S_Attack);
            return;
        }
        if (stateDuration % 12 == 5
            && UnityEngine.Random.value < .5f)
        {
            EnterState(S_Toss);
            return;
        }
        // Turns toward the player at steps 1, 31, 61 and so on.
        if (stateDuration % 30 == 1)
        {
            FaceRight = DirectionToPlayer > 0;
        }
    }

    void S_Attack()
    {
        if (stateDuration == 25)
        {
            AttackExtentions.Strike(this, StrikeHitbox,
                new AttackData()
                {
                    Damage = 3,
                    ForceAndDirection = Forward * 3,
                    Source = gameObject,
                    StunFrames = 30,
                });
        }
        if (stateDuration > 45)
        {
            EnterState(S_Idle);
        }
    }

    void S_SuperArmor()
    {
        if (stateDuration == 35)
        {
            AttackExtentions.Strike(this, CounterHitbox,
                new AttackData()
                {
                    Damage = 3,
                    ForceAndDirection = Forward * 3,
                    Source = gameObject,
                    StunFrames = 30,
                });
        }
        if (stateDuration > 45)
        {
            EnterState(S_Idle);
        }
        // Momentum is cut to 20% each step, so the counter is delivered nearly in place.
        HMomentum *= .2f;
    }

    void S_Block()
    {
        if (stateDuration > 45)
        {
            EnterState(S_SuperArmor);
        }
        HMomentum *= .6f;

    }

    void S_Toss()
    {
        if (stateDuration == 20)
        {
            // reach uses an argument between 0 and 1.4 and is kept between min(DeltaX, 1.5) and
            // 6.5. For example, with reach 3, DeltaX 3, dy 0 and both randoms 0.5, the direction
            // is (-2.4, 5.05).
            float reach = InterceptDistance(Mathf.Clamp(UnityEngine.Random.value * 2, 0f, 1.4f));
            var dx = DeltaX;
            if (dx > 1.5f)
                dx = 1.5f;
            reach = Mathf.Clamp(reach, dx, 6.5f);
            var p = Instantiate(Projectile);
            var dy = Player.transform.position.y - transform.position.y;
            p.Direction = new Vector2(-reach * .8f + UnityEngine.Random.value - .5f, 
                DeltaX * .1f + dy + 4 + UnityEngine.Random.value * 1.5f);
            p.transform.position = ProjetileSpawnPoint.transform.position;
            UsefulShit.SetForward(p.transform, UsefulShit.Forward(transform));
        }
        if (stateDuration == 40)
        {
            EnterState(S_Idle);
        }
    }
}
