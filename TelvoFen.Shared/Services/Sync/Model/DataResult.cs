
/*
 * Pairs a result of type T with the kind of source that produced it.
 */
namespace TelvoFen.Shared.Services.Sync.Model
{
    public class DataResult<T>
    {
        public DataSourceTypes DataSourceType { get; set; }
        public T Result { get; set; }
    }
}
