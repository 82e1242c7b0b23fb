/*
 * Computes the great-circle distance in metres between two points given in degrees, using the
 * spherical law of cosines.
 */
namespace GpsCycleComputer.Utils
{
    public class DistanceCalcs
    {
        public static double DistanceInMetres(double lat1, double lon1, double lat2, double lon2)
        {
            if ((lat1 == lat2) && (lon1 == lon2))
            {
                return 0;
            }
            else
            {
                double theta = lon1 - lon2;
                double dist = System.Math.Sin(deg2rad(lat1)) * System.Math.Sin(deg2rad(lat2))
                    + System.Math.Cos(deg2rad(lat1)) * System.Math.Cos(deg2rad(lat2)) * System.Math.Cos(deg2rad(theta));
                dist = System.Math.Acos(dist);
                // Rounding can push the cosine just above 1 for near-identical points, and Acos
                // then returns NaN; such pairs count as 0 metres.
                if (double.IsNaN(dist))
                {
                    return 0;
                }
                dist = rad2deg(dist);
                // Degrees times 60 gives nautical miles, and times 1.1515 statute miles: one
                // degree of latitude apart gives 69.09 miles, about 111,190 m.
                dist = dist * 60 * 1.1515;
                dist = dist * 1609.344; // to metres
                return dist;
            }
        }
        private static double deg2rad(double deg)
        {
            return (deg * System.Math.PI / 180.0);
        }
        private static double rad2deg(double rad)
        {
            return (rad / System.Math.PI * 180.0);
        }
    }
}
