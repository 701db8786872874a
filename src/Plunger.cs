/*
 * A one-shot trigger plate. It fires on an airborne Mobile with vertical momentum under 0.5, on
 * any grounded Mobile when TripWire is set, or on Press. BeforeTrigger and the sound come first,
 * then OnTrigger after delay seconds. triggered is never cleared, so it fires once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
public class Plunger : MonoBehaviour
{
  public bool TripWire;
  public UnityEvent BeforeTrigger;
  public UnityEvent OnTrigger;
  public AudioClip noise;
  public float delay;
  private bool triggered;

  private void OnTriggerEnter2D(Collider2D collision)
  {
    if (triggered)
    {
      return;
    }
    Mobile other = collision.GetComponent<Mobile>();
    if (other && ((other.VMomentum < 0.5f && !other.Grounded) || (TripWire && other.Grounded)))
    {
      triggered = true;
      StartCoroutine(Click());
    }
  }
  public void Press()
  {
    if (triggered)
    {
      return;
    }
    triggered = true;
    StartCoroutine(Click());
  }
  private IEnumerator Click()
  {
    BeforeTrigger.Invoke();
    AudioPool.PlaySound(transform.position, noise);
    if(delay>0)
    {
      yield return new WaitForSeconds(delay);
    }
    OnTrigger.Invoke();
  }
}
