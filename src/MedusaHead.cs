/*
 * A flying head that crosses the screen toward the side the player was on at spawn, bobbing around
 * its starting height. Hits pause it and disable its hitbox for a time, and it is removed once it
 * has flown 3 s and left the camera.
 */
using UnityEngine;

public class MedusaHead : MonoBehaviour
{
    public float Speed;
    public float Wobble;
    float sinOffset;
    int Forward;
    float plane;
    PassiveHitbox phb;
    PlatformingController Player;
    float lifetime;
    float flinch;
    // Start is called before the first frame update
    void Start()
    {
        Player = FindObjectOfType<PlatformingController>();
        if (Player.transform.position.x < transform.position.x)
        {
            Forward = -1;
        }
        else
        {
            Forward = 1;
        }
        if (Forward == 1)
        {
            // When moving right it is turned 180 degrees about y to face that way.
            transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        GetComponent<Health>().OnStruck += OnStruck;
        plane = transform.position.y;
        phb = GetComponentInChildren<PassiveHitbox>();
        // A random phase keeps heads spawned together from bobbing in step.
        sinOffset = UnityEngine.Random.value * Mathf.PI * 2;
    }

    private void OnStruck(AttackData obj)
    {
        phb.Deactivate();
        if (obj.Struck.HPLeft == 0)
        {
            Destroy(gameObject, .5f);
            enabled = false;
            flinch = 1;
            return;
        }
        // The pause lasts the stun in seconds plus 0.4; for example, 30 stun frames give 0.9 s.
        flinch = obj.StunFrames / 60f + .4f;
    }

    void FixedUpdate()
    {
        if (flinch > 0)
        {
            // During a pause it neither moves nor ages, and the hitbox comes back when the pause
            // ends.
            flinch -= Time.fixedDeltaTime;
            if (flinch <= 0)
            {
                phb.Activate();
            }
        }
        else
        {
            lifetime += Time.fixedDeltaTime;
            // The clamp flattens the sine's peaks, so the height stays within Wobble/2 of the
            // starting height, and a higher Speed also bobs faster.
            transform.position = new Vector3(transform.position.x + Forward * Speed * Time.fixedDeltaTime,
                plane + Mathf.Clamp(
                    Mathf.Sin(sinOffset + lifetime * Speed * 1.5f), -.5f, .5f) * Wobble);
        }
        if (lifetime > 3)
        {
            if (!UsefulShit.OnCamera(transform, 1))
                Destroy(gameObject);
        }
    }
}
