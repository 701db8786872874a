/*
 * Gives whatever touches it a PlayerShield, adding the component if missing, then destroys itself;
 * on LowHealth difficulty it removes itself at Start.
 */
using UnityEngine;

public class ShieldPickup : MonoBehaviour
{
    public AudioClip SoundEffect;
    private void Start()
    {
        if(Difficulty.LowHealth)
            Destroy(this.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        collision.GetOrAddComponent<PlayerShield>().Apply();
        Destroy(gameObject);
        if(SoundEffect)
            AudioPool.PlaySound(transform.position, SoundEffect,0.5f,1);
    }
}
