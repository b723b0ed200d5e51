/*
 * Describes one sitemap entry: its address, change frequency, and an optional modification time
 * and priority.
 */
namespace TelvoFen.Shared.DTO.Sitemap;

public interface ISitemapItem
{
    string Url { get; }
    DateTime? LastModified { get; }
    string ChangeFrequency { get; }
    double? Priority { get; }
}
