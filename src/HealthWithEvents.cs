/*
 * Health that invokes OnKill after each strike leaving zero HP, including further hits once dead.
 */
using UnityEngine;
using UnityEngine.Events;

public class HealthWithEvents : Health
{
    public UnityEvent OnKill;
    new protected void Start()
    {
        base.Start();
        OnStruck += HealthWithEvents_OnStruck;
    }

    private void HealthWithEvents_OnStruck(AttackData obj)
    {
        if (HPLeft == 0)
        {
            OnKill.Invoke();
        }
    }
}
