using UnityEngine;

/// <summary>
/// While enabled, flags each attack about to strike this object's Health as SuperArmor.
/// </summary>
public class SuperArmor : MonoBehaviour
{
  private void Start()
  {
    GetComponent<Health>().BeforeStruck += StruckHandler;
  }

  private void StruckHandler(AttackData ad)
  {
    if(enabled)
    {
      ad.SuperArmor = true;
    }
  }
}
