/*
 * Extension entry points that wrap a view in a CollectionViewShaper<T>. ShapeView takes a
 * sequence's default view, so the shaping applies to the view that direct bindings to that source
 * use.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;

namespace FendeVel.Utilities
{
   [System.Copyright("Sample Author", url = "http://blog.example/2011/11/30/wpf-using-linq-to-shape-data-in-a-collectionview/")]
   public static class CollectionViewShaper
   {
      public static CollectionViewShaper<T> ShapeView<T>(this IEnumerable<T> source) =>
         new CollectionViewShaper<T>(CollectionViewSource.GetDefaultView(source));

      public static CollectionViewShaper<T> Shape<T>(this ICollectionView view) =>
         new CollectionViewShaper<T>(view);
   }
}
