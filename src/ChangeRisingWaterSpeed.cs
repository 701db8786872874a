using UnityEngine;

/// <summary>
/// Height marker: RisingWater rises at this speed once the water is above the marker.
/// </summary>
public class ChangeRisingWaterSpeed : MonoBehaviour
{
    public float speed = 1;
}
