namespace TelvoFen.Shared.Services.Sync.Model
{
    public enum SourceType
    {
        FirstLocalStorageAfterApi = 0,
        OnlyApi = 1,
        OnlyApiButSaveInLocalStorage = 2,
        OnlyLocalStorage = 3,
        OnlyLocalStorageIfExist = 4,

        // Names callers use for the same meanings.
        // Local storage first, then the API in the background (Sync's ApiFirstAfterLocal branch);
        // Empty and Auto leave the choice open, which is this first member.
        ApiFirstAfterLocal = FirstLocalStorageAfterApi,
        BothSides = FirstLocalStorageAfterApi,
        BoomSides = FirstLocalStorageAfterApi,
        LocalStorageAndService = FirstLocalStorageAfterApi,
        LocalDatabaseAndNetworks = FirstLocalStorageAfterApi,
        Empty = FirstLocalStorageAfterApi,
        Auto = FirstLocalStorageAfterApi,

        // The API alone, nothing saved.
        ApiRequest = OnlyApi,
        Api = OnlyApi,
        OnlineApi = OnlyApi,
        Online = OnlyApi,
        Remote = OnlyApi,
        Service = OnlyApi,
        DataBase = OnlyApi,
        NET = OnlyApi,
        CLOUD = OnlyApi,
        WEBAPI_CORE = OnlyApi,
        Json = OnlyApi,
        Mc = OnlyApi,
        LocalAPI = OnlyApi,

        // The API, and its answer saved in local storage.
        ApiRequestAndSaveLocal = OnlyApiButSaveInLocalStorage,
        ApiBeforeLocal = OnlyApiButSaveInLocalStorage,
        ApiLocalStorage = OnlyApiButSaveInLocalStorage,
        ServiceAndSave = OnlyApiButSaveInLocalStorage,
        OnlineApiAndStorage = OnlyApiButSaveInLocalStorage,
        NetworksAndLocalDatabase = OnlyApiButSaveInLocalStorage,
        // OrderFeed reads the cart online from Networks and offline from LocalDatabase under the same name, so Networks keeps what it read.
        Networks = OnlyApiButSaveInLocalStorage,
        DataBaseAndIndexDb = OnlyApiButSaveInLocalStorage,
        NET_THEN_LOCAL = OnlyApiButSaveInLocalStorage,
        FORCE_CLOUD_WITH_LOCAL = OnlyApiButSaveInLocalStorage,

        // Local storage alone.
        OnlyLocal = OnlyLocalStorage,
        LOCAL = OnlyLocalStorage,
        LocalStorage = OnlyLocalStorage,
        Storage = OnlyLocalStorage,
        Cache = OnlyLocalStorage,
        Memory = OnlyLocalStorage,
        IndexDb = OnlyLocalStorage,
        LocalDatabase = OnlyLocalStorage,

        // Local storage when it holds the value, else the API (and the answer saved).
        LocalBeforeApi = OnlyLocalStorageIfExist,
        LOCAL_THEN_NET = OnlyLocalStorageIfExist,
        CLOUD_WITH_LOCAL = OnlyLocalStorageIfExist
    }
}
