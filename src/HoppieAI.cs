/*
 * Runs a hopping enemy that can also hover. It goes active on a sighting or a hit, and passive
 * after three missed range checks. It also tracks whether it is airborne and switches its scripts
 * and gravity to match. While airborne it holds a height near the player's, and a hit or a
 * starting attack pattern returns it to grounded mode.
 */
using UnityEngine;

public class HoppieAI : MonoBehaviour {
    private Health Health {get; set;}
    private MobileEnemy Mobile {get; set;}
    private AttackPatternPlayer ApPlayer {get; set;}
    private EnemyMovePicker MovePicker {get; set;}
    private AggroRadius AggroRadius {get; set;}
    private Sentry Sentry {get; set;}
    private Chase Chase {get; set;}

    private State CurrentState {get; set; }
    private bool AirBorne {get; set; }
    private int tick;
    private int spotMissCount;
    private bool handleFriction;

    private enum State { active, passive, dead }

    void Start()
    {
        this.Health = GetComponent<Health>();
        this.Mobile = GetComponent<MobileEnemy>();
        ApPlayer = GetComponent<AttackPatternPlayer>();
        this.AggroRadius = GetComponent<AggroRadius>();
        MovePicker = GetComponent<EnemyMovePicker>();
        this.Chase = GetComponent<Chase>();
        this.Sentry = GetComponent<Sentry>();
        this.AggroRadius.OnWakeUp += OnSpotHandler;
        this.Sentry.OnWakeUp += OnSpotHandler;
        this.Health.OnStruck += OnHurtHandler;
        SetState(State.passive);
    }

    private void OnSpotHandler() {
        SetState(State.active);
    }

    private void OnHurtHandler(AttackData ad) {
        // Clearing AirBorne before activating means a hit restores gravity, so a struck hoverer
        // falls.
        AirBorne = false;
        SetState(State.active);
    }
    
    private void FixedUpdate() {
        if (CurrentState == State.active) {
            if (tick++ % 60 == 30) {
                if (LostPlayer) {
                    spotMissCount++;
                    if (spotMissCount > 2) {
                        spotMissCount = 0;
                        SetState(State.passive);
                    }
                } else {
                    spotMissCount = 0;
                }
            }
            if (!ApPlayer.Playing) {
                if (MovePicker.enabled && !MovePicker.Recovering) {
                    // AirBorne equal to Grounded means the two disagree. The flag is flipped and
                    // the current state reapplied to switch mode.
                    if (AirBorne == Mobile.Grounded) {
                        AirBorne = !Mobile.Grounded;
                        SetState(CurrentState);
                    }
                }
                if (AirBorne) {
                    // Keeps the hoverer between 0.5 and 2 units above the player. Below that band
                    // it climbs, with momentum capped near 2; above it, it sinks. Inside the band,
                    // momentum decays by 20% per step: 1 becomes 0.8.
                    float heightDelta = transform.position.y - Mobile.Player.transform.position.y;
                    if (heightDelta < 0.5f && Mobile.VMomentum < 2) {
                        Mobile.VMomentum += 0.05f;
                    } else if (heightDelta > 2) {
                        Mobile.VMomentum -= 0.1f;
                    } else {
                        Mobile.VMomentum *= 0.8f;
                    }
                }
            } else if (AirBorne) {
                AirBorne = false;
                Debug.Log($"Switching! {AirBorne}");
                SetState(CurrentState);
            }
        }
        if (handleFriction && !ApPlayer.Playing && Mobile.Grounded) {
            Mobile.HMomentum *= 0.8f;
        }
    }

    private bool LostPlayer {
        get {
            return Mobile.DeltaX > 10 || Mobile.DeltaY > 4;
        }
    }

    private void SetState(State state) {
        if (Health.KO) state = State.dead;
        CurrentState = state;
        handleFriction = true;
        if (state == State.active) {
            if (AirBorne) {
                // Active always enables Chase, plus the move picker only while airborne. Passive
                // enables AggroRadius and Sentry instead.
                SetState(true, false, true, true);
            } else {
                SetState(true, false, true, false);
            }
        } else if (state == State.passive) {
            if (AirBorne) {
                SetState(false, true, false, true);
            } else {
                SetState(false, true, false, false);
            }
        } else {
            SetState(false, false, false, false);
        }
    }

    private void SetState(bool movePicker = false, bool aggroRadius = false, bool chase = false, bool fly = false) {
        MovePicker.enabled = movePicker;
        AggroRadius.enabled = aggroRadius;
        Sentry.enabled = aggroRadius;
        Chase.enabled = chase;
        // Overrides the friction flag that SetState(State) just set: only a grounded, non-chasing
        // mode damps momentum.
        handleFriction = !chase && !fly;
        if (fly) {
            // Only the switch into flight zeroes gravity and adds the 0.5 upward push. Reapplying
            // the same mode therefore keeps the current hover momentum.
            if (Mobile.Gravity > 0) {
                Mobile.Gravity = 0;
                Mobile.VMomentum = 0.5f;
            }
        } else {
            Mobile.Gravity = 18;
        }
    }
}
