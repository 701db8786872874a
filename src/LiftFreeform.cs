/*
 * Moves a trolley between two anchor transforms along a path that sags downward by hang at its
 * midpoint (relativePosition 0 at BottomAnchor, 1 at TopAnchor). Move sends it to whichever end it
 * is farther from, and the moving flag blocks overlapping moves. When ComesToPlayer is set, Update
 * calls Move if the player is nearer the other end in straight-line distance. If auto is set, each
 * finished move chains another.
 */
using System.Collections;
using UnityEngine;

public class LiftFreeform : MonoBehaviour
{
    public bool auto;
    public bool Auto { get => auto; set => auto = value; }

    public bool comesToPlayer;
    public bool ComesToPlayer { get => comesToPlayer; set => comesToPlayer = value; }

    public float timeInTransition = 5f;
    public float startupTime = 0.5f;
    public Transform trolley;
    public Transform BottomAnchor;
    public Transform TopAnchor;
    public float hang;

    Transform player;
    /// <summary>
    /// Compares squared distances, which orders points the same as true distances.
    /// </summary>
    private bool PlayerCloserToBottom => (Bottom - player.position).sqrMagnitude < (Top - player.position).sqrMagnitude;

    Vector3 Bottom => BottomAnchor.position;
    Vector3 Top => TopAnchor.position;

    Vector3 PositionFor(float relativePosition)
    {
        // The sag is hang times sin(pi*p): zero at both ends and full at p = 0.5; with hang 1, p =
        // 0.25 lowers the point by about 0.71.
        return Vector3.Lerp(Bottom, Top, relativePosition) + Vector3.down * hang * Mathf.Sin(relativePosition * Mathf.PI);
    }

    [Range(0, 1)]
    public float relativePosition;

    void Start()
    {
        trolley.position = PositionFor(relativePosition);
        if (auto)
            Move();
        player = FindObjectOfType<PlatformingController>().transform;
    }

    void Update()
    {
        if (!moving && ComesToPlayer)
        {
            if (PlayerCloserToBottom)
            {
                if (relativePosition > 0.5f)
                {
                    Move();
                }
            }
            else
            {
                if (relativePosition < 0.5f)
                {
                    Move();
                }
            }
        }
    }

    IEnumerator AutoHack()
    {
        while (true)
        {
            Move();
            yield return new WaitForSeconds(timeInTransition + startupTime + 4f);
        }
    }

    bool moving;

    public void Move()
    {
        if (moving)
            return;
        StartCoroutine(MoveTo(relativePosition < 0.5f ? 1f : 0f));
    }

    IEnumerator MoveTo(float destination)
    {
        moving = true;
        var start = trolley.position;
        var end = PositionFor(destination);
        yield return new WaitForSeconds(startupTime);
        float compTime = timeInTransition * Mathf.Max(relativePosition, 1f - relativePosition);
        // The move interpolates relativePosition, not world position, so the trolley follows the
        // sagging curve and relativePosition stays current at each step.
        var startRelativePosition = relativePosition;
        float t = 0f;
        while (t < compTime)
        {
            yield return new WaitForFixedUpdate();
            float offsetPerc = t / compTime;
            offsetPerc = Mathf.Lerp(startRelativePosition, destination, offsetPerc);
            trolley.position = PositionFor(offsetPerc);
            relativePosition = offsetPerc;
            // Within 0.2 of either end, t advances at 30% of fixedDeltaTime, easing the start and
            // stop.
            t += (t < 0.2f || t > compTime - 0.2f) ? Time.fixedDeltaTime * 0.3f : Time.fixedDeltaTime;
        }
        this.relativePosition = destination;
        trolley.position = end;
        moving = false;
        if (auto)
            Move();
    }
}
