namespace TelvoFen.Shared.Services.Sync.Model
{
    public enum RequestTypes
    {
        Get = 0,
        Post = 1,

        // Names callers use for the same meanings: a plain GET, or a request that sends data (POST).
        GET = Get,
        Http = Get,
        Online = Get,
        POST = Post,
        HttpPost = Post,
        Put = Post,
        Add = Post
    }
}
