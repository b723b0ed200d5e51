/*
 * Tracks whether the app has a live SignalR connection to its host and raises OnStatusChanged when
 * that status changes. The starting status comes from the script function NetWorkStatusInitDotNet,
 * which receives a reference to this object so script can later call JSStatusChanged. InitHub
 * builds and starts the hub and wires its handlers, then starts a timer. The timer re-checks the
 * hub every 30 seconds while connected and every 5 seconds while not, restarting a disconnected
 * hub. Dispose stops that cycle, detaches the handlers and releases the object reference.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Utils;
using static TelvoFen.Shared.Enums.MonitorNetworkEnums;

namespace TelvoFen.Utils.Device.SignalR
{
    public class ServerConnection : IServerConnection, IDisposable
    {
        private IRuntimeApp _runtimeApp;
        private IJSRuntime _jsRuntime;
        private System.Timers.Timer _timer;
        private DotNetObjectReference<ServerConnection> _objRef;
        private bool _disposed;
        public string InstanceId { get; set; }
        public HubConnection HubConnection { get; set; }
        public StatusTypes CurrentStatus { get; set; }
        /// <summary>
        /// Seconds, used both as the hub handshake timeout, read once in InitHub, and as the timer
        /// interval that ChangeTimerInterval rewrites.
        /// </summary>
        private int Timeout = 30;

        public event EventHandler<StatusTypes> OnStatusChanged;
        public ServerConnection( IJSRuntime jsRuntime, IRuntimeApp runtimeApp)
        {
            this._runtimeApp = runtimeApp;
            this._jsRuntime = jsRuntime;
            InstanceId = Guid.NewGuid().ToString();
        }

        public async Task<bool> InitialStatusAsync()
        {
            CurrentStatus = await GetStatusTypesAsync();
            OnStatusChanged?.Invoke(this, CurrentStatus);
            return CurrentStatus == StatusTypes.Connected;
        }

        public bool InitialStatus()
        {
            CurrentStatus = GetStatusTypes();
            OnStatusChanged?.Invoke(this, CurrentStatus);
            return CurrentStatus == StatusTypes.Connected;
        }
        public async  Task<StatusTypes> GetStatusTypesAsync()
        {
            // The same object reference is created once and reused on later calls. An in-process
            // runtime allows a direct synchronous call; otherwise the asynchronous interop call is
            // used.
            if (_jsRuntime is IJSInProcessRuntime jsInProcess) {
                return jsInProcess.Invoke<StatusTypes>("NetWorkStatusInitDotNet", _objRef ??= DotNetObjectReference.Create(this));
            }
            return await _jsRuntime.InvokeAsync<StatusTypes>("NetWorkStatusInitDotNet", _objRef ??= DotNetObjectReference.Create(this));
        }

        public StatusTypes GetStatusTypes()
        {
            if (_jsRuntime is IJSInProcessRuntime jsInProcess) {
                return jsInProcess.Invoke<StatusTypes>("NetWorkStatusInitDotNet", _objRef ??= DotNetObjectReference.Create(this));
            }
            return TaskExecutor.RunTimeSync<StatusTypes>(_jsRuntime, "NetWorkStatusInitDotNet", _objRef ??= DotNetObjectReference.Create(this));

        }

        /// <summary>
        /// A Connected report from script is forwarded only when the hub itself is connected.
        /// Disconnected is always forwarded, and other values are dropped. CurrentStatus is not
        /// updated here.
        /// </summary>
        [JSInvokable("JSStatusChanged")]
        public void JSStatusChanged(StatusTypes statusType)
        {
            if ((statusType == StatusTypes.Connected && HubConnection?.State== HubConnectionState.Connected) || statusType == StatusTypes.Disconnected)
            {
                OnStatusChanged?.Invoke(this, statusType);
            }
        }

        public async Task InitHub()
        {
            await InitialStatusAsync();
            // The host's absolute URI is joined to "connection" with no separator added.
            HubConnection = new HubConnectionBuilder()
                            .WithUrl($"{_runtimeApp.HostEnvironment.AbsoluteUri}connection")
                                .Build();

            // The server's ServerConnected message starts a status check without awaiting it.
            HubConnection.On("ServerConnected", () => {
                TaskExtension.RunAsync(CheckStatusConnection());                
            });

            HubConnection.HandshakeTimeout = TimeSpan.FromSeconds(Timeout);
            HubConnection.Closed += HubConnection_Closed;
            HubConnection.Reconnected += HubConnection_Reconnected;
            // A failed first start is ignored; the timer's checks call StartAsync again while the
            // hub stays Disconnected.
            try
            {
                await HubConnection.StartAsync();
            }catch(Exception)
            {

            }
            SetTimer();
        }

        protected async  Task HubConnection_Reconnected(string arg)
        {
            if (HubConnection.State == HubConnectionState.Connected)
            {
                await CheckStatusConnection();
            }
        }

        protected async Task HubConnection_Closed(Exception arg)
        {
            if (HubConnection.State != HubConnectionState.Connected)
            {
                await CheckStatusConnection();
            }
        }

        /// <summary>
        /// AutoReset is false, so the timer fires once and the handler restarts it only after the
        /// check finishes. Checks therefore never overlap, and an interval changed during a check
        /// applies to the next wait.
        /// </summary>
        protected  void SetTimer()
        {
            _timer = new System.Timers.Timer();
            _timer.AutoReset = false;
            _timer.Interval = TimeSpan.FromSeconds(Timeout).TotalMilliseconds;            
            _timer.Elapsed += async (object s, System.Timers.ElapsedEventArgs e) =>
            {
                await CheckStatusConnection();
                if (!_disposed)
                    _timer.Start();
            };
            _timer.Start();
        }

        /// <summary>
        /// Connecting and Reconnecting states count as Disconnected here, but StartAsync is called
        /// only when the state is exactly Disconnected, so a connection attempt already under way
        /// is not interrupted. The event fires only when the status differs from CurrentStatus.
        /// </summary>
        protected async Task CheckStatusConnection()
        {
            StatusTypes status= HubConnection.State==HubConnectionState.Connected? StatusTypes.Connected: StatusTypes.Disconnected;
            ChangeTimerInterval(status);
            if (CurrentStatus != status)
                OnStatusChanged?.Invoke(this, status);
            CurrentStatus = status;
            try
            {
                if (HubConnection.State == HubConnectionState.Disconnected)
                {
                    await HubConnection.StartAsync();
                }
            }
            catch (Exception)
            {

            }
        }

        private   void ChangeTimerInterval(StatusTypes status)
        {
            // Connected gives 30 seconds, or 30000 ms; any other status gives 5 seconds, or 5000
            // ms.
            Timeout = status==StatusTypes.Connected?30:5;
            _timer.Interval = TimeSpan.FromSeconds(Timeout).TotalMilliseconds ;
        }

        public void Dispose()
        {
            // Set first so an Elapsed handler still running sees it and does not restart the
            // timer. The hub's DisposeAsync is started but not awaited.
            _disposed = true;
            _timer?.Stop();
            _timer?.Dispose();
            if (HubConnection != null)
            {
                HubConnection.Closed -= HubConnection_Closed;
                HubConnection.Reconnected -= HubConnection_Reconnected;
                HubConnection.Remove("ServerConnected");
                _ = HubConnection.DisposeAsync();
            }
            _objRef?.Dispose();
        }
    }
}
