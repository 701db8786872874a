/*
 * Starts the SpearUltimate barrage with 2 patterns on easy enemies or 4 otherwise, removes itself,
 * and refills any boss's bonus health by 4.
 */
using UnityEngine;

public class CallLightning : MonoBehaviour, IAttackSpawnedObject
{
    public GameObject Source { get; set; }
    public GameObject Target { get; set; }

    void Start()
    {
        FindObjectOfType<SpearUltimate>().Play(Difficulty.EasyEnemies ? 2 : 4);
        Destroy(gameObject);
        var boss = FindObjectOfType<BossEnemy>();
        if (boss != null)
        {
            boss.GetComponent<Health>().RefillBonusHealth(4);
        }
    }
}
