/*
 * A vine sprite that follows a plant enemy. It detaches from its parent, copies the plant's colour
 * each frame, and plays Cast when the PlantCast pattern starts and Struck or KO on hits. It
 * destroys itself once the plant is gone.
 */
using UnityEngine;

public class PlantVines : MonoBehaviour
{
  private Animator animator;
  public EnemyAnimator Plant;
  private SpriteRenderer plantSprite;
  private SpriteRenderer mySpriteRenderer;
  private void Start()
  {
    mySpriteRenderer = GetComponent<SpriteRenderer>();
    animator = GetComponent<Animator>();
    plantSprite = Plant.GetComponent<SpriteRenderer>();
    Plant.GetComponent<Health>().OnStruck += PlantVines_OnStruck;
    transform.SetParent(null);
    Plant.GetComponent<AttackPatternPlayer>().OnStart += PlantVines_OnStart;
  }

  private void PlantVines_OnStart(string obj)
  {
    if (obj == "PlantCast")
    {
      animator.SetTrigger("Cast");
    }
  }

  private void PlantVines_OnStruck(AttackData obj)
  {
    animator.SetTrigger("Struck");
    animator.SetBool("KO", obj.Struck.KO);
  }
  private void LateUpdate()
  {
    // Unity's overloaded equality reports a destroyed plant as null.
    if (Plant == null)
    {
      Destroy(gameObject);
      return;
    }
    mySpriteRenderer.color = plantSprite.color;
  }
}
