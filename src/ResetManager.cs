/*
 * Handles player respawns. A full Reset moves the player to the checkpoint and calls every
 * registered observer. SoftReset, used by hazards, damages the player. If they survive, it fades
 * out, moves them to the soft point, and fades back with temporary invulnerability frames. Setting
 * RespawnPoint also moves SoftRespawnPoint, while soft checkpoints move only the latter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResetManager : MonoBehaviour
{
    public interface IOnReset {
        public void Reset();
    }

    public event Action OnSoftReset;
    public static ResetManager Instance { get; private set; }

    public readonly HashSet<IOnReset> Observers = new HashSet<IOnReset>();

    public Transform Player;

    Vector3 _respawnPoint;

    private void Awake() {
        Instance = this; 
    }

    public Vector3 RespawnPoint {
        get => _respawnPoint; 
        set {
            _respawnPoint = value;
            SoftRespawnPoint = value;
        }
    }
    public Vector3 SoftRespawnPoint { get; set; }

    public void Reset()
    {
        Player.transform.position = RespawnPoint;
        // Drops observers whose Unity objects were destroyed, since destroyed components compare
        // equal to null.
        Observers.RemoveWhere(o => o==null || o.Equals(null));
        Observers.ForEach(o => o.Reset());
    }

    bool lockout;
    public void SoftReset(int extraDamage)
    {
        // Repeat hazards are ignored until the player has been moved and six physics steps have
        // passed.
        if (lockout) { 
            return;
        }
        Health health = Player.GetComponent<Health>(); 
        // Hard mode deals a flat 2 instead of the hazard's value. The 150-frame stun lasts 2.5 s
        // at 60 per second.
        AttackData attackData = new AttackData {
            Damage = Difficulty.HardEnemies ? 2 : extraDamage,
            NoKnockBack = true,
            StunFrames = 150,
        };
        Player.GetComponent<Mobile>().HMomentum = 0;
        health.Strike(attackData);
        // A lethal hit skips the respawn sequence.
        if (health.HPLeft <= 0) { return; }
        StartCoroutine(SoftResetting());
    }
    IEnumerator SoftResetting() {
        lockout = true;

        OverlayFader fade = FindObjectOfType<OverlayFader>();
        yield return fade.Fade(Color.black, 1);
        Player.transform.position = SoftRespawnPoint;
        Player.GetComponent<Mobile>().HMomentum = 0;
        Player.GetOrAddComponent<InvFrames>().enabled = true;

        // Six physics steps pass at the new position before the camera snaps and the lockout ends.
        for (int i = 0; i < 6; i++) {
            yield return new WaitForFixedUpdate();
        }
        FindObjectOfType<CameraFollow>().Snap();
        lockout = false;
        OnSoftReset?.Invoke();
        yield return fade.Fade(Color.clear, 1);

        yield return UsefulShit.Flash(Player.GetComponent<SpriteRenderer>(), Color.gray, new Color (0.55f, 0.55f, 0.55f, 0.5f), Color.gray, 1.0f, 10);
        Player.GetOrAddComponent<InvFrames>().enabled = false;

    }
    void Start() {
        RespawnPoint = Player.transform.position;
    }
}
