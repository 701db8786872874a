/*
 * Plays attacks described by AttackPattern assets, one frame per fixed update. StartAnimation
 * starts the pattern coroutine, which runs the main FrameData and then each Chain entry through
 * the per-frame Play; that applies every AnimationComponent each frame via HandleComponent and may
 * nest another Play to cancel into a follow-up. Playing works as a lock: a run sets it at start
 * and clears it at the end or just before nesting, and starting while it is set throws. Expiry
 * times set by iFrame and super armor components are read by BeforeStruckHandler when Health
 * raises BeforeStruck.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackPatternPlayer : MonoBehaviour
{
    /// <summary>
    /// Added to the knockback force of every strike, on top of the category force and the
    /// component's own bonus.
    /// </summary>
    public int bonusKnockback;
    public float AttackPower = 2f;
    public Collider2D Hitbox;


    public event System.Action OnHit;

    public event System.Action<string> OnStart;
    public event System.Action<int> OnLandCancel;

    /// <summary>
    /// Targets passed to AttackExtentions.Strike; cleared at a strike component's first active
    /// frame unless that component has already hit in this run.
    /// </summary>
    private List<IStrikeable> hits = new List<IStrikeable>();

    public bool Attacking { get; set; }
    public float SuperArmorExpire { get; set; }
    public float IFramesExpire { get; set; }
    public InputToken InputToken { get; set; }
    public Mobile Mobile { get; set; }
    public Animator Animator { get; set; }
    
    /// <summary>
    /// False while flinching or knocked out; checked before each chain entry and on every frame of
    /// a run.
    /// </summary>
    private bool CanAttack
    {
        get
        {
            return !Mobile.Flinching && !Mobile.KO;
        }
    }
    /// <summary>
    /// Both expiries are level times in seconds, so each effect lasts while its time is still ahead
    /// of Time.timeSinceLevelLoad.
    /// </summary>
    public bool HasSuperArmor { get {return SuperArmorExpire > Time.timeSinceLevelLoad; } }
    public bool HasIFrames { get {return IFramesExpire > Time.timeSinceLevelLoad; } }

    /// <summary>
    /// Non-null while a frame-data run is in progress; every Play overload refuses to start while
    /// it is set.
    /// </summary>
    public AttackPattern Playing { get; private set; }

    private void Awake()
    {
        Mobile = GetComponent<Mobile>();
        Animator = GetComponent<Animator>();
    }

    void Start()
    {
        // Hooks BeforeStruckHandler so incoming AttackData can be flagged as ignored or armored.
        GetComponent<Health>().BeforeStruck += BeforeStruckHandler;
    }



    public void StartAnimation(AttackPattern attackPattern)
    {
        // Callers must wait until the previous run has cleared Playing; otherwise this logs the
        // clash and throws.
        if(Playing != null)
        {
            Debug.LogError($"Tried to play {attackPattern}", attackPattern);
            Debug.LogError($"{this.name} didit", this.gameObject);
            throw new System.InvalidOperationException("Started a new animation before properly ending the previous one");
        }
        StartCoroutine(Play(attackPattern));
        
    }

    protected IEnumerator Play(AttackPattern attackPattern)
    {
        if(Playing != null)
        {
            Debug.LogError($"Tried to play {attackPattern}", attackPattern);
            Debug.LogError($"{this.name} didit", this.gameObject);
            throw new System.InvalidOperationException("Started a new animation before properly ending the previous one");
        }
        // The main frame data plays only on the ground unless the pattern allows air use; chain
        // entries are still tried even when it was skipped.
        if(Mobile.Grounded || attackPattern.AirOkay)
        {
            yield return Play(attackPattern, attackPattern.FrameData);
        }
        if(attackPattern.Chain != null && attackPattern.Chain.Length > 0)
        foreach (var item in attackPattern.Chain)
        {
            // Each chain entry needs the character able to act and passes the same
            // ground-or-AirOkay test, both checked again as that entry comes up.
            if(CanAttack)
            {
                if(Mobile.Grounded || attackPattern.AirOkay)
                {
                    yield return Play(attackPattern, item);
                }
            }
        }
    }

    protected IEnumerator Play(AttackPattern attackPattern, FrameData frameData, bool autoWhiff = false)
    {
        if(Playing != null)
        {
            Debug.LogError($"Tried to play {attackPattern}", attackPattern);
            Debug.Log($"{this.name} didit", this.gameObject);
            throw new System.InvalidOperationException("Started a new animation before properly ending the previous one");
        }
        Playing = attackPattern;

        // An airborne start swaps in the air variant for whatever frame data was passed, including
        // chain entries and land-cancel follow-ups.
        if(attackPattern.AirVariant && !Mobile.Grounded)
        {
            frameData = attackPattern.AirVariant;
        }

        // Tracks hits per component, indexed like frameData.Components, plus cancel, end lag and
        // aim state for this run only.
        var state = new AnimationState(frameData.Components.Length);


        // Every component then counts as already hit, so strikes neither clear the hit list nor
        // play hit or miss sounds; AnyHit stays false because SetHit is never reached, so hit-only
        // components never run.
        if(autoWhiff)
        {
            state.SetAllHits(true);
        }

        // Layer -1 lets the Animator use the first layer holding that state, and time 0 restarts
        // it; an empty clip name skips this, but OnStart still fires.
        if(!string.IsNullOrEmpty(frameData.AnimationClip))
            Animator.Play(frameData.AnimationClip, -1, 0f);
        OnStart?.Invoke(frameData.AnimationClip);

        // True from the start when airborne, or once the character leaves the ground, so a land
        // cancel needs the character to have been off the ground at some point in the run.
        bool HasBeenAir = !Mobile.Grounded;

        // duration counts fixed frames; at a 0.02 s fixed step, 30 frames last 0.6 s before any
        // end lag.
        for (int frame = 0; frame < frameData.duration; frame++)
        {
            state.Frame = frame;
            Attacking = true;
            
            if(!HasBeenAir && !Mobile.Grounded)
            {
                HasBeenAir = true;
            }

            // A flinch or KO cancels the run; if the flinch began on an earlier frame it stops at
            // once, otherwise this frame's components still run, with forces skipped as cancelled,
            // and the Cancelled check below ends it.
            if(!CanAttack)
            {
                state.Cancel();
                if(Mobile.flinchStartFrame < Time.frameCount)
                    break;

            }

            for (int i = 0; i < frameData.Components.Length; i++)
            {
                var component = frameData.Components[i];
                HandleComponent(component, state, i);
            }


            // Landing after being airborne ends the run: with a follow-up it nests that frame
            // data, keeping hits only if one landed and the follow-up asks for it; without one it
            // sets the end lag and stops.
            if(frameData.landCancel && HasBeenAir && Mobile.Grounded)
            {
                state.Cancel();
                OnLandCancel?.Invoke(frameData.endLag);
                

                if(frameData.landCancelInto != null)
                {
                    // Cleared first because the nested Play throws while Playing is set.
                    Playing = null;
                    bool keep = state.AnyHit && frameData.landCancelInto.keepHits;
                    yield return Play(attackPattern, frameData.landCancelInto, keep);
                    state.Cancel();
                }
                else
                    state.EndLag = frameData.endLag;
            }
            else if(!autoWhiff && state.AnyHit && InputToken.Attack && frame > frameData.cancelFrame)
            {
                if(attackPattern.DPCancel != null && InputToken.DPDirection == Mobile.Forward) {
                    // The input is consumed and one fixed frame passes before the follow-up
                    // pattern, chain included, starts as a fresh run; afterwards this run is
                    // cancelled.
                    InputToken.ClearAttack();
                    yield return new WaitForFixedUpdate();
                    Playing = null;
                    yield return Play(attackPattern.DPCancel);
                    state.Cancel();
                }
                else if(attackPattern.CrouchCancel != null && InputToken.CurrentDirection == Vector2.down) {
                    InputToken.ClearAttack();
                    yield return new WaitForFixedUpdate();
                    Playing = null;
                    yield return Play(attackPattern.CrouchCancel);
                    state.Cancel();
                }
                else if(attackPattern.NeutralCancel)
                {
                    InputToken.ClearAttack();
                    yield return new WaitForFixedUpdate();
                    Playing = null;
                    yield return Play(attackPattern.NeutralCancel);
                    state.Cancel();
                }
            }

            // A jump cancel only ends the run, with no end lag.
            if(!autoWhiff && state.AnyHit && InputToken.Jump && attackPattern.jumpCancel && frame > frameData.cancelFrame)
            {
                state.Cancel();
            }

            if(state.Cancelled)
            {
                break;
            }

            yield return new WaitForFixedUpdate();
        }
        // EndLag is nonzero only after a land cancel with no follow-up; grounded momentum keeps
        // 95% per frame, so 10 frames leave about 60% of it.
        for (int frame = 0; frame < state.EndLag; frame++)
        {
            if(Mobile.Grounded)
                Mobile.HMomentum *= 0.95f;
            yield return new WaitForFixedUpdate();
        }

        // Also reached after every cancel, releasing the lock for the next StartAnimation.
        Attacking = false;
        Playing = null;

    }

    /// <summary>
    /// Runs one component if the current frame is in its window: startFrame 3 with activeFrames 2
    /// covers frames 3 and 4, and the start frame always counts even when activeFrames is 0.
    /// Preconditions on hit, air, ground or miss can then skip it.
    /// </summary>
    protected void HandleComponent(AnimationComponent ac, AnimationState state, int index)
    {
        int frame = state.Frame;
        if(frame == ac.startFrame || (frame > ac.startFrame && frame < ac.startFrame + ac.activeFrames))
        {
            if(ac.precondition == Precondition.hit && !state.AnyHit)
                return;
            if(ac.precondition == Precondition.air && Mobile.Grounded)
                return;
            if(ac.precondition == Precondition.ground && !Mobile.Grounded)
                return;
            if(ac.precondition == Precondition.miss && state.AnyHit)
                return;


            switch (ac.type)
            {
                case AnimationComponentType.addForce:
                    // After a cancel no force applies; otherwise momentum is scaled, the x force
                    // is added in the facing direction, a nonzero y replaces vertical momentum,
                    // and an upward one plays the jump clip.
                    if(state.Cancelled)
                        return;
                    Mobile.HMomentum *= ac.MomentumMultiplier;
                    Mobile.HMomentum += ac.force.x * Mobile.Forward;
                    if(ac.force.y != 0)
                        Mobile.VMomentum = ac.force.y;
                    if(ac.force.y > 0)
                    GetComponent<PlatformingAnimator>()?.SpawnJumpClip();
                    break;
                case AnimationComponentType.strike:
                    // Strikes on every active frame; the first success plays the hit sound and
                    // records the hit, every success raises OnHit, and a component that never hit
                    // plays its miss sound on its last active frame.
                    if(frame == ac.startFrame)
                        if(!state.HasHit(index))
                            hits.Clear();
                    if(Strike(ac))
                    {
                        if(!state.HasHit(index))
                        {
                            AudioPool.PlaySound( transform.position, ac.HitSound, 0.5f, 1f);
                            state.SetHit(index);
                        }
                        OnHit?.Invoke();
                    }
                    else
                        if(frame == ac.startFrame + ac.activeFrames -1)
                            if(!state.HasHit(index))
                            AudioPool.PlaySound( transform.position, ac.MissSound, 0.5f, 1f);
                    break;
                case AnimationComponentType.iFrames:
                    // Lasts for the frames left in the window: startFrame 2 and activeFrames 5 at
                    // frame 3 give 4 frames, 0.08 s at a 0.02 s step. Refreshed on each active
                    // frame.
                    IFramesExpire = Time.timeSinceLevelLoad + (ac.activeFrames + ac.startFrame - frame) * Time.fixedDeltaTime;
                    break;
                case AnimationComponentType.superArmor:
                    SuperArmorExpire = Time.timeSinceLevelLoad + (ac.activeFrames + ac.startFrame - frame) * Time.fixedDeltaTime;
                    break;
                case AnimationComponentType.playSound:
                    AudioPool.PlaySound(transform.position, ac.AudioClip, 0.5f, 1f);
                    break;
                case AnimationComponentType.cancelAnimation:
                    state.Cancel();
                    break;
                case AnimationComponentType.limitedControl:
                    // Blends toward steered input: Control 0.25, momentum 4 and Horizontal -1 give
                    // 4 × 0.75 + (-1) × 0.25 × 2 = 2.5.
                    Mobile.HMomentum = Mobile.HMomentum * (1f - ac.Control) + InputToken.Horizontal * ac.Control * (2f);
                    break;
                case AnimationComponentType.groundFriction:
                    // Removes 20% of horizontal momentum per active frame, but only while
                    // grounded.
                    if(Mobile.Grounded)
                        Mobile.HMomentum *= 0.8f;
                    break;
                case AnimationComponentType.spawnObject:
                    // Spawns at the hitbox plus an offset mirrored by facing; after an aim
                    // component its right axis is set along the vector from the aim point to the
                    // spawn point, otherwise it simply faces forward.
                    var obj = Instantiate(ac.prefab, Hitbox.transform.position + new Vector3(ac.offset.x * Mobile.Forward, ac.offset.y), Quaternion.identity);

                    if(state.aimed)
                    {
                        obj.transform.right = obj.transform.position - state.aimAt;
                    }else
                    UsefulShit.SetForward(obj.transform, Mobile.Forward);
                    
                    // Each IAttackSpawnedObject in the spawn gets this object as source and the
                    // player as target.
                    UsefulShit.ForEach(obj.GetComponentsInChildren<IAttackSpawnedObject>(), aso =>
                    {
                        aso.Source = this.gameObject;
                        aso.Target = FindObjectOfType<PlatformingController>().gameObject;
                    });
                    break;
                case AnimationComponentType.aim:
                    // Stores a point slightly below the player for later spawnObject components in
                    // this run; it stays fixed until another aim component runs.
                    state.aimed = true;
                    state.aimAt = FindObjectOfType<PlatformingController>().transform.position + new Vector3(0,-0.05f);
                    break;
                case AnimationComponentType.shake:
                    // Shake and quake are always sent; a directional wobble only when it is
                    // nonzero.
                    ScreenShake.Shake(ac.shake);
                    ScreenShake.Quake(ac.rumble);
                    if(ac.wobble != Vector2.zero)
                        ScreenShake.DirectionalShake(ac.wobble);
                    break;
                case AnimationComponentType.turnToPlayer:
                    // Faces the side the player is on, using the horizontal offset between them.
                    UsefulShit.SetForward(transform, FindObjectOfType<PlatformingController>().transform.position.x - transform.position.x);
                    break;
                default:
                    // Unhandled component types only log a warning and are otherwise ignored.
                    Debug.LogWarning($"No support for {ac.type} yet");
                    break;
            }
        }
    }

    /// <summary>
    /// Builds AttackData from the component's damage category, scaled by AttackPower plus bonuses,
    /// with knockback signed by facing, and strikes through the hitbox. On any hit it halves
    /// momentum and recoils backwards by 3 × clamp01(StruckWeight - Delta) as read back from the
    /// data; for example, 1.5 - 1 gives 1.5 units against the facing direction.
    /// </summary>
    private bool Strike(AnimationComponent ac)
    {
        AttackData ad = new AttackData()
        {
            Damage = ac.DamageCategory.Damage(AttackPower) + ac.BonusDamage,
            ForceAndDirection = ((ac.DamageCategory.KBForce() + bonusKnockback + ac.BonusKnockback) * Mobile.Forward),
            Source = gameObject,
            StunFrames = ac.DamageCategory.StunFrames(),
            Sweep = ac.Sweep
        };

        int hitCount = AttackExtentions.Strike(this, Hitbox, ad, hits);

        if(hitCount > 0)
        {
            Mobile.HMomentum *= 0.5f;

            Mobile.HMomentum -= Mobile.Forward * 3f * Mathf.Clamp01(ad.StruckWeight - ad.Delta);
            // Screen freeze happens only when extra freeze frames are set, and it then adds the
            // category's own freeze frames.
            if(ac.ExtraFreezeFrames > 0)
            ScreenFreeze.Freeze(ac.DamageCategory.FreezeFrames() + ac.ExtraFreezeFrames);
            HitEffectPool.PlayHitEffectAt(ac.powClip, ad.impactPoint, Mobile.Forward);
        }
        return hitCount > 0;
    }

    
    /// <summary>
    /// Active iFrames mark the hit as ignored; super armor covers only hits with knockback
    /// magnitude under 4, so -3 is armored but 5 is not.
    /// </summary>
    private void BeforeStruckHandler(AttackData ad)
    {
        if(HasIFrames)
            ad.ignore = true;

        if(HasSuperArmor && Mathf.Abs(ad.ForceAndDirection) < 4)
            ad.SuperArmor = true;
    }

    /// <summary>
    /// Per-run bookkeeping; a nested cancel run gets its own instance, so hits recorded there do
    /// not carry back.
    /// </summary>
    protected class AnimationState
    {
        public AnimationState(int components)
        {
            Hits = new bool[components];
        }
        public bool HasHit(int component)
        {
            return Hits[component];
        }

        public bool AnyHit { get; private set; }

        public void SetHit(int component)
        {
            Hits[component] = true;
            AnyHit = true;
        }
        public void SetAllHits(bool hit)
        {
            for (int i = 0; i < Hits.Length; i++)
            {
                Hits[i] = true;
            }
        }

        private bool[] Hits { get; set; }
        public int Frame { get; set; }
        public bool Cancelled { get; private set; }
        public void Cancel()
        {
            Cancelled = true;
        }

        /// <summary>
        /// Fixed frames of recovery played after the main loop; it stays 0 unless a land cancel
        /// sets it.
        /// </summary>
        public int EndLag { get; set; }

        /// <summary>
        /// Written by an aim component and read by spawnObject in the same run.
        /// </summary>
        public bool aimed;
        public Vector3 aimAt;
    }
}
