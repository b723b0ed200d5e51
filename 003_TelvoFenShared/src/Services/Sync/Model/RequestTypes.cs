namespace TelvoFen.Shared.Services.Sync.Model
{
    public enum RequestTypes
    {
        Get = 0,
        Post = 1
    }
}
