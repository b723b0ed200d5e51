namespace TelvoFen.Shared.Services.Sync.Model
{
    public enum DataSourceTypes
    {
        LocalStorage = 0,
        ServiceApi = 1,
        None = 2
    }
}
