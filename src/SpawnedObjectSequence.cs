/*
 * Holds the source and target handed to an attack-spawned object.
 */
using UnityEngine;

public class SpawnedObjectSequence : MonoBehaviour, IAttackSpawnedObject
{
    public GameObject Source { get; set; }

    public GameObject Target { get; set; }
}
