/*
 * Reveals a hidden area when something enters the trigger: it plays a sound and fades the cover
 * tilemap and the listed sprites from white to clear over about a second. With HideWhenLeave the
 * collider stays on and leaving fades them back in. Otherwise the collider is disabled, so the
 * reveal happens once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Tilemaps;

public class Secret : MonoBehaviour
{
    public AudioClip SoundEffect;
    public Tilemap SecretCover;
    public SpriteRenderer[] Sprites;
    public bool HideWhenLeave;

    // Start is called before the first frame update
    private void Start()
    {
        // The object is made a trigger on the Pickups layer whatever the scene had set.
        gameObject.layer = LayerMask.NameToLayer("Pickups");
        GetComponent<Collider2D>().isTrigger = true;

        // An empty array lets every sprite loop run without a null check.
        if (Sprites == null)
            Sprites = new SpriteRenderer[0];
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Discover();
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (HideWhenLeave)
            StartCoroutine(Hide());
    }

    public void Discover()
    {
        var col = GetComponent<Collider2D>();
        if (!HideWhenLeave && col)
            col.enabled = false;

        AudioPool.PlaySound(transform.position, SoundEffect, 1, 1);
        StartCoroutine(Unveil());
    }

    IEnumerator Unveil()
    {
        // Stepping by Time.deltaTime makes the fade take about one second at any frame rate; i
        // never reaches 1, so the final state is set after the loop.
        for (float i = 0; i < 1; i += Time.deltaTime)
        {
            Color c = Color.Lerp(Color.white, Color.clear, i);

            if(SecretCover)
                SecretCover.color = c;

            for (int j = 0; j < Sprites.Length; j++)
            {
                Sprites[j].color = c;
            }

            yield return null;
        }

        // A reveal-once cover is switched off; a re-hideable one is only made clear, so that Hide
        // can fade it back.
        if (!HideWhenLeave)
        {
            if(SecretCover!=null)
                SecretCover.gameObject.SetActive(false);
        }
        else
        {
            if (SecretCover != null)
                SecretCover.color = Color.clear;
        }

        for (int j = 0; j < Sprites.Length; j++)
        {
            Sprites[j].gameObject.SetActive(false);
        }
    }

    IEnumerator Hide()
    {
        // Unveil deactivates the sprites, so they must be reactivated before they can fade in.
        for (int j = 0; j < Sprites.Length; j++)
        {
            Sprites[j].gameObject.SetActive(true);
        }

        for (float i = 0; i < 1; i += Time.deltaTime)
        {
            if (SecretCover)
                SecretCover.color = Color.Lerp(Color.clear, Color.white, i);

            for (int j = 0; j < Sprites.Length; j++)
            {
                Sprites[j].color = Color.Lerp(Color.clear, Color.white, i);
            }

            yield return null;
        }

        if (SecretCover)
            SecretCover.color = Color.white;

        // Sprites end white after fading in, as the cover does.
        for (int j = 0; j < Sprites.Length; j++)
        {
            Sprites[j].color = Color.white;
        }

    }
}
