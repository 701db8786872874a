/*
 * A knight enemy run as a small state machine: State holds the current step method, and
 * stateDuration counts FixedUpdate steps since EnterState. Idle and Shuffle call ConsiderAttack,
 * which may switch to Attack or Toss. Attack and Toss return to Idle on fixed step counts, and
 * OnStruck only handles death.
 */
using System;
using UnityEngine;

public class Knight : MobileEnemy
{
    int stateDuration;
    public Collider2D StrikeHitbox;

    public Projectile SwordProjectile;
    public GameObject ShockwavePrefab;

    protected override void OnStruck(AttackData ad)
    {
        // This override handles only death: the object is destroyed after 0.5 s and the knight
        // waits in the empty S_Dying state.
        if (GetComponent<Health>().HPLeft <= 0)
        {
            Destroy(gameObject, .5f);
            EnterState(S_Dying);
        }
    }


    void S_Dying()
    {

    }

    void S_Idle()
    {
        // The check runs every 10 steps while on camera. ConsiderAttack runs only then and may
        // change state itself; if it does not, there is a 20% chance to shuffle.
        if (stateDuration % 10 == 0
            && UsefulShit.OnCamera(transform, -1)
            && !ConsiderAttack()
            && UnityEngine.Random.value < .2f)
        {
            EnterState(S_Shuffle);
            return;
        }

    }
    void S_Attack()
    {
        if (stateDuration == 40)
        {
            AttackExtentions.Strike(this, StrikeHitbox, new AttackData()
            {
                Damage = 7,
                ForceAndDirection = Forward * 5,
                StunFrames = 30,
                Source = gameObject
            });
        }
        if (stateDuration == 45)
        {
            var obj = Instantiate(ShockwavePrefab);
            // The shockwave spawns one unit ahead at foot height, 5 steps after the strike.
            obj.transform.position = new Vector3(transform.position.x + Forward,
                transform.position.y - radius);
            UsefulShit.SetForward(obj.transform, Forward);
        }
        if (stateDuration > 60)
        {
            EnterState(S_Idle);

            return;
        }
    }
    void S_Toss()
    {
        if (stateDuration == 15)
        {
            // At step 15 the sword is launched straight up. After step 20, once it drops below the
            // knight, it is caught and hidden, and the second test then returns to Idle in the
            // same step.
            SwordProjectile.transform.position = transform.position
                + new Vector3(.2f, .4f);
            SwordProjectile.gameObject.SetActive(true);
            SwordProjectile.Direction = new Vector2(0, 7);
            UsefulShit.SetForward(SwordProjectile.transform, Forward);
        }
        if (stateDuration > 20
            && SwordProjectile.transform.position.y < transform.position.y)
        {
            Animator.SetTrigger("Grab");
            SwordProjectile.gameObject.SetActive(false);
        }
        if (stateDuration > 20
            && !SwordProjectile.gameObject.activeSelf)
        {
            EnterState(S_Idle);

            return;
        }
    }

    void S_Shuffle()
    {
        if (!(stateDuration % 10 == 0
            && ConsiderAttack()))
        {
            // ConsiderAttack runs every 10 steps. Otherwise the knight walks forward at speed 1
            // until it reaches an edge, with a 5% chance per step after step 30 of stopping.
            if (OnEdge || (stateDuration > 30 && UnityEngine.Random.value < .05f))
            {
                EnterState(S_Idle);
                return;
            }
            HMomentum = Forward;
        }
    }

    private bool ConsiderAttack()
    {
        // Against an airborne or higher player, a toss is tried first. Melee follows when close,
        // and otherwise there is a 10% chance of melee within 4 units across and 1 up or down.
        if (!Player.Grounded
            || Player.transform.position.y > transform.position.y + 1)
        {
            if (InterceptDistance(.4f * UnityEngine.Random.value) < .2f + UnityEngine.Random.value)
            {
                EnterState(S_Toss);
                return true;
            }
        }
        if (InterceptDistance(UnityEngine.Random.value * .5f) < 1 && DeltaY < 1)
        {
            EnterState(S_Attack);
            return true;
        }
        else
        {
            if (DeltaY < 1 && DeltaX < 4 && UnityEngine.Random.value < .1f)
            {
                EnterState(S_Attack);
                return true;
            }
        }

        return false;
    }

    Action State { get; set; }
    protected void FixedUpdate()
    {
        // The first step enters Idle. stateDuration is incremented before the state runs, so a
        // state's first call sees 1.
        if (State == null)
            EnterState(S_Idle);

        stateDuration++;
        State();
        base.FixedUpdate();
    }

    void EnterState(Action State)
    {
        // Every transition faces the player, stops horizontal movement and resets the step
        // counter.
        LookAtPlayer = true;
        HMomentum = 0;
        stateDuration = 0;
        this.State = State;
        Animator.SetBool("Shuffling", State == S_Shuffle);
        if (State == S_Toss)
        {
            Animator.SetTrigger("Toss");
        }
        if (State == S_Attack)
        {
            Animator.SetTrigger("Attack");
        }
    }


}
