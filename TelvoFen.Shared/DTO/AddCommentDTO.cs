/*
 * Request body for a product review. The null! initializers only quiet nullable warnings: those
 * properties stay null until set, and only Resume is declared optional.
 */
using TelvoFen.Shared.Models.VariableReviews;

namespace TelvoFen.Shared.DTO
{
    public class AddCommentDTO
    {
        public string UserId { get; set; } = null!;
        public string NickName { get; set; } = null!;
        public string? Resume { get; set; }
        public string Comment { get; set; } = null!;
        public string ProductCode { get; set; } = null!;
        public string BusinessId { get; set; } = null!;
        public decimal Rating { get; set; }
        public List<VariableUserReviewsModels> VariableReviews { get; set; } = null!;

    }
}
