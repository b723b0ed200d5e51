/*
 * Holds a user's rate for a variable in a group, with its rate count and name.
 */
namespace TelvoFen.Shared.Models.VariableReviews
{
    public class VariableUserReviewsModels
    {
        public string Id { get; set; }

        public string GroupId { get; set; }

        public int Rate { get; set; }

        public int RateCount { get; set; }

        public string Name { get; set; }
    }
}
