/*
 * Adds Coins to the held money on any trigger contact, then destroys itself and plays a sound.
 */
using UnityEngine;

public class MoneyBag : MonoBehaviour
{
    public int Coins = 100;
    public AudioClip SoundEffect;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        MoneyCounter.Held += Coins;
        Destroy(gameObject);
        AudioPool.PlaySound(transform.position, SoundEffect, 1, 1);
    }
}
