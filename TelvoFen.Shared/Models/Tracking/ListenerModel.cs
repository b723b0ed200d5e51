/*
 * Carries one driver tracking event: latitude and longitude as doubles, status, event, parameters
 * with their type, and a list of recorded locations.
 */
using System.Collections.Generic;

namespace TelvoFen.Shared.Models.Tracking
{
    public class ListenerModel
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string ParameterType { get; set; }
        public string Parameters { get; set; }
        public string DriverId { get; set; }
        public string Status { get; set; }
        public string Event { get; set; }
        public List<LocationsDTO> Locations { get; set; }

    }
}
