/*
 * Records one location point as decimal coordinates with the time it was added.
 */
using System;

namespace TelvoFen.Shared.Models.Tracking
{
    public class LocationsDTO
    {
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public DateTime AddedAt { get; set; }
    }
}
