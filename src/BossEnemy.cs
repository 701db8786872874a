using UnityEngine;

public class BossEnemy : MonoBehaviour
{
    private void Start()
    {
        // Despite the handler's name, this runs on knockout, not on every hit.
        GetComponent<Health>().OnKO += BossEnemy_OnStruck;
    }

    private void BossEnemy_OnStruck(AttackData obj)
    {
        var speedrun = FindObjectOfType<SpeedrunClock>();
        if (speedrun)
            speedrun.KillBoss();
    }
}
