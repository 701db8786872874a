/*
 * Moves a wolf through sleep, patrol, a short transition, attack and dead by enabling a fixed set
 * of five behaviour scripts for each state. A sighting during patrol and lost sight during attack
 * both run OnSpotCoroutine. That coroutine pauses, then attacks if the Sentry still sees the
 * player and patrols otherwise. A hit from the player, or waking from sleep, goes straight to
 * attack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WolfAI : MonoBehaviour {
    private enum State { transition, sleep, patrol, attack, dead }
    private State CurrentState { get; set; }

    public bool sleep;
    public bool angry;
    
    MobileEnemy mobile;
    Sentry sentry;
    float LastSeen;
    Mobile player;

    private bool LostSight {
        get {
            // Becomes true once three seconds pass without a sighting.
            return LastSeen + 3 < Time.timeSinceLevelLoad;
        }
    }

    private Vector2 PlayerPosition => player.transform.position;

    private void Start() {
        sentry = GetComponent<Sentry>();
        sentry.OnWakeUp += OnSpotHandler;
        mobile = GetComponent<MobileEnemy>();
        GetComponent<Health>().OnStruck += OnStruckHandler;
        GetComponent<Health>().OnKO += WolfAI_OnKO;
        player = FindObjectOfType<PlatformingController>();
        GetComponent<SleepyWolf>().OnWakeUp += OnWakeupHandler;
        if (angry)
            SetState(State.attack);
        else if (sleep)
            SetState(State.sleep);
        else
            SetState(State.patrol);
    }

    private void WolfAI_OnKO(AttackData obj) {
        SteamAchivement.Instance.Unlock("KILL_WOLF");
    }

    private void Update() {
        switch (CurrentState) {
            case State.attack:
                if (UsefulShit.OnCamera(transform, 3) && sentry.CanSee(PlayerPosition)) {
                    LastSeen = Time.timeSinceLevelLoad;
                }
                if (LostSight) {
                    Debug.Log("Go home!");
                    // The coroutine switches to transition before its first yield, so this case
                    // stops firing on the next frame and only one re-check runs.
                    StartCoroutine(OnSpotCoroutine());
                }
                break;
            case State.dead:
                // A dead wolf slides to a stop, losing 20% of its momentum each grounded frame.
                if (mobile.Grounded) {
                    mobile.HMomentum *= 0.8f;
                }
                break;
        }
    }

    private void SetState(State state) {
        // A knocked-out wolf always enters dead, whatever state was asked for.
        if (mobile.KO) state = State.dead;
        CurrentState = state;
        Debug.Log($"Enter state: {state}");
        switch (state) {
            case State.transition:
                SetState(false, false, false, false, false);
                break;
            case State.patrol:
                SetState(true, true, false, false, false);
                break;
            case State.sleep:
                // Sleep enables only SleepyWolf, whose OnWakeUp leads straight to attack.
                SetState(false, false, false, true, false);
                break;
            case State.attack:
                SetState(false, false, true, false, true);
                break;
            case State.dead:
                SetState(false, false, false, false, false);
                break;
        }
    }

    private void SetState(bool sentry = false, bool patrol = false, bool movePicker = false, bool sleep = false, bool chase = false) {
        GetComponent<Sentry>().enabled = sentry;
        GetComponent<Patrol>().enabled = patrol;
        GetComponent<EnemyMovePicker>().enabled = movePicker;
        GetComponent<SleepyWolf>().enabled = sleep;
        GetComponent<Chase>().enabled = chase;
    }

    private void OnStruckHandler(AttackData ad) {
        if (mobile.KO) {
            SetState(State.dead);
        } else if (CurrentState != State.attack && ad.Source == player.gameObject) {
            mobile.LookAtPlayer = true;
            SetState(State.attack);
        }
    }

    private void OnSpotHandler() {
        // Sightings count only in patrol, so a sighting during transition cannot start a second
        // pause.
        if (CurrentState == State.patrol) {
            mobile.LookAtPlayer = true;
            StartCoroutine(OnSpotCoroutine());
        }
    }

    private void OnWakeupHandler() {
        SetState(State.attack);
    }
    
    private IEnumerator OnSpotCoroutine() {
        SetState(State.transition);
        // The wolf stops in place while the Spot animation plays. The pause lasts 0.8 seconds on
        // easy and 0.4 seconds otherwise.
        mobile.HMomentum = 0;
        GetComponent<Animator>().SetTrigger("Spot");
        yield return new WaitForSeconds(Difficulty.EasyEnemies ? 0.8f : 0.4f);
        // A hit during the pause has already chosen the next state.
        if (CurrentState != State.transition) yield break;
        // The player must still be visible after the pause; a wolf that has lost sight returns to
        // patrol.
        if (GetComponent<Sentry>().CanSee(PlayerPosition)) {
            GetComponent<Animator>().SetTrigger("Alert");
            yield return new WaitForSeconds(0.25f);
            SetState(State.attack);
        } else {
            SetState(State.patrol);
        }
    }
}
