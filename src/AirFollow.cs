/*
 * Moves a flying enemy's destination so it hovers near the player. It stays asleep until it is on
 * camera and the player is not knocked out. Once awake it never sleeps again. Each physics step it
 * clamps the destination's x into a band around the target and sets y to a bobbing height above
 * it.
 */
using UnityEngine;

[RequireComponent(typeof(FlyingEnemy))]
public class AirFollow : MonoBehaviour
{
    private FlyingEnemy fly;
    public float MaxDistance = 4;
    public float MinDistance;
    public float yoffset = 1;
    public Transform Target { get; set;}
    private Vector2 TargetPos => Target.position;

    AttackPatternPlayer ApPlayer;

    // Start is called before the first frame update
    void Start()
    {
        fly = GetComponent<FlyingEnemy>();
        fly.TargetDestination = transform.position;
        Target = FindObjectOfType<PlatformingController>().transform;
        ApPlayer = GetComponent<AttackPatternPlayer>();
    }

    private bool sleeping = true;
    void FixedUpdate()
    {
        if (sleeping) {
            sleeping = !UsefulShit.OnCamera(transform, -0.5f) || fly.Player.KO;
        } else if (MinDistance == 0) {
            // The y value swings 0.5 units above and below yoffset, driven by time since the level
            // loaded.
            fly.TargetDestination = new Vector2(
                Mathf.Clamp(fly.TargetDestination.x, TargetPos.x - MaxDistance, TargetPos.x + MaxDistance),
                TargetPos.y + yoffset + Mathf.Sin(Time.timeSinceLevelLoad) * .5f
            );
        } else if (transform.position.x < TargetPos.x) {
            fly.TargetDestination = new Vector2(
                Mathf.Clamp(fly.TargetDestination.x, TargetPos.x - MaxDistance, TargetPos.x - MinDistance),
                TargetPos.y + yoffset + Mathf.Sin(Time.timeSinceLevelLoad) * .5f
            );
        } else {
            fly.TargetDestination = new Vector2(
                Mathf.Clamp(fly.TargetDestination.x, TargetPos.x + MinDistance, TargetPos.x + MaxDistance),
                TargetPos.y + yoffset + Mathf.Sin(Time.timeSinceLevelLoad) * .5f
            );
        }
        if (!ApPlayer || !ApPlayer.Playing) {
            fly.LookAtPlayer = true;
        }
    }
}
