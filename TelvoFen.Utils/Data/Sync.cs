/*
 * Resolves a value described by a DataModel from a remote request, from local storage, or from
 * both, depending on the model's SourceType, and hands each result to the model's DataResult
 * callback. Get chooses the path. The ApiRequest types go straight to the request. OnlyLocal reads
 * storage only. Every other type reads storage first and requests only when needed. For
 * ApiFirstAfterLocal it then refreshes in the background after a local hit. GetRequest is the
 * single place that calls the service client: it checks network status and records in-flight URIs
 * in a static dictionary shared by every Sync instance. Cancellation sources grouped by queue name
 * are also kept statically.
 */
using Microsoft.JSInterop;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.Utils;

namespace TelvoFen.Utils.Data
{
    public class Sync : ISync
    {
        protected IServiceRequest _serviceClient;
        public ILocalStorageService _localStorageService;
        public IMonitorStatusNetwork _monitorStatusNetwork;
        CompressUtil _compressUtil;
        public IJSRuntime _jSRuntime;

        /// <summary>
        /// Static, so a queue name refers to the same list of sources across all Sync instances;
        /// AddToQueue fills it and CancelQueue cancels its members.
        /// </summary>
        private static Dictionary<string, List<CancellationTokenSource>> _cancellationTokenSourceQueue { get; set; } = new Dictionary<string, List<CancellationTokenSource>>();

        /// <summary>
        /// Keys are request URIs currently being fetched; the values are unused empty strings.
        /// Because it is static, a model with ValidateExecuteProcess set is refused while any
        /// instance is fetching the same URI.
        /// </summary>
        private static Dictionary<string,string> CurrentExecutes { get; set; } = new Dictionary<string, string>();
        public Sync(IServiceRequest serviceClient, IJSRuntime jSRuntime, ILocalStorageService localStorageService, CompressUtil compressUtil, IMonitorStatusNetwork monitorStatusNetwork)
        {
            _compressUtil = compressUtil; 
            _jSRuntime = jSRuntime;
            _serviceClient = serviceClient;
            _localStorageService = localStorageService;
            _monitorStatusNetwork = monitorStatusNetwork;      
            
        }

        /// <summary>
        /// Any exception escaping the chosen path becomes a result whose DataSourceType is
        /// Exception and whose Result is default. GetApiRequest and GetLocalStorageResult catch
        /// their own exceptions and return null instead.
        /// </summary>
        public async Task<DataResult<T>> Get<T>(DataModel<T> model, bool destroyLast = false)
        {
            try
            {
                switch (model.SourceType)
                {
                    case SourceType.ApiRequest:
                        {
                            return await GetApiRequest<T>(model).ConfigureAwait(false);
                        }
                    case SourceType.ApiRequestAndSaveLocal:
                        {
                            var res= await GetApiRequest<T>(model).ConfigureAwait(false);
                            // The save is started without awaiting, so the caller gets the
                            // response without waiting for storage.
                            TaskExtension.RunAsync(SaveStorageAsync<T>(model, res.Result)); 
                            return res;
                        }
                    case SourceType.OnlyLocal:
                        {
                            return await GetLocalStorageResult<T>(model).ConfigureAwait(false);
                        }
                    default:
                        {                            
                            // Reached by every SourceType not listed above, ApiFirstAfterLocal
                            // included, which is what later triggers the background refresh.
                            return await FirstLocalStorageAfterApi<T>(model, true).ConfigureAwait(false);
                        }
                }
            }
            catch (Exception)
            {
                return new DataResult<T>() { DataSourceType = DataSourceTypes.Exception};
            }
        }

        /// <summary>
        /// The stored value is read first. If it is present and no validator asks for a refresh, it
        /// is returned as Local without any request. Otherwise the request result replaces it and
        /// is marked Api. For example, a stored value with a validator returning true and a failed
        /// request keeps the stored value as Local. No stored value and a failed request gives a
        /// null Api result.
        /// </summary>
        async private Task<DataResult<T>> FirstLocalStorageAfterApi<T>(DataModel<T> model,bool sync=true)
        {

            var result = new DataResult<T>();
            T data = await GetStorageAsync<T>(model.LocalStorageName, model.ProtectLocalStorage,model.CompressData,model).ConfigureAwait(false);
            result.DataSourceType = DataSourceTypes.Local;
            // An empty LocalStorageName forces a request, since GetStorageAsync returns default
            // for an empty key anyway. ValidateForGetApi returning true means the stored value
            // should be refreshed.
            if (data == null || string.IsNullOrEmpty(model.LocalStorageName) || (model.ValidateForGetApi != null && await model.ValidateForGetApi(data).ConfigureAwait(false)))
            {                
                var apiData = await GetRequest<T>(model).ConfigureAwait(false);
                // A request that yields nothing (offline, failed) leaves the stored value in place.
                if (apiData != null || data == null)
                {
                    data = apiData;
                    result.DataSourceType = DataSourceTypes.Api;
                }
            }
            result.Result = data;

            // Only data that came from the request is written back. A Local result is not
            // rewritten, and a null Api result is passed to SaveStorageAsync as well.
            if (result.DataSourceType == DataSourceTypes.Api)
            {
                await SaveStorageAsync<T>(model, Data: result.Result).ConfigureAwait(false);
            }

            // Get always passes true, so the callback fires on this path.
            if (sync)
            {
                model.DataResult?.Invoke(result);
            }
            // The background refresh runs only after a local hit, so an ApiFirstAfterLocal caller
            // gets the stored value at once and later updates through AsyncSuccess.
            if (result.DataSourceType == DataSourceTypes.Local && model.SourceType == SourceType.ApiFirstAfterLocal)
            {
                SyncServiceData(model);
            }
            return result;

        }

