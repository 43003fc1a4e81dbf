// Stand-in for XAML Map Control's MapControl.Location (MapControl.WPF package): a geographic point.
using System;
using System.Globalization;

namespace MapControl
{
    /// <summary>Географическая точка: широта и долгота в градусах</summary>
    public class Location : IEquatable<Location>
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public Location() { }

        public Location(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90), 90);
            Longitude = longitude;
        }

        public bool Equals(Location other) => other is not null && Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude);

        public override bool Equals(object obj) => Equals(obj as Location);

        public override int GetHashCode() => Latitude.GetHashCode() * 397 ^ Longitude.GetHashCode();

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0:F5},{1:F5}", Latitude, Longitude);
    }
}
