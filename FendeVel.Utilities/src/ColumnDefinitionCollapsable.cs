/*
 * Grid column that collapses without losing its sizes. While Visible is false, coercion reports
 * zero for Width and MinWidth, and changing Visible re-runs coercion so the stored values return.
 */
using System.Windows;
using System.Windows.Controls;

namespace FendeVel.Utilities
{
   public class ColumnDefinitionCollapsable : ColumnDefinition
   {
      static ColumnDefinitionCollapsable()
      {
         // The default width is one star. For example, Width 2* with Visible false yields 0, and
         // returns to 2* once Visible is true.
         WidthProperty.OverrideMetadata(typeof(ColumnDefinitionCollapsable), new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), null, (d, v) => ((ColumnDefinitionCollapsable)d).Visible ? v : new GridLength(0)));
         MinWidthProperty.OverrideMetadata(typeof(ColumnDefinitionCollapsable), new FrameworkPropertyMetadata(0.0, null, (d, v) => ((ColumnDefinitionCollapsable)d).Visible ? v : 0.0));
      }

      public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(ColumnDefinitionCollapsable), new PropertyMetadata(true, OnVisibleChanged));

      private static void OnVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         d.CoerceValue(WidthProperty);
         d.CoerceValue(MinWidthProperty);
      }

      public bool Visible
      {
         get { return (bool)GetValue(VisibleProperty); }
         set { SetValue(VisibleProperty, value); }
      }
   }
}
