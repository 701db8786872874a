/*
 * Player movement built on Mobile. Each FixedUpdate reads the InputToken and runs one of four
 * paths: ledge hanging, knockout sliding, loss of control, or normal running, crouching, slope
 * sliding and jumping. Each path hands off to Mobile's FixedUpdate to apply the momentum. Ledge
 * state lives in LedgeGrabDuration, which counts down while hanging and pulls the player onto the
 * ledge at zero. A jump fires a few physics steps after the press. In the air, horizontal speed is
 * clamped between AirClampMin and AirClampMax, set by the last jump, drop, hit or coyote step.
 */
using System;
using UnityEngine;

public class PlatformingController : Mobile, IControllable {
    public event Action OnJump;
    public event Action OnStartJump;
    
    public float Disable { get; set; }
    public bool OnStairs { get; set; }
    public bool Crouching { get; private set; }
    private float AirClampMin, AirClampMax;
    /// <summary>
    /// Control is lost while Disable is positive, during a flinch, or when KO. Disable only counts
    /// down inside FixedUpdate while control is lost.
    /// </summary>
    public bool InControl =>
        Disable <= 0 
        && !Flinching
        && !KO;

    /// <summary>
    /// Above zero means hanging on a ledge. Above 1 is the initial hang, 0.7 to 1 is hanging and
    /// able to climb, and below 0.7 is climbing up automatically.
    /// </summary>
    public float LedgeGrabDuration { get; private set; } //Ledge
    public float FlinchEnd;
    private float lastGrounded = 0f; 

    /// <summary>
    /// Physics steps left before a pressed jump fires. It is set to 3, and paths that cancel the
    /// jump reset it to 0.
    /// </summary>
    private int JumpStartFrames;
    private int JumpDirection;
    private bool LongJump;
    private bool Climbable;

    private float Acceleration = 30f;
    private float AirAcceleration = 9;
    private float AirAccelerationFalling = 9;
    private float JumpForce => 7;
    private float MovementSpeed => 3.5f;

    /// <summary>
    /// Coyote time: true within 0.1 s of the last grounded step, so a jump still starts just after
    /// walking off an edge. Jumps set lastGrounded to 0, which closes this window.
    /// </summary>
    public bool CanAirJump => Time.timeSinceLevelLoad - lastGrounded < 0.1f;

    protected void Start() {
        // Hooks Struck to Health before Mobile's own Start runs.
        GetComponent<Health>().OnStruck += Struck;
        base.Start();
        LockFacing = true;
    }

    /// <summary>
    /// Every hit applies a flinch through Mobile. Only an unblocked hit without super armor also
    /// sets a stun of StunFrames at 60 per second (30 frames = 0.5 s) and releases any ledge hang.
    /// </summary>
    private void Struck(AttackData ad) {
        ApplyFlinch(ad);
        if (!ad.blocked && !ad.SuperArmor) {
            FlinchEnd = Time.timeSinceLevelLoad + ad.StunFrames / 60f;
            LedgeGrabDuration = 0;
            Suspend = false;
            AllowSemiSolids = true;
            AllowStairs = true;
        }
        // A hit in the air re-centres the air clamps on the current speed. With HMomentum 2: min =
        // clamp(0.25, -3.5, 1.75) = 0.25, and max = clamp(3.75, -1.75, 3.5) = 3.5.
        if (!Grounded) {
            AirClampMin = Mathf.Clamp(HMomentum - MovementSpeed / 2, -MovementSpeed, MovementSpeed / 2);
            AirClampMax = Mathf.Clamp(HMomentum + MovementSpeed / 2, -MovementSpeed/2, MovementSpeed);
        }

    }

    public InputToken InputToken { private get; set; }

    /// <summary>
    /// Setting true starts a fixed half-second flinch; setting false ends it at once.
    /// </summary>
    public override bool Flinching { 
        get => FlinchEnd > Time.timeSinceLevelLoad; 
        set => FlinchEnd = value ? Time.timeSinceLevelLoad + 0.5f : 0; 
    }
    public float FlinchLeft => FlinchEnd - Time.timeSinceLevelLoad;
    /// <summary>
    /// Ledge grabs wait until ledgeGrabCooldown passes. Drop pushes it 0.2 s ahead.
    /// </summary>
    private bool CanLedgeGrab=> ledgeGrabCooldown < Time.timeSinceLevelLoad;
    private float ledgeGrabCooldown = 0.3f;

