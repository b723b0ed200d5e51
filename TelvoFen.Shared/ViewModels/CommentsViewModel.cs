/*
 * Form state for a product review: nickname, summary, comment text and rating for ProductCode, one
 * error flag per input, and a list of VariableUserReviewsModels.
 */
using TelvoFen.Shared.Models.VariableReviews;
using System.Collections.Generic;

namespace TelvoFen.Shared.ViewModels
{
    public class CommentsViewModel
    {
        public string NickName { get; set; }
        public string Resume { get; set; }
        public string Comment { get; set; }
        public string ProductCode { get; set; }
        public decimal Rating { get; set; }
        public bool ShowErrorRating { get; set; }
        public bool ShowErrorNickName { get; set; }
        public bool ShowErrorResume { get; set; }
        public bool ShowErrorComment { get; set; }
        public List<VariableUserReviewsModels> VariableReviews { get; set; }
    }
}
