/*
 * One image of a gallery (for example a category banner) and its title.
 */
namespace TelvoFen.Shared.Models.Gallery
{
    public class GalleryFileModel
    {
        public string GalleryFilesResource { get; set; }
        public string GalleryTitle { get; set; }
    }
}