    /// <summary>
    /// A slide is a loss of grip while still grounded. LostGrip persists in the air. It is cleared
    /// when grounded on flat or non-slippery ground, or when control is lost.
    /// </summary>
    public bool Sliding => LostGrip && Grounded;
    public bool LostGrip { get; private set; }
    protected void FixedUpdate() {

        float movement, Vertical = InputToken.Vertical;
        
        movement = InputToken.Horizontal;
        // Dead zone: stick input under 0.25 counts as none.
        if (Mathf.Abs(movement) < 0.25f) {
            movement = 0;
        }
        // Crouching on the ground pins the player in place, except on stairs.
        if (InputToken.Crouching && Grounded && !OnStairs) {
            movement = 0;
        }
        Crouching = false;


        // A lowered long-jump gravity returns to 18 once the player starts falling or loses
        // control.
        if (Gravity < 18) {
            if (!InControl || VMomentum < -0.25f) {
                Gravity = 18;
            }
        }

        // During coyote time the air clamps follow the current speed each step. Walking off an
        // edge therefore allows steering within half the run speed either side.
        if (CanAirJump) {
            AirClampMin = Mathf.Clamp(HMomentum - MovementSpeed / 2, -MovementSpeed, MovementSpeed / 2);
            AirClampMax = Mathf.Clamp(HMomentum + MovementSpeed / 2, -MovementSpeed / 2, MovementSpeed);
        }

        // Hang phase: input and the timer drive LedgeGrabDuration, and every path here returns
        // before normal movement.
        if (LedgeGrabDuration > 0) {
            JumpStartFrames = 0;
            // A jump away from the wall is accepted between 0.66 and 1.02.
            if (InputToken.Jump && LedgeGrabDuration < 1.02f && LedgeGrabDuration > 0.66f && movement!=Forward) {
                LedgeJump();
                return;
            }

            // The initial hang counts down in real time toward 1. Down only drops once below 1.12,
            // so a fresh grab cannot drop on its first step.
            if (LedgeGrabDuration > 1) {
                LedgeGrabDuration -= Time.deltaTime;
                if (Vertical < -0.5f && LedgeGrabDuration < 1.12f) {
                    Drop();
                }
            } else if (LedgeGrabDuration > 0.7f) {
                if (Climbable && Vertical > 0.2f) {
                    // Climb speed scales with the square of the input. Full up removes 8 per
                    // second, so the 0.3 left before auto-climb takes under 0.04 s.
                    LedgeGrabDuration -= Vertical * Vertical * Time.deltaTime * 8;
                } else if (Vertical < -0.7f) {
                    Drop();
                } else if (InputToken.Jump && movement!=Forward) {
                    LedgeJump();
                    return;
                } else if (Climbable && Mathf.Sign(movement)==Forward && Time.timeSinceLevelLoad - lastGrounded > 0.4f) {
                    LedgeGrabDuration -=  movement * movement * Time.deltaTime * 8;
                } else {
                    LedgeGrabDuration = 1;
                }
            } else {
                // Below 0.7 the climb finishes on its own at 4 per second, about 0.18 s from 0.7.
                LedgeGrabDuration -= Time.deltaTime*4;
            }

            // At zero the player is placed on top of the ledge, nudged forward and up by radius.
            // Mobile then runs one step with a small downward speed.
            if (LedgeGrabDuration <= 0) {
                transform.position += new Vector3(Forward * 0.15f,radius);
                Suspend = false;
                VMomentum = -0.1f;

                base.FixedUpdate();
            }
            return;
        }
        
        // Knocked out, input is ignored. Grounded speed decays by 3% per step on slippery ground
        // or 20% otherwise, and snaps to zero inside ±0.1.
        if (KO) {
            if (Grounded && HMomentum != 0) {
                if (SlipperyGround) {
                    HMomentum *= 0.97f;
                } else {
                    HMomentum *= 0.8f;
                }
                
                if (HMomentum < 0.1f && HMomentum > -0.1f) {
                    HMomentum = 0;
                }
            }
            base.FixedUpdate();
            JumpStartFrames = 0;
            LostGrip = false;
            return;
        }
        // Stairs are left once airborne past the coyote window.
        if (OnStairs && !Grounded && !CanAirJump) {
            OnStairs = false;
        }
        // Out of control: Disable counts down, a pending jump is cancelled, and Mobile carries the
        // existing momentum.
        if (!InControl) {
            Disable -= Time.fixedDeltaTime;
            JumpStartFrames = 0;
            LostGrip = false;

            base.FixedUpdate();
            return;
        }


        

        // A grab is tried once the cooldown is over and one of these holds: against a wall while
        // rising slowly, airborne while pressing jump, or falling without holding down.
        if (CanLedgeGrab && ((TouchingWall && VMomentum < 3 && Vertical > -0.5f) || ((InputToken.Jump && !Grounded) || (!Grounded && Vertical > -0.5f && VMomentum < 0)))) {
            RaycastHit2D ray = Physics2D.BoxCast(transform.position, Vector2.one * 0.1f, 0, Vector2.zero, 0, LayerMask.GetMask("Ledges"));
            // The ledge point must sit above the player's centre by 0.4 minus radius. In the air,
            // facing the point or pushing toward it counts; on the ground only pushing toward it
            // does.
            if (ray && ray.transform.position.y > transform.position.y + 0.4f - radius) {
                WallGrabPoint point = ray.collider.GetComponent<WallGrabPoint>();
                
                if (!Grounded || movement != 0) {
                    if (Forward == point.Forward && !Grounded) {
                        HangToLedge(point);
                        base.FixedUpdate();
                        return;
                    }
                    if (Mathf.Sign(movement) == point.Forward && !Grounded && movement != 0) {
                        HangToLedge(point);
                        base.FixedUpdate();
                        return;
                    }
                    if (movement != 0 && Mathf.Sign(movement) == point.Forward) {
                        HangToLedge(point);
                        base.FixedUpdate();
                        return;
                    }
                }
            }
        }
        if (Grounded) {
            // Refreshed each grounded step. It feeds coyote time, air-acceleration blending and
            // the hold-forward climb check.
            lastGrounded = Time.timeSinceLevelLoad;

        }

        if (Grounded && InputToken.Crouching && movement == 0) {
            Crouching = true;
        }

        // Target speed is run speed times the stick, or the higher air speed if already faster. It
        // is zero during the jump windup, and the current speed when airborne with no input.
        float TargetMovement = movement * MovementSpeed;
        
        if (!Grounded && Speed > MovementSpeed) {
            
            TargetMovement = movement * Speed;
        }

        if (JumpStartFrames > 0) {
            TargetMovement = 0;
        }
        
        if (!Grounded && movement==0) {
            TargetMovement = HMomentum;
        }

        // Sets stair and semi-solid collisions for this step before the facing and slope logic.
        StairsCollisionConfig();

        // With grip, grounded input turns the player. While sliding on non-slippery ground with no
        // input, speed stops dead at an edge or otherwise decays 10% per step.
        if (Sliding==false) {
            if (Grounded && InControl && !Sliding && TargetMovement > 0) {
                FaceRight = true;
            } else if (Grounded && InControl && !Sliding && TargetMovement < 0) {
                FaceRight = false;
            } else if (Grounded && TargetMovement!=0 && HMomentum!=0 && Mathf.Sign(TargetMovement)!=Mathf.Sign(HMomentum)) {
                HMomentum *= 0.9f;
            }
        } else if (Grounded && TargetMovement == 0 && !SlipperyGround) {
            if (OnEdge) {
                HMomentum = 0;
            } else {
                HMomentum *= 0.9f;
            }

        }

        // Sliding on a slippery slope aims downhill at 4.5 per unit of slope and faces downhill.
        // Speed against the slope decays 15% per step, and flat ground restores grip.
        if (Sliding && SlipperyGround) {
            if (SlopeAngle==0) {
                LostGrip = false;
            } else if (Mathf.Sign(SlopeAngle) != Mathf.Sign(HMomentum)) {
                HMomentum *= 0.85f;
            }

            TargetMovement = SlopeAngle * 4.5f;
            if (SlopeAngle != 0) {
                FaceRight = SlopeAngle > 0;
            }
            
        } else if (Grounded && SlipperyGround && SlopeAngle!=0) {
            if (RelativeSlopeAngle < 0 || Mathf.Sign(SlopeAngle) == Mathf.Sign(HMomentum)) {
                LostGrip = true;
                FaceRight = SlopeAngle > 0;
            } else {
                HMomentum *= 0.9f;
            }
            
            TargetMovement = SlopeAngle * 2.5f;

        } else if (Grounded) {
            LostGrip = false;
        }

        // Moves HMomentum toward the target by a fixed step without overshooting: 30/s on normal
        // ground, 6/s sliding, 3/s on slippery ground. In the air the rate blends from 30 to 9
        // over the first third of a second off the ground. At a 0.02 s step, normal ground gives
        // 0.6 per step.
        if (TargetMovement != HMomentum) {
            float airAcceleration = VMomentum < 0 && TargetMovement != 0 ? AirAccelerationFalling : AirAcceleration;
            airAcceleration = Mathf.Lerp(this.Acceleration, airAcceleration, (Time.timeSinceLevelLoad - lastGrounded) * 3);
            float Change = Sliding 
                ? this.Acceleration * 0.2f * Time.fixedDeltaTime 
                : (Grounded && SlipperyGround 
                    ? this.Acceleration * 0.1f * Time.fixedDeltaTime 
                    : (Grounded 
                        ? this.Acceleration * Time.fixedDeltaTime 
                        : airAcceleration * Time.fixedDeltaTime));
            // Air targets are limited to the window set by the last jump, drop, hit or coyote
            // step.
            if (!Grounded) {
                TargetMovement = Mathf.Clamp(TargetMovement, AirClampMin, AirClampMax);
            }
            if (HMomentum < TargetMovement) {
                HMomentum += Change;
                if (HMomentum > TargetMovement) {
                    HMomentum = TargetMovement;
                }
            } else {
                HMomentum -= Change;
                if (HMomentum < TargetMovement) {
                    HMomentum = TargetMovement;
                }
            }
        }

        // A press while grounded or in coyote time starts a 3-step windup. It zeroes speed on
        // non-slippery ground and records direction (stick beyond 0.2) and long jump (holding
        // down). GroundJump runs on the third following step, since the cleared press keeps the
        // branch below from restarting.
        if (JumpStartFrames > 0 && --JumpStartFrames == 0) {
            GroundJump();
        } else if (((Grounded || CanAirJump) && InputToken.Jump)) {
            JumpStartFrames = 3;
            OnStartJump?.Invoke();
            InputToken.ClearJump();
            if (!SlipperyGround) {
                HMomentum = 0;
            }
            JumpDirection = InputToken.Horizontal < -0.2f ? -1 : InputToken.Horizontal > 0.2f ? 1 : 0;
            LongJump = InputToken.Vertical < -0.5f;
        } else if (!InputToken.Jump && Grounded && InputToken.Vertical < -0.5f && OnEdge && JumpStartFrames==0) {
            RaycastHit2D d = Physics2D.BoxCast(transform.position, Vector2.one * 0.2f, 0, Vector2.down, radius, LayerMask.GetMask("Ledges"));
            if (d) {
                DropToGrabLedge(d.collider.GetComponent<WallGrabPoint>());
            }
        }

        // Fall speed is capped at 10.
        VMomentum = VMomentum < -10 ? -10 : VMomentum;
        


        base.FixedUpdate();
    }

