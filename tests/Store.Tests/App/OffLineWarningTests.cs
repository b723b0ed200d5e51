using System.Net;
using System.Net.Sockets;
using TelvoFen.Utils.Device.SignalR;

namespace Store.Tests.App;

/// <summary>
/// The backend stand-in reached through a link that can be cut and mended: the app talks to a local TCP relay in front of
/// the server, and cutting the link drops every connection and refuses new ones, as a stopped server does.
/// </summary>
public sealed class ServerLinkFixture : StoreAppFixture
{
    private readonly Uri _server;
    private readonly int _port;
    private readonly List<TcpClient> _open = new();
    private TcpListener _listener;

    public ServerLinkFixture()
    {
        _server = BaseAddress;
        _listener = new TcpListener(IPAddress.Loopback, 0);
        _listener.Start();
        _port = ((IPEndPoint)_listener.LocalEndpoint).Port;
        BaseAddress = new Uri($"http://127.0.0.1:{_port}/");
        _ = Relay(_listener);
    }

    /// <summary>The server goes away: open connections drop, new ones are refused.</summary>
    public void Cut()
    {
        _listener.Stop();
        lock (_open)
        {
            _open.ForEach(c => c.Dispose());
            _open.Clear();
        }
    }

    /// <summary>The server is back at the same address.</summary>
    public void Mend()
    {
        _listener = new TcpListener(IPAddress.Loopback, _port);
        _listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        _listener.Start();
        _ = Relay(_listener);
    }

    private async Task Relay(TcpListener listener)
    {
        while (true)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); }
            catch (Exception) { return; }

            var server = new TcpClient();
            try { await server.ConnectAsync(_server.Host, _server.Port); }
            catch (Exception) { client.Dispose(); continue; }
            lock (_open) _open.AddRange([client, server]);
            _ = Pipe(client, server);
            _ = Pipe(server, client);
        }
    }

    private static async Task Pipe(TcpClient from, TcpClient to)
    {
        try { await from.GetStream().CopyToAsync(to.GetStream()); }
        catch (Exception) { }
        from.Dispose();
        to.Dispose();
    }
}

public class OffLineWarningTests : StoreAppTest, IClassFixture<ServerLinkFixture>
{
    private readonly ServerLinkFixture _link;

    public OffLineWarningTests(ServerLinkFixture link) : base(link) => _link = link;

    [Fact]
    public async Task The_offline_bar_shows_while_the_server_is_away_and_goes_when_it_is_back()
    {
        var app = await RenderAppAsync("/Contact");
        var connection = (ServerConnection)Get<IServerConnection>();
        app.WaitForState(() => connection.HubConnection?.State == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected, TimeSpan.FromSeconds(20));
        Assert.Empty(app.FindAll(".connection-warning-bar"));

        _link.Cut();
        app.WaitForAssertion(() => Assert.Contains("Sin conexión", app.Find(".connection-warning-bar").TextContent), TimeSpan.FromSeconds(20));

        _link.Mend();
        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".connection-warning-bar")), TimeSpan.FromSeconds(30));
    }
}
