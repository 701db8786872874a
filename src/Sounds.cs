/*
 * Plays footstep, hurt and low-health sounds for a Mobile. FixedUpdate treats grounded or
 * suspended as one state and plays a half-intensity step on landing. Step takes its clip from an
 * AudioZone on the Audio layer just below, falling back to StepSound. The hurt and warning
 * handlers are subscribed only when their clips are set.
 */
using UnityEngine;

public class Sounds : MonoBehaviour
{
	public AudioClip StepSound;
	public AudioClip HurtSound;
	public AudioClip LowHealthWarning;
	public AudioClip Heartbeat;
	/// <summary>
	/// Starts true, so an object that begins grounded plays no landing step.
	/// </summary>
	bool grounded = true;
	Mobile mobile;
	LayerMask Audio;
	MusicPlayer Music;

	void Start()
	{
		mobile = GetComponent<Mobile>();

		if (HurtSound)
			GetComponent<Health>().OnStruck += OnStruck_Hurt;

		if (LowHealthWarning)
			GetComponent<Health>().OnStruck += OnStruck_LowHealthWarning;

		Audio = LayerMask.GetMask("Audio");
		Music = FindObjectOfType<MusicPlayer>();
	}

	void FixedUpdate()
	{
		if (grounded != (mobile.Grounded || mobile.Suspend))
		{
			grounded = mobile.Grounded || mobile.Suspend;
			if (grounded)
			{
				Step(0.5f);
			}
		}
	}

	public void Step(float intensity = 1f)
	{
		if (mobile.Grounded || mobile.Suspend)
		{
			var hit = Physics2D.BoxCast(transform.position, new Vector2(0.1f, 0.1f), 0f, Vector2.down, 0.25f, Audio);
			if (hit)
			{
				var zone = hit.collider.GetComponent<AudioZone>();
				// Volume scales with intensity squared, so the 0.5 landing step plays at a quarter
				// of the zone volume.
				AudioPool.PlaySoundBypass(transform.position, zone.StepSound, zone.Volume * intensity * intensity, 1f);
			}
			else
			{
				AudioPool.PlaySoundBypass(transform.position, StepSound, 1f * intensity * intensity, 1f);
			}
		}
	}

	public void OnStruck_Hurt(AttackData attackData)
	{
		if (!attackData.blocked)
			AudioPool.PlaySound(transform.position, HurtSound, 1f, 1f);
		else
			AudioPool.PlaySound(transform.position, HurtSound, 0.3f, 0.9f);
	}

	public void OnStruck_LowHealthWarning(AttackData attackData)
	{
		// Fires only when exactly 1 HP remains, so a hit that drops HP from 2 to 0 plays no
		// warning.
		if (attackData.Struck.HPLeft == 1)
		{
			AudioPool.PlaySound(transform.position, LowHealthWarning, 1f, 1f);
			if (Heartbeat)
			{
				AudioPool.PlaySound(transform.position, Heartbeat, 1f, 1f);
			}
		}
	}
}
