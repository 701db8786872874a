/*
 * On this object's knockout, notifies any SpeedrunClock in the scene that the boss fell.
 */
using UnityEngine;

public class BossEnemy : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Health>().OnKO += BossEnemy_OnKO;
    }

    private void BossEnemy_OnKO(AttackData obj)
    {
        var speedrun = FindObjectOfType<SpeedrunClock>();
        if (speedrun)
            speedrun.KillBoss();
    }
}
