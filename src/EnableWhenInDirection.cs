/*
 * Marks hits on target as ignored unless the player is on the side given by direction (-1 left of
 * this object, 1 right); Mathf.Sign treats an equal x as 1.
 */
using UnityEngine;

public class EnableWhenInDirection : MonoBehaviour
{
    public Health target;
    public float direction = -1;

    PlatformingController player;

    void Start()
    {
        player = FindObjectOfType<PlatformingController>();
        target.BeforeStruck += Target_BeforeStruck;
    }

    private void Target_BeforeStruck(AttackData obj)
    {
		if (Mathf.Sign(player.transform.position.x - transform.position.x) != direction)
        {
            obj.ignore = true;
        }
    }
}
