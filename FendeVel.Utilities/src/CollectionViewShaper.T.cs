/*
 * Holds a collection view for items of type T and rejects a null view at construction.
 */
using System;
using System.ComponentModel;

namespace FendeVel.Utilities
{
   /// <summary>Формирователь представления коллекции</summary>
   public class CollectionViewShaper<T>
   {
      /// <summary>Формируемое представление</summary>
      public ICollectionView View { get; }

      public CollectionViewShaper(ICollectionView View) => this.View = View ?? throw new ArgumentNullException(nameof(View));
   }
}