        /// <summary>
        /// GetRequest returns default on failure rather than throwing, so a failed request still
        /// yields a result marked Api with a default Result.
        /// </summary>
        async private Task<DataResult<T>> GetApiRequest<T>(DataModel<T> model)
        {
            try
            {
                var res = new DataResult<T>()
                {
                    Result = await GetRequest<T>(model).ConfigureAwait(false),
                    DataSourceType = DataSourceTypes.Api
                };
                model.DataResult?.Invoke(res);
                return res;
            }
            catch (Exception e) {
                Console.WriteLine("ERROR GetApiRequest ---------> "+e.ToString());
                return null;                
            }
        }

    
        /// <summary>
        /// The same source can be added twice; nothing here removes sources from a queue.
        /// </summary>
        public void AddToQueue(CancellationTokenSource tokenSource, string queueName)
        {
            if (_cancellationTokenSourceQueue.ContainsKey(queueName))
            {
                _cancellationTokenSourceQueue[queueName].Add(tokenSource);
            }
            else
            {
                _cancellationTokenSourceQueue.Add(queueName, new List<CancellationTokenSource>() { tokenSource });
            }
            
        }

        /// <summary>
        /// An unknown queue name does nothing. If Cancel throws on one source, for example an
        /// already disposed one, the loop stops there and later sources in the list stay
        /// uncancelled.
        /// </summary>
        public void CancelQueue(string queueName)
        {
            try
            {
                if (_cancellationTokenSourceQueue.ContainsKey(queueName))
                {
                    foreach (var token in _cancellationTokenSourceQueue[queueName])
                    {
                        token.Cancel();
                    }
                }                
            }
            catch (Exception ex)
            {
                Console.WriteLine("CancelQueue " + ex.ToString());
            }            
        }

        async private Task<DataResult<T>> GetLocalStorageResult<T>(DataModel<T> model)
        {
            try
            {
                var res = new DataResult<T>()
                {
                    Result = await GetStorageAsync<T>(model.LocalStorageName, model.ProtectLocalStorage, model.CompressData, model).ConfigureAwait(false),
                    DataSourceType = DataSourceTypes.Local
                };
                model.DataResult?.Invoke(res);
                return res;
            }
            catch (Exception e) {
                Console.WriteLine("ERROR GetLocalStorageResult ---------> " + e.ToString());
                return null;                
            }
        }

        /// <summary>
        /// Every failure, including being offline or a duplicate in-flight URI, is turned into a
        /// default return by the catch below. The thrown messages are never seen by callers.
        /// </summary>
        async private Task<T> GetRequest<T>(DataModel<T> model)
        {
            var json = string.Empty;            
            var requested = false;
            try
            {               
                if(!_monitorStatusNetwork.Online)
                {
                    throw new Exception("Sin conexión");
                }

                // The duplicate check happens before registering the URI. A refused call leaves
                // requested false, so its catch does not remove the entry owned by the call
                // already running.
                if((model?.ValidateExecuteProcess??false) && CurrentExecutes.ContainsKey(model.Uri))
                {
                    throw new Exception("Esta solicitud ya se está procesando");
                }

                // Without ValidateExecuteProcess a second call for the same URI proceeds and
                // shares the single entry; whichever call finishes first removes it.
                if (!CurrentExecutes.ContainsKey(model.Uri))
                {
                    CurrentExecutes.Add(model.Uri,string.Empty);
                }
                // Set only after the URI is registered, so the catch removes an entry only when
                // this call got past the checks.
                requested = true;

                var res  = default(T);                                
                if (model.RequestType == RequestTypes.Post)
                {
                    // The compressed path fetches the raw response string and decodes it through
                    // CompressUtil using the JS runtime; the other path lets the service client
                    // deserialize to T.
                    if (model.ProcessCompressedApiResponse)
                    {
                        json = await _serviceClient.PostAsJsonStringAsync(model.Uri, model.PostContentParameters,model.Token,model.ValidateSecurityToken , model.CacheStrategy, model.CacheDuration).ConfigureAwait(false);
                        res = await _compressUtil.DeCompressAsync<T>(_jSRuntime, json).ConfigureAwait(false);
                    }
                    else
                    {
                        res = await _serviceClient.PostAsJsonAsync<T>(model.Uri, model.PostContentParameters, model.Token, model.ValidateSecurityToken, model.CacheStrategy, model.CacheDuration).ConfigureAwait(false);
                    }
                }
                else
                {
                    if (model.ProcessCompressedApiResponse)
                    {
                        json = await _serviceClient.GetStringAsync(model.Uri, model.Token, model.ValidateSecurityToken, model.CacheStrategy, model.CacheDuration).ConfigureAwait(false);
                        res = await _compressUtil.DeCompressAsync<T>(_jSRuntime, json).ConfigureAwait(false);
                    }
                    else
                    {
                        res = await _serviceClient.GetAsync<T>(model.Uri, model.Token, model.ValidateSecurityToken, model.CacheStrategy, model.CacheDuration).ConfigureAwait(false);
                    }
                }
                // Clears the in-flight marker on success so later requests with
                // ValidateExecuteProcess are accepted again.
                if (CurrentExecutes.ContainsKey(model.Uri)) {
                    CurrentExecutes.Remove(model.Uri);
                }
                return res;                
            }catch(Exception)
            {
                // A request that failed is no longer under way: the next one may go.
                if (requested) CurrentExecutes.Remove(model.Uri);
                return default;
                
            }
        }

