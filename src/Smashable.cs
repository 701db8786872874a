/*
 * Breakable object driven by its Health. Each hit updates the sprite or animator and throws gibs.
 * The first time health reaches 55% or less, it drops coins and an item. It then either flinches
 * or breaks: at zero HP it stays as an inert husk if brokeSprite is set, and is destroyed
 * otherwise.
 */
using UnityEngine;

[RequireComponent(typeof(Health))]
public class Smashable : Mobile
{
	public Projectile[] Gibs;
	public int Drops = 5;
	public GameObject Coins;
	public GameObject Drop;
	bool dropped;
	public Animator Animator;
	public SpriteRenderer SpriteRenderer;
	public Sprite[] sprites;
	public Sprite brokeSprite;

	void Start()
	{
		base.Start();
		Health.OnStruck += Hurt;
		SetSprite();
	}

	void FixedUpdate()
	{
		base.FixedUpdate();

		// Grounded momentum loses 5% per fixed step on slippery ground and half otherwise.
		if (Grounded && SlipperyGround)
		{
			HMomentum *= 0.95f;
		}
		else if (Grounded)
		{
			HMomentum *= 0.5f;
		}
	}

	void Hurt(AttackData data)
	{
		SetSprite();

		// The loop starts at -25 and steps by 50 to 89, so damage 0 still throws one gib and
		// damage 100 throws two or three.
		for (int i = -25; i < data.Damage; i += Random.Range(50, 90))
			Gib(data.ForceAndDirection);

		if (!dropped && data.Struck.HPPercent <= 0.55f)
		{
			if (Coins)
				for (int i = 0; i < Drops; i++)
					Instantiate(Coins, transform.position, Quaternion.identity);

			if (Drop)
				Instantiate(Drop, transform.position, Quaternion.identity);

			dropped = true;
		}

		if (data.Struck.HPLeft <= 0)
		{
			if (brokeSprite)
			{
				// Disables this component, its Health and its collider, so the broken sprite stays
				// visible but inert.
				enabled = false;
				Health.enabled = false;
				GetComponent<Collider2D>().enabled = false;
			}
			else
			{
				Destroy(gameObject);
			}
			Gib(data.ForceAndDirection);
			Gib(data.ForceAndDirection);
			Gib(data.ForceAndDirection);
		}
		else
		{
			ApplyFlinch(data);
		}
	}

	void SetSprite()
	{
		if (Animator)
		{
			Animator.SetFloat("Damage", 1f - Health.HPPercent);
		}

		if (SpriteRenderer)
		{
			var hp = Health.HPPercent;

			// The KO check runs first, so a knocked-out object shows brokeSprite regardless of its
			// other sprites.
			if (Health.KO)
			{
				SpriteRenderer.sprite = brokeSprite;
				return;
			}

			if (hp == 1f)
			{
				SpriteRenderer.sprite = sprites[0];
				return;
			}

			if (sprites.Length > 2)
			{
				// Sprites 1 to n-1 are spread across lost health; with 4 sprites at 50% health,
				// the index is 1 + round(0.5 * 2) = 2.
				SpriteRenderer.sprite = sprites[1 + Mathf.RoundToInt((1f - hp) * (sprites.Length - 2))];
				return;
			}

			if (sprites.Length == 2)
			{
				SpriteRenderer.sprite = sprites[1];
				return;
			}
		}
	}

	void Gib(int directionAndForce)
	{
		var g = Instantiate(Gibs[Random.Range(0, Gibs.Length)]);
		float a = Random.value * 0.5f;
		g.transform.position = transform.position + new Vector3(0, a * 0.3f);

		float f = Mathf.Abs(directionAndForce);
		// Both speed components grow with the size of the force; the random a raises the spawn
		// point by up to 0.15 and shifts speed from horizontal to vertical.
		g.Direction = new Vector2(2f + f - a * 2f, 5.5f + f + a * 2f) * Random.Range(0.8f, 1.2f);
		g.transform.SetForward(-directionAndForce);
	}
}
