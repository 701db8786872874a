/*
 * Heals a touching object that has Health and is missing health or bonus health, then either hides
 * itself for the reset manager to reactivate or destroys itself.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class HealthPickup : MonoBehaviour, ResetManager.IOnReset
{
    public int Heal = 100;
    public bool Respawn;

    private void Start()
    {
        if (Respawn)
        {
            ResetManager.Instance.Observers.Add(this);
        }
    }

    public void Reset()
    {
        gameObject.SetActive(true);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        var h = collision.GetComponent<Health>();

        if (h)
        {
            // A toucher at full health and full bonus health leaves the pickup in place.
            if (h.Loss > 0 || h.LostBonusHealth > 0)
            {
                // On LowHealth difficulty a Heal of 100 restores only 50, while bonus health still
                // refills by the full 100.
                h.Heal(Difficulty.LowHealth ? Heal / 2 : Heal);
                h.RefillBonusHealth(Heal);
                if (Respawn)
                    gameObject.SetActive(false);
                else
                    Destroy(gameObject);
            }
        }
    }
}
