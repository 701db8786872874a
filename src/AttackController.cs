/*
 * Reads buffered input on each physics step and starts an action: a burst, a block, an attack
 * pattern chosen by direction and motion, or a mana-costing special. PlayAttack runs a pattern as
 * a coroutine, one physics step per frame, applying the components active on that frame and
 * allowing cancels into other patterns after a hit. Strike builds AttackData and casts the kick
 * hitbox through AttackExtentions, which skips targets already hit and restores per-target fields
 * between targets. BeforeStruck, hooked to Health, rewrites incoming hits for armor,
 * invulnerability, guarding and sweeps. The Blocking, blockstun, blockDuration, IFrames,
 * ArmorFrames and manaDebt fields are shared between these coroutines and FixedUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class AttackController : MonoBehaviour, IControllable
{
    #region Stats
    /// <summary>
    /// Cost that every burst, special and special cancel checks and spends.
    /// </summary>
    public int manaCost = 8;
    /// <summary>
    /// Base passed to DamageCategory.Damage for every strike this component deals.
    /// </summary>
    public float AttackPower = 2f;
    /// <summary>
    /// Subtracted from blocked damage in BeforeStruck, scaled by guard timing. With 4 the tiers
    /// remove 5, 4, 3, 2 or 1 (4 / 3 is 1 in integer division).
    /// </summary>
    public int BlockStrength = 4;
    /// <summary>
    /// Physics steps after a facing change during which an attack picks TurnAttack. With 5, the
    /// turn step and the next four qualify.
    /// </summary>
    public int TurnStrikeWindow = 5;
    #endregion

    /// <summary>
    /// Targets already struck by the running pattern, so each is hit at most once. Every PlayAttack
    /// call clears it, so a cancel can hit the same target again.
    /// </summary>
    List<IStrikeable> hits = new List<IStrikeable>();
    private PlatformingController pc;

    private Animator Animator;

    #region Protocols
    public AttackPattern NeutralAttack;
    public AttackPattern ForwardAttack;
    public AttackPattern DownAttack;
    public AttackPattern DragonPunch;
    public AttackPattern AirAttack;
    public AttackPattern CounterAttack;
    public AttackPattern BackRoll;
    public AttackPattern Teabag;
    public AttackPattern TurnAttack;

    [Space]
    public AttackPattern GroundSpecial;
    public AttackPattern AirSpecial;
    public AttackPattern ForwardSpecial;
    public AttackPattern Burst;
    public AttackPattern SpecialCancel;
    #endregion
    #region Hitboxes
    [Space]
    public Collider2D KickHitbox;
    public Collider2D LowKickHitbox;
    public Collider2D PokeHitbox;
    #endregion
    #region Sounds
    public AudioClip HitConfirmationSound;
    public AudioClip SweepSound;
    public AudioClip ParrySound;
    public AudioClip BlockSound;
    #endregion
    Mana mana;
    public bool Invulnerable => IFrames > 0;
    /// <summary>
    /// No new action starts from FixedUpdate while this is positive. It counts down by
    /// fixedDeltaTime every step.
    /// </summary>
    float Lock;
    /// <summary>
    /// Set from component timing in PlayAttack and decremented every step, so they run below zero
    /// when idle.
    /// </summary>
    int ArmorFrames;
    int IFrames;
    public bool SuperArmor => ArmorFrames > 0;

    public bool AxeUnlocked { get; set; }
    /// <summary>
    /// Set when a special or burst is chosen, so the mana is paid on the pattern's first strike
    /// frame. It is cleared when PlayAttack ends, so a special cut short before striking costs
    /// nothing.
    /// </summary>
    bool manaDebt;
    /// <summary>
    /// Raised only when a strike counts at least one target, with the data and that count.
    /// </summary>
    public event Action<AttackData, int> OnDealDamage;

    /// <summary>
    /// Needs a PlatformingController, Animator, Health and Mana on the same object.
    /// </summary>
    private void Start()
    {
        pc = GetComponent<PlatformingController>();
        Animator = GetComponent<Animator>();

        GetComponent<Health>().BeforeStruck += BeforeStruck;

        mana = GetComponent<Mana>();
    }

    /// <summary>
    /// Besides spending, pushes HalfManaUnill 7 s and NoManaUntill 2 s past the current level time.
    /// </summary>
    void SpendMana(int cost)
    {
        mana.Spend(cost);
        mana.HalfManaUnill = Time.timeSinceLevelLoad + 7;
        mana.NoManaUntill = Time.timeSinceLevelLoad + 2f;
    }
    public bool Blocking { get; set; }

    float LastBlock;
    float CounterWindow;
    /// <summary>
    /// True once the last block started more than 0.5 s ago. BeforeStruck sets LastBlock to 0 on a
    /// guarded hit, making this true, so the next BlockState resets blockDuration.
    /// </summary>
    bool CanPBlock => LastBlock + 0.5f < Time.timeSinceLevelLoad;
    /// <summary>
    /// Open for 0.35 s after a parry in BeforeStruck.
    /// </summary>
    bool CanCounter => CounterWindow > Time.timeSinceLevelLoad;

    public InputToken InputToken { private get; set; }
    int lastTurn;
    int turnSpamPrevention;
    int lastFacing = 1;

    #region FixedUpdate
    /// <summary>
    /// Decrements the frame counters, tracks facing changes for turn strikes, then chooses at most
    /// one action per step.
    /// </summary>
    private void FixedUpdate()
    {
        ArmorFrames--;
        IFrames--;
        lastTurn--;
        turnSpamPrevention--;
        // A turn with both counters spent opens the turn-strike window. A turn while the window or
        // the spam counter is still running sets the spam counter to 10 and closes the window, so
        // quick back-and-forth turns give no turn strike for 10 steps.
        if (lastFacing != pc.Forward)
        {
            lastFacing = pc.Forward;
            if (turnSpamPrevention > 0 || lastTurn > 0)
            {
                turnSpamPrevention = 10;
            }
            else
            {
                lastTurn = TurnStrikeWindow;
            }
            if (turnSpamPrevention > 0)
            {
                lastTurn = 0;
            }
        }
        // Exact comparison, so this is true only when the horizontal input equals the facing sign.
        bool forward = InputToken.CurrentDirection.x == pc.Forward;
        bool down = InputToken.Vertical < -0.25f;
        bool TurnStrike = lastTurn > 0;
        // Checked before the InControl test, so a burst can break out of a flinch or a block. It
        // needs mana and a fighter that is not KO.
        if ((pc.Flinching || Blocking) && InputToken.Special && Burst != null && mana.Left >= manaCost && !pc.Health.KO)
        {
            pc.Flinching = false;
            Blocking = false;
            manaDebt = true;
            StartCoroutine(PlayAttack(Burst));
            InputToken.ClearSpecial();
        }
        else if (pc.InControl && !pc.Sliding && !pc.Suspend && Lock <= 0)
        {
            // Block is tested before attacks, so holding block on the ground wins over a pressed
            // attack.
            if (!Blocking && InputToken.HoldBlock && pc.Grounded)
            {
                StartCoroutine(BlockState());
            }
            else if(InputToken.Attack || InputToken.Teabag)
            {
                // Priority runs Teabag, DP motion, charged up, back half-roll, forward half-roll,
                // air, down, counter, turn, then forward. Each branch needs its pattern to be
                // non-null, so a missing pattern falls through, ending at NeutralAttack.
                AttackPattern ap = NeutralAttack;
                if (Teabag != null && InputToken.Teabag)
                {
                    ap = Teabag;
                }
                else if(DragonPunch != null && InputToken.DPDirection == pc.Forward)
                {
                    ap = DragonPunch;
                }
                else if(DragonPunch != null && InputToken.CurrentDirection.y == 1 && InputToken.Charged)
                {
                    ap = DragonPunch;
                }
                else if(BackRoll != null && InputToken.HalfRollDirection == -pc.Forward)
                {
                    ap = BackRoll;
                }
                else if(BackRoll != null && pc.Grounded && InputToken.HalfRollDirection == pc.Forward)
                {
                    // A forward half-roll flips facing first, so BackRoll plays relative to the
                    // new facing.
                    ap = BackRoll;
                    pc.FaceRight = !pc.FaceRight;
                    Debug.Log("WTF!");
                }
                else if(AirAttack != null && !pc.Grounded)
                {
                    ap = AirAttack;
                }
                else if(DownAttack != null & down)
                {
                    ap = DownAttack;
                }
                else if(CounterAttack != null && CanCounter)
                {
                    ap = CounterAttack;
                }
                else if(TurnAttack != null & TurnStrike)
                {
                    ap = TurnAttack;
                }
                else if(ForwardAttack != null & forward)
                {
                    ap = ForwardAttack;
                }
                // StartCoroutine runs the pattern up to its first yield in this step. Clearing the
                // attack afterwards stops the same press from being read again.
                StartCoroutine(PlayAttack(ap));
                InputToken.ClearAttack();
            }
            else if (InputToken.Special)
            {
                // Air, then forward ground, then plain ground. If none fits or mana is short,
                // Special is not cleared here.
                if (AirSpecial != null && !pc.Grounded && mana.Left >= manaCost)
                {
                    manaDebt = true;
                    StartCoroutine(PlayAttack(AirSpecial));
                    InputToken.ClearSpecial();
                }
                else if(ForwardSpecial != null && pc.Grounded && forward && mana.Left >= manaCost)
                {
                    manaDebt = true;
                    StartCoroutine(PlayAttack(ForwardSpecial));
                    InputToken.ClearSpecial();
                }
                else if (GroundSpecial != null && pc.Grounded && mana.Left >= manaCost)
                {
                    manaDebt = true;
                    StartCoroutine(PlayAttack(GroundSpecial));
                    InputToken.ClearSpecial();
                }
            }
        }
        // Runs every step, whichever branch was taken.
        Lock -= Time.fixedDeltaTime;
    }
    #endregion

    #region Frame Attack System
    

    /// <summary>
    /// Runs frameData.duration steps, or fewer if a flinch, a cancel or a land cancel ends it. Each
    /// step holds Disable at 1, applies slope sliding, runs the active components, checks cancels
    /// and waits one fixed update. After a land cancel it adds endLag steps with zero HMomentum.
    /// Nested cancels run to completion through yield return before the caller ends.
    /// </summary>
    IEnumerator PlayAttack(AttackPattern attackPattern)
    {
        FrameData frameData = attackPattern.FrameData;
        // The air variant is picked only at start, not if the fighter leaves the ground later.
        if(!pc.Grounded && attackPattern.AirVariant != null)
        {
            frameData = attackPattern.AirVariant;   
        }
        Animator.Play(frameData.AnimationClip);
        Animator.ResetTrigger("Jump");
        Animator.ResetTrigger("JumpStartup");
        hits.Clear();
        bool hit = false;
        // Records whether the attack was ever airborne, so a ground start that leaves the ground
        // can still land cancel.
        bool HasBeenAir = !pc.Grounded;
        bool lag = false;
        for (int frame = 0; frame < frameData.duration; frame++)
        {
            if(pc.Flinching)
            {
                break;
            }
            pc.Disable = 1f;
            if(!HasBeenAir && !pc.Grounded)
            {
                HasBeenAir = true;
            }
            ApplySlipperySlope();
            foreach(AnimationComponent c in frameData.Components)
            {
                // Active on frames from startFrame up to startFrame + activeFrames − 1, and always
                // on startFrame itself. Start 3 with 2 active frames gives frames 3 and 4. With 0
                // active frames it gives frame 3 only.
                if (frame == c.startFrame || ( frame > c.startFrame && frame < c.startFrame + c.activeFrames))
                {
                    if (pc.Flinching)
                    {
                        break;
                    }
                    // Skips the component unless its precondition holds: hit needs an earlier hit
                    // in this pattern, miss needs none, ground and air need that state, and
                    // specialReleased waits until special is no longer held.
                    if (c.precondition == Precondition.hit && !hit || 
                        c.precondition == Precondition.miss & hit || 
                        c.precondition == Precondition.ground && !pc.Grounded ||
                        c.precondition == Precondition.air && pc.Grounded ||
                        c.precondition == Precondition.specialReleased && InputToken.HoldSpecial)
                        continue;
                    switch (c.type)
                    {
                        case AnimationComponentType.addForce:
                            // On slippery ground the push is a tenth and is given only on gentle
                            // slopes, and the multiplier is raised by 0.8 and capped at 1 (0.1
                            // becomes 0.9, 0.5 becomes 1). Elsewhere momentum is scaled first and
                            // then pushed.
                            if (pc.Grounded && pc.SlipperyGround)
                            {
                                if(pc.RelativeSlopeAngle < 0.5f)
                                pc.HMomentum += c.force.x * pc.Forward * 0.1f;
                                pc.HMomentum *= Mathf.Clamp01(c.MomentumMultiplier + 0.80f);
                            }
                            else
                            {
                                pc.HMomentum *= c.MomentumMultiplier;
                                pc.HMomentum += c.force.x * pc.Forward;
                            }
                            // A zero vertical force leaves VMomentum alone. A positive one also
                            // spawns the jump clip.
                            if (c.force.y != 0)
                            {
                                pc.VMomentum = c.force.y;
                            }
                            if(c.force.y > 0)
                            {
                                GetComponent<PlatformingAnimator>().SpawnJumpClip();
                            }
                            break;
                        case AnimationComponentType.strike:
                            if (manaDebt)
                            {
                                SpendMana(manaCost);
                                manaDebt = false;
                            }
                            if (Strike(c))
                            {
                                AudioPool.PlaySound(transform.position, c.HitSound, 0.5f, c.DamageCategory.Pitch());
                                ScreenFreeze.Freeze(c.DamageCategory.FreezeFrames() + c.ExtraFreezeFrames);
                                if (c.DamageCategory != DamageCategory.Poke)
                                {
                                    ScreenShake.Shake(c.DamageCategory.ScreenShake());
                                }
                                hit = true;
                            }
                            else
                            {
                                // The miss sound plays once, on the last active frame, and only if
                                // nothing has been hit yet.
                                if(!hit)
                                if (frame == (c.startFrame + c.activeFrames - 1))
                                {
                                    AudioPool.PlaySound(transform.position, c.MissSound, 0.5f, 1);
                                }
                            }
                            break;
                        case AnimationComponentType.iFrames:
                            // Remaining active frames, which FixedUpdate counts down. Start 2,
                            // active 6, at frame 2 gives 6. It is recomputed on each active frame.
                            IFrames = c.activeFrames + c.startFrame - frame;
                            break;
                        case AnimationComponentType.superArmor:
                            ArmorFrames = c.activeFrames + c.startFrame - frame;
                            break;
                        case AnimationComponentType.playSound:
                            AudioPool.PlaySound(transform.position, c.AudioClip, 0.5f, 1);
                            break;
                        case AnimationComponentType.cancelAnimation:
                            // Pushes frame past duration so the loop ends after this step.
                            frame = frameData.duration + frameData.endLag;
                            break;
                        case AnimationComponentType.limitedControl:
                            // Blends momentum toward input. With Control 0.25, HMomentum 4 and
                            // Horizontal 1: 4 × 0.75 + 1 × 0.25 × 2 = 3.5.
                            pc.HMomentum = (pc.HMomentum * (1 - c.Control)) + (InputToken.Horizontal * c.Control * 2);
                            break;
                        case AnimationComponentType.groundFriction:
                            if (pc.Grounded && !pc.SlipperyGround)
                            {
                                pc.HMomentum *= 0.9f;
                                if (pc.OnEdge)
                                {
                                    // Stops sliding off a ledge while grounded friction applies.
                                    pc.HMomentum = 0;
                                }
                            }
                            break;
                        case AnimationComponentType.cancelIntoAnimation:
                            // Switches to the new frame data. −1 becomes 0 after the loop's
                            // increment. The foreach keeps walking the old component list, now
                            // matched against frame −1.
                            frame = -1;
                            frameData = c.attack;
                            Animator.Play(frameData.AnimationClip);
                            continue;
                        case AnimationComponentType.spawnObject:
                            // Spawned at the kick hitbox position with this object's rotation.
                            GameObject.Instantiate(c.prefab, KickHitbox.transform.position, transform.rotation);
                            break;
                        default:
                            Debug.LogWarning(string.Format("No support for {0} yet",c.type));
                            break;

                    }
                }
                // Landing after having been airborne ends the main loop and turns on end lag. An
                // endLag above 10 plays FlinchLand, otherwise the LandCancel trigger.
                if(frameData.landCancel && HasBeenAir && pc.Grounded)
                {
                    frame = frameData.duration;
                    if (frameData.endLag > 10)
                    {
                        Animator.Play("FlinchLand");
                    }
                    else
                    {
                        Animator.SetTrigger("LandCancel");
                    }
                    lag = true;
                }
            }
            // Cancels open only after a hit and past cancelFrame. Each branch ends this pattern by
            // setting frame to duration once the nested pattern returns. The goto skips the
            // jump-cancel test.
            if (hit && frame > frameData.cancelFrame)
            {
                if (InputToken.Attack)
                {
                    if(attackPattern.BackCancel != null)
                    {
                        // Holding away turns the fighter around before the back cancel plays.
                        if (InputToken.CurrentDirection.x == -pc.Forward)
                        {
                            InputToken.ClearAttack();
                            pc.FaceRight = !pc.FaceRight;
                            yield return PlayAttack(attackPattern.BackCancel);
                            frame = frameData.duration;
                            goto SkipCancel;
                        }
                    }
                    if (attackPattern.DPCancel != null)
                    {
                        if (InputToken.DPDirection == pc.Forward || (InputToken.CurrentDirection.y == 1 && InputToken.Charged))
                        {
                            InputToken.ClearAttack();
                            yield return PlayAttack(attackPattern.DPCancel);
                            frame = frameData.duration;
                            goto SkipCancel;
                        }
                    }

                    if (attackPattern.BackRollCancel != null && InputToken.HalfRollDirection == -pc.Forward)
                    {
                        InputToken.ClearAttack();
                        yield return PlayAttack(attackPattern.BackRollCancel);
                        frame = frameData.duration;
                    }
                    else if (attackPattern.CrouchCancel != null && InputToken.CurrentDirection == Vector2.down)
                    {
                        InputToken.ClearAttack();
                        yield return PlayAttack(attackPattern.CrouchCancel);
                        frame = frameData.duration;
                    }
                    else if (attackPattern.NeutralCancel)
                    {
                        InputToken.ClearAttack();
                        yield return PlayAttack(attackPattern.NeutralCancel);
                        frame = frameData.duration;
                    }
                }
                else
                {
                    if (InputToken.Special)
                    {
                        if (pc.Grounded)
                        {
                            if (InputToken.CurrentDirection.x == pc.Forward)
                            {
                                // Specials chosen here spend mana at once instead of through
                                // manaDebt.
                                if (mana.Left >= manaCost && SpecialCancel != null)
                                {
                                    SpendMana(manaCost);
                                    InputToken.ClearSpecial();
                                    yield return PlayAttack(SpecialCancel);
                                    frame = frameData.duration;
                                    goto SkipCancel;
                                }
                            }
                        }
                    }
                    if (InputToken.Special && pc.Grounded && mana.Left >= manaCost && GroundSpecial != null)
                    {
                        SpendMana(manaCost);
                        InputToken.ClearSpecial();
                        yield return PlayAttack(GroundSpecial);
                        frame = frameData.duration;
                    }
                    else if (InputToken.Special && !pc.Grounded && mana.Left >= manaCost && AirSpecial != null)
                    {
                        SpendMana(manaCost);
                        InputToken.ClearSpecial();
                        yield return PlayAttack(AirSpecial);
                        frame = frameData.duration;
                    }
                    else if (pc.Grounded && InputToken.HoldBlock)
                    {
                        // Keeps the guard up for the pattern's remaining frames plus 5, even if
                        // block is released. Duration 30 at frame 12 gives 23.
                        blockstun = 5 + frameData.duration - frame;
                        yield return BlockState();
                        frame = frameData.duration;
                    }
                }
            }
            SkipCancel:
            if (hit &&InputToken.Jump&& attackPattern.jumpCancel && frame > frameData.cancelFrame)
            {
                frame = frameData.duration;
            }
            yield return new WaitForFixedUpdate();
        }
        // End lag runs only after a land cancel.
        if (lag)
        {
            for (int frame = 0; frame < frameData.endLag; frame++)
            {
                pc.Disable = 1f;
                yield return new WaitForFixedUpdate();
                if (pc.Flinching)
                {
                    break;
                }
                pc.HMomentum = 0;
            }
        }
        // Returns control to movement. Each nested PlayAttack does this too when it finishes.
        pc.Disable = -1;
        manaDebt = false;
    }
    #endregion
    /// <summary>
    /// On slippery ground steeper than 0.5, damps momentum by 5% and adds a tenth of the slope
    /// angle, so the fighter slides during attacks and blocks.
    /// </summary>
    void ApplySlipperySlope()
    {
        if(pc.SlipperyGround && pc.Grounded && pc.RelativeSlopeAngle > 0.5f)
        {
            pc.HMomentum *= 0.95f;
            pc.HMomentum += pc.SlopeAngle * 0.1f;
        }
    }
    /// <summary>
    /// Builds the hit from the damage category plus bonuses, with knockback signed by facing, and
    /// casts KickHitbox. On any hit the attacker recoils by weightDifference, read from the data
    /// after the cast. Equal weights (0) give factor 0.5: momentum × 0.75 and a push back of 0.5 ×
    /// KBForce. A difference of 0.5 or more gives the full halving and push. Below −1 there is no
    /// recoil.
    /// </summary>
    private bool Strike(AnimationComponent ac)
    {
        AttackData ad = new AttackData
        {
            Damage = ac.DamageCategory.Damage(AttackPower) + ac.BonusDamage,
            ForceAndDirection = (ac.DamageCategory.KBForce() + ac.BonusKnockback) * pc.Forward,
            VerticalForce = ac.verticalKnockback,
            Source = gameObject,
            StunFrames = ac.DamageCategory.StunFrames(),
        };
        int hitcount = this.Strike(KickHitbox,ad,hits);
        if (hitcount > 0)
        {
            float weightDifference = ad.StruckWeight - pc.Health.weight;
            if (weightDifference > -1)
            {
                pc.HMomentum *= 1-(Mathf.Clamp01(0.5f + weightDifference) * 0.5f);
                pc.HMomentum -= pc.Forward * Mathf.Clamp01(0.5f + weightDifference) * ac.DamageCategory.KBForce();
            }
            // impactPoint is the hit point of the last target counted.
            HitEffectPool.PlayHitEffectAt(ac.powClip, ad.impactPoint,pc.Forward);
            OnDealDamage?.Invoke(ad, hitcount);
        }
        return hitcount > 0;
    }
    /// <summary>
    /// Steps spent guarding, raised by 1 or by 3 under TightGuard. It drives both the slowdown in
    /// BlockState and the damage tiers in BeforeStruck.
    /// </summary>
    int blockDuration;
    /// <summary>
    /// Steps the guard stays up without the button, set by guarded hits and by block cancels.
    /// </summary>
    int blockstun;
    /// <summary>
    /// Turns toward held input, resets blockDuration when CanPBlock allows, then guards each step
    /// while stunned or holding. It leaves on a counter, on an attack once blockstun is spent, on a
    /// directional jump, on a flinch, KO or leaving the ground, or on sliding downhill. Without
    /// slippery ground, momentum is cut to 0.1 at once, then scaled by 0.2, 0.8 or 0.93 as
    /// blockDuration passes 5 and 15.
    /// </summary>
    IEnumerator BlockState()
    {
        Animator.SetBool("Blocking", true);
        Animator.SetTrigger("StartBlock");
        if(InputToken.CurrentDirection.x != 0)
        {
            UsefulShit.SetForward(transform, InputToken.CurrentDirection.x);
        }
        if (CanPBlock)
        {
            blockDuration = 0;
        }
        Blocking = true;
        LastBlock = Time.timeSinceLevelLoad;
        pc.Disable = 0.1f;
        if (!pc.SlipperyGround)
        {
            pc.HMomentum *= 0.1f;
        }
        while ((blockstun > 0 || InputToken.HoldBlock) && Blocking && !pc.KO && !pc.Flinching && pc.Grounded)
        {
            blockstun--;
            ApplySlipperySlope();
            if (blockDuration < 5)
            {
                if (!pc.SlipperyGround)
                {
                    pc.HMomentum *= 0.2f;
                }
            }
            else if(blockDuration < 15)
            {
                if (!pc.SlipperyGround)
                {
                    pc.HMomentum *= 0.8f;
                }
            }
            else 
            {
                if (!pc.SlipperyGround)
                {
                    pc.HMomentum *= 0.93f;
                }
            }
            // Counter ignores blockstun and is tested before the plain attack.
            if (CanCounter && CounterAttack != null && InputToken.Attack)
            {
                Animator.SetBool("Blocking", false);
                Animator.ResetTrigger("StartBlock");
                Blocking = false;
                InputToken.ClearAttack();
                yield return PlayAttack(CounterAttack);
                break;
            }
            if (InputToken.Attack && blockstun < 1)
            {
                Animator.SetBool("Blocking", false);
                Animator.ResetTrigger("StartBlock");
                Blocking = false;
                InputToken.ClearAttack();
                yield return PlayAttack(NeutralAttack);
                break;
            }
            // Only a jump with a horizontal direction dodges; a neutral jump is ignored here.
            if (InputToken.Jump)
            {
                if (InputToken.CurrentDirection.x != 0)
                {

                    InputToken.ClearJump();
                    yield return DodgeJump(InputToken.CurrentDirection.x);
                    break;
                }
            }
            yield return new WaitForFixedUpdate();
            pc.Disable = 0.1f;
            blockDuration+= Difficulty.TightGuard?3:1;
            // Stops guarding when sliding in the slope's direction on slippery ground.
            if (pc.SlipperyGround && pc.SlopeAngle != 0 && Mathf.Sign(pc.SlopeAngle) == Mathf.Sign(pc.HMomentum))
                break;
        }
        Animator.SetBool("Blocking", false);
        Animator.ResetTrigger("StartBlock");
        Blocking = false;
        pc.Disable = 0;
    }
    /// <summary>
    /// Four steps of startup, then, unless flinched, a hop of 4.75 up and 5 × direction sideways,
    /// facing the other way. For up to 11 steps it decays momentum by 2% per step. An attack after
    /// step 3 slows the hop, presses attack on the token and ends the dodge. AddPush runs on every
    /// exit.
    /// </summary>
    IEnumerator DodgeJump(float direction)
    {
        Animator.SetBool("Blocking", false);
        Animator.ResetTrigger("StartBlock");

        pc.Disable = 1f;
        Blocking = false;
        Animator.Play("Dodge");
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        if (!pc.Flinching)
        {
            pc.VMomentum = 4.75f;
            pc.HMomentum = 5f * direction;
            UsefulShit.SetForward(transform, -direction);
            pc.RemovePush();
            for (int frame = 0; frame < 11; frame++)
            {
                if (pc.Flinching)
                    break;
                if(frame > 3 && InputToken.Attack)
                {
                    pc.HMomentum *= 0.8f;
                    InputToken.PressAttack();
                    break;
                }
                yield return new WaitForFixedUpdate();
                pc.HMomentum *= 0.98f;
            }
        }
        pc.AddPush();
    }
    
    /// <summary>
    /// Runs before Health applies a hit and edits attackData in place. Invulnerability returns
    /// early, so it skips shake and freeze. Super armor removes knockback and 2 damage and marks
    /// the hit blocked, and its ParrySound plays only when the hit is not guarded.
    /// </summary>
    private void BeforeStruck(AttackData attackData)
    {
        if (Difficulty.EasyGuard)
        {
            attackData.Sweep = false;
        }
        if (SuperArmor)
        {
            attackData.ForceAndDirection = 0;
            attackData.Damage -= 2;
            attackData.blocked = true;
        }
        if (Invulnerable)
        {
            attackData.ignore = true;
            attackData.hit = false;
            return;
        }
        // Guards hits coming from in front, unless they sweep. Facing right (1) with force −1 is
        // blocked, and force 0 always counts as in front. RelativeKnockback hits are guarded from
        // either side.
        if (Blocking && (Math.Sign(attackData.ForceAndDirection) != transform.Forward() || attackData.RelativeKnockback) && !attackData.Sweep)
        {
            // Lets the next BlockState reset blockDuration.
            LastBlock = 0;
            // A hit with 20 stun frames holds the guard 10 steps.
            blockstun = attackData.StunFrames / 2;
            // Tiers by guard age and how recently block was pressed. The last-HP case gives the
            // largest cut, and EasyGuard always reaches at least the full BlockStrength tier.
            if (pc.Health.HPLeft == 1 && blockDuration < 15 && InputToken.TimeSinceBlockwasPressed < 0.31f)
            {
                attackData.Damage -= BlockStrength + 1;
            }
            else if(blockDuration < 5 && InputToken.TimeSinceBlockwasPressed < 0.11f || Difficulty.EasyGuard)
            {
                attackData.Damage -= BlockStrength;
            }
            else if (blockDuration < 15 && InputToken.TimeSinceBlockwasPressed < 0.31f)
            {
                attackData.Damage -= BlockStrength-1;
            }
            else if (blockDuration < 60)
            {
                attackData.Damage -= BlockStrength / 2;
            }
            else
            {
                attackData.Damage -= BlockStrength / 3;
            }
            if (Difficulty.DifficultyLevel > Difficulty.Level.medium && blockDuration < 15)
            {
                mana.Recover(1);
            }
            attackData.blocked = true;
            Animator.SetTrigger("Block");
            Animator.ResetTrigger("StartBlock");
            AudioPool.PlaySound(transform.position, BlockSound, 0.01f, 1);
            
            // Pressed within 0.3 s and guarding under 15 counts as a parry and opens the counter
            // window.
            if (blockDuration < 15 && InputToken.TimeSinceBlockwasPressed < 0.3f)
            {
                CounterWindow = Time.timeSinceLevelLoad + 0.35f;
                AudioPool.PlaySound(transform.position, ParrySound, 1, 1);
            }
            
        }
        else if (SuperArmor)
        {
            AudioPool.PlaySound(transform.position, ParrySound, 1, 1);
        }
        else if (Blocking && attackData.Sweep)
        {
            // The sweep effect faces opposite the force, or opposite this fighter's facing when
            // the force is 0.
            int forwardness = -attackData.ForceAndDirection;
            if (forwardness == 0)
                forwardness = -pc.Forward;
            
            ScreenFreeze.Freeze(15);
            HitEffectPool.PlayHitEffectAt("sweep", transform.position, forwardness);
        }
        // Every hit not ignored shakes by a fifth of its final damage and freezes 7 frames.
        ScreenShake.Shake(attackData.Damage * 0.2f);
        ScreenFreeze.Freeze(7);
    }
}
/// <summary>
/// Carried through strike handlers, which read and change its fields.
/// </summary>
public class AttackData
{
    public bool Sweep;
    public bool blocked;
    public int Damage;
    public DamageCategory DamageCategory;
    public int ForceAndDirection;
    public bool ignore;
    public Vector2 impactPoint;
    public bool hit;
    public bool NoKnockBack;
    public bool passive;
    public bool RelativeKnockback;
    public GameObject Source;
    public int StunFrames;
    public float StruckWeight;
    public Health Struck;
    public bool SuperArmor;
    public int VerticalForce;
    public int ExtraFreezeFrames;

    /// <summary>
    /// Horizontal distance between struck and source, or 1 when either is missing.
    /// </summary>
    public float Delta => Struck != null && Source != null ? Mathf.Abs(Struck.transform.position.x - Source.transform.position.x) : 1;
}
public static class AttackExtentions
{
    /// <summary>
    /// Shared buffer for every Strike call. At most 16 colliders are read per cast.
    /// </summary>
    private static readonly RaycastHit2D[] hit = new RaycastHit2D[16];
    /// <summary>
    /// Collects Health components touched by a zero-direction cast, excluding the source's own
    /// transform. An object touching with two colliders appears twice.
    /// </summary>
    public static List<Health> Strike(this MonoBehaviour source, Collider2D collider)
    {
        List<Health> strikedHealths = new List<Health>();
        int hitNum = collider.Cast(Vector2.zero, hit);
        for (int i = 0; i < hitNum; i++)
        {
            if (hit[i].transform != source.transform)
            {
                Health found = hit[i].transform.GetComponent<Health>();
                if (found)
                {
                    strikedHealths.Add(found);
                }
            }
        }
            return strikedHealths;
    }
    /// <summary>
    /// Fixed 20 stun frames and no knockback. True if any target counted.
    /// </summary>
    public static bool Strike(this MonoBehaviour source, Collider2D collider, int damage)
    {
        return source.Strike(collider, new AttackData { Damage = damage, Source = source.gameObject, StunFrames = 20, ForceAndDirection = 0 }) > 0;
    }
    /// <summary>
    /// Passing the same struck list across calls stops any target from being hit twice. Targets
    /// that set ignore are not added or counted.
    /// </summary>
    public static int Strike(this MonoBehaviour source, Collider2D collider, AttackData data, List<IStrikeable> struck = null)
    {
        if (struck == null)
        {
            struck = new List<IStrikeable>();
        }
        int hitNum = collider.Cast(Vector2.zero, hit);
        int strikeCount = 0;
        // What the handlers of one target change in the hit is put back before the next target.
        var given = (data.Damage, data.ForceAndDirection, data.blocked, data.Sweep, data.SuperArmor);
        for (int i = 0; i < hitNum; i++)
        {
            if (hit[i].transform != source.transform)
            {
                IStrikeable found = hit[i].transform.GetComponent<IStrikeable>();
                if (found != null && !struck.Contains(found))
                {
                    (data.Damage, data.ForceAndDirection, data.blocked, data.Sweep, data.SuperArmor) = given;
                    found.Strike(data);
                    if (!data.ignore)
                    {
                        struck.Add(found);
                        strikeCount++;
                        // Ends as the hit point of the last counted target.
                        data.impactPoint = hit[i].point;
                    }
                }
            }
        }
        return strikeCount;
    }
}
