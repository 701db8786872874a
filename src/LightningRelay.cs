/*
 * A node that fires up to four pooled bolts, one per cardinal direction. It is activated by its
 * own timer, on enable, or by an incoming bolt. ActivationRoutine waits one frame, anchors the
 * bolts at the relay's current position, fires every allowed direction, and then steps the sprite
 * through the warmup, active and off colours.
 */
using System.Collections;
using UnityEngine;
public class LightningRelay : MonoBehaviour
{
  public LightningBolt boltPrefab;
  public float activationDelay = 2;
  public bool upDown = true;
  public bool leftRight = true;
  public Color WarmupColor;
  public Color ActiveColor;
  public Color OffColour;
  public bool periodicActivation;
  public bool fireOnce;
  public bool fireOnEnable;

  private float timer;
  private LightningBolt[] bolts;

  private void Start()
  {
    GetComponent<SpriteRenderer>().color = OffColour;
    // The indices are 0 up, 1 right, 2 down and 3 left, matching AnchorBolts and the filter in
    // ActivationRoutine.
    bolts = new LightningBolt[4];
    bolts[0] = Instantiate(boltPrefab);
    bolts[1] = Instantiate(boltPrefab);
    bolts[2] = Instantiate(boltPrefab);
    bolts[3] = Instantiate(boltPrefab);
  }
  private void OnEnable()
  {
    if (fireOnEnable)
    {
      // The one-frame wait at the start of ActivationRoutine means the bolts are used only after
      // Start has created them.
      Activate(Vector2.zero);
    }
  }

  private void AnchorBolts()
  {
    bolts[0].SetDirection(transform.position, Vector2.up);
    bolts[1].SetDirection(transform.position, Vector2.right);
    bolts[2].SetDirection(transform.position, Vector2.down);
    bolts[3].SetDirection(transform.position, Vector2.left);
  }
  private void Update()
  {
    if (periodicActivation||fireOnce)
    {
      timer += Time.deltaTime;
      if (timer > activationDelay)
      {
        Activate(Vector2.zero);
        // Subtracting keeps the overshoot. Example: with a delay of 2, a timer of 2.1 fires and
        // leaves 0.1.
        timer -= activationDelay;
        fireOnce = false;
      }
    }
  }

  public void Activate(Vector2 direction)
  {
    StartCoroutine(ActivationRoutine(direction));
  }

  private IEnumerator ActivationRoutine(Vector2 direction)
  {
    yield return null;
    SpriteRenderer renderer = GetComponent<SpriteRenderer>();
    renderer.color = WarmupColor;
    AnchorBolts();
    for(int i = 0; i < bolts.Length; i++)
    {
      // A bolt pointing back toward the incoming one is skipped, and so are vertical or horizontal
      // bolts when upDown or leftRight is off. Example: an arrival moving right skips bolt 3.
      // Vector2.zero skips none.
      if ((i != 0 || (!(direction == Vector2.down) && upDown)) &&
          (i != 1 || (!(direction == Vector2.left) && leftRight)) &&
          (i != 2 || (!(direction == Vector2.up) && upDown)) &&
          (i != 3 || (!(direction == Vector2.right) && leftRight)))
      {
        bolts[i].Fire();
      }
    }
    // The warmup lasts 0.5 s and matches the bolts' charge time, then the active colour shows for
    // 0.25 s.
    yield return new WaitForSeconds(0.5f);
    renderer.color = ActiveColor;
    yield return new WaitForSeconds(0.25f);

    renderer.color = OffColour;
  }
}
