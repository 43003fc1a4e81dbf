// Stand-in for MathCore.Geolocation.GPS (MathCore package): great-circle distance and destination
// point on a spherical Earth (mean radius 6 371 km), the members this program calls.
using System;
using MathCore.Vectors;

namespace MathCore.Geolocation
{
    public static class GPS
    {
        /// <summary>Средний радиус Земли, м</summary>
        private const double EarthRadius = 6371000;

        private const double ToRad = Math.PI / 180;
        private const double ToDeg = 180 / Math.PI;

        /// <summary>Длина дуги большого круга между двумя точками (град), м</summary>
        public static double LengthBetween(double Latitude1, double Longitude1, double Latitude2, double Longitude2)
        {
            var lat1 = Latitude1 * ToRad;
            var lat2 = Latitude2 * ToRad;
            var d_lat = lat2 - lat1;
            var d_lon = (Longitude2 - Longitude1) * ToRad;
            var sin_lat = Math.Sin(d_lat / 2);
            var sin_lon = Math.Sin(d_lon / 2);
            var a = sin_lat * sin_lat + Math.Cos(lat1) * Math.Cos(lat2) * sin_lon * sin_lon;
            return 2 * EarthRadius * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>Длина дуги большого круга между точками (X - долгота, Y - широта), м</summary>
        public static double LengthBetween(ref Vector2D Point1, ref Vector2D Point2) =>
            LengthBetween(Point1.Y, Point1.X, Point2.Y, Point2.X);

        /// <summary>Длина дуги большого круга между точками (X - долгота, Y - широта), м</summary>
        public static double LengthBetween(Vector2D Point1, Vector2D Point2) =>
            LengthBetween(Point1.Y, Point1.X, Point2.Y, Point2.X);

        /// <summary>Точка, удалённая от заданной на Distance метров по начальному курсу Heading (град)</summary>
        /// <returns>Широта и долгота точки, град</returns>
        public static (double Latitude, double Longitude) DestinationPoint(double Latitude, double Longitude, double Heading, double Distance)
        {
            var lat1 = Latitude * ToRad;
            var lon1 = Longitude * ToRad;
            var course = Heading * ToRad;
            var delta = Distance / EarthRadius;
            var lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(delta) + Math.Cos(lat1) * Math.Sin(delta) * Math.Cos(course));
            var lon2 = lon1 + Math.Atan2(Math.Sin(course) * Math.Sin(delta) * Math.Cos(lat1), Math.Cos(delta) - Math.Sin(lat1) * Math.Sin(lat2));
            var lon = (lon2 * ToDeg + 540) % 360 - 180;
            return (lat2 * ToDeg, lon);
        }
    }
}
