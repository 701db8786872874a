using UnityEngine;

/// <summary>
/// Root of the camera rig. It eases toward the player plus the focus offset, with its centre
/// clamped to the CameraConstraints volume the player is in, or to the arena while one is locked.
/// The screen shake and CameraRoot sit below it.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// Share of the remaining distance closed per second of game time.
    /// </summary>
    const float Smoothing = 6;

    Transform target;
    Vector2 focus;
    CameraConstraints[] volumes = new CameraConstraints[0];
    CameraConstraints current;
    bool arena;
    Vector2 arenaCenter;
    float arenaHalfWidth;

    /// <summary>
    /// Parallax layers follow this: it holds the focus shift but not the shake below it.
    /// </summary>
    public Transform CameraOffsetRoot => transform;

    void Start()
    {
        CalculateConstraints();
        Snap();
    }

    void LateUpdate()
    {
        if (!Target) return;
        transform.position = Vector3.Lerp(transform.position, Goal(), Mathf.Clamp01(Smoothing * Time.deltaTime));
    }

    /// <summary>
    /// Sets the offset from the player that the camera looks at, e.g. (0, .5) looks half a unit up.
    /// </summary>
    public void ShiftFocus(Vector2 offset)
    {
        focus = offset;
    }

    /// <summary>
    /// Jumps straight to the goal, e.g. after the player was moved behind a black screen.
    /// </summary>
    public void Snap()
    {
        if (!Target) return;
        transform.position = Goal();
    }

    /// <summary>
    /// Locks the centre to the arena's height, free to move extraWidth/2 to either side of it.
    /// </summary>
    public void StartArena(Vector3 center, float extraWidth)
    {
        arena = true;
        arenaCenter = center;
        arenaHalfWidth = extraWidth / 2;
    }

    public void StopArena()
    {
        arena = false;
    }

    /// <summary>
    /// Finds the volumes again and picks the one for where the player is now.
    /// </summary>
    public void CalculateConstraints()
    {
        volumes = FindObjectsOfType<CameraConstraints>();
        current = null;
        if (Target) current = VolumeAt(Target.position);
    }

    Transform Target
    {
        get
        {
            if (!target)
            {
                var player = FindObjectOfType<PlatformingController>();
                if (player) target = player.transform;
            }
            return target;
        }
    }

    Vector3 Goal()
    {
        Vector2 p = (Vector2)Target.position + focus;
        if (arena)
        {
            p.x = Mathf.Clamp(p.x, arenaCenter.x - arenaHalfWidth, arenaCenter.x + arenaHalfWidth);
            p.y = arenaCenter.y;
        }
        else
        {
            // No volume, or a destroyed one (the scene changed), means the list may be stale.
            if (!current) CalculateConstraints();
            else current = VolumeAt(Target.position);
            if (current)
            {
                p.x = Mathf.Clamp(p.x, current.MinX, current.MaxX);
                p.y = Mathf.Clamp(p.y, current.MinY, current.MaxY);
            }
        }
        return new Vector3(p.x, p.y, transform.position.z);
    }

    /// <summary>
    /// The current volume is kept while the player is inside it, so overlaps don't flicker;
    /// otherwise the nearest one wins (distance 0 inside), so walking past a volume's edge
    /// keeps its clamp.
    /// </summary>
    CameraConstraints VolumeAt(Vector2 p)
    {
        if (current && Outside(current, p) == 0) return current;
        CameraConstraints best = current;
        float bestDistance = float.MaxValue;
        foreach (var volume in volumes)
        {
            if (!volume) continue;
            float d = Outside(volume, p);
            if (d < bestDistance)
            {
                best = volume;
                bestDistance = d;
            }
        }
        return best;
    }

    static float Outside(CameraConstraints c, Vector2 p)
    {
        return Mathf.Max(0, Mathf.Max(c.MinX - p.x, p.x - c.MaxX)) + Mathf.Max(0, Mathf.Max(c.MinY - p.y, p.y - c.MaxY));
    }
}