    /// <summary>
    /// Snaps onto the ledge point facing it and freezes momentum with Suspend. A grounded grab of a
    /// climbable ledge starts at 0.66, straight into the climb; other grabs start the hang at 1.12.
    /// </summary>
    private void HangToLedge(WallGrabPoint point) {
        
        FaceRight = point.Forward == 1;
        Climbable = !point.HangOnly;
        transform.position = point.transform.position;
        HMomentum = 0;
        VMomentum = 0;
        LedgeGrabDuration = Grounded && !point.HangOnly ? 0.66f : 1.12f;
        Suspend = true;
    }
    
    /// <summary>
    /// Same snap from above, starting at 1.5 for a longer hang and forcing Mobile to treat the
    /// player as airborne.
    /// </summary>
    private void DropToGrabLedge(WallGrabPoint point) {
        FaceRight = point.Forward == 1;
        Climbable = !point.HangOnly;
        transform.position = point.transform.position;
        HMomentum = 0;
        VMomentum = 0;
        LedgeGrabDuration = 1.5f;
        Suspend = true;
        ForceGrounded(false);

    }

    

    /// <summary>
    /// Vertical speed is 7, or 4.55 for a long jump, and horizontal speed depends on the ground.
    /// Forced slides mix the push with the chosen direction. Lost grip launches at 5 forward plus 2
    /// per direction. Slippery ground adds to the existing speed and drops grip.
    /// </summary>
    private void GroundJump() {
        VMomentum = LongJump ? JumpForce * 0.65f : JumpForce;
        lastGrounded = 0;
        if (ForceSlide) {
            if (JumpDirection != Mathf.Sign(Push.x)) {
                if (JumpDirection == 0) {
                    HMomentum = Push.x;
                } else {
                    HMomentum = Push.x / 2;
                }
            } else {
                HMomentum = MovementSpeed * JumpDirection * (LongJump ? 1.5f : 1.25f);
            }
        } else if (LostGrip) {
            HMomentum = 5 * Forward + JumpDirection * 2;
            AirClampMin = Forward * 5 - 2;
            AirClampMax = Forward * 5 + 2;
        } else if (SlipperyGround) {
            Debug.Log(2);
            HMomentum+= 0.35f * MovementSpeed * JumpDirection * (LongJump ? 1.25f : 0.83f);
            LostGrip = true;
        } else {
            // For direction 1 without a long jump: speed 3.5*0.83 = 2.905, and clamps 2.345±1.155
            // give 1.19 to 3.5. A neutral jump is clamped to ±2.1.
            HMomentum = MovementSpeed * JumpDirection * (LongJump ? 1.25f : 0.83f);
            AirClampMin = MovementSpeed * JumpDirection * (0.67f) - MovementSpeed*(JumpDirection==0?0.6f:0.33f);
            AirClampMax = MovementSpeed * JumpDirection * (0.67f) + MovementSpeed * (JumpDirection == 0 ? 0.6f : 0.33f);

        }

        // Only a long jump with a direction gets gravity 12, which FixedUpdate restores to 18 once
        // falling.
        Gravity = LongJump && JumpDirection!=0 ? 12 : 18;

        OnJump?.Invoke();
    }

