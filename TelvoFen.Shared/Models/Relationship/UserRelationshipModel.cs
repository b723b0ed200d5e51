/*
 * Holds a related user's email, full name and phone number.
 */
namespace TelvoFen.Shared.Models.Relationship
{
    public class UserRelationshipModel
    {
        public string Email { get; set; }
        public string FullName { get; set; }
        public string PhoneNumber { get; set; }
    }
}
