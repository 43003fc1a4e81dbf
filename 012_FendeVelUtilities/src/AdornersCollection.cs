using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace FendeVel.Utilities
{
   public class AdornersCollection : FreezableCollection<ElementAdorner>
   {
      private UIElement f_AdornedElement;

      /// <summary>
      /// Keeps each member adorner bound to the current element as items are added, removed or
      /// replaced.
      /// </summary>
      public AdornersCollection()
      {
         ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
      }

      /// <summary>
      /// Null detaches every current adorner from its adorner layer.
      /// </summary>
      public void SetElement(UIElement AdornedElement)
      {
         f_AdornedElement = AdornedElement;
         foreach (var f in this) f.SetAdornedElement(AdornedElement);
      }

      protected void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         switch (e.Action)
         {
            case NotifyCollectionChangedAction.Add:
               foreach (ElementAdorner f in e.NewItems) f.SetAdornedElement(f_AdornedElement);
               break;
            case NotifyCollectionChangedAction.Remove:
               foreach (ElementAdorner f in e.OldItems) f.SetAdornedElement(null);
               break;
            case NotifyCollectionChangedAction.Replace:
               foreach (ElementAdorner f in e.NewItems) f.SetAdornedElement(f_AdornedElement);
               foreach (ElementAdorner f in e.OldItems) f.SetAdornedElement(null);
               break;
         }
      }

      /// <summary>
      /// The copy targets the same element and holds clones of the adorners. SetElement runs before
      /// AddItems, so each added clone attaches through OnCollectionChanged.
      /// </summary>
      protected override Freezable CreateInstanceCore()
      {
         var result = new AdornersCollection();
         result.SetElement(f_AdornedElement);
         result.AddItems(from f in this select (ElementAdorner)f.Clone());
         return result;
      }
   }
}
