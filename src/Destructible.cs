/*
 * Breaks the object when a hit leaves its Health knocked out. It destroys the object and spawns
 * the optional Drop at its position, with an upward push if the drop has a Mobile. Then it fires
 * OnBreak.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Health))]
public class Destructible : MonoBehaviour {
    public GameObject Drop;
    public UnityEvent OnBreak;

    void Start() {
        GetComponent<Health>().OnStruck += OnStruck;
    }

    private void OnStruck(AttackData ad) {
        if (ad.Struck.KO) {
            Destroy(gameObject);
            if (Drop) {
                GameObject g = Instantiate(Drop);
                g.transform.position = transform.position;
                Mobile m = g.GetComponent<Mobile>();
                if (m) {
                    m.VMomentum = 1.5f;
                }
            }
            OnBreak.Invoke();
        }
    }
}
