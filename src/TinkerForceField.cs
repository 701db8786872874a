/*
 * Shows the field sprite and the animator's Active flag while the Health has bonus health, and
 * triggers Hit on strikes with bonus health left.
 */
using UnityEngine;
public class TinkerForceField : MonoBehaviour
{
  public Health health;
  public SpriteRenderer spriteRenderer;
  public Animator animator;

  private void Start()
  {
    // The struck handler is subscribed only when an animator is assigned.
    if (animator)
    {
      health.OnStruck += Health_OnStruck;
    }
  }

  private void Health_OnStruck(AttackData obj)
  {
    if (health.BonusHealthLeft>0)
    {
      animator.SetTrigger("Hit");
    }
  }

  private void Update()
  {
    if (spriteRenderer)
    {
      spriteRenderer.enabled = health.BonusHealthLeft > 0;
    }
    if (animator)
    {
      animator.SetBool("Active", health.BonusHealthLeft > 0);
    }
  }
}
