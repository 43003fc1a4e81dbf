/*
 * Lets XAML attach a lazily created collection of DataFlow items to any element, where each item
 * copies the value of Source into Target whenever Source changes. This lets one bound value be
 * passed on to another binding.
 */
using System.Windows;

namespace FendeVel.Utilities
{
    public static class DataFlowing
    {
        public static readonly DependencyProperty DataFlowsProperty = DependencyProperty.RegisterAttached(
            "ShadowDataFlows",
            typeof(DataFlowCollection),
            typeof(DataFlowing),
            new FrameworkPropertyMetadata(null));

        public static void SetDataFlows(DependencyObject d, DataFlowCollection v)
        {
            d.SetValue(DataFlowsProperty, v);
        }

        public static DataFlowCollection GetDataFlows(DependencyObject d)
        {
            var flows = (DataFlowCollection)d.GetValue(DataFlowsProperty);
            // The first read stores a new collection on the element, so XAML can add items through
            // the getter and later reads return that same instance.
            if (flows is null) SetDataFlows(d, flows = new DataFlowCollection());
            return flows;
        }
    }

    public class DataFlowCollection : FreezableCollection<DataFlow> { }

    public class DataFlow : Freezable
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
            "Source",
            typeof(object),
            typeof(DataFlow),
            new FrameworkPropertyMetadata(null, (d, e) => ((DataFlow)d).Target = e.NewValue));

        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register(
            "Target",
            typeof(object),
            typeof(DataFlow),
            new FrameworkPropertyMetadata(null));

        public object Source { get => GetValue(SourceProperty); set => SetValue(SourceProperty, value); }

        public object Target { get => GetValue(TargetProperty); set => SetValue(TargetProperty, value); }

        /// <summary>
        /// Freezable requires this factory to create new instances when it clones.
        /// </summary>
        protected override Freezable CreateInstanceCore() => new DataFlow();
    }
}
