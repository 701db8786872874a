/*
 * Keeps one bee spawned from BeeFab at the hive, aiming it at the player while the hive is on
 * camera and back at the hive otherwise. A knockout hides and disables the hive, and a
 * ResetManager reset replaces the bee and restores the hive.
 */
using UnityEngine;

public class Beehive : MonoBehaviour, ResetManager.IOnReset
{
    AirFollow Bee { get; set; }
    Transform Player { get; set; }
    public AirFollow BeeFab;

    void Start()
    {
        Player = FindObjectOfType<PlatformingController>().transform;
        FindObjectOfType<ResetManager>().Observers.Add(this);
        GetComponent<Health>().OnStruck += OnHurt;
        Revive();
    }
    void Kill()
    {
        SetEnabled(false);
    }
    void Revive()
    {
        // Revive runs both at Start and on reset, so any previous bee is destroyed first and each
        // hive keeps a single bee.
        if (Bee)
            Destroy((Bee).gameObject);
        Bee = Instantiate<AirFollow>(BeeFab);
        Bee.transform.position = transform.position;
        SetEnabled(true);
        GetComponent<Health>().Heal(10000);
    }
    public void OnHurt(AttackData data)
    {
        if (data.Struck.KO)
            Kill();
    }
    void SetEnabled(bool e)
    {
        GetComponent<SpriteRenderer>().enabled = e;
        GetComponent<Collider2D>().enabled = e;
        // Disabling the component also stops FixedUpdate, so the bee keeps whatever Target it last
        // had.
        enabled = e;
    }
    void FixedUpdate()
    {
        if (UsefulShit.OnCamera(transform, 1))
        {
            Bee.Target = Player;
        }
        else
        {
            Bee.Target = transform;
        }
    }

    void ResetManager.IOnReset.Reset()
    {
        Revive();
    }
}
