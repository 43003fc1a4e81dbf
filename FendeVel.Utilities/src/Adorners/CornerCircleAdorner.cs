/*
 * Marks the four corners of an element with translucent green circles of radius 5 outlined in
 * navy.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace FendeVel.Utilities.Adorners
{
    public class CornerCircleAdorner : Adorner
    {
        public CornerCircleAdorner(UIElement element) : base(element) { }

        protected override void OnRender(DrawingContext context)
        {
            // Size comes from DesiredSize, not the rendered size; each circle is centred on a
            // corner, so most of it lies outside.
            var rect  = new Rect(AdornedElement.DesiredSize);
            var brush = new SolidColorBrush(Colors.Green) { Opacity = 0.2 };
            var pen   = new Pen(new SolidColorBrush(Colors.Navy), 1.5);
            context.DrawEllipse(brush, pen, rect.TopLeft,     5, 5);
            context.DrawEllipse(brush, pen, rect.TopRight,    5, 5);
            context.DrawEllipse(brush, pen, rect.BottomLeft,  5, 5);
            context.DrawEllipse(brush, pen, rect.BottomRight, 5, 5);
        }
    }
}
