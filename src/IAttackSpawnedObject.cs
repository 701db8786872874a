/*
 * Contract for an object that receives write-only Source and Target GameObject references.
 */
using UnityEngine;

public interface IAttackSpawnedObject
{
	public GameObject Source { set; }
	public GameObject Target { set; }
}
