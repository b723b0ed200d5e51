/*
 * Holds one terms and conditions entry for a business, tagged with a code, type, language and
 * application type, with its text in TermsAndConditionValue.
 */
namespace TelvoFen.Shared.Models.Business
{
    public class TermsAndConditionModel
    {
        public string TermsAndConditionId { get; set; }
        public string BusinessId { get; set; }
        public string TermsAndConditionCode { get; set; }
        public string TermsAndConditionType { get; set; }
        public string TermsAndConditionValue { get; set; }
        public string Language { get; set; }
        public string ApplicationType { get; set; }
    }
}
