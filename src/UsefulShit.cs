using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers shared across the project. Facing follows the sprite convention: sprites face
/// left, and a y-rotation of 180 faces right (+1).
/// </summary>
public static class UsefulShit
{
    private static Camera camera;

    /// <summary>
    /// The main camera, looked up again only after the cached one is destroyed.
    /// </summary>
    public static Camera Camera => camera ? camera : (camera = Camera.main);

    /// <summary>
    /// True when t lies inside the main camera's view grown by margin world units on every side
    /// (shrunk when margin is negative).
    /// </summary>
    public static bool OnCamera(Transform t, float margin = 0)
    {
        Vector3 p = Camera.WorldToScreenPoint(t.position);
        Vector3 m = Camera.WorldToScreenPoint(t.position + Vector3.one * margin) - p;
        return p.x > -m.x && p.x < Screen.width + m.x && p.y > -m.y && p.y < Screen.height + m.y;
    }

    /// <summary>
    /// Turns t to face right for a positive dir and left for a negative one; 0 leaves it as it is.
    /// The turn is a half turn about the world y axis, so any z tilt is kept.
    /// </summary>
    public static void SetForward(this Transform t, float dir)
    {
        if (dir == 0 || (dir > 0 ? 1 : -1) == t.Forward())
            return;
        t.rotation = Quaternion.Euler(0, 180, 0) * t.rotation;
    }

    /// <summary>
    /// +1 when t faces right (its z axis turned away), -1 when it faces left.
    /// </summary>
    public static int Forward(this Transform t)
    {
        return (t.rotation * new Vector3(0, 0, 1)).z < 0 ? 1 : -1;
    }

    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (T item in items)
            action(item);
    }

    /// <summary>
    /// Alternates the colour between a and b count times over duration, then rests on rest.
    /// </summary>
    public static IEnumerator Flash(this SpriteRenderer sr, Color rest, Color a, Color b, float duration, int count)
    {
        for (int i = 0; i < count; i++)
        {
            sr.color = i % 2 == 0 ? a : b;
            yield return new WaitForSeconds(duration / count);
        }
        sr.color = rest;
    }

    public static T GetOrAddComponent<T>(this Component c) where T : Component
    {
        T found = c.GetComponent<T>();
        return found ? found : c.gameObject.AddComponent<T>();
    }
}
