/*
 * Plain holder for one observation's latitude, longitude, elevation and speed, stored as doubles
 * with no checks or unit conversion.
 */
namespace GpsCycleComputer.Engine
{
    public class Observation
    {
        private double _lat;

        public double Lat
        {
            get { return _lat; }
            set { _lat = value; }
        }

        private double _lng;

        public double Lng
        {
            get { return _lng; }
            set { _lng = value; }
        }

        private double _elevation;

        public double Elevation
        {
            get { return _elevation; }
            set { _elevation = value; }
        }

        private double _speed;

        public double Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }
    }
}
