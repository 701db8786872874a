/*
 * While the player is flinching, passive hits are ignored and all other hits deal half damage.
 * Both are adjusted in Health's BeforeStruck, before the hit lands.
 */
using UnityEngine;


[RequireComponent(typeof(Health))]
public class PlayerOnStruckInvulnerable : MonoBehaviour
{
    PlatformingController pc;
    private bool Resisting => pc.Flinching; 
    void Start() {
        GetComponent<Health>().BeforeStruck += BeforeStruck;
        pc = GetComponent<PlatformingController>();
    }

    private void BeforeStruck(AttackData ad) {
        if (Resisting) {
            if (ad.passive) {
                ad.ignore = true;
            } else {
                ad.Damage /= 2;
            }
        }
    }
}
