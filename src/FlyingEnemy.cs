/*
 * Steers a gravity-free enemy toward TargetDestination and lets it fall once knocked out.
 * FixedUpdate sets momentum before the base movement step applies it.
 */
using UnityEngine;

public class FlyingEnemy : MobileEnemy
{
    public float speed = 2;
    public float acceleration = .1f;
    public float climbSpeed = .5f;
    public float diveSpeed = 3f;
    public Vector2 TargetDestination;

    void Start()
    {
        // Gravity is zeroed before base.Start runs, so the enemy hovers from the start.
        Gravity = 0;
        base.Start();
    }

    protected override void OnStruck(AttackData ad)
    {
        if (this.Health.KO)
        {
            // A knockout restores gravity so the body drops to the ground.
            Gravity = 12;
        }
        base.OnStruck(ad);
    }


    void FixedUpdate()
    {
        if (KO)
        {
            if (Grounded)
                HMomentum *= .8f;
        }
        else if (Flinching)
        {
            HMomentum *= .95f;
            VMomentum *= .95f;
        }
        else
        {
            float vertical = VMomentum;
            float horizontal = HMomentum;
            // Each axis moves toward the offset to the target by at most acceleration per step.
            // For example, with VMomentum 0 and the target 5 above, the step gives 0.1, then 0.2,
            // up to climbSpeed 0.5. Near the target it slows by 0.1 per step. Climbing is capped
            // at climbSpeed and diving at diveSpeed.
            vertical = Mathf.Clamp(TargetDestination.y - transform.position.y, vertical - acceleration, vertical + acceleration);
            vertical = Mathf.Clamp(vertical, -diveSpeed, climbSpeed);
            horizontal =
                Mathf.Clamp(TargetDestination.x - transform.position.x, horizontal - acceleration, horizontal + acceleration);
            horizontal = Mathf.Clamp(horizontal, -speed, speed);

            VMomentum = vertical;
            HMomentum = horizontal;
        }
        base.FixedUpdate();
    }
}
