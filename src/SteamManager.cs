using Steamworks;
using UnityEngine;

/// <summary>
/// Starts Steam the first time Initialized is read and keeps it for the whole run. Initialized is
/// false when no Steam client runs.
/// </summary>
public class SteamManager : MonoBehaviour
{
    static SteamManager instance;
    bool initialized;

    public static bool Initialized => Instance.initialized;

    static SteamManager Instance => instance ? instance : instance = new GameObject("SteamManager").AddComponent<SteamManager>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        initialized = SteamAPI.Init();
    }
}
