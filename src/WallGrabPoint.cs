using UnityEngine;

/// <summary>
/// A ledge marker on the Ledges layer. The player hangs with its centre at this transform's
/// position, facing the way the marker faces.
/// </summary>
public class WallGrabPoint : MonoBehaviour
{
    /// <summary>
    /// A hang-only ledge can be hung from and jumped or dropped off, but not climbed.
    /// </summary>
    public bool HangOnly;

    public int Forward => transform.Forward();
}
