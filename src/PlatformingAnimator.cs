/*
 * Sets Animator parameters every frame from the PlatformingController's state: turning, ledge
 * grab, flinch, speed, grounding, falling, crouching, KO and sliding. The jump triggers and
 * flinches are instead pushed by events subscribed in Start, which needs a PlatformingController
 * and a Health on the same object.
 */
using UnityEngine;

/// <summary>
/// The Animation Brain of the player object in the platforming world
/// It is responsible for turning, jumping, ledge grabbing, movement and flinch animations
/// </summary>
public class PlatformingAnimator : MonoBehaviour, IControllable
{
    private Animator Animator;

    /// <summary>
    /// The last facing the animator has seen; Update compares it with the controller to detect a
    /// turn.
    /// </summary>
    private bool right;

    public InputToken InputToken { get; set; }

    private PlatformingController pc;

    public GameObject JumpClip;
    // Start is called before the first frame update
    void Start()
    {
        Animator = GetComponent<Animator>();
        pc = GetComponent<PlatformingController>();
        pc.OnJump += Jump;
        pc.OnStartJump += StartJump;
        // Seeded from the controller so that no Turn trigger fires on the first frame.
        right = pc.FaceRight;
        GetComponent<Health>().OnStruck += Flinch;
    }

    private void StartJump()
    {
        Animator.SetTrigger("JumpStartup");
    }

    private void Jump()
    {
        Animator.SetTrigger("Jump");
        SpawnJumpClip();
        
    }

    public void SpawnJumpClip()
    {
        // The clip spawns only when the player is above ground level by less than half a unit:
        // with ground at 0, y 0.3 spawns it and y 0.7 does not.
        if (pc.GroundLevel - pc.transform.position.y > -.5f && pc.GroundLevel < pc.transform.position.y)
        {
            var go = Instantiate(JumpClip, new Vector3(transform.position.x, pc.GroundLevel, 0), Quaternion.identity);
            go.transform.SetForward(pc.Forward);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While flinching, a change of facing is taken in without a Turn trigger, and any pending
        // Turn is cleared.
        if(right!=pc.FaceRight && !pc.Flinching)
        {
            Animator.SetTrigger("Turn");
            right = pc.FaceRight;
        } 
        else
        {
            Animator.ResetTrigger("Turn");
            right = pc.FaceRight;
        }
        

        // Above 1.14 the drop-to-ledge pose plays; otherwise StateProgression is one minus the
        // duration, so 0.3 gives 0.7.
        if(pc.LedgeGrabDuration>1.14f)
        {
            Animator.ResetTrigger("Turn");
            Animator.SetBool("DropToLedge", true);
            Animator.SetBool("OnLedge", false);
        }
        else if(pc.LedgeGrabDuration>0)
        {
            Animator.SetBool("DropToLedge", false);
            Animator.SetFloat("StateProgression", 1-pc.LedgeGrabDuration);

            Animator.SetBool("OnLedge", true);
        }
        else
        {
            Animator.SetBool("OnLedge", false);
            Animator.SetBool("DropToLedge", false);
        }

        

        Animator.SetBool("Flinching",(pc.FlinchLeft>.1f));
        if (pc.Sliding)
            Animator.SetFloat("Speed", 0);
        else if (pc.SlipperyGround)
        {
            // On slippery ground speed follows input rather than momentum: input 0.5 gives 2, or 3
            // when momentum points against the facing.
            float speed = InputToken.AbsHor * 4;
            if (InputToken.Horizontal != 0 && Mathf.Sign(pc.HMomentum) != pc.Forward)
                speed *= 1.5f;
            Animator.SetFloat("Speed", speed);
        }
        else
            Animator.SetFloat("Speed", Mathf.Abs(pc.HMomentum));
        Animator.SetBool("Grounded", pc.Grounded);
        Animator.SetBool("Falling", pc.VMomentum < -3);
        Animator.SetBool("Crouching", pc.Crouching);
        GetComponent<Animator>().SetBool("KO", pc.KO);
        Animator.SetBool("SlidingDown", pc.Sliding);
    }

    private void Flinch(AttackData ad)
    {
        // Blocked or super-armored hits cause no flinch unless the player is KO.
        if((!ad.blocked && !ad.SuperArmor)|| pc.KO)
        {
            Animator.SetTrigger("Flinch");
            Animator.ResetTrigger("Turn");
            Animator.SetBool("Flinching",true);

            Animator.SetBool("Sweep", ad.Sweep);

            Animator.SetBool("Launched", ad.VerticalForce > 1 || Mathf.Abs(ad.ForceAndDirection) > 3);
            
        }
    }
}
