// Stand-in for XAML Map Control's MapControl.Location (MapControl.WPF package): a geographic point.
using System;

namespace MapControl
{
    /// <summary>Географическая точка: широта и долгота в градусах</summary>
    public class Location
    {
        public double Latitude { get; }

        public double Longitude { get; }

        public Location(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90), 90);
            Longitude = longitude;
        }
    }
}
