/*
 * Guards a nearby ally: the knight blocks frontal hits, turns to face the player, and strikes with
 * CounterAttack when the player turns away or after a block. One coroutine, Routine, runs the
 * behaviour and is stored in Coroutine so the hit handlers can stop it and restart it in a new
 * state. The vulnerable and blocking flags set by Routine decide how Health_BeforeStruck reduces
 * or blocks an incoming hit. Protect is chosen once at Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HoppieKnightAI : MonoBehaviour
{
    InputToken InputToken;
    public AttackPattern CounterAttack;
    Health Health;
    MobileEnemy Mobile;
    AttackPatternPlayer AttackPatternPlayer;
    Animator Animator;
    SpriteRenderer SpriteRenderer;
    // Start is called before the first frame update
    void Start()
    {
        Mobile = GetComponent<MobileEnemy>();
        InputToken = new InputToken();
        AttackPatternPlayer = GetComponentInChildren<AttackPatternPlayer>();
        AttackPatternPlayer.InputToken = InputToken;
        Health = GetComponent<Health>();
        Animator = GetComponent<Animator>();
        SpriteRenderer = GetComponent<SpriteRenderer>();
        Health.BeforeStruck += Health_BeforeStruck;
        // Coroutine is assigned before the hit handlers can stop it.
        Coroutine = StartCoroutine(Routine("idle"));
        Health.OnStruck += Health_OnStruck;
        FindProtect();
    }

    void FindProtect()
    {
        // A zero-distance box cast finds enemies whose colliders overlap a 12 by 6 box around the
        // knight. Protect becomes the nearest one that is not the knight and has a MobileEnemy.
        var results = Physics2D.BoxCastAll(transform.position, new Vector2(12, 6), 0, Vector2.zero, 0, LayerMask.GetMask("Enemy"));
        foreach (var result in results)
        {
            if (result.transform != transform)
            {
                var m = result.collider.GetComponent<MobileEnemy>();
                if (m)
                {
                    if (Protect == null)
                    {
                        Protect = m;
                        continue;
                    }
                    else
                    {
                        if ((m.transform.position - transform.position).sqrMagnitude < (Protect.transform.position - transform.position).sqrMagnitude)
                        {
                            Protect = m;
                        }
                    }
                }
            }
        }
        Debug.Log(Protect);
    }

    private void Health_OnStruck(AttackData obj)
    {
        // Hits absorbed by super armor or a block leave the current routine running; any other hit
        // restarts it as "struck" unless the knight is KO.
        if (obj.SuperArmor || obj.blocked)
            return;
        StopCoroutine(Coroutine);
        if (!Health.KO)
            Coroutine = StartCoroutine(Routine("struck"));
    }
    public MobileEnemy Protect;

    private void Health_BeforeStruck(AttackData obj)
    {
        // During the 0.1 s block window, every hit is blocked and loses 4 damage.
        if (blocking)
        {
            obj.blocked = true;
            obj.Damage -= 4;
            return;
        }
        // While vulnerable, a frontal hit during super armor still loses 4 damage, but nothing is
        // blocked.
        if (vulnerable && AttackPatternPlayer.HasSuperArmor && obj.Source != null
            && Mathf.Sign(obj.Source.transform.position.x - transform.position.x) == Mobile.Forward)
        {
            obj.Damage -= 4;
        }
        if (vulnerable)
            return;
        if (obj.Source == null)
            return;
        // A hit counts as frontal when its source lies on the side the knight faces; hits from
        // behind, or with no source, pass unchanged. A frontal hit loses 4 damage. If more than 4
        // remains, it loses 2 more and its knockback is scaled by 1.5. For example, 10 becomes 4
        // with extra knockback, while 7 becomes 3 and is blocked, which restarts Routine in
        // "block".
        if (Mathf.Sign(obj.Source.transform.position.x - transform.position.x) == Mobile.Forward)
        {
            obj.Damage -= 4;
            if (obj.Damage > 4)
            {
                obj.ForceAndDirection *= 3;
                obj.ForceAndDirection /= 2;
                obj.Damage -= 2;
            }
            else
            {
                obj.blocked = true;
                Animator.Play("Block");
                SpriteRenderer.sortingOrder = 4;
                GetComponent<EnemyAnimator>().ForcePopFor(.2f);
                ScreenFreeze.Freeze(15);
                StopCoroutine(Coroutine);
                Coroutine = StartCoroutine(Routine("block"));
            }
        }
    }
    bool vulnerable;
    bool blocking;
    Coroutine Coroutine;


    bool PlayerLookingAway
    {
        get
        {
            // True when the player is not facing the knight.
            return Mobile.Player.Forward != Mathf.Sign(transform.position.x -
                Mobile.Player.transform.position.x)
                ;
        }
    }
    bool PlayerCloserToProtect
    {
        get
        {
            // True when the player and Protect are on the same side of the knight along x.
            return Mathf.Sign(transform.position.x - Mobile.Player.transform.position.x) ==
            Mathf.Sign(transform.position.x - Protect.transform.position.x) ;
        }
    }
    /// <summary>
    /// "block" opens a 0.1 s blocking window and then counterattacks. "struck" stays vulnerable
    /// until the knight is grounded and no longer flinching, then counterattacks if the player is
    /// within 1 to 2 units. Any other state goes straight to the loop.
    /// </summary>
    public IEnumerator Routine(string state)
    {
        bool attack = false;
        switch (state)
        {
            case "block":
                blocking = true;
                yield return new WaitForSeconds(.1f);
                blocking = false;
                attack = true;
                break;
            case "struck":
                vulnerable = true;
                yield return new WaitForSeconds(.1f);
                while (Mobile.Flinching || !Mobile.Grounded)
                    yield return null;
                vulnerable = false;
                if (Mobile.DistanceToPlayer < 1 + UnityEngine.Random.value)
                    attack = true;
                break;
        }
        while(true)
        {
            if (attack)
            {
                attack = false;
                // The knight is vulnerable for the whole counterattack, so frontal blocking is off
                // until it ends.
                vulnerable = true;
                AttackPatternPlayer.StartAnimation(CounterAttack);
                while (AttackPatternPlayer.Playing)
                    yield return null;
                vulnerable = false;
            }
            yield return new WaitForFixedUpdate();
            // After a KO the knight stays vulnerable and the routine ends for good.
            if (Health.KO)
            {
                vulnerable = true;
                yield break;
            }
            if (Mobile.DirectionToPlayer != Mobile.Forward)
            {
                // Turning to face the player leaves a 0.2 s vulnerable gap.
                vulnerable = true;
                Mobile.LookAtPlayer = true;
                yield return new WaitForSeconds(.2f);
                vulnerable = false;
            }
            bool advance = false;
            if (Protect)
            {
                // With an ally, the knight advances only when the player is more than 1.5 away and
                // either the ally is KO or the player is on the ally's side. At close range it
                // also attacks the player's back. A DeltaX of exactly 1.5 matches neither branch.
                if (Mobile.DeltaX > 1.5f)
                {
                    if (Protect.KO || PlayerCloserToProtect)
                        advance = true;
                }
                else if (Mobile.DeltaX < 1.5f && Mobile.DeltaY < 1 && PlayerLookingAway && (Protect.KO || PlayerCloserToProtect))
                {
                    yield return new WaitForSeconds(.15f + UnityEngine.Random.value * .1f);
                    attack = true;
                }
            }
            else
            {
                if (Mobile.DeltaX < 1.5f && Mobile.DeltaY < 1 && PlayerLookingAway)
                {
                    yield return new WaitForSeconds(.15f + UnityEngine.Random.value * .1f);
                    attack = true;
                }
                else if (Mobile.DeltaX > 2 && UnityEngine.Random.value < .01f)
                {
                    advance = true;
                }
            }

            if (advance)
            {
                bool stop = false;
                do
                {
                    var direction = Mobile.DirectionToPlayer;
                    // Each burst starts f between 0 and 0.6 and adds one fixed step per iteration
                    // up to 1, so it lasts 0.4 to 1 s at speed 1.5. The direction is fixed at the
                    // start of the burst. A ledge or a gap under 1.1 stops all bursts, and
                    // otherwise each burst has an even chance of another following.
                    for (float f = UnityEngine.Random.value * .6f; f < 1; f += Time.fixedDeltaTime)
                    {
                        yield return new WaitForFixedUpdate();
                        if (Mobile.OnEdge || Mobile.DeltaX < 1.1f)
                        {
                            stop = true;
                            break;
                        }
                        Mobile.HMomentum = direction * 1.5f;
                    }

                }
                while (!stop && UnityEngine.Random.value >= .5f);
            }
        }

    }

}
