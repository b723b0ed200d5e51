/*
 * The request for the review variables (the questions a review asks).
 */
namespace TelvoFen.Shared.DTO.VariableReviews;

public class VariableReviewsDTO
{
}
