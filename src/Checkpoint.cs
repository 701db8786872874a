/*
 * When anything enters its trigger, this moves the ResetManager's full respawn point here.
 * EasyOnly checkpoints are skipped while hard enemies are on.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public bool EasyOnly;
    private void OnTriggerEnter2D(Collider2D collision) {
        ActivateCheckpoint();
    }

    public void ActivateCheckpoint() {
        if (Difficulty.HardEnemies && EasyOnly) {
            return;
        }
        FindObjectOfType<ResetManager>().RespawnPoint = transform.position;
    }
}
