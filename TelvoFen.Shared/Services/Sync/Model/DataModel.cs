/*
 * Describes one queued sync request: where to send it, how to cache and store the result, and
 * callbacks for success, errors and results. Each optional hook's setter also sets a matching
 * boolean, so the flags survive JSON serialization while the delegates themselves are marked
 * JsonIgnore. A deserialized copy can therefore report a hook as present while its delegate is
 * null. The constructor gives each instance a fresh GUID DataId and its own cancellation source.
 */
using System.Collections.Concurrent;
using System.Text.Json.Serialization;

namespace TelvoFen.Shared.Services.Sync.Model
{
    public class DataModel<T>
    {
        /// <summary>
        /// Token is taken from TokenSource once here, so cancelling TokenSource cancels Token for
        /// every holder of this model.
        /// </summary>
        public DataModel()
        {
            TokenSource = new CancellationTokenSource();
            Token = TokenSource.Token;
            DataId = Guid.NewGuid().ToString();
        }

        public string QueueName { get; set; }
        public string DataId { get; set; }
        public string Uri { get; set; }
        public string LocalStorageName { get; set; }
        public object PostContentParameters { get; set; }
        public RequestTypes RequestType { get; set; }
        public bool ValidateExecuteProcess { get; set; }
        public bool ProtectLocalStorage { get; set; }
        public bool CompressData { get; set; }
        public bool ProcessCompressedApiResponse { get; set; }
        public SourceType SourceType { get; set; }
        [JsonIgnore]
        public Action<T> AsyncSuccess { get; set; }
        [JsonIgnore]
        public Action<string> AsyncError { get; set; }
        [JsonIgnore]
        public Action<DataResult<T>> DataResult { get; set; }

        Func<T, Task<bool>> onBeforeSaveInLocalStorage;

        [JsonIgnore]
        public Func<T, Task<bool>> OnBeforeSaveInLocalStorage
        {
            get => onBeforeSaveInLocalStorage;
            set
            {
                onBeforeSaveInLocalStorage = value;
                // The flag is assigned here rather than computed, so assigning null clears it; it
                // is also publicly settable on its own.
                ValidateBeforeSaveInLocalStorage = value != null;
            }
        }

        Func<T, Task<bool>> validateForGetApi;

        [JsonIgnore]
        public Func<T, Task<bool>> ValidateForGetApi
        {
            get => validateForGetApi;
            set
            {
                validateForGetApi = value;
                IsValidateForGetApi = value != null;
            }

        }

        Action<string, T, bool, bool> overrideSaveOnLocalStorage;

        [JsonIgnore]
        public Action<string, T, bool, bool> OverrideSaveOnLocalStorage
        {
            get => overrideSaveOnLocalStorage;
            set
            {
                overrideSaveOnLocalStorage = value;
                ValidateOverrideSaveOnLocalStorage = value != null;
            }
        }

        Func<string, bool, bool, Task<T>> overrideGetOnLocalStorage;
        [JsonIgnore]

        public Func<string, bool, bool, Task<T>> OverrideGetOnLocalStorage
        {
            get => overrideGetOnLocalStorage;
            set
            {
                overrideGetOnLocalStorage = value;
                ValidateOverrideGetOnLocalStorage = value != null;
            }
        }

        Func<T, bool> saveConditionalPredicate;

        [JsonIgnore]
        public Func<T, bool> SaveConditionalPredicate
        {
            get => saveConditionalPredicate;
            set
            {
                saveConditionalPredicate = value;
                ValidateSaveConditionalPredicate = value != null;
            }
        }

        /// <summary>
        /// Get-only and not serialized, so a deserialized instance receives a new source from the
        /// constructor.
        /// </summary>
        [JsonIgnore]
        public CancellationTokenSource TokenSource { get; }
        public bool ValidateSecurityToken { get; set; }
        [JsonIgnore]
        public CancellationToken Token { get; }
        /// <summary>
        /// These flags mirror whether the matching hooks above were assigned.
        /// </summary>
        public bool ValidateBeforeSaveInLocalStorage { get; set; }
        public bool ValidateOverrideSaveOnLocalStorage { get; set; }
        public bool ValidateOverrideGetOnLocalStorage { get; set; }
        public bool IsValidateForGetApi { get; set; }
        public bool ValidateSaveConditionalPredicate { get; set; }
        public CacheStrategy CacheStrategy { get; set; }
        public TimeSpan? CacheDuration { get; set; }
    }
}
