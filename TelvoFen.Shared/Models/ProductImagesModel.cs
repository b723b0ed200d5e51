/*
 * Describes a product image with its file, link, redirect target and featured flag, plus thumbnail
 * entries that give a URL, a picture media value, a height and a width.
 */
namespace TelvoFen.Shared.Models
{
    public class ProductImagesModel
    {
        public string ProductId { get; set; }

        public string ImagFileName { get; set; }

        public bool Featured { get; set; }

        public string ImageAlternativeText { get; set; }

        public string ResourceLink { get; set; }

        public string ImageRedirectTo { get; set; }

        public string BusinessId { get; set; }
        /// <summary>
        /// Each thumbnail repeats the product code and image id instead of linking back to its
        /// parent object.
        /// </summary>
        public List<ThumbnailImage> ThumbnailsImage { get; set; }
    }

    public class ThumbnailImage
    {
        public string ProductCode { get; set; }
        public string ProductImageId { get; set; }
        public string ImageUrl { get; set; }
        public string PictureMedia { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
    }
}
