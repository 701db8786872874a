/*
 * Opens and closes a door by toggling its blocking collider and stepping through sprite frames;
 * the collider's enabled state defines open or closed. Reset applies startOpen silently, and Start
 * calls it, then registers with the scene's ResetManager for later resets if resets is set.
 */
using UnityEngine;
using System.Collections;

public class Door : MonoBehaviour, ResetManager.IOnReset
{
	public bool resets;
	public SpriteRenderer SpriteRenderer;
	public Sprite[] openSprites;
	public bool startOpen;
	public Collider2D blockCollider;
	public AudioClip OpenSound;

	public bool IsClosed => blockCollider.enabled;
	public bool IsOpen => !blockCollider.enabled;
	public void Open()
	{
		StartCoroutine(OpenR());
	}
	public void Close()
	{
		StartCoroutine(CloseR());
	}

	public bool StartOpen { get => startOpen; set => startOpen = value; }

	void Start()
	{
		Reset();
		if (resets)
			FindObjectOfType<ResetManager>().Observers.Add(this);
	}

	IEnumerator OpenR(bool silent = false)
	{
		if (IsClosed)
		{
			// Flipping the collider before animating makes a repeated call during the animation a
			// no-op.
			blockCollider.enabled = false;
			if (!silent)
				AudioPool.PlaySound(transform.position, OpenSound, 1f, 1f);
			for (int i = 1; i < openSprites.Length; i++)
			{
				SpriteRenderer.sprite = openSprites[i];
				yield return new WaitForSeconds(0.125f);
			}
		}
	}

	IEnumerator CloseR(bool silent = false)
	{
		if (IsOpen)
		{
			blockCollider.enabled = true;
			if (!silent)
				AudioPool.PlaySound(transform.position, OpenSound, 1f, 1f);
			for (int i = 1; i < openSprites.Length; i++)
			{
				// Plays the frames backwards down to index 0; with 3 sprites it shows index 1,
				// then 0.
				SpriteRenderer.sprite = openSprites[openSprites.Length - 1 - i];
				yield return new WaitForSeconds(0.125f);
			}
		}
	}

	public void Reset()
	{
		if (startOpen)
		{
			StartCoroutine(OpenR(silent: true));
		}
		else
		{
			StartCoroutine(CloseR(silent: true));
		}
	}
}
