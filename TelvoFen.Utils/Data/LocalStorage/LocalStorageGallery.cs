/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace TelvoFen.Utils.Data.LocalStorage
{
    public class LocalStorageGallery
    {
        public LocalStorageGallery()
        {
        }
    }
}
