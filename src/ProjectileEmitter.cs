/*
 * Spawns projectiles at this position with a random direction and speed, each destroyed after
 * lifeTime. RunForSeconds emits Frequency projectiles per second for a set time, and Burst fires
 * several at once. Both go through SpawnOne.
 */
using System.Collections;
using UnityEngine;

public class ProjectileEmitter : MonoBehaviour
{
    public Projectile Prefab;
    public float Frequency = 4;
    public Vector2 addSpeed;
    public bool randomFlip;
    public float spreadRadius;
    public float minSpeed = 1;
    public float maxSpeed = 5;
    public float duration = 1;

    public float lifeTime = 1;

    public void RunForSeconds(float seconds)
    {
        StartCoroutine(EmitRoutine(seconds));
    }

    private IEnumerator EmitRoutine(float seconds)
    {
        var end = Time.timeSinceLevelLoad + seconds;
        // The time is checked before each spawn. One second at Frequency 4 gives about four
        // projectiles 0.25 s apart, while 0 seconds gives none.
        while (Time.timeSinceLevelLoad < end)
        {
            SpawnOne();
            // The wait uses scaled time, and a Frequency of 0 makes 1 / Frequency infinite.
            yield return new WaitForSeconds(1 / Frequency);
        }

    }

    public void Burst(Vector2 direction, int size)
    {
        for (var i = 0; i < size; i++)
        {
            // Burst speeds range from 0 to maxSpeed, ignoring minSpeed, and the direction argument
            // is added to every velocity rather than aiming them.
            var speed = maxSpeed * Random.value;
            SpawnOne(speed, direction);
        }
    }

    public void SpawnOne(float speed, Vector2 addSpeed)
    {
        var projectile = Instantiate(Prefab, transform.position, Quaternion.identity);

        if (spreadRadius > 0)
        {
            // The offset falls inside a square of half-width spreadRadius, not a circle.
            projectile.transform.position +=
                (Vector3)Vector2.right * Random.Range(-spreadRadius, spreadRadius)
              + (Vector3)Vector2.up * Random.Range(-spreadRadius, spreadRadius);
        }

        // Normalizing a point from a square biases directions toward the diagonals; a zero vector
        // would stay zero.
        var direction = new Vector2(Random.value - 0.5f, Random.value - 0.5f).normalized;

        direction *= speed;
        projectile.Direction = direction + addSpeed;
        Destroy(projectile.gameObject, lifeTime);
    }

    public void SpawnOne()
    {
        SpawnOne(Random.Range(minSpeed, maxSpeed), addSpeed);
    }

}
