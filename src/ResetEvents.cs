/*
 * Registers with ResetManager in Start and fires its UnityEvent whenever a full reset runs.
 */
using UnityEngine;
using UnityEngine.Events;

public class ResetEvents : MonoBehaviour, ResetManager.IOnReset
{
    public UnityEvent OnReset;
    public void Reset() {
        OnReset.Invoke();
    }

    void Start()
    {
        ResetManager.Instance.Observers.Add(this);
    }
}
