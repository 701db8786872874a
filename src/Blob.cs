/*
 * Drives a blob enemy through a frame-counted state machine: State holds the current state method,
 * and FixedUpdate counts StateDuration and calls that method once per physics step before the base
 * movement update. Every transition goes through EnterState, which resets StateDuration and lag,
 * toggles the passive hitbox, sets animator triggers and faces the player for attack states. With
 * no state yet it starts lurking or creeping; idle picks attacks or jumps from distance and random
 * rolls; a hit forces flinching until the stun frames pass or, on knockout, until the blob is
 * destroyed.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class Blob : MobileEnemy
{
    /// <summary>
    /// Current state method; comparing it with method groups such as S_Flinching identifies the
    /// state, since delegates to the same method on the same instance compare equal.
    /// </summary>
    Action State;
    int StateDuration;
    float jumpForce = 1;
    float jumpDirection;

    public Collider2D StrikeHurtbox, QuickStrikeHurtbox;
    public PassiveHitbox _PassiveHitbox;
    public bool Lurk;
    /// <summary>
    /// Reused per state: a countdown in S_Lurk and Airborne, an extra-frame allowance in S_SmolJump
    /// and S_QuickAttack; EnterState zeroes it and each bump adds 15.
    /// </summary>
    int lag;

    int StunFrames;

    /// <summary>
    /// Reports flinching from the state itself, while the setter still passes through to the base.
    /// </summary>
    public override bool Flinching
    {
        get => State == S_Flinching;
        set => base.Flinching = value;
    }

    private void Start()
    {
        base.Start();
        _PassiveHitbox.OnHit += OnBumpHit;
    }

    protected new void FixedUpdate()
    {
        StateDuration++;
        // The starting state is chosen on the first physics step, while State is still null.
        if (State == null && Lurk)
        {
            EnterState(S_Lurk);
        }
        else if (State == null)
        {
            EnterState(S_Creep);
        }
        State();
        base.FixedUpdate();
    }

    void EnterState(Action State)
    {
        StateDuration = 0;

        // The passive hitbox goes off for flinching and on for every other state except idle and
        // the small jump, which leave it as it was; S_SmolJump turns it on itself at step 17.
        if (State == S_Flinching)
        {
            _PassiveHitbox.Deactivate();
        }
        else if (!_PassiveHitbox.Active && State != S_Idle && State != S_SmolJump)
            _PassiveHitbox.Activate();

        if (State == S_HeavyAttack)
        {
            FaceRight = DirectionToPlayer > 0;
            Animator.SetTrigger("Attack");
        }
        if (State == S_QuickAttack)
        {
            FaceRight = DirectionToPlayer > 0;
            Animator.SetTrigger("QuickAttack");
        }
        if (State == S_ChargeJump)
        {
            Animator.SetTrigger("BigJump");
        }
        if (State == S_SmolJump)
        {
            FaceRight = DirectionToPlayer > 0;
            Animator.SetTrigger("MiniJump");
        }
        if (State == S_CreepForward)
            FaceRight = DirectionToPlayer > 0;

        Animator.SetBool("Creeping", State == S_Creep || State == S_CreepForward);
        Animator.SetBool("Hanging", State == S_Lurk);

        // The parameter shadows the field, so the checks above test the new state; the field
        // changes only here.
        this.State = State;
        lag = 0;
    }

    void S_Lurk()
    {
        // Holds VMomentum at 2 every step while lurking; a drop sets it to 0 after switching to
        // Airborne.
        VMomentum = 2;
        // lag counts down only while UsefulShit.OnCamera(transform, -0.5f) holds and resets to 15
        // otherwise, so after being off that check the blob must pass it 15 steps in a row before
        // it may drop.
        if (UsefulShit.OnCamera(transform, -0.5f))
            lag--;
        else
            lag = 15;
        if (Player.transform.position.y < transform.position.y && lag <= 0)
        {
            // Drops when the player is below and either InterceptDistance(DeltaY * 0.1f) is under
            // 1 or DeltaX is under 0.6.
            if (InterceptDistance(DeltaY * 0.1f) < 1f || DeltaX < 0.6f)
            {
                EnterState(Airborne);
                VMomentum = 0;
            }
        }
    }

    void S_Idle()
    {
        if (Grounded)
        {
            // Ground friction removes 20% of momentum per step and snaps it to zero below speed
            // 0.2.
            HMomentum *= 0.8f;
            if (Speed < 0.2f)
                HMomentum = 0;
        }
        // A player within 1 unit and under 0.5 in DeltaY gets an immediate answer: a quick attack
        // on half the rolls with hard enemies, otherwise a small jump.
        if (DeltaY < 0.5f && DistanceToPlayer < 1f)
        {
            if(Difficulty.HardEnemies && Random.value < 0.5)
            {
                EnterState(S_QuickAttack);
                return;
            }
            EnterState(S_SmolJump);
        }
        else if (DistanceToPlayer < 5f && Grounded && StateDuration > 30)
        {
            // Within 5 units, after more than 30 idle steps and when grounded: 30% small jump;
            // then, with hard enemies, DeltaY under 0.5 and a 60% roll, a heavy attack if within 2
            // or InterceptDistance(0.4f) is under 2; otherwise even odds of a charged jump or
            // creeping forward.
            if (Random.value < 0.3f)
            {
                EnterState(S_SmolJump);
                return;
            }
            if (Difficulty.HardEnemies && DeltaY < 0.5f && Random.value < 0.6f)
            {
                if (DistanceToPlayer < 2f || InterceptDistance(0.4f) < 2)
                {
                    EnterState(S_HeavyAttack);
                    return;
                }
            }
            if (Random.value < 0.5f)
            {
                EnterState(S_ChargeJump);
            }
            else
            {
                EnterState(S_CreepForward);
            }
        }
    }

    void S_HeavyAttack()
    {
        HMomentum *= 0.2f;
        // This state only brakes hard and returns to idle after 60 steps; TriggerStrike marks its
        // hit as Sweep while this state is current.
        if(StateDuration > 60)
        {
            EnterState(S_Idle);
        }
    }

    void S_ChargeJump()
    {
        // After 6 wind-up steps: if InterceptDistance(0.2f) is under 0.5, a high jump (force 1.4
        // to 1.5) with a fifth of DirectionToPlayer as drift; otherwise a lower jump (0.9 to 1.07)
        // aimed fully at the player.
        if (StateDuration > 6)
        {
            if (InterceptDistance(0.2f) < 0.5f)
            {
                jumpDirection = DirectionToPlayer * 0.2f;
                Animator.SetBool("Moving", false);
                jumpForce = 1.4f + Random.value * 0.1f;
            }
            else
            {
                jumpForce = 0.9f + Random.value * 0.17f;
                jumpDirection = DirectionToPlayer;
                Animator.SetBool("Moving", true);
                FaceRight = DirectionToPlayer > 0;
            }

            EnterState(Jumping);
        }
    }

    void Jumping()
    {
        // Waits 12 more steps before TriggerJump launches.
        if(StateDuration > 12)
        {
            TriggerJump();
        }
    }

    void Airborne()
    {
        // lag stays at 10 in the air and counts down once grounded, so the blob slides with 20%
        // friction until the 10th grounded step, then goes idle with zero momentum.
        if (Grounded)
        {
            Animator.SetBool("Grounded", true);
            lag--;
            if (lag <= 0)
            {
                EnterState(S_Idle);
                HMomentum = 0;
                return;
            }
            HMomentum *= 0.8f;
        }
        else
            lag = 10;
    }
    void S_Flinching()
    {
        Animator.SetBool("Grounded", Grounded);
        if (Grounded)
        {
            HMomentum *= 0.5f;
        }
        // A knocked-out blob stays in this state and is destroyed after 120 steps; otherwise it
        // returns to idle once StunFrames have passed.
        if (KO)
        {
            if (StateDuration > 120)
                Destroy(gameObject);
            return;
        }
        if (StateDuration > StunFrames)
        {
            EnterState(S_Idle);
        }
    }

    protected override void OnStruck(AttackData data)
    {
        // Once knocked out, flinching and with its collider off, the blob ignores later hits, so
        // they cannot restart the 120-step removal timer.
        if (KO && State == S_Flinching && !GetComponent<Collider2D>().enabled)
            return;
        ApplyFlinch(data);
        StunFrames = data.StunFrames;
        EnterState(S_Flinching);
        Animator.SetTrigger("Flinch");
        Animator.ResetTrigger("QuickAttack");
        // Non-positive vertical momentum is shown as grounded.
        Animator.SetBool("Grounded", VMomentum <= 0);
        Animator.SetBool("KO", KO);
        if (KO)
            GetComponent<Collider2D>().enabled = false;
    }

    void S_SmolJump()
    {
        if (Grounded)
            HMomentum *= 0.8f;
        // Hops on exactly step 17, 3 forward and 2 up. From step 26 each airborne step adds one to
        // lag and so extends the 35-step limit: 4 airborne steps after step 25 mean idle at step
        // 40.
        if (StateDuration == 17)
        {
            HMomentum = Forward * 3;
            VMomentum = 2;
            if (!_PassiveHitbox.Active)
            {
                _PassiveHitbox.Activate();
            }
        }
        if (StateDuration > 25)
        {
            if (!Grounded)
                lag++;
            if (StateDuration > 35 + lag)
                EnterState(S_Idle);
        }
    }

    void S_JumpCancel()
    {
        if (StateDuration > 5)
        {
            EnterState(S_ChargeJump);
        }
    }

    void S_QuickAttack()
    {
        HMomentum *= 0.2f;
        // Strikes once at step 15 for 2 damage; a Strike result above zero adds 10 to lag, so the
        // state ends after step 45 or 55.
        if (StateDuration == 15)
        {
            if (this.Strike(QuickStrikeHurtbox, new AttackData { Damage = 2, ForceAndDirection = Forward * 2, Source = gameObject, StunFrames = 20}) > 0)
                lag += 10;
        }
        if (StateDuration > 45 + lag)
            EnterState(S_Idle);
    }

    void S_Creep()
    {
        // Patrols by turning at walls or ledges and pushing Forward each step; it has no exit of
        // its own, only a hit changes the state.
        if (TouchingWall || OnEdge)
            FaceRight = !FaceRight;
        HMomentum = Forward;
        Animator.SetBool("Creeping", true);
    }

    void S_CreepForward()
    {
        // Gives up when the player is behind; on steps 9, 19, 29 and so on it rolls a distance in
        // [0, 3) and goes idle if the player is closer, skipping the push on those steps.
        if (Mathf.Sign(DirectionToPlayer) != Forward)
        {
            EnterState(S_Idle);
            return;
        }
        if (StateDuration % 10 == 9)
        {
            if (DistanceToPlayer < Random.value * 3f)
            {
                EnterState(S_Idle);
                return;
            }
        }
        else
        {
            HMomentum = Forward;
            Animator.SetBool("Creeping", true);
        }
    }

    /// <summary>
    /// Vertical 5.2 and horizontal 3.5 times jumpDirection, both scaled by jumpForce: force 1.4
    /// with jumpDirection 0.2 gives 7.28 up and 0.98 sideways.
    /// </summary>
    public void TriggerJump()
    {
        VMomentum = 5.2f * jumpForce;
        HMomentum = 3.5f * jumpDirection * jumpForce;
        EnterState(Airborne);
        Animator.SetBool("Grounded", false);
    }

    public void TriggerStrike()
    {
        // Sweep is set only when this runs while the heavy attack state is current.
        this.Strike(StrikeHurtbox, new AttackData { Damage = 4, ForceAndDirection = 3 * Forward, Source = gameObject, StunFrames = 30, Sweep = State == S_HeavyAttack });
    }

    void OnBumpHit(AttackData attackData)
    {
        // A blocked bump bounces the blob: horizontal momentum reverses with a floor of 2.5 (1
        // becomes -2.5), any fall is cancelled and 1.5 upward is added. Every bump, blocked or
        // not, adds 15 to lag.
        if (attackData.blocked)
        {
            HMomentum *= -1;
            if(VMomentum < 0)
            {
                VMomentum = 0;
            }
            VMomentum += 1.5f;
            if (Mathf.Abs(HMomentum) < 2.5f)
                HMomentum = HMomentum < 0 ? -2.5f : 2.5f;
        }
        lag += 15;
    }
}
