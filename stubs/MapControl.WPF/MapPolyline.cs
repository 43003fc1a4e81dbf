// Stand-in for XAML Map Control's MapControl.MapPolyline (MapControl.WPF package). A plain stand-in:
// it keeps its locations and draws them as a red line in an equirectangular view of their own extent
// (no map projection or tiles).
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MapControl
{
    public class MapPolyline : FrameworkElement
    {
        public static readonly DependencyProperty LocationsProperty = DependencyProperty.Register(
            nameof(Locations), typeof(IEnumerable<Location>), typeof(MapPolyline),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>Точки линии</summary>
        public IEnumerable<Location> Locations { get => (IEnumerable<Location>)GetValue(LocationsProperty); set => SetValue(LocationsProperty, value); }

        protected override void OnRender(DrawingContext dc)
        {
            var points = Locations?.ToArray();
            if (points is not { Length: > 1 } || ActualWidth <= 0 || ActualHeight <= 0) return;
            double lat_min = points.Min(p => p.Latitude), lat_max = points.Max(p => p.Latitude);
            double lon_min = points.Min(p => p.Longitude), lon_max = points.Max(p => p.Longitude);
            var scale = System.Math.Min(ActualWidth / System.Math.Max(lon_max - lon_min, 1e-9), ActualHeight / System.Math.Max(lat_max - lat_min, 1e-9));
            Point ToPoint(Location l) => new Point((l.Longitude - lon_min) * scale, (lat_max - l.Latitude) * scale);
            var geometry = new StreamGeometry();
            using (var ctx = geometry.Open())
            {
                ctx.BeginFigure(ToPoint(points[0]), false, false);
                ctx.PolyLineTo(points.Skip(1).Select(ToPoint).ToList(), true, false);
            }
            geometry.Freeze();
            dc.DrawGeometry(null, new Pen(Brushes.Red, 2), geometry);
        }
    }
}
