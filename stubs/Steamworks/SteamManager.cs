// Stands in for the usual SteamManager behaviour: one persistent object that starts Steam and pumps its callbacks.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager instance;

    /// <summary>True after the (first) SteamManager's Awake called SteamAPI.Init() while SteamStandIn.Running.</summary>
    public static bool Initialized { get; private set; }

    internal static void ResetStandIn()
    {
        instance = null;
        Initialized = false;
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);   // keep one
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        Initialized = SteamAPI.Init();
        if (!Initialized) Debug.LogWarning("[Steamworks] SteamAPI.Init() failed: the Steam client is not running.");
    }

    void Update()
    {
        if (Initialized && instance == this) SteamAPI.RunCallbacks();
    }
}
