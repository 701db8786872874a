/*
 * Chooses and plays an enemy's attacks from a pool of MoveOptions, using the AttackPatternPlayer,
 * MobileEnemy and Health on the same object. Start adds the difficulty-specific options to
 * MovementOptions and hooks the Health hit events. Those handlers set the blocking and recovering
 * state that FixedUpdate reads each physics step. FixedUpdate handles an active block first, then
 * a block or recovery move once hit stun ends. Only after that, every twelfth step, it plays a
 * random valid move that is off cooldown through the shared InputToken.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AttackPatternPlayer), typeof(MobileEnemy), typeof(Health))]
public class EnemyMovePicker : MonoBehaviour
{

    AttackPatternPlayer attackPlayer;
    MobileEnemy mobile;
    Mobile player;
    Health health;
    public bool blockOnRecover;
    public float turnSpeed;
    public MoveOption[] MovementOptions;
    public MoveOption[] EasyOptions; //Added to movement options if difficuly is easy.
    public MoveOption[] HardOptions; //Likoewise but for hard mode.
    public AttackPattern JumpAnimation;
    bool facingRight;
    bool flyingEnemy;
    float turnTimer;
    int frameCount;

    //Recovering is a state that triggers recovery options.
    public MoveOption[] RecoveryOptions;
    LayerMask NoGo;
    /// <summary>
    /// Blocking lasts while BlockTimer is positive; FixedUpdate counts it down and BeforeStruck
    /// zeroes it when a hit is blocked.
    /// </summary>
    public bool Blocking => BlockTimer > 0;
    float BlockTimer
    {
        get;
        set;
    }
    /// <summary>
    /// Counter is set when a block absorbs a hit and cleared each time FixedUpdate starts a new
    /// move.
    /// </summary>
    bool Counter
    {
        get;
        set;
    }
    /// <summary>
    /// Turning stays true for turnSpeed seconds after each facing flip, and FixedUpdate picks no
    /// move during that time.
    /// </summary>
    public bool Turning => turnTimer > Time.timeSinceLevelLoad;
    public bool NeutralState => !attackPlayer.Attacking && !mobile.Flinching && !health.KO;
    public bool Recovering { get; private set; }
    /// <summary>
    /// Combo counts stun hits taken since the last recovery; OnStruck increments it and the
    /// recovery branch resets it to 0.
    /// </summary>
    public int Combo { get; set; }

    // Start is called before the first frame update
    void Start()
    {
        attackPlayer = GetComponent<AttackPatternPlayer>();
        mobile = GetComponent<MobileEnemy>();
        // This is the same InputToken that FixedUpdate presses right after starting a move, so the
        // player and this picker share one input source.
        token.Buffer = 1f;
        attackPlayer.InputToken = token;
        attackPlayer.Mobile = mobile;
        attackPlayer.Animator = GetComponent<Animator>();
        player = FindObjectOfType<PlatformingController>();
        health = GetComponent<Health>();
        health.BeforeStruck += BeforeStruck;
        health.OnStruck += OnStruck;
        NoGo = LayerMask.GetMask("AIStop");
        flyingEnemy = GetComponent<FlyingEnemy>();

        // The merge runs once in Start, so Difficulty.EasyEnemies is read only when the enemy
        // starts, and exactly one of EasyOptions or HardOptions is appended.
        var master = new List<MoveOption>(MovementOptions);
        master.AddRange(Difficulty.EasyEnemies ? EasyOptions : HardOptions);
        MovementOptions = master.ToArray();

    }

    void FixedUpdate()
    {
        if (turnSpeed > 0)
        {
            // facingRight mirrors the last seen mobile.FaceRight, so the turn timer restarts only
            // on an actual flip.
            if (facingRight != mobile.FaceRight)
            {
                facingRight = !facingRight;
                turnTimer = Time.timeSinceLevelLoad + turnSpeed;
            }
        }
        // While blocking, nothing else runs this step, and horizontal momentum decays to 80% each
        // step.
        if (Blocking)
        {
            BlockTimer -= Time.fixedDeltaTime;
            mobile.HMomentum *= .8f;
            return;
        }

        // With blockOnRecover, landing after a hit starts a block of 0.5 to 1 second instead of a
        // recovery move; clearing Recovering makes this fire once per hit sequence.
        if (blockOnRecover && Recovering && !mobile.Flinching && !health.KO && mobile.Grounded)
        {
            Recovering = false;
            BlockTimer = .5f * UnityEngine.Random.value + .5f;
            mobile.HMomentum *= .5f;
            return;

        }

        if (Recovering && !mobile.Flinching)
        {
            // Flying or immobile enemies may never be Grounded, so they count as recovered as soon
            // as the flinch ends.
            if (mobile.Grounded || mobile.immobile || mobile.Gravity == 0)
            {
                Combo = 0;
                Recovering = false;
                if (RecoveryOptions.Length > 0 && !health.KO)
                {
                    var rec = PickRecovery();
                    if (rec == null)
                    {
                        Debug.Log("Failed to Pick Recovery " + gameObject.name, this);
                        return;
                    }
                    mobile.LookAtPlayer = true;
                    attackPlayer.StartAnimation(rec);

                }
                return;
            }
        }

        // frameCount is incremented before the test, so moves are considered on steps 1, 13, 25
        // and so on, and only in a neutral state.
        if (++frameCount % 12 == 1 && NeutralState && !Turning && !Recovering)
        {
            var move = PickMove();
            // A move without AirOkay is not started while airborne, although PickFrom has already
            // started its cooldown.
            if (move != null && (move.AirOkay || mobile.Grounded))
            {
                mobile.LookAtPlayer = true;
                Counter = false;
                attackPlayer.StartAnimation(move);
                token.PressAttack();
            }
        }

    }


    void BeforeStruck(AttackData ad)
    {
        if (Blocking)
        {
            // A blocked hit loses 2 damage, ends the block at once and sets Counter.
            ad.Damage -= 2;
            ad.blocked = true;
            BlockTimer = 0;
            Counter = true;
        }
    }
    void OnStruck(AttackData data)
    {
        if (data.SuperArmor)
            return;

        // Only hits that carry stun put the enemy into Recovering; super armor hits are ignored
        // entirely.
        if (data.StunFrames > 0)
        {
            Recovering = true;
            Combo++;
        }
    }
    InputToken token = new InputToken();


    bool IsOnCooldown(MoveOption move)
    {
        if (cooldowns.TryGetValue(move, out float tgt))
            return tgt > Time.timeSinceLevelLoad;
        return false;
    }
    AttackPattern PickMove()
    {
        return PickFrom(MovementOptions);
    }

    AttackPattern PickRecovery()
    {
        if (RecoveryOptions.Length == 0)
            return PickFrom(MovementOptions);
        return PickFrom(RecoveryOptions);
    }

    Dictionary<MoveOption, float> cooldowns = new Dictionary<MoveOption, float>();
    /// <summary>
    /// Candidates are options that are off cooldown and pass Valid for this enemy and the player.
    /// One is chosen uniformly at random, and its cooldown expiry is stored as an absolute level
    /// time when its cooldown is positive. The method returns that option's GetMove pattern, or
    /// null when no option qualifies.
    /// </summary>
    AttackPattern PickFrom(IEnumerable<MoveOption> options)
    {
        List<MoveOption> valid = new List<MoveOption>();
        foreach (var option in options)
        {
            if (IsOnCooldown(option))
                continue;

            if (option.Valid(mobile, player))
            {
                valid.Add(option);
            }
        }
        if (valid.Count > 0)
        {

            var index = UnityEngine.Random.Range(0, valid.Count);
            if (valid[index].cooldown > 0)
                cooldowns[valid[index]] = Time.timeSinceLevelLoad + valid[index].cooldown;
            return valid[index].GetMove;
        }
        return null;

    }

    /// <summary>
    /// Re-enables the component so FixedUpdate runs again.
    /// </summary>
    public void WakeUp()
    {
        enabled = true;
    }
}
