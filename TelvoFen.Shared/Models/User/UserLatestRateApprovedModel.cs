/*
 * Carries a user's latest approved rating: user id, name, profile image, review text, decimal
 * rating, creation date and Objectid.
 */
using System;

namespace TelvoFen.Shared.Models.User
{
    public class UserLatestRateApprovedModel
    {
        public string UserId { get; set; }
        public string UserFullName { get; set; }
        public string Review { get; set; }
        public string Objectid { get; set; }
        public string ImageProfile { get; set; }
        public decimal Rating { get; set; }
        public DateTime CreationDate { get; set; }

    }
}
