/*
 * SQLite row holding one named string value, unique by its Name.
 */
using SQLite;

namespace AppStore_40.Persistence.Model
{
    public class LocalStorageTable
    {
        [PrimaryKey]
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
