/*
 * One product thumbnail, tied to its product by ProductCode and ProductImageId, with its image
 * URL, picture media string and integer height and width.
 */
namespace TelvoFen.Components.Models.Product
{
    public class ThumbnailImageModel
    {
        public string ProductCode { get; set; }
        public string ProductImageId { get; set; }

        public string ImageUrl { get; set; } // image

        public string PictureMedia { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
    }
}
