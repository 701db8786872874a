/*
 * Switches an enemy between active, passive and dead by enabling one of two script sets. Any
 * ISentryRoutine wake-up or a hit makes it active. While active, it checks every 60 physics steps
 * whether the player is out of range or unseen, and three misses in a row send it back to passive.
 * It also damps ground momentum when no attack pattern is playing and the enabled set holds no
 * Chase.
 */
using UnityEngine;

public class BasicAI : MonoBehaviour {
    public MonoBehaviour[] ActiveScripts;
    public MonoBehaviour[] PassiveScripts;
    private Health health;
    private MobileEnemy mobile;
    private Sentry sentry;
    private AttackPatternPlayer apPlayer;

    public State CurrentState {get; private set;}
    private int tick;
    private int spotMissCount;

    public enum State { active, passive, dead }
    public event System.Action OnActivate;
    public event System.Action OnPassive;

    void Start()
    {
        sentry = GetComponent<Sentry>();
        foreach (ISentryRoutine wakeUp in GetComponents<ISentryRoutine>()) {
            wakeUp.OnWakeUp += OnSpotHandler;
        }
        health = GetComponent<Health>();
        health.OnStruck += OnHurtHandler;
        mobile = GetComponent<MobileEnemy>();
        apPlayer = GetComponent<AttackPatternPlayer>();
        // Starting passive disables the ActiveScripts set before any sighting.
        SetState(State.passive);
    }

    private void OnSpotHandler() {
        SetState(State.active);
    }

    private void OnHurtHandler(AttackData ad) {
        SetState(State.active);
    }

    private void FixedUpdate() {
        if (CurrentState == State.active) {
            if (tick++ % 60 == 30) {
                if (LostPlayer) {
                    spotMissCount++;
                    // A successful check resets the count, so only three consecutive misses, about
                    // 180 physics steps, count as losing the player.
                    if (spotMissCount > 2) {
                        spotMissCount = 0;
                        SetState(State.passive);
                    }
                } else {
                    spotMissCount = 0;
                }
            }
        }
        if (handleFriction && (!apPlayer || !apPlayer.Playing) && mobile.Grounded) {
            mobile.HMomentum *= 0.8f;
        }
    }

    private bool LostPlayer {
        get {
            if (sentry != null)
                return mobile.DeltaX > 10 || mobile.DeltaY > 4 || !sentry.CanSee(mobile.Player.transform.position);
            else
                return mobile.DeltaX > 10 || mobile.DeltaY > 4;
        }
    }

    private bool handleFriction;

    private void SetState(State state) {
        // A knocked-out enemy always ends up dead, whatever state was asked for. The dead branch
        // disables both sets but leaves friction on.
        if (health.KO) state = State.dead;
        CurrentState = state;
        handleFriction = true;
        if (state == State.active) {
            foreach (MonoBehaviour mb in PassiveScripts) mb.enabled = false;
            foreach (MonoBehaviour mb in ActiveScripts) {
                mb.enabled = true;
                // Friction stays on unless the newly enabled set contains a Chase script.
                if (mb is Chase) handleFriction = false;
            }
            OnActivate?.Invoke();
        } else if (state == State.passive) {
            foreach (MonoBehaviour mb in ActiveScripts) mb.enabled = false;
            foreach (MonoBehaviour mb in PassiveScripts) {
                mb.enabled = true;
                if (mb is Chase) handleFriction = false;
            }
            OnPassive?.Invoke();
        } else {
            foreach (MonoBehaviour mb in ActiveScripts) mb.enabled = false;
            foreach (MonoBehaviour mb in PassiveScripts) mb.enabled = false;
        }
    }
}
