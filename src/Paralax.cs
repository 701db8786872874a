/*
 * Offsets the Near and Far layers opposite this object's position, scaled by their speeds; at x 10
 * the defaults give -2 and -0.5.
 */
using System;
using UnityEngine;

public class Paralax : MonoBehaviour
{
    [Range(0, 1)]
    public float NearScrollSpeed = .2f;
    [Range(0, 1)]
    public float FarScrollSpeed = .05f;

    public Transform Near;
    public Transform Far;

    private void Start()
    {
    }

    private void Update()
    {
        Near.transform.localPosition = transform.position * -NearScrollSpeed;
        Far.transform.localPosition = transform.position * -FarScrollSpeed;
    }
}
