/*
 * After a random 0.2 to 0.7 s delay, checks for the player every half second. If the player is in
 * front, within visionRange horizontally, nearly level or more sideways than vertical, and not
 * blocked from the head by Solid geometry, it raises OnWakeUp while on camera. Otherwise, if the
 * player is close, it turns to face them. The routine restarts on enable and stops on disable.
 */
using UnityEngine;
using System.Collections;

public class Sentry : MonoBehaviour, ISentryRoutine
{
    public float visionRange = 6;
    private Coroutine coroutine;

    public event System.Action OnWakeUp;
    public Transform head;
    LayerMask Solid { get; set; }
    Mobile Mobile { get; set; }

    void Start()
    {
        Solid = LayerMask.GetMask(Layers.Solid);
        Mobile = GetComponent<Mobile>();
        StartRoutine();
    }
    /// <summary>
    /// Stops any running routine first, so the calls from OnEnable and Start leave just one
    /// running.
    /// </summary>
    void StartRoutine()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        if (!head)
        {
            head = GetComponent<Transform>();
        }
        coroutine = StartCoroutine(Routine());
    }
    void OnEnable()
    {
        StartRoutine();
    }
    void OnDisable()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }
    IEnumerator Routine()
    {
        yield return new WaitForSeconds(Random.value * 0.5f + 0.2f);
        var player = FindObjectOfType<PlatformingController>();
        const float tick = 0.5f;
        while (true)
        {
            yield return new WaitForSeconds(tick);
            if (CanSeeAndInFront(player.transform.position))
            {
                if (UsefulShit.OnCamera(transform))
                {
                    OnWakeUp?.Invoke();
                }
            }
            else if (Touching(player))
            {
                UsefulShit.SetForward(transform, player.transform.position.x - transform.position.x);
            }
        }
    }

    public bool Touching(Mobile other)
    {
        // Centers must be within both radii plus 1, e.g. 2 units for radii of 0.5; squared values
        // avoid a square root.
        float distance = other.radius + Mobile.radius + 1;
        return ((Vector2)(other.transform.position - transform.position)).sqrMagnitude < distance * distance;
    }

    public bool CanSee(Vector2 point)
    {
        return Physics2D.Linecast(head.position, point, Solid) == false;
    }

    public bool CanSeeAndInFront(Vector2 point)
    {
        var direction = (point - (Vector2)head.position);
        // The sign of dx must match Mobile.Forward; Mathf.Sign returns 1 for a dx of 0.
        if (Mathf.Sign(direction.x) == Mobile.Forward)
        {
            var x = Mathf.Abs(direction.x);
            var y = Mathf.Abs(direction.y);
            if (x > visionRange)
            {
                return false;
            }
            // Passes when |dy| < 0.75 or when more sideways than vertical: dx 3, dy 2 passes; dx
            // 1, dy 2 does not.
            if (y < 0.75f || x > y)
            {
                if (CanSee(point))
                {
                    return true;
                }
            }
        }
        return false;
    }
}
