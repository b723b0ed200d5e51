using TelvoFen.Shared.DTO.S3;

namespace TelvoFen.Shared.Feed;

public interface IS3Feed
{
    /// <summary>
    /// Obtiene la lista de regulaciones/leyes.
    /// </summary>
    /// <returns>Devolvera la lista de regulaciones/leyes.</returns>
    Task<List<RegulationDTO>> GetRegulations();
}
