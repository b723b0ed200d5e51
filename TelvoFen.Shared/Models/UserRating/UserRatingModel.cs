/*
 * Holds one user's rating with review text, object id and creation date.
 */
using System;

namespace TelvoFen.Shared.Models.UserRating
{
    public class UserRatingModel
    {
        public string UserId { get; set; }
        public decimal Rating { get; set; }
        public string Review { get; set; }
        public string Objectid { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
