/*
 * Trigger on the Pickups layer that moves only the soft respawn point. Hazards then return the
 * player here, while full resets still use the main checkpoint.
 */
using UnityEngine;


[RequireComponent(typeof(BoxCollider2D))]
public class SoftCheckpoint : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        gameObject.layer = LayerMask.NameToLayer("Pickups");
        GetComponent<Collider2D>().isTrigger = true;
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        TriggerCP();
    }

    public void TriggerCP() {
        FindObjectOfType<ResetManager>().SoftRespawnPoint = transform.position;
    }
}
