using System.Linq;
using UnityEngine;

public class TeleportMove : MonoBehaviour, IAttackSpawnedObject
{
    public GameObject Source { get; set; }
    public GameObject Target { get; set; }
    public float minimumDistance = 2;

    void Start()
    {
        // Under 25% HP only LowHealth points are used; otherwise only other points at least
        // minimumDistance from the teleport spot.
        bool lowHP = Source.GetComponent<Health>().HPPercent < 0.25f;

        var pos = (Vector2)transform.position;
        var sqdis = minimumDistance * minimumDistance;
        var teleportPoints = FindObjectsOfType<TeleportPoint>();
        if (lowHP)
        {
            teleportPoints = teleportPoints.Where(p => p.LowHealth).ToArray();
        }
        else
        {
            teleportPoints = teleportPoints.Where(p => !p.LowHealth && Vector2.SqrMagnitude(p.transform.position - (Vector3)pos) >= sqdis).ToArray();
        }

        // With no point left the enemy stays where it is.
        if (teleportPoints.Length == 0)
        {
            Destroy(gameObject);
            return;
        }
        // Random.Range with ints excludes the upper bound.
        var selected = teleportPoints[Random.Range(0, teleportPoints.Length)];

        Source.transform.position = selected.transform.position;
        Destroy(gameObject);
    }
}
