/*
 * Hazard trigger. Floating Mobiles pass through, and objects with IReset handle it themselves. The
 * player gets a soft reset, and anything else with Health loses its remaining HP.
 */
using UnityEngine;

public class SoftReset : MonoBehaviour
{
    public AudioClip Sound;
    public int extraDamage;
    private void OnTriggerEnter2D(Collider2D collision) {
        
        Mobile m = collision.GetComponent<Mobile>();
        if (m && m.floats) {
            return;
        }

        Health h = collision.GetComponent<Health>();
        if (collision.GetComponent<IReset>() is IReset r) {
            r.OnReset();
        } else if (h) {
            if (collision.GetComponent<PlatformingController>()) {
                ResetManager.Instance.SoftReset(extraDamage);
            } else {
                h.Strike(new AttackData {
                    Damage = h.HPLeft,
                    NoKnockBack = true,
                });
            }
            // The sound plays only for objects handled through Health, not for IReset ones.
            if (Sound) AudioPool.PlaySound(collision.transform.position, Sound, 1, 1);
        }
    }
}
