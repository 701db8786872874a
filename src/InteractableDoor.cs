/*
 * Moves the player to a linked door, either on interaction or on touching this trigger when
 * TouchTransition is set. It asks the scene's LocalTransition to go to Destination's position,
 * facing Destination's LookOnExitDirection.
 */
using UnityEngine;

public class InteractableDoor : Interactable
{
    public InteractableDoor Destination;
    public bool TouchTransition;
public int LookOnExitDirection;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (TouchTransition)
        {
            Transiton();

        }
    }

    void Start()
    {
        OnInteract += Transiton;
        // The cast to Vector2 drops z, so the door sits at z = 0.
        transform.position = (Vector2)transform.position;
    }

    void Transiton()
    {
        FindObjectOfType<LocalTransition>().StartTransition(Destination.transform.position,Destination.LookOnExitDirection);
    }
    private void OnDrawGizmos()
    {
        if (Destination)
        Gizmos.DrawLine(transform.position, Destination.transform.position);
    }
}
