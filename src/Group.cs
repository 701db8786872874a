/*
 * Coordinates several enemies as one group. A Sentry wake-up from any member switches all of them
 * from patrol to attacking. The group returns to idle once the player is far from this object.
 * Each switch sets a one-second lockout during which further switches are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Group : MonoBehaviour
{
    private enum State {idle, attacking}
    private State CurrentState {get; set;}
    public EnemyMovePicker[] Members;
    /// <summary>
    /// Starts in the past so the first switch at level load is never blocked.
    /// </summary>
    float transitionLockoutEnds = -5f;
    private Mobile player;

    // Start is called before the first frame update
    void Start()
    {
        foreach (EnemyMovePicker member in Members) {
            member.GetComponent<Sentry>().OnWakeUp += OnSpotHandler;
        }
        EnterState(State.idle);
        player = FindObjectOfType<PlatformingController>();
    }

    void Update() {
        if (CurrentState == State.attacking) {
            // A squared distance above 60 is roughly 7.7 units. It is measured in x and y only.
            if (((Vector2)(player.transform.position - transform.position)).sqrMagnitude > 60) {
                EnterState(State.idle);
            }
        }
    }

    private void OnSpotHandler() {
        EnterState(State.attacking);
    }

    IEnumerator SlowWakeUp(Chase member) {
        // Each member starts chasing 0.1 to 0.75 seconds after the switch, so the members start at
        // different times.
        yield return new WaitForSeconds(Random.Range(0.1f, 0.75f));
        member.enabled = true;
    }

    private bool CanTransition => transitionLockoutEnds < Time.timeSinceLevelLoad;

    private void EnterState(State state) {
        if (CanTransition) {
            CurrentState = state;
            switch(state) {
                case State.idle:
                    EnterState(true, true);
                    transitionLockoutEnds = Time.timeSinceLevelLoad + 1f;
                    break;
                case State.attacking:
                    // Attacking disables patrol and sentry and enables the move picker. Chase is
                    // enabled for each member after its own delay.
                    EnterState(false, false, true, true);
                    transitionLockoutEnds = Time.timeSinceLevelLoad + 1f;
                    break;
            }
        }
    }

    private void EnterState(bool patrol = false, bool sentry = false, bool chase = false, bool movePicker = false) {
        foreach (EnemyMovePicker member in Members) {
            // Knocked-out members have all four scripts disabled, whatever state is requested.
            if (member.GetComponent<Health>().KO) {
                member.GetComponent<Patrol>().enabled = false;
                member.GetComponent<Sentry>().enabled = false;
                member.GetComponent<Chase>().enabled = false;
                member.GetComponent<EnemyMovePicker>().enabled = false;
            } else {
                member.GetComponent<Patrol>().enabled = patrol;
                member.GetComponent<Sentry>().enabled = sentry;
                if (chase) {
                    StartCoroutine(SlowWakeUp(member.GetComponent<Chase>()));
                } else {
                    member.GetComponent<Chase>().enabled = false;
                }
                member.GetComponent<EnemyMovePicker>().enabled = movePicker;
            }
        }
    }
}
