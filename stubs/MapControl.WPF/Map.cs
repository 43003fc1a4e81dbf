// Stand-in for XAML Map Control's MapControl.Map (MapControl.WPF package). A plain stand-in: a panel
// that keeps the view (centre, zoom level and their targets) and lays its children over each other;
// it draws no tiles.
using System;
using System.Windows;
using System.Windows.Controls;

namespace MapControl
{
    public class Map : Panel
    {
        public static readonly DependencyProperty CenterProperty = DependencyProperty.Register(
            nameof(Center), typeof(Location), typeof(Map),
            new FrameworkPropertyMetadata(new Location(), FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty TargetCenterProperty = DependencyProperty.Register(
            nameof(TargetCenter), typeof(Location), typeof(Map),
            new PropertyMetadata(new Location(), (d, e) => ((Map)d).Center = (Location)e.NewValue));

        public static readonly DependencyProperty ZoomLevelProperty = DependencyProperty.Register(
            nameof(ZoomLevel), typeof(double), typeof(Map),
            new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.AffectsArrange, null, CoerceZoomLevel));

        public static readonly DependencyProperty TargetZoomLevelProperty = DependencyProperty.Register(
            nameof(TargetZoomLevel), typeof(double), typeof(Map),
            new PropertyMetadata(1d, (d, e) => ((Map)d).ZoomLevel = (double)e.NewValue, CoerceZoomLevel));

        public double MinZoomLevel { get; set; } = 1;

        public double MaxZoomLevel { get; set; } = 19;

        /// <summary>Центр карты</summary>
        public Location Center { get => (Location)GetValue(CenterProperty); set => SetValue(CenterProperty, value); }

        /// <summary>Целевой центр карты (здесь устанавливается сразу, без анимации)</summary>
        public Location TargetCenter { get => (Location)GetValue(TargetCenterProperty); set => SetValue(TargetCenterProperty, value); }

        /// <summary>Масштаб карты</summary>
        public double ZoomLevel { get => (double)GetValue(ZoomLevelProperty); set => SetValue(ZoomLevelProperty, value); }

        /// <summary>Целевой масштаб карты (здесь устанавливается сразу, без анимации)</summary>
        public double TargetZoomLevel { get => (double)GetValue(TargetZoomLevelProperty); set => SetValue(TargetZoomLevelProperty, value); }

        private static object CoerceZoomLevel(DependencyObject d, object v)
        {
            var map = (Map)d;
            var zoom = (double)v;
            return double.IsNaN(zoom) ? map.MinZoomLevel : Math.Min(Math.Max(zoom, map.MinZoomLevel), map.MaxZoomLevel);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren)
                child.Measure(availableSize);
            return new Size();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in InternalChildren)
                child.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
