// Stand-in for XAML Map Control's MapControl.MercatorTransform (MapControl.WPF package):
// the spherical Mercator projection in degrees, as the map's tile grid uses it.
using System;

namespace MapControl
{
    public static class MercatorTransform
    {
        /// <summary>Широта (градусы) → координата Y Меркатора (градусы)</summary>
        public static double LatitudeToY(double latitude)
        {
            if (latitude <= -90d) return double.NegativeInfinity;
            if (latitude >= 90d) return double.PositiveInfinity;
            return Math.Log(Math.Tan((latitude + 90d) * Math.PI / 360d)) / Math.PI * 180d;
        }
    }
}
