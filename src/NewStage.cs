using UnityEngine;

public class NewStage : MonoBehaviour
{
    /// <summary>
    /// Deals with the effects that appear when the player enters a new stage
    /// Such as full healing and shifting the camera focus
    /// </summary>
    private void Start()
    {
        // Assumes a PlatformingController with a Health and a CameraFollow exist when the stage
        // loads; otherwise this throws.
        Health health = FindObjectOfType<PlatformingController>().GetComponent<Health>();
        health.Heal(health.MaxHP);
        FindObjectOfType<CameraFollow>().ShiftFocus(new Vector2(0, .5f));
    }

}
