using UnityEngine;

public class PlaceUnderTarget : MonoBehaviour, IAttackSpawnedObject
{
    public GameObject Source
    {
        set
        {}
    }
    /// <summary>
    /// Moves this object to the first Solid surface up to 6 units below the target; with none in
    /// reach it stays where it was spawned.
    /// </summary>
    public GameObject Target
    {
        set
        {
            RaycastHit2D hit = Physics2D.Raycast(value.transform.position, Vector2.down, 6, LayerMask.GetMask(Layers.Solid));
            if (hit)
                transform.position = hit.point;
        }
    }
}
