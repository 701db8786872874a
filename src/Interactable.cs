/*
 * Base class for interactable objects. Interact fires the code-subscribed OnInteract delegate, if
 * it has any subscribers, and then the UnityEvent wired in the inspector.
 */
using System;
using UnityEngine.Events;
using UnityEngine;
[RequireComponent(typeof(BoxCollider2D))]
public class Interactable : MonoBehaviour
{
    public Action OnInteract;
    public UnityEvent OnInteractUE;

    private void OnDrawGizmosSelected()
    {
        // Selecting the object in the editor puts it on the "Interactable" layer.
        gameObject.layer = LayerMask.NameToLayer("Interactable");
    }
    public void Interact()
    {
        OnInteract?.Invoke();
        OnInteractUE.Invoke();
    }
}
