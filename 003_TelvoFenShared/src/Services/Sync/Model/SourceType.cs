namespace TelvoFen.Shared.Services.Sync.Model
{
    public enum SourceType
    {
        FirstLocalStorageAfterApi = 0,
        OnlyApi = 1,
        OnlyApiButSaveInLocalStorage = 2,
        OnlyLocalStorage = 3,
        OnlyLocalStorageIfExist = 4
    }
}