    /// <summary>
    /// Turns away from the wall, steps off, and leaps at 85% jump force with 0.75 run speed
    /// outward. Air speed is then held between half and full run speed in that direction.
    /// </summary>
    private void LedgeJump() {
        FaceRight = !FaceRight;
        transform.Translate(new Vector3(-0.2f, radius, 0));
        
        VMomentum = JumpForce * 0.85f;
        lastGrounded = 0;
        HMomentum = Forward * MovementSpeed * 0.75f;
        if (Forward > 0f) {
            AirClampMin = MovementSpeed * 0.5f;
            AirClampMax = MovementSpeed;
        } else {
            AirClampMin = -MovementSpeed;
            AirClampMax = MovementSpeed * -0.5f;
        }
        OnJump?.Invoke();
        InputToken.ClearJump();
        Suspend = false;
        LedgeGrabDuration = 0;
    }

    /// <summary>
    /// Lets go backward and down. A stick push beyond about 0.71 adds 35% run speed, air steering
    /// is limited to ±30% run speed, and regrabbing waits 0.2 s.
    /// </summary>
    private void Drop() {
        float movement = InputToken.Horizontal;
        if (movement * movement > 0.5f) {
            HMomentum = Mathf.Sign(movement) * MovementSpeed * 0.35f;
        }
        transform.position += new Vector3(Forward * radius * -1.5f, -0.35f);
        Suspend = false;
        LedgeGrabDuration = 0;
        ledgeGrabCooldown = Time.timeSinceLevelLoad + 0.2f;
        AirClampMin = -MovementSpeed * 0.3f;
        AirClampMax = MovementSpeed * 0.3f;
    }
    /// <summary>
    /// Sets stair and semi-solid collision each step. Holding down over stairs drops through
    /// semi-solids onto stairs, and holding up enables stairs. In the air, stairs collide unless
    /// holding down with none below. OnStairs ends true only when stairs are enabled and found
    /// within 0.2 under the feet.
    /// </summary>
    private void StairsCollisionConfig() {
        AllowStairs = false;
        AllowSemiSolids = true;

        bool stairsBelow = Physics2D.BoxCast(new Vector2(transform.position.x, transform.position.y - radius - 0.05f), new Vector2(radius, 0.07f), 0, new Vector2(0, -1), 0.2f, Stairs);
        if (OnStairs) {
            AllowStairs = true;
        }

        if (InputToken.CurrentDirection.y == -1 && stairsBelow) {
            AllowSemiSolids = false;
            AllowStairs = true;
        }

        if (InputToken.CurrentDirection.y == 1) {
            AllowStairs = true;
        }
        if (!Grounded && InputToken.CurrentDirection.y == -1 && !stairsBelow) {
            AllowStairs = false;
        } else if (!Grounded) {
            AllowStairs = true;
        }

        OnStairs = AllowStairs && stairsBelow;
    }
}
