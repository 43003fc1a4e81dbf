/*
 * Fits a map view around a set of locations. ZoomToFit takes the latitude and longitude ranges and
 * widens each about its middle with Scale. It measures the latitude range after Mercator
 * projection via Convert, then sets the target zoom and centre. The zoom is the smaller of the two
 * axis fits, so both spans stay visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapControl;
using MathCore.Annotations;

namespace FendeVel.Indication
{
    internal static class MapExtensions
    {
        public static void ZoomToFit([NotNull] this Map map, [NotNull] IEnumerable<Location> Points, double k = 1.2)
        {
            // Materialised once because the sequence is enumerated twice below.
            Points = Points.ToArray();

            var lat_interval = Scale(Points.Select(p => p.Latitude).GetMinMax(), k);
            var lon_interval = Scale(Points.Select(p => p.Longitude).GetMinMax(), k);

            const double resolution = 1.40625;

            var horizontal = map.RenderSize.Width / lon_interval.Length * resolution;
            var vertical = map.RenderSize.Height / Convert(lat_interval, MercatorTransform.LatitudeToY).Length * resolution;
            map.TargetZoomLevel = Math.Min(Math.Log(horizontal, 2), Math.Log(vertical, 2));
            map.TargetCenter = new Location(lat_interval.Middle, lon_interval.Middle);
        }

        [NotNull]
        private static MathCore.Interval Scale([NotNull] this MathCore.Interval I, double k)
        {
            var C = I.Middle;
            // Example: [10, 20] with k = 1.2 gives centre 15 and half-length 6, so [9, 21].
            var L2 = I.Length / 2 * k;
            return new MathCore.Interval(C - L2, I.MinInclude, C + L2, I.MaxInclude);
        }

        [NotNull]
        private static MathCore.Interval Convert([NotNull] this MathCore.Interval I, [NotNull] Func<double, double> converter) =>
            new MathCore.Interval(converter(I.Min), I.MinInclude, converter(I.Max), I.MaxInclude);
    }
}
