/*
 * A Door that, while closed, opens when entered from its allowed side and not locked; otherwise a
 * speech bubble shows the message.
 */
using UnityEngine;
public class OneWayDoor : Door
{
  public string message = "This door does not open from this side.";
  public bool blockedFromRight;

  public bool locked;
  public bool Locked { get => locked; set => locked = value; }

  private void OnTriggerEnter2D(Collider2D collision)
  {
    if (IsClosed)
    {
      // Example: with blockedFromRight true, only colliders left of the door open it.
      if (((collision.transform.position.x < transform.position.x) == blockedFromRight)&&!locked)
      {
        Open();
        return;
      }
      FindObjectOfType<SpeechBubbler>().Run(gameObject, message);
    }
  }
}
