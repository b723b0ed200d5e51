/*
 * A regulation document: its name and the address of its file.
 */
namespace TelvoFen.Shared.DTO.S3;

public class RegulationDTO
{
    public string Name { get; set; }
    public string Url { get; set; }
}
