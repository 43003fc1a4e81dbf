/*
 * Exposes an attached adorner collection. Assigning one detaches the previous collection and binds
 * the new one's adorners to the target, or to null when the target is not a UIElement.
 */
using System.Windows;

namespace FendeVel.Utilities
{
   /// <summary>Describes possibilities to draw some figure at top of specified UIElement</summary>
   public static class AdornerControl
   {
      public static void SetAdorners(DependencyObject element, AdornersCollection value)
      {
         element.SetValue(AdornersProperty, value);
      }
      public static AdornersCollection GetAdorners(DependencyObject element)
      {
         // Creates and stores an empty collection on first read, so markup can add adorners
         // without declaring one.
         if (!(element.GetValue(AdornersProperty) is AdornersCollection result)) SetAdorners(element, result = new AdornersCollection());
         return result;
      }

      public static readonly DependencyProperty AdornersProperty = DependencyProperty.RegisterAttached("AdornersShadow", typeof(AdornersCollection), typeof(AdornerControl), new PropertyMetadata(null,
         (s, e) =>
         {
            (e.OldValue as AdornersCollection)?.SetElement(null);
            (e.NewValue as AdornersCollection)?.SetElement(s as UIElement);
         }));
   }
}
