/*
 * Element adorner that draws a corner circle through CornerCircleAdorner. A clone attaches itself
 * to the same element, so each copy places its own adorner.
 */
using FendeVel.Utilities.Adorners;
using System.Windows;
using System.Windows.Documents;

namespace FendeVel.Utilities
{
   public class CornerCircleElementAdorner : ElementAdorner
   {
      protected override Freezable CreateInstanceCore()
      {
         var result = new CornerCircleElementAdorner();
         result.SetAdornedElement(AdornedElement);
         return result;
      }
      protected override Adorner CreateAdorner(UIElement element) => new CornerCircleAdorner(element);
   }
}
