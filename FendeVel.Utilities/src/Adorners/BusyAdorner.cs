/*
 * Draws a busy marker over a framework element: four small translucent green circles outlined in
 * navy, set around its centre and turned by 45 degrees.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace FendeVel.Utilities.Adorners
{
    public class BusyAdorner : Adorner
    {
        public BusyAdorner(UIElement element) : base(element) { }

        protected override void OnRender(DrawingContext drawing)
        {
            // Only a FrameworkElement has ActualWidth and ActualHeight, so other elements get
            // nothing drawn.
            if (!(AdornedElement is FrameworkElement element)) return;
            var rect = new Rect(0, 0, element.ActualWidth, element.ActualHeight);
            var brush = new SolidColorBrush(Colors.Green) { Opacity = 0.2 };
            var pen = new Pen(new SolidColorBrush(Colors.Navy), 1.5);

            var ox = rect.Width / 2;
            var oy = rect.Height / 2;
            var ox1 = ox - 15;
            var ox2 = ox + 15;
            var oy1 = oy - 15;
            var oy2 = oy + 15;

            // Rotating about the centre moves the square's corners onto the axes, so offset
            // (-15,-15) lands about 21.2 units straight above the centre.
            drawing.PushTransform(new RotateTransform(45, ox, oy));

            drawing.DrawEllipse(brush, pen, new Point(ox1, oy1), 5, 5);
            drawing.DrawEllipse(brush, pen, new Point(ox2, oy1), 5, 5);
            drawing.DrawEllipse(brush, pen, new Point(ox2, oy2), 5, 5);
            drawing.DrawEllipse(brush, pen, new Point(ox1, oy2), 5, 5);
        }
    }
}
