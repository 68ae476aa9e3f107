/*
 * Parses a "latitude,longitude" string into degrees and measures the great-circle distance to
 * another point with the haversine formula, on a sphere of radius 6371 km.
 */
using System;
using System.Globalization;

namespace Zallavio.SearchEngine.Search
{
    /// <summary>
    /// A point distances are measured from.
    /// </summary>
    public interface ISortOrigin
    {
        double DistanceTo(Coordinates other);
    }

    /// <summary>
    /// A latitude and longitude in degrees, read from "latitude,longitude".
    /// </summary>
    public class Coordinates : ISortOrigin
    {
        private const double EarthRadiusKm = 6371.0;

        public Coordinates(string latitudeLongitude)
        {
            // Only the first two comma-separated parts are read. A string with no comma throws
            // IndexOutOfRangeException, and the invariant culture makes '.' the decimal separator.
            string[] parts = latitudeLongitude.Split(',');
            Latitude = double.Parse(parts[0].Trim(), CultureInfo.InvariantCulture);
            Longitude = double.Parse(parts[1].Trim(), CultureInfo.InvariantCulture);
        }

        public double Latitude { get; }

        public double Longitude { get; }

        /// <summary>
        /// Great-circle distance in kilometres.
        /// </summary>
        public double DistanceTo(Coordinates other)
        {
            double lat1 = Latitude * Math.PI / 180, lat2 = other.Latitude * Math.PI / 180;
            double dLat = lat2 - lat1, dLon = (other.Longitude - Longitude) * Math.PI / 180;
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            // Min(1, …) keeps rounding from pushing Asin out of its range. Example: (0,0) to (0,1)
            // gives h ≈ 7.615e-5 and about 111.19 km.
            return 2 * EarthRadiusKm * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }
    }
}
