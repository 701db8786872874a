/*
 * Starts the idle interaction for each creature the spawner produces, including one that already
 * exists when Start runs, so an early spawn is not missed.
 */
using UnityEngine;

public class IdleInteractionStarter : MonoBehaviour
{
    public IdleInteraction IdleInteraction;
    public EnemySpawner EnemySpawner;
    // Start is called before the first frame update
    void Start()
    {
        EnemySpawner.OnSpawn += EnemySpawner_OnSpawn;
        if (EnemySpawner.Creature)
        {
            EnemySpawner_OnSpawn(EnemySpawner.Creature);
        }
    }

    void EnemySpawner_OnSpawn(GameObject obj)
    {
        IdleInteraction.Initialize(obj);
    }
}
