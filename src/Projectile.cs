using UnityEngine;

/// <summary>
/// Flies by Direction (units per second, x toward its facing) and sticks where it meets the Solid
/// layer.
/// </summary>
public class Projectile : MonoBehaviour
{
    public Vector2 Direction;
    /// <summary>
    /// Units per second taken from Direction.y every second.
    /// </summary>
    public float gravity;
    public bool StickToGround = true;
    public bool Stuck { get; private set; }

    private int solid;

    void Start()
    {
        solid = LayerMask.GetMask(Layers.Solid);
    }

    void FixedUpdate()
    {
        if (Stuck)
            return;
        Direction.y -= gravity * Time.fixedDeltaTime;
        Vector2 step = transform.TransformDirection(Direction) * Time.fixedDeltaTime;
        RaycastHit2D hit = StickToGround ? Physics2D.Raycast(transform.position, step, step.magnitude, solid) : default;
        if (hit)
        {
            transform.position = hit.point;
            Stuck = true;
        }
        else
            transform.position += (Vector3)step;
    }
}
