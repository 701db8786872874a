using UnityEngine;

/// <summary>
/// Steamworks.NET's helper script. This build starts no Steam client, so Initialized stays false.
/// </summary>
public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get; private set; }
}
