/*
 * Speeds up a walking enemy while the player stands on the ground within 0.25 units of its height,
 * and shows a two-frame animation meanwhile. Otherwise it returns to slow speed and the normal
 * sprite.
 */
using UnityEngine;

public class JetCreeperSwitch : MonoBehaviour
{
    public float slowSpeed = 1f;
    public float fastSpeed = 2.5f;

    private PlatformingController player;
    private GombaAI gombaAI;
    public Sprite Normal;
    public Sprite[] Zoomin;
    private int tick;
    private bool goFast;
    public AudioClip SpeedUpNoise;

    // Start is called before the first frame update
    void Start()
    {
        player = FindObjectOfType<PlatformingController>();
        gombaAI = GetComponent<GombaAI>();
    }

    void FixedUpdate() {
        if (player.Grounded && Mathf.Abs(player.transform.position.y - transform.position.y) < .25f) {
            gombaAI.speed = fastSpeed;
            // Alternates Zoomin[0] and Zoomin[1] every 5 steps, so at least two sprites are
            // needed.
            GetComponent<SpriteRenderer>().sprite = Zoomin[(tick++ / 5) % 2];
            // goFast holds the previous step's mode, so the sound plays once on entering fast
            // mode, and only if the enemy is on camera.
            if (!goFast && UsefulShit.OnCamera(transform, 0)) {
                AudioPool.PlaySound(transform.position, SpeedUpNoise, 1f, 1f);
            }
            goFast = true;
        } else {
            gombaAI.speed = slowSpeed;
            GetComponent<SpriteRenderer>().sprite = Normal;
            goFast = false;
        }
    }
}
