/*
 * While enabled, it marks every attack reaching this object's Health as ignored through
 * BeforeStruck. Disabling it unsubscribes.
 */
using UnityEngine;

public class InvFrames : MonoBehaviour
{
  

    void OnEnable()
    {
        GetComponent<Health>().BeforeStruck += InvFrames_BeforeStruck;
    }

    private void InvFrames_BeforeStruck(AttackData obj)
    {
        obj.ignore = true;
    }

    void OnDisable()
    {
        GetComponent<Health>().BeforeStruck -= InvFrames_BeforeStruck;
    }
}
