/*
 * Moves a trolley between this object's position (relativePosition 0) and a point height above it
 * (1). Move sends it to the far end, Move(float) to a clamped point, and MoveInstantly teleports
 * it. The moving flag allows one MoveTo at a time. When ComesToPlayer is set, Update calls Move if
 * the trolley sits in the half away from the player. If auto is set, MoveTo chains another Move
 * when it finishes.
 */
using System.Collections;
using UnityEngine;

public class Lift : MonoBehaviour
{
	public bool auto;
	public bool Auto { get => auto; set => auto = value; }

	public bool comesToPlayer;
	public bool ComesToPlayer { get => comesToPlayer; set => comesToPlayer = value; }

	public float height;
	public float timeInTransition = 5f;
	public float startupTime = 0.5f;
	public Transform trolley;

	Transform player;
	private bool PlayerCloserToBottom => player.position.y < transform.position.y + height / 2f;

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

	Vector3 Bottom => transform.position;
	Vector3 Top => new Vector3(transform.position.x, transform.position.y + height);

	Vector3 PositionFor(float relativePosition)
	{
		return Vector3.Lerp(Bottom, Top, relativePosition);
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

	IEnumerator AutoHack()
	{
		while (true)
		{
			Move();
			yield return new WaitForSeconds(timeInTransition + startupTime + 4f);
		}
	}

	bool moving;

	public void Move(float destination)
	{
		if (moving)
			return;
		StartCoroutine(MoveTo(Mathf.Clamp01(destination)));
	}

	public void MoveInstantly(float destination)
	{
		relativePosition = Mathf.Clamp01(destination);
		trolley.position = Vector3.Lerp(PositionFor(0), PositionFor(1), Mathf.Clamp01(destination));
	}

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
		// Duration scales with the larger distance to an end, not with the trip length:
		// timeInTransition 5 at relativePosition 0.2 gives 4 s.
		float compTime = timeInTransition * Mathf.Max(relativePosition, 1f - relativePosition);
		float t = 0f;
		while (t < compTime)
		{
			yield return new WaitForFixedUpdate();
			trolley.position = Vector3.Lerp(start, end, t / compTime);
			// t advances at 30% speed within 0.2 of either end, easing the start and stop, so the
			// move takes longer than compTime.
			t += (t < 0.2f || t > compTime - 0.2f) ? Time.fixedDeltaTime * 0.3f : Time.fixedDeltaTime;
		}
		// relativePosition changes only here, so during a move Update still sees the starting
		// value.
		this.relativePosition = destination;
		trolley.position = end;
		moving = false;
		if (auto)
			Move();
	}
}
