/*
 * Pairs a maximum width with a srcset string; ImageModel reads a list of these as its responsive
 * sources.
 */
namespace TelvoFen.Components.Models.Image
{
    public class ImageSources
    {
        public ImageSources(int maxWidth, string srcSet)
        {
            MaxWidth = maxWidth;
            SrcSet = srcSet;
        }

        public int MaxWidth { get; set; }

        public string SrcSet { get; set; }
    }
}
