/*
 * A cart built on Mobile. Hits add horizontal momentum and freeze it for a hit-lag count, and
 * slopes speed it up while it is grounded. Its passive hitbox is on, with damage scaled by speed,
 * whenever speed is at least 2. The sprite cycles with x position, and ResetManager resets return
 * it to its spawn point at rest.
 */
using UnityEngine;

public class Minecart : Mobile, ResetManager.IOnReset
{
  private SpriteRenderer SpriteRenderer;
  public Sprite[] sprites;
  private int hitLag;
  private Vector3 spawn;
  public PassiveHitbox PassiveHitbox;
  protected void Start()
  {
    SpriteRenderer = GetComponent<SpriteRenderer>();
    base.Start();
    GetComponent<Health>().OnStruck += Minecart_OnStruck;
    spawn = transform.position;
    ResetManager.Instance.Observers.Add(this);
  }

  private void Minecart_OnStruck(AttackData obj)
  {
    // The sign adds one extra unit in the push direction: a force of 3 gives +4, -3 gives -4, and
    // 0 gives 0.
    HMomentum += obj.ForceAndDirection+System.Math.Sign(obj.ForceAndDirection);
    // Example: a hit of 2 damage freezes the cart for 8 + 4 = 12 fixed steps.
    hitLag = 8 + obj.Damage * 2;

    GameObject source = obj.Source;
    if (source)
    {
      Debug.Log(source);
      Health health = source.GetComponent<Health>();
      if(health)
      {
        PassiveHitbox.ForceOnToStruck(health);
      }
    }
  }

  protected void FixedUpdate()
  {
    // Damping still applies during hit lag.
    HMomentum *= 0.995f;
    if (hitLag > 0)
    {
      hitLag--;
      return;
    }
    base.FixedUpdate();
    if (Grounded)
    {
      HMomentum += SlopeDirection();
    }
    UpdateDamage();
    UpdateSprite();
  }

  private void UpdateDamage()
  {
    float vel = new Vector2(HMomentum, VMomentum).magnitude;
    if (vel<2)
    {
      if (PassiveHitbox.Active)
      {
        PassiveHitbox.Deactivate();
      }
      return;
    }
    if (!PassiveHitbox.Active)
    {
      PassiveHitbox.Activate();
    }
    // Example: a speed of 5 gives RoundToInt(3.0) = 3 damage, and the force follows horizontal
    // momentum at 30%.
    PassiveHitbox.damage = Mathf.RoundToInt(vel * 0.6f);
    PassiveHitbox.force = HMomentum * 0.3f;
  }

  private void UpdateSprite()
  {
    // The frame advances every 0.1 units of x travel.
    SpriteRenderer.sprite = sprites[(int)(Mathf.Abs(transform.position.x)*10)%sprites.Length];
  }

  /// <summary>
  /// Returns the height of the ground 0.2 units left of the cart minus the height 0.2 units right.
  /// A positive value, with the left side higher, pushes right, which is downhill. If either ray
  /// misses within 0.75, it returns 0.
  /// </summary>
  private float SlopeDirection()
  {
    RaycastHit2D hit = Physics2D.Raycast(transform.position + new Vector3(-0.2f, 0, 0), Vector2.down, 0.75f, Ground);
    if (!hit)
    {
      return 0;
    }
    float height = hit.point.y;
    hit = Physics2D.Raycast(transform.position + new Vector3(0.2f, 0, 0), Vector2.down, 0.75f, Ground);
    if (!hit)
    {
      return 0;
    }
    height -= hit.point.y;
    return height;
  }

  public void Reset()
  {
    transform.position = spawn;
    HMomentum = 0;
    VMomentum = 0;
  }
}
