using UnityEngine;

/// <summary>
/// The kinematic 2D body of the player, enemies and props. Each physics step it applies gravity,
/// moves by its momentum through the MoveResolver and records ground, wall, edge, slope and zone
/// state. Facing lives in the transform (y-rotation 180 faces right).
/// </summary>
public class Mobile : MonoBehaviour
{
    /// <summary>
    /// Casts use a box inset by Skin on every side, so a body resting against a surface never
    /// starts a cast touching it; the inset is added back to every cast distance. Bodies stop Gap
    /// short of what they hit.
    /// </summary>
    const float Skin = 0.02f, Gap = 0.001f;

    public float radius = 0.5f;
    public LayerMask Ground, SemiSolids, Stairs;
    public bool push;
    public bool floats;
    public bool immobile;

    public float HMomentum { get; set; }
    public float VMomentum { get; set; }
    public float Gravity { get; set; } = 18;
    public bool Suspend { get; set; }
    public bool LockFacing { get; set; }
    public bool AllowSemiSolids { get; set; } = true;
    public bool AllowStairs { get; set; } = true;

    public bool Grounded { get; private set; }
    public bool OnEdge { get; private set; }
    public bool TouchingWall { get; private set; }
    public int TouchingWallDirection { get; private set; }
    /// <summary>
    /// Slope under the body in radians, positive when the ground falls away to the right.
    /// </summary>
    public float SlopeAngle { get; private set; }
    /// <summary>
    /// Positive when the ground rises in the facing direction.
    /// </summary>
    public float RelativeSlopeAngle => -SlopeAngle * Forward;
    public bool SlipperyGround { get; private set; }
    public bool ForceSlide { get; private set; }
    public Vector2 Push { get; private set; }
    public bool Swimming { get; private set; }
    public float Speed => Mathf.Abs(HMomentum);

    public int Forward => transform.Forward();
    public bool FaceRight
    {
        get => Forward > 0;
        set => transform.SetForward(value ? 1 : -1);
    }

    public virtual bool Flinching { get; set; }
    public int flinchStartFrame { get; protected set; }

    public Health Health { get; private set; }
    public bool KO => Health.KO;
    public BodyPush BodyPush { get; private set; }

