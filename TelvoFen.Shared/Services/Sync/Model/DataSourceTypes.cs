namespace TelvoFen.Shared.Services.Sync.Model
{
    public enum DataSourceTypes
    {
        LocalStorage = 0,
        ServiceApi = 1,
        None = 2,

        // Names callers use for the same meanings.
        Local = LocalStorage,
        Api = ServiceApi,
        Exception = None
    }
}
