/*
 * While any bonus health remains, incoming hits get super armor, so PlatformingController skips
 * the stun. Apply refreshes the bonus health.
 */
using UnityEngine;

public class PlayerShield : MonoBehaviour
{
    Health Health { get; set; }
    void Start()
    {
        Health = GetComponent<Health>();
        Health.BeforeStruck += Health_BeforeStruck;
        Apply();
    }

    private void Health_BeforeStruck(AttackData obj)
    {
        if (Health.bonusHealthLeft > 0) {
            obj.SuperArmor = true;
            Debug.Log("Shield!");
        }
    }

    public void Apply() {
        GetComponent<Health>().RefreshBonusHealth();
    }
}
