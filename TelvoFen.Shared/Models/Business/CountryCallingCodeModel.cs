/*
 * Describes a country's calling code with its name, codes, icon, and a maximum length and a
 * pattern stored as text.
 */
namespace TelvoFen.Shared.Models.Business
{
    public class CountryCallingCodeModel
    {
        public string Id { get; set; }
        public string CountryName { get; set; }
        public string CountryCode { get; set; }
        public string CallingCode { get; set; }
        public string Icon { get; set; }
        public int MaxLength { get; set; }
        public string Regex { get; set; }
    }
}
