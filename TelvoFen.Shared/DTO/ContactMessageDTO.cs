/*
 * Contact form message. Only BusinessId may be null; the rest use null! and stay null until
 * assigned.
 */
namespace TelvoFen.Shared.DTO
{
    public class ContactMessageDTO
    {
        public string Name { get; set; } = null!;
        public string Email { get; set; } = null!;
        public string Subject { get; set; } = null!;
        public string Message { get; set; } = null!;
        public string? BusinessId { get; set; }
        public string Language { get; set; } = null!;
    }
}
