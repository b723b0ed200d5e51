/*
 * Downloads the regulation list for the current business as JSON straight over HttpClient, without
 * the sync service or any local storage.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.DTO.S3;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Data.Feed;
public class S3Feed : IS3Feed
{
    private readonly HttpClient _httpClient;
    private readonly IBusinessSettings _businessSettings;

    public S3Feed(HttpClient httpClient, IBusinessSettings businessSettings)
    {
        _httpClient = httpClient;
        _businessSettings = businessSettings;
    }

    public async Task<List<RegulationDTO>> GetRegulations()
    {
        // The business id is URI-escaped, and a null id becomes an empty query value, so the
        // request is still sent.
        string uri = $"/api/S3/Regulations?businessId={Uri.EscapeDataString(_businessSettings.BusinessId ?? string.Empty)}";
        try
        {
            HttpResponseMessage response = await _httpClient.GetAsync(uri);
            if (response.IsSuccessStatusCode)
            {
                return JsonSerializer.Deserialize<List<RegulationDTO>>(await response.Content.ReadAsStringAsync());
            }
        }
        catch (Exception ex)
        {
            // Exceptions are written to the console and rethrown. Only a non-success status falls
            // through to the empty list below.
            Console.WriteLine(ex);
            throw;
        }
        return new List<RegulationDTO>();
    }
}
