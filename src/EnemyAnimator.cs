/*
 * Mirrors an enemy's movement and combat state into its Animator each frame, updating only the
 * parameters whose names appear in triggers, which Start turns into flags. Hits play KO or Flinch
 * directly, attack-pattern start and land-cancel events reset or set triggers, and sorting order
 * rises while an attack plays or a forced pop lasts. DefaultExecutionOrder 150 makes its Update
 * run after components with lower order.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

[DefaultExecutionOrder(150)]
public class EnemyAnimator : MonoBehaviour
{
    [Tooltip("If big, will always be sorted behind the player")]
    public bool big;
    public List<string> states, triggers;
    Animator Animator;
    Health health;
    Mobile mobile;
    EnemyMovePicker ai;
    SpriteRenderer render;
    AttackPatternPlayer attackPlayer;
    CeilingCamp ceilingCamp;
    bool track_speed, track_ground, track_flinch, track_swim, track_vertical, track_block, track_turn, track_relativeSpeed, track_camp;
    bool lastFaceRight;
    float popEnd;
    /// <summary>
    /// Keeps the sprite raised until the given seconds from now have passed and returns that end
    /// time; a later call replaces the end even if it is sooner.
    /// </summary>
    public float ForcePopFor(float time)
    {
        return popEnd = Time.timeSinceLevelLoad + time;
    }
    bool ForcedPop => popEnd > Time.timeSinceLevelLoad;

    void Start()
    {
        attackPlayer = GetComponent<AttackPatternPlayer>();
        if (attackPlayer) { attackPlayer.OnStart += _ => OnStart(); attackPlayer.OnLandCancel += _ => OnLandCancel(); }
        Animator = GetComponent<Animator>();
        health = GetComponent<Health>();
        health.OnStruck += OnHurt;
        mobile = GetComponent<Mobile>();
        ceilingCamp = GetComponent<CeilingCamp>();
        track_speed = triggers.Contains("Speed");
        track_ground = triggers.Contains("Grounded");
        track_flinch = triggers.Contains("Flinching");
        track_swim = triggers.Contains("Swimming");
        track_vertical = triggers.Contains("VSpeed");
        track_block = triggers.Contains("Blocking");
        track_turn = triggers.Contains("Turn");
        track_relativeSpeed = triggers.Contains("Relative Speed");
        // Camping is tracked only when the name is listed and a CeilingCamp exists, since Update
        // reads ceilingCamp.enabled.
        track_camp = triggers.Contains("Camping") && ceilingCamp;
        ai = GetComponent<EnemyMovePicker>();
        lastFaceRight = mobile.FaceRight;

        // Sprite-sheet objects draw through a SheetMirror child, so sorting changes go to that
        // child's renderer.
        if (GetComponent<SpriteSheets.SheetRefference>())
        {
            var sheet = GetComponentInChildren<SpriteSheets.SheetMirror>();
            render = sheet.GetComponent<SpriteRenderer>();
        }
        else
        {
            render = GetComponent<SpriteRenderer>();
        }
    }
    void OnHurt(AttackData ad)
    {
        // A hit that leaves no health plays KO; Flinch plays only for a hit that was not blocked,
        // had no super armor and no knockback suppression.
        if (health.HPLeft <= 0)
            Animator.Play("KO");
        else if (!ad.blocked && !ad.SuperArmor && !ad.NoKnockBack)
            Animator.Play("Flinch");
    }

    void Update()
    {
        if (track_ground)
            Animator.SetBool("Grounded", mobile.Grounded);
        if (track_camp)
            Animator.SetBool("Camping", ceilingCamp.enabled);
        if (track_flinch)
            Animator.SetBool("Flinching", mobile.Flinching);
        if (track_swim)
            Animator.SetBool("Swimming", mobile.Swimming);
        if (track_speed)
        {
            // Signed relative to facing: positive when moving forward, negative when sliding
            // backward.
            Animator.SetFloat("Speed", mobile.HMomentum * mobile.Forward);
        }
        if (track_vertical)
        {
            Animator.SetFloat("VSpeed", mobile.VMomentum);
        }
        if(track_block)
        {
            Animator.SetBool("Blocking", ai.Blocking);
        }
        if (track_turn)
        {
            // Turn stays true for exactly one frame after a facing change, while lastFaceRight
            // flips to catch up.
            if (lastFaceRight != mobile.FaceRight)
            {
                lastFaceRight = !lastFaceRight;
                Animator.SetBool("Turn", true);
            }
            else
                Animator.SetBool("Turn", false);
        }
        if (attackPlayer)
        {
            // Big enemies use -2 or -3 and others 1 or -1, so an attacking or popped enemy draws
            // above its resting order.
            if (big)
                render.sortingOrder = (attackPlayer.Playing || ForcedPop) ? -2 : -3;
            else
                render.sortingOrder = (attackPlayer.Playing || ForcedPop) ? 1 : -1;
        }
    }

    void OnStart()
    {
        // Clearing leftover jump triggers when a pattern starts keeps them from firing later.
        Animator.ResetTrigger("Jump");
        Animator.ResetTrigger("JumpStartup");
    }
    void OnLandCancel()
    {
        Animator.SetTrigger("LandCancel");
    }

}
