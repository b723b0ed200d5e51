/*
 * The details of a Google place, as the API passes them on: where it lies.
 */
namespace TelvoFen.Shared.Models.Google
{
    public class GooglePlaceDetailModel
    {
        public PlaceResult Result { get; set; }

        public class PlaceResult
        {
            public PlaceGeometry Geometry { get; set; }
        }

        public class PlaceGeometry
        {
            public PlaceLocation Location { get; set; }
        }

        public class PlaceLocation
        {
            public double Lat { get; set; }
            public double Lng { get; set; }
        }
    }
}
