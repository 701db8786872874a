/*
 * Walks a grounded enemy forward at a fixed speed. It turns around at walls and, when
 * respectLedges is set, at ledge edges.
 */
using UnityEngine;

public class GombaAI : MonoBehaviour
{
    public float speed = 1.5f;
    public bool respectLedges = false;
    Mobile Mobile;
    Health Health;

    // Start is called before the first frame update
    void Start() {
        this.Mobile = GetComponent<Mobile>();
        this.Health = GetComponent<Health>();
    }

    void FixedUpdate()
    {
        if (Health) {
            // Knocked-out or flinching enemies skip steering and only slide to a stop under ground
            // friction.
            if (Health.KO || Mobile.Flinching) {
                if (Mobile.Grounded) {
                    Mobile.HMomentum *= 0.8f;
                }
                return;
            }
        }
        if (!Mobile.Grounded) return;
        
        if (Mobile.TouchingWall || (Mobile.OnEdge && respectLedges)) {
            Mobile.FaceRight = !Mobile.FaceRight;
        }
        Mobile.HMomentum = Mobile.Forward * speed;
    }
}
