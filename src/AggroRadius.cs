/*
 * Raises OnWakeUp while the player stands inside an axis-aligned box around this object. It checks
 * once every 12 physics steps.
 */
using System;
using UnityEngine;

public class AggroRadius : MonoBehaviour, ISentryRoutine
{
    public float dx = 5;
    public float dy = 2;
    private int tick;
    public event Action OnWakeUp;
    private Transform player;

    void FixedUpdate() {
        if (tick++ % 12 == 4 && InRange) {
            OnWakeUp?.Invoke();
        }
    }

    private bool InRange {
        get {
            Vector2 delta = (Vector2)transform.position - (Vector2)Player.position;
            return Mathf.Abs(delta.x) < dx && Mathf.Abs(delta.y) < dy;
        }
    }

    private Transform Player {
        get {
            // Looks up the player controller on first use and keeps it for later checks.
            return player ?? (player = FindObjectOfType<PlatformingController>().transform);
        }
    }
}
