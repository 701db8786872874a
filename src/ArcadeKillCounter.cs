/*
 * Counts enemy kills from the static EnemySpawner.OnKillAny event into a static Kills total, which
 * ArcadeScoring reads; the count restarts each time this component is enabled.
 */
using UnityEngine;

public class ArcadeKillCounter : MonoBehaviour
{
    private void OnEnable()
    {
        EnemySpawner.OnKillAny += EnemySpawner_OnKillAny;
        Kills = 0;
    }

    private void OnDisable()
    {
        EnemySpawner.OnKillAny -= EnemySpawner_OnKillAny;
    }

    public static int Kills { get; set; } = 0;

    private void EnemySpawner_OnKillAny(GameObject obj)
    {
        Kills++;
    }
}
