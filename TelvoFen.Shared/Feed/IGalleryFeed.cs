/*
 * Declares reading a named gallery's files and its status flag.
 */
using TelvoFen.Shared.Models.Gallery;

namespace TelvoFen.Shared.Feed;

public interface IGalleryFeed
{
    Task<List<GalleryFileModel>> GetGalleryByName(string galleryName);
    Task<bool> GetGalleryStatus(string galleryName);
}
