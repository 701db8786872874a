/*
 * Spreads activation to nearby enemies. When this BasicAI activates, a 6 by 2 box on the Enemy
 * layer finds other GroupAggro components and calls Aggro on them, which raises OnWakeUp for their
 * own BasicAI.
 */
using System;
using UnityEngine;

public class GroupAggro : MonoBehaviour, ISentryRoutine
{
    public event Action OnWakeUp;
    private BasicAI BasicAI;
    private bool isActive;

    // Start is called before the first frame update
    void Start()
    {
        this.BasicAI = GetComponent<BasicAI>();
        BasicAI.OnActivate += BasicAI_OnActivate;
        BasicAI.OnPassive += () => {
            isActive = false;
        };
    }

    private void BasicAI_OnActivate() {
        // This flag stops the echo: a neighbour's activation comes back here and returns at once,
        // so spreading reaches only one hop.
        if (isActive) return;
        isActive = true;
        foreach (RaycastHit2D hit in Physics2D.BoxCastAll(transform.position, new Vector2(6, 2), 0, Vector2.zero, 0, LayerMask.GetMask("Enemy"))) {
            GroupAggro ga = hit.collider.GetComponent<GroupAggro>();
            if (ga) {
                ga.Aggro();
            }
        }
    }
    
    public void Aggro()
    {
        if (isActive) return;
        isActive = true;
        OnWakeUp?.Invoke();
    }
}
