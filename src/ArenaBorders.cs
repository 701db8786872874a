/*
 * Moves one shared boundary object onto a given point, or parks it far outside the playfield to
 * hide it.
 */
using UnityEngine;

public class ArenaBorders : MonoBehaviour
{
    public static ArenaBorders Instance;

    private void Start()
    {
        Instance = this;
    }

    public void FocusAt(Vector2 location)
    {
        transform.position = location;
    }

    public void Hide()
    {
        transform.position = new Vector3(-999, -999, -999);
    }
}
