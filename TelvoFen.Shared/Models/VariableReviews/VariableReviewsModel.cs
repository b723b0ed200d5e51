/*
 * Describes a rating variable in a group, with sort order, rate count and name.
 */
namespace TelvoFen.Shared.Models.VariableReviews
{
    public class VariableReviewsModel
    {
        public string Id { get; set; }

        public string GroupId { get; set; }

        public int SortOrder { get; set; }

        public int RateCount { get; set; }

        public string Name { get; set; }
    }
}
