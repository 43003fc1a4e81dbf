using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace FendeVel.Utilities
{
   public class AdornersCollection : FreezableCollection<ElementAdorner>
   {
      private UIElement f_AdornedElement;
      // The members as of the last change: a Reset (from Clear) carries no removed items.
      private ElementAdorner[] f_Items = { };

      /// <summary>
      /// Keeps each member adorner bound to the current element as items are added, removed,
      /// replaced or cleared.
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
            case NotifyCollectionChangedAction.Reset:
               foreach (var f in f_Items) f.SetAdornedElement(null);
               break;
         }
         f_Items = this.ToArray();
      }

      /// <summary>
      /// The copy targets the same element; the base copy step then fills it with clones of the
      /// adorners, each attaching itself as it is cloned (see CornerCircleElementAdorner).
      /// </summary>
      protected override Freezable CreateInstanceCore()
      {
         var result = new AdornersCollection();
         result.SetElement(f_AdornedElement);
         return result;
      }
   }
}
