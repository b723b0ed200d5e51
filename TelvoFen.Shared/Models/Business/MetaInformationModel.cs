/*
 * Holds meta keywords and a meta description for one language.
 */
namespace TelvoFen.Shared.Models.Business
{
    public class MetaInformationModel
    {
        public string Id { get; set; }
        public string Language { get; set; }
        public string MetaKeywords { get; set; }
        public string MetaDescription { get; set; }
    }
}
