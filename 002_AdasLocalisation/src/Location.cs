/*
 * Plain container for one pose: planar x, y and yaw, together with latitude and longitude.
 */
using obu_lcm;

namespace Adas.Localisation
{
    public class Location
    {
        public double x;
        public double y;
        public double yaw;

        public double lat;
        public double lon;

        public Location()
        {

        }
    }
}
