/*
 * Shows a pooled text popup with a health change at a world position, then returns it to the pool
 * after 0.75 seconds. SpawnText is static and goes through the Instance set in Start, so it needs
 * that Start to have run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class FloatingNumbers : ObjectPooling.ObjectPool
{
    public Color HurtColor, HealColor;
    static FloatingNumbers Instance{get;set;}
    void Start()
    {
        Instance = this;
    }

    public static void SpawnText(Vector3 location, int healthChange){
        if(healthChange == 0) return;
        Instance.StartCoroutine(Instance.SpawnTextRoutine(location, healthChange));
    }

    IEnumerator SpawnTextRoutine(Vector3 location, int healthChange){
        GameObject go = Create();
        // Negative values already carry their minus sign; positive ones get a plus prefix, so 5
        // shows as +5.
        go.GetComponent<TextMeshPro>().text = healthChange < 0 ? healthChange+"" :  "+"+healthChange;
        go.GetComponent<TextMeshPro>().color = healthChange < 0 ? HurtColor : HealColor;
        go.GetComponent<Animator>().SetTrigger("Play");
        go.transform.position = location;
        yield return new WaitForSeconds(.75f);
        Dispose(go);
    }
}
