/*
 * Spawns copies of a prefab near the camera edge while something is inside this trigger, keeping
 * the live count between Minimum and Limit. Every 10th physics step adds a random amount to a
 * timer. A spawn happens when the count is under Minimum or the timer passes averageDelay, and
 * each spawn resets the timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class AreaEnemy : MonoBehaviour
{
    public GameObject Prefab;
    public int spawnDirection = 1;
    public int Limit = 2;
    public int Minimum = 1;
    private bool ForceSpawn => Active.Count < Minimum;
    private bool CanSpawn => Active.Count < Limit;
    public float averageDelay = 3f;
    private bool playerInside;
    private List<GameObject> Active = new List<GameObject>();
    private int frameCount;
    private float counter;
    private Mobile player;

    // Start is called before the first frame update
    void Start()
    {
        if (Difficulty.EasyEnemies) {
            Limit = 1;
            Minimum = 0;
        }
        averageDelay *= Difficulty.EasyEnemies ? 1.25f : 0.85f;
        gameObject.layer = LayerMask.NameToLayer("Pickups");
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        playerInside = true;
        player = collision.GetComponent<Mobile>();
    }

    private void OnTriggerExit2D(Collider2D collision) {
        playerInside = false;
    }

    void FixedUpdate()
    {
        frameCount++;
        if (playerInside && frameCount % 10 == 5) {
            // Each check adds 1/6 on average, so an averageDelay of 3 takes about 18 checks, or
            // 180 physics steps.
            counter += Random.value / 3;
            if (CanSpawn) {
                if (ForceSpawn) {
                    Spawn();
                } else if (counter > averageDelay) {
                    Spawn();
                }
            }
            // Destroyed spawns compare as false in Unity, so pruning them frees room under Limit.
            Active.RemoveAll(o => !o);
        }
    }

    void Spawn() {
        GameObject o = Instantiate(Prefab);
        float dir = spawnDirection * 8;
        // A spawnDirection of 0 picks the left or right side at random.
        if (dir == 0) dir = Random.value < 0.5f ? -8 : 8;
        o.transform.position = new Vector3(UsefulShit.Camera.transform.position.x + dir, player.transform.position.y + Random.value);
        Active.Add(o);
        counter = 0;
    }
}
