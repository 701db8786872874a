/*
 * Explode fires OnExplosion, plays the noise, shakes the screen in proportion to damage, then
 * strikes each collider in layers within radius, pushing it away from the center.
 */
using UnityEngine;
using UnityEngine.Events;

public class Explosion : MonoBehaviour
{
    public LayerMask layers;
    public float radius = 2;
    public float force = 3;
    public int damage = 6;
    public AudioClip noise;
    public UnityEvent OnExplosion;

    void OnEnable()
    {
    }

    public void Explode()
    {
        // While the component is disabled, calls do nothing.
        if (!enabled)
            return;

        OnExplosion.Invoke();

        var boom = Physics2D.CircleCastAll(transform.position, radius, Vector2.zero, 0, layers);
        AudioPool.PlaySound(transform.position, noise, 1f, 1f);
        ScreenShake.Shake(damage * 0.2f, transform.position);

        foreach (var obj in boom)
        {
            // Vertical force is the truncated height difference, so targets less than a unit above
            // or below get none; horizontal force is plus or minus force by side.
            obj.collider.GetComponent<Health>().Strike(new AttackData()
            {
                Damage = damage,
                VerticalForce = (int)(obj.transform.position.y - transform.position.y),
                ForceAndDirection = (int)(Mathf.Sign(obj.transform.position.x - transform.position.x) * force)
            });
        }
    }
}
