/*
 * Every cooldown seconds, spawns a copy of a prefab as a child of this object and destroys each
 * copy after LifeTime seconds.
 */
using UnityEngine;

public class ContinousSpawner : MonoBehaviour
{
    public GameObject Prefab;
    public float cooldown = 4;
    public float LifeTime = 500;
    float timer;

    private void Update()
    {
        timer -= Time.deltaTime;

        if (timer < 0)
        {
            // Adding the cooldown rather than resetting to it keeps the spacing even. Because the
            // timer starts at 0, the first copy appears on the first frame.
            timer += cooldown;

            var instance = Instantiate(Prefab, transform.position, Quaternion.identity);
            instance.transform.SetParent(transform);
            Destroy(instance, LifeTime);
        }
    }
}
