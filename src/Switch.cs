/*
 * A switch toggled by hits or by its Interactable. Each toggle invokes OnSwitch, flips the sprite
 * and plays a sound, and further toggles are ignored for one second.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Health))]
public class Switch : MonoBehaviour
{
  public UnityEvent OnSwitch;
  public Interactable Interactable;
  public AudioClip SwitchSound;
  private float cooldown;
  void Start()
  {
    GetComponent<Health>().BeforeStruck += Health_BeforeStruck;
    if (Interactable)
    {
      Interactable.OnInteract += DoSwitch;
    }
  }

  private void Health_BeforeStruck(AttackData obj)
  {
    // Every strike is marked ignore, even during cooldown or while the switch is disabled.
    obj.ignore = true;
    DoSwitch();
  }

  private void DoSwitch()
  {
    Debug.Log("Do Switch!");
    if(!enabled)
    {
      return;
    }
    if(cooldown>Time.timeSinceLevelLoad)
    {
      return;
    }
    Debug.Log("Do Switch Invoke!");
    OnSwitch.Invoke();
    SpriteRenderer renderer = GetComponent<SpriteRenderer>();
    if (renderer)
    {
      renderer.flipX = !renderer.flipX;
    }
    AudioPool.PlaySound(transform.position, SwitchSound);
    // The one-second cooldown is measured on the time since the level loaded.
    cooldown = Time.timeSinceLevelLoad + 1;
  }
}
