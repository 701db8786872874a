/*
 * Steers a MobileEnemy toward its player each physics step. It stands aside while an attack
 * pattern plays or while flinching, and only applies ground friction while knocked out or while
 * the move picker is recovering. Beyond desiredDistance it accelerates toward the player and may
 * start the jump pattern at a ledge or wall; inside that distance it brakes.
 */
using UnityEngine;

public class Chase : MonoBehaviour
{
    public float speed = 4, accel = 0.5f, desiredDistance = 0.5f, traction = 0.8f;
    public AttackPattern jump;
    AttackPatternPlayer animationPlayer;
    MobileEnemy mobile;
    EnemyMovePicker movePicker;
    Mobile Player => mobile.Player;

    public float TargetSpeed { get; private set; }

    void Start()
    {
        mobile = GetComponent<MobileEnemy>();
        animationPlayer = GetComponent<AttackPatternPlayer>();
        movePicker = GetComponent<EnemyMovePicker>();
        // Push is added at Start and again on every later enable; the null check in OnEnable
        // covers the first enable, which runs before Start assigns mobile.
        if (mobile.push)
            mobile.AddPush();
    }

    private void OnEnable()
    {
        if(mobile && mobile.push)
            mobile.AddPush();
    }

    void FixedUpdate()
    {
        if (animationPlayer && animationPlayer.Playing)
            return;
        if (mobile.Flinching)
            return;
        if (mobile.KO)
        {
            if (mobile.Grounded)
                mobile.HMomentum *= 0.8f;
            return;
        }
        if (movePicker && movePicker.enabled && movePicker.Recovering)
        {
            if (mobile.Grounded)
                mobile.HMomentum *= 0.8f;
            return;
        }
        if (mobile.DeltaX > desiredDistance)
        {
            if (jump)
            {
                // Jumps when standing on an edge with the player higher, or when touching a wall
                // on the player's side.
                if (mobile.OnEdge && Player.transform.position.y > transform.position.y)
                {
                    animationPlayer.StartAnimation(jump);
                }
                else if (mobile.TouchingWall && mobile.DirectionToPlayer == mobile.TouchingWallDirection)
                {
                    animationPlayer.StartAnimation(jump);
                }
            }
            Accelerate();
        }
        else
        {
            Break();
        }
    }

    void Accelerate()
    {
        float direction = mobile.DirectionToPlayer;
        TargetSpeed = direction * speed;
        // Momentum moves toward TargetSpeed by at most accel per step: from 0, with speed 4 and
        // accel 0.5, it reaches 4 after 8 steps.
        mobile.HMomentum = Mathf.Clamp(TargetSpeed, mobile.HMomentum - accel, mobile.HMomentum + accel);
        // When the player is behind, traction also cuts momentum and LookAtPlayer is set so the
        // enemy turns.
        if (direction != mobile.Forward)
        {
            mobile.HMomentum *= traction;
            mobile.LookAtPlayer = true;
        }
    }

    void Break()
    {
        if (mobile.Grounded)
        {
            mobile.HMomentum *= traction;
            // Below 0.1 the remaining drift snaps to zero.
            if (Mathf.Abs(mobile.HMomentum) < 0.1f)
                mobile.HMomentum = 0;
        }
    }
}
