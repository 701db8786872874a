/*
 * Fires a single beam from source along direction. Fire raycasts up to 50 units against solid and
 * relay layers, stretches the sprite and collider across the span, and starts a coroutine. The
 * coroutine flickers pre-bolt sprites for half a second, then enables the hitbox, chains into any
 * relay that was hit, and fades out over 0.2 seconds. SetDirection must be called before Fire.
 */
using System.Collections;
using UnityEngine;
public class LightningBolt : MonoBehaviour
{
  public SpriteRenderer SpriteRenderer;
  public PassiveHitbox PassiveHitbox;
  public Sprite[] PreBolts;
  public Sprite FullyConnected;

  private LightningRelay target;
  private Vector2 source;
  private Vector2 direction;
  public void SetDirection(Vector2 source, Vector2 direction)
  {
    this.source = source;
    this.direction = direction;
  }
  public void Fire()
  {
    // Horizontal beams are turned 90 degrees, and vertical ones keep the default orientation.
    if (direction.x != 0)
    {
      transform.eulerAngles = new Vector3(0, 0, 90);
    }
    int mask = LayerMask.GetMask(Layers.Solid, "LightningRelay");
    RaycastHit2D hit = Physics2D.Raycast(source + direction * 0.5f, direction, 50, mask);
    // On a miss the beam runs the full 50 units.
    Vector2 end = hit ? hit.point : source + direction * 50;
    // The beam is centred halfway between the source and the end point.
    transform.position = (Vector3)(source * 0.5f + end * 0.5f);
    float size = (source - end).magnitude;
    // Spans shorter than 0.75 units fire nothing and leave the target unchanged.
    if (size < 0.75f)
    {
      return;
    }
    SpriteRenderer.size = new Vector2(0.5f, size);
    GetComponent<BoxCollider2D>().size = new Vector2(0.35f, size);
    if (hit)
    {
      this.target = hit.collider.GetComponent<LightningRelay>();
    }
    else
    {
      this.target = null;
    }
    StartCoroutine(FireRoutine());
  }

  private IEnumerator FireRoutine()
  {
    SpriteRenderer.color = new Color(1, 1, 1, 0.35f);
    SpriteRenderer.sprite = PreBolts[0];
    float timer = 0;
    while (timer < 0.5f)
    {
      yield return null;
      // This cycles the frames twice in 0.5 s. Example: with 4 frames at timer 0.3, the index is
      // (int)(0.3 * 8) % 4 = 2.
      SpriteRenderer.sprite = PreBolts[(int)(timer * PreBolts.Length * 2) % PreBolts.Length];
      timer += Time.deltaTime;
    }
    PassiveHitbox.Activate();
    SpriteRenderer.sprite = FullyConnected;
    SpriteRenderer.color = Color.white;
    if (target)
    {
      target.Activate(direction);
    }
    yield return null;
    timer = 0;
    while (timer < 0.2f)
    {
      yield return null;
      // timer * 5 reaches 1 at 0.2 s, so the beam fades fully to black before being hidden.
      SpriteRenderer.color = Color.Lerp(Color.white, Color.black, timer * 5);
      timer += Time.deltaTime;
    }
    PassiveHitbox.Deactivate();
    SpriteRenderer.color = Color.clear;
  }
}
