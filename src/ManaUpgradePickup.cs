/*
 * Raises a touching object's mana maximum by one, refills its mana, plays a sound and sets a save
 * flag under id, then destroys itself.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class ManaUpgradePickup : MonoBehaviour
{
    public string id;
    public AudioClip SoundQue;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        var mana = collision.GetComponent<Mana>();

        if(mana)
            Pickup(mana);
    }

    void Pickup(Mana mana)
    {
        mana.SetMax(mana.Max + 1);
        mana.Recover(999);

        AudioPool.PlaySound(transform.position,SoundQue,1,1);

        // The flag is skipped when no SaveManager exists.
        FindObjectOfType<SaveManager>()?.SaveFile.SetFlag(id, true);

        Destroy(gameObject);

    }
}
