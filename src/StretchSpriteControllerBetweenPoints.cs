/*
 * Keeps the object midway between points 0 and 1, right axis facing point 1.
 */
using UnityEngine;

public class StretchSpriteControllerBetweenPoints : MonoBehaviour
{
    public Transform[] points;
    void Update()
    {
        transform.position = (points[0].position + points[1].position) * 0.5f;
        transform.right = transform.position - points[0].position;

    }
}
