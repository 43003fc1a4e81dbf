/*
 * Base for freezable adorner items. SetAdornedElement creates the subclass's adorner on the
 * element's adorner layer, and Visible adds or removes that adorner on the layer without
 * recreating it.
 */
using System.Windows;
using System.Windows.Documents;

namespace FendeVel.Utilities
{
   public abstract class ElementAdorner : Freezable
   {
      private AdornerLayer f_AdornerLayer;
      private Adorner f_Adorner;
      public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(ElementAdorner), new PropertyMetadata(true,
         (s, e) => ((ElementAdorner)s).OnVisibleChanged((bool)e.NewValue)));
      protected abstract Adorner CreateAdorner(UIElement element);
      protected UIElement AdornedElement { get; private set; }

      private void OnVisibleChanged(bool NewVisibleState)
      {
         if (NewVisibleState) f_AdornerLayer?.Add(f_Adorner);
         else f_AdornerLayer?.Remove(f_Adorner);
      }
      public bool Visible
      {
         get => (bool)GetValue(VisibleProperty);
         set => SetValue(VisibleProperty, value);
      }

      public void SetAdornedElement(UIElement element)
      {
         // The previous adorner comes off the old layer first, so moving to another element or to
         // null leaves no stale drawing.
         f_AdornerLayer?.Remove(f_Adorner);
         AdornedElement = element;
         f_AdornerLayer = element == null ? null : AdornerLayer.GetAdornerLayer(AdornedElement);
         // There is no layer when the element is null or has no adorner layer above it, so no
         // adorner is created then.
         if (f_AdornerLayer is null) return;
         f_Adorner = CreateAdorner(element);
         // A hidden adorner is created but joins the layer only when Visible turns true.
         if (Visible) f_AdornerLayer.Add(f_Adorner);
      }
   }
}
