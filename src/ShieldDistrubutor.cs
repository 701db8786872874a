/*
 * Sizes the Health's bonus pool by difficulty, then refills it in calm moments: once when first
 * allowed, again under 50% HP and again under 10%, each refill spending one of the charges.
 * Refills wait until the mobile is grounded and not flinching and the AI is passive.
 */
using UnityEngine;

public class ShieldDistrubutor : MonoBehaviour
{
    public Health health;
    public BasicAI basicAI;
    public Mobile mobile;
    public int EasyShield = 15;
    public int HardShield = 25;
    public int charges;

    int usedCharges;

    void Start()
    {
        health.bonusHealth = Difficulty.HardEnemies ? HardShield : EasyShield;
    }

    private void FixedUpdate()
    {
        if (mobile.Flinching || !mobile.Grounded || basicAI.CurrentState != BasicAI.State.passive)
        {
            return;
        }
        if (usedCharges == 0)
        {
            SpendCharge();
        }
        if (usedCharges == 1 && health.HPPercent < 0.5f)
        {
            SpendCharge();
        }
        if (usedCharges == 2 && health.HPPercent < 0.1f)
        {
            SpendCharge();
        }
    }

    void SpendCharge()
    {
        if (usedCharges < charges)
        {
            usedCharges++;
            health.RefillBonusHealth(99);
        }
    }
}
