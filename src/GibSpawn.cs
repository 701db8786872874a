/*
 * On the first hit that leaves this object KO, spawns count random gib prefabs at its position
 * facing its own direction; the triggered flag stops repeats.
 */
using UnityEngine;

public class GibSpawn : MonoBehaviour
{
    public int count;
    public GameObject[] gib;
    bool triggered;
    void Start()
    {
        GetComponent<Health>().OnStruck += OnStruckHandler;
    }

    private void OnStruckHandler(AttackData obj)
    {
        if (!triggered && obj.Struck.KO)
        {

            triggered = true;
            var pos = transform.position;
            for (int i = 0; i < count; i++)
            {
                UsefulShit.SetForward(Instantiate(gib[Random.Range(0, gib.Length)], pos, Quaternion.identity).transform, UsefulShit.Forward(transform));
            }
        }
    }
}
