using Steamworks;
using UnityEngine;

/// <summary>
/// Holds the workshop item call result. Start asks Steam to create one community item for this app.
/// </summary>
public class SteamWorkshop : MonoBehaviour
{
    // Singleton
    private static SteamWorkshop instance;
    public static SteamWorkshop Instance { get { return instance; } }

    // Local data
    private CGameID gameID;

    // Handlers
    protected CallResult<CreateItemResult_t> itemCreatedResult;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        CheckForInitialization();
    }

    private void CheckForInitialization()
    {
        if (SteamManager.Initialized)
        {
            gameID = new CGameID(SteamUtils.GetAppID());
            InitializeCallbacks();
        }
    }

    private void InitializeCallbacks()
    {
        itemCreatedResult = CallResult<CreateItemResult_t>.Create(OnItemCreated);
    }

    private void OnItemCreated(CreateItemResult_t pCallback, bool bIOFailure)
    {

    }

    void Start()
    {
        // OnEnable sets gameID and the call result only while Steam runs; without it no item is asked for.
        itemCreatedResult?.Set(SteamUGC.CreateItem(gameID.AppID(), EWorkshopFileType.k_EWorkshopFileTypeCommunity));
    }

    void Update()
    {
    }
}
