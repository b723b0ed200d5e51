/*
 * Turns a JSON object that maps product codes to quantities into a list of combo item details.
 * Blank input, bad JSON and an empty object all give an empty list.
 */
using TelvoFen.Shared.DTO;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace TelvoFen.Shared.Extensions
{
    public static class Combos
    {
        public static List<ComboItemDetailDTO> ConvertToItemDetail(this string json)
        {
            if (string.IsNullOrEmpty(json?.Trim()))
            {
                return new List<ComboItemDetailDTO>();
            }

            try
            {
                // Values must be integers, e.g. {"A12":2,"B7":1} gives items A12 with quantity 2
                // and B7 with quantity 1; a non-integer value throws, and the catch below swallows
                // it.
                var dic = JsonSerializer.Deserialize<Dictionary<string, int>>(json, new JsonSerializerOptions
                {
                    PropertyNamingPolicy = null
                });

                if (dic?.Count > 0)
                {
                    return dic.Select(keyValuePair => new ComboItemDetailDTO
                    {
                        ProductCode = keyValuePair.Key,
                        Quantity = keyValuePair.Value
                    }).ToList();
                }
            }
            catch (System.Exception)
            {
            }

            return new List<ComboItemDetailDTO>();
        }
    }
}
