/*
 * While Health is not KO, checks each physics step whether x has left −3.5 to 5 and then starts
 * the teleport pattern, unless already attacking or flinching; a reset does the same. After a KO
 * it instead moves the object to the world origin every 0.1 s while it is outside that range.
 */
using System.Collections;
using UnityEngine;

public class SafeTeleport : MonoBehaviour, IReset
{
    public AttackPattern teleport;

    IEnumerator Start()
    {
        var health = GetComponent<Health>();
        while (true)
        {
            yield return new WaitForFixedUpdate();
            if (health.KO)
            {
                break;
            }
            var x = transform.position.x;
            if (x < xMin || x > xMax)
            {
                Teleport();
            }
        }
        while (true)
        {
            //prevent escaping the arena 
            var x = transform.position.x;
            if (x < xMin || x > xMax)
            {
                transform.position = Vector3.zero;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    void Teleport()
    {
        var pattern = GetComponent<AttackPatternPlayer>();
        var mobile = pattern.Mobile;
        if (pattern.Attacking || mobile.Flinching)
        {
            return;
        }
        pattern.StartAnimation(teleport);
    }

    float xMax = 5;
    float xMin = -3.5f;

    public void OnReset()
    {
        Teleport();
    }
}