        /// <summary>
        /// Runs GetRequest in the background with the model's token and handles the data in a
        /// callback. Data is saved and AsyncSuccess is called when there is no
        /// SaveConditionalPredicate or when it returns true. The save is started but not awaited
        /// before AsyncSuccess runs. A failed request still reaches the callback with default data.
        /// </summary>
        private void SyncServiceData<T>(DataModel<T> model)
        {
            TaskExecutor.RunAsync(()=> GetRequest<T>(model),(data)=> {

                try
                {
                    if (model.SaveConditionalPredicate == null || (model.SaveConditionalPredicate?.Invoke(data) ?? false))
                    {
                        TaskExecutor.RunAsync(() => SaveStorageAsync<T>(model, data), () => { }, model.Token);
                        model?.AsyncSuccess?.Invoke(data);
                    }
                }
                catch(Exception e)
                {
                    Console.WriteLine("ERROR SyncServiceData ---------> " + e.ToString());
                }
            },model.Token);            
        }

        /// <summary>
        /// An empty key or any exception gives default, so callers cannot tell a missing value from
        /// a failed read. OverrideGetOnLocalStorage, when set on the model, replaces the local
        /// storage service entirely.
        /// </summary>
        public async Task<T> GetStorageAsync<T>(string key, bool protectLocalStorage,bool compressData, DataModel<T> model = null)
        {
            try
            {
                if (!string.IsNullOrEmpty(key))
                {
                    T data;
                    if (model?.OverrideGetOnLocalStorage != null)
                    {
                            data = await model.OverrideGetOnLocalStorage(key, protectLocalStorage, compressData);
                    }
                    else
                    {
                        data = await _localStorageService.GetItemAsync<T>(key, protectLocalStorage, compressData);
                    }
                    return data;
                }                
            }
            catch (Exception e) {
                Console.WriteLine("ERROR GetStorageAsync: "+e.ToString());
            }
            return default;
        }

        /// <summary>
        /// OnBeforeSaveInLocalStorage can veto the save by returning false. Otherwise the override
        /// is used if present; if not, SetItem is run in the background under the model's token. A
        /// missing LocalStorageName skips the save silently.
        /// </summary>
        public async Task SaveStorageAsync<T>(DataModel<T> model, T Data)
        {            
            if(model?.OnBeforeSaveInLocalStorage==null || await model?.OnBeforeSaveInLocalStorage?.Invoke(Data))            
            {
                if (!string.IsNullOrEmpty(model?.LocalStorageName))
                {
                    if (model.OverrideSaveOnLocalStorage != null)
                    {
                        model.OverrideSaveOnLocalStorage(model.LocalStorageName, Data, model.ProtectLocalStorage, model.CompressData);
                    }
                    else
                    {
                        _localStorageService.SetItem(model.LocalStorageName, Data, model.ProtectLocalStorage, model.CompressData).RunAsync(() => { }, model.Token);
                    }
                }                                
            }          
        }

        /// <summary>
        /// A background save with no veto hook, override or cancellation token; an empty key is
        /// ignored.
        /// </summary>
        public void SaveStorageAsync<T>(string key,T Data, bool protectLocalStorage, bool compressData)
        {
            if (!string.IsNullOrEmpty(key))
            {
                TaskExecutor.RunAsync(() => _localStorageService.SetItem(key, Data, protectLocalStorage, compressData), () => { });
            }
        }

        /// <summary>
        /// Pushes a value to the model's callback without any request or storage access;
        /// DataSourceType is left at its default.
        /// </summary>
        public void Trigger<T>(DataModel<T> model, T result)
        {
            model.DataResult?.Invoke(new DataResult<T>() { Result = result});
        }
    }
}