    /// <summary>
    /// World y of the first ground straight below the centre, or negative infinity when there is none.
    /// </summary>
    public float GroundLevel
    {
        get
        {
            RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, 50, Ground | OneWays);
            return hit ? hit.point.y : float.NegativeInfinity;
        }
    }

    private MoveResolver mover;
    private int zones, water;

    private int OneWays => (AllowSemiSolids ? (int)SemiSolids : 0) | (AllowStairs ? (int)Stairs : 0);
    private Vector2 Box => Vector2.one * (radius * 2 - Skin * 2);

    protected void Start()
    {
        Health = GetComponent<Health>();
        mover = this.GetOrAddComponent<MoveResolver>();
        // Every body collides with the Solid layer when the inspector leaves Ground empty.
        if (Ground == 0)
            Ground = LayerMask.GetMask(Layers.Solid);
        zones = LayerMask.GetMask("PhysicsTriggers");
        water = LayerMask.GetMask("Water");
        if (push)
            AddPush();
    }

    protected void FixedUpdate()
    {
        if (Suspend || immobile)
            return;

        VMomentum -= Gravity * Time.fixedDeltaTime;
        float bodyPush = BodyPush && BodyPush.isActiveAndEnabled ? BodyPush.GetPush() : 0;
        Vector2 d = new Vector2(HMomentum + bodyPush + Push.x, VMomentum + Push.y) * Time.fixedDeltaTime;

        // Vertical first: lands, or bumps the ceiling, and zeroes VMomentum when blocked.
        int down = DownMask();
        Move(new Vector2(0, d.y), d.y > 0 ? (int)Ground : down, out bool blocked);
        if (blocked && d.y * VMomentum > 0)
            VMomentum = 0;
        Grounded = blocked && d.y <= 0;

        TouchingWall = false;
        if (d.x != 0)
        {
            // On the ground, the body steps up by the horizontal distance, moves, and drops back
            // onto the ground, so it follows slopes of up to 45 degrees in either direction.
            float lift = Grounded ? Move(new Vector2(0, Mathf.Abs(d.x)), Ground, out _) : 0;
            Move(new Vector2(d.x, 0), Ground, out bool wall);
            TouchingWall = wall;
            if (Grounded)
            {
                float reach = lift + Mathf.Abs(d.x) + Skin;
                if (Physics2D.BoxCast(transform.position, Box, 0, Vector2.down, reach + Skin * 2, down))
                    Move(new Vector2(0, -reach), down, out _);
                else
                {
                    Move(new Vector2(0, -lift), Ground, out _);
                    Grounded = false;
                }
            }
            if (TouchingWall)
            {
                TouchingWallDirection = d.x > 0 ? 1 : -1;
                if (HMomentum * d.x > 0)
                    HMomentum = 0;
            }
        }

        UpdateGroundState();
        UpdateZone();
    }

    protected void Update()
    {
        Swimming = Physics2D.BoxCast(transform.position, Box, 0, Vector2.zero, 0, water);
    }

    public void ForceGrounded(bool grounded)
    {
        Grounded = grounded;
    }

    public void ApplyFlinch(AttackData ad)
    {
        if (ad.SuperArmor)
            return;
        if (!ad.NoKnockBack)
            HMomentum = ad.ForceAndDirection;
        if (ad.VerticalForce != 0)
            VMomentum = ad.VerticalForce;
    }

    public void AddPush()
    {
        if (BodyPush)
            BodyPush.gameObject.SetActive(true);
        else
            BodyPush = BodyPush.Create(this);
    }

    public void RemovePush()
    {
        if (BodyPush)
            BodyPush.gameObject.SetActive(false);
    }

    /// <summary>
    /// Casts the inset box along distance and moves up to the first hit, stopping Gap short of it
    /// with the body's own edge, so a resting body never overlaps what it rests on.
    /// </summary>
    /// <param name="blocked">Whether a surface stopped the move (or lies within Gap of it).</param>
    /// <returns>The distance actually moved.</returns>
    float Move(Vector2 distance, int mask, out bool blocked)
    {
        float length = distance.magnitude;
        Vector2 direction = length > 0 ? distance / length : Vector2.down;
        RaycastHit2D hit = Physics2D.BoxCast(transform.position, Box, 0, direction, length + Skin * 2, mask);
        float free = hit ? Mathf.Max(0, hit.distance - Skin - Gap) : length;
        blocked = hit && free <= length + Gap;
        length = Mathf.Min(length, free);
        if (length > 0)
        {
            mover.Solid = mask;
            mover.Translate(direction * length, Box.x);
        }
        return length;
    }

    /// <summary>
    /// Falling collides with semi-solids and stairs (when allowed) only when the body is not already
    /// inside them, so it can jump up through them and land on top.
    /// </summary>
    int DownMask()
    {
        int oneWays = OneWays;
        if (oneWays != 0 && Physics2D.BoxCast(transform.position, Box, 0, Vector2.zero, 0, oneWays))
            oneWays = 0;
        return Ground | oneWays;
    }

    void UpdateGroundState()
    {
        SlopeAngle = 0;
        OnEdge = false;
        if (!Grounded)
            return;
        int mask = Ground | OneWays;
        Vector2 pos = transform.position;
        float half = radius * 0.5f;
        RaycastHit2D l = Physics2D.Raycast(pos + Vector2.left * half, Vector2.down, radius * 3, mask);
        RaycastHit2D r = Physics2D.Raycast(pos + Vector2.right * half, Vector2.down, radius * 3, mask);
        float gradient = l && r ? (l.point.y - r.point.y) / (half * 2) : 0;
        SlopeAngle = (float)System.Math.Atan(gradient);
        // An edge is a missing floor under the front corner; on a slope the corner may stand up to
        // the body width times the gradient above the ground.
        float depth = radius + Mathf.Abs(gradient) * radius * 2 + 0.1f;
        OnEdge = !Physics2D.Raycast(pos + new Vector2(Forward * radius, Skin - radius), Vector2.down, depth, mask);
    }

    void UpdateZone()
    {
        RaycastHit2D hit = Physics2D.BoxCast(transform.position, Box, 0, Vector2.zero, 0, zones);
        PhysicsZone zone = hit ? hit.collider.GetComponent<PhysicsZone>() : null;
        if (zone && zone.groundOnly && !Grounded)
            zone = null;
        Push = zone ? zone.Push : Vector2.zero;
        SlipperyGround = zone && zone.Slippery;
        ForceSlide = zone && zone.ForceSlide;
    }
}
