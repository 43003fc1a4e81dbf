// Stand-in for members of the MathCore.WPF package (not served here) that FendeVel.Indication (003)
// calls: the visual/logical tree helpers (System.Windows.VisualTreeHelperExtensions), and the
// namespaces 003 imports without calling a member of them (MathCore.WPF, MathCore.WPF.ViewModels,
// MathCore.WPF.ViewModels.Animations).
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace System.Windows
{
    public static class VisualTreeHelperExtensions
    {
        /// <summary>Ближайший предок указанного типа в визуальном дереве (или null)</summary>
        public static T FindVisualParent<T>(this DependencyObject obj) where T : class
        {
            for (var parent = GetVisualParent(obj); parent != null; parent = GetVisualParent(parent))
                if (parent is T result) return result;
            return null;
        }

        /// <summary>Ближайший предок указанного типа в логическом дереве (или null)</summary>
        public static T FindLogicalParent<T>(this DependencyObject obj) where T : class
        {
            for (var parent = GetLogicalParent(obj); parent != null; parent = GetLogicalParent(parent))
                if (parent is T result) return result;
            return null;
        }

        private static DependencyObject GetVisualParent(DependencyObject obj) => obj switch
        {
            null => null,
            Visual or Visual3D => VisualTreeHelper.GetParent(obj) ?? LogicalTreeHelper.GetParent(obj),
            _ => LogicalTreeHelper.GetParent(obj)
        };

        private static DependencyObject GetLogicalParent(DependencyObject obj) => obj switch
        {
            null => null,
            _ => LogicalTreeHelper.GetParent(obj) ?? (obj is Visual or Visual3D ? VisualTreeHelper.GetParent(obj) : null)
        };
    }
}

namespace MathCore.WPF
{
    // Imported by 003 (SpeedControl, PointsControl); no member of it is called there.
    internal static class IndicationNamespaceMarker { }
}

namespace MathCore.WPF.ViewModels
{
    // Imported by 003 (PropertiesWindow); no member of it is called there.
    internal static class IndicationNamespaceMarker { }
}

namespace MathCore.WPF.ViewModels.Animations
{
    // Imported by 003 (IndicatorViewModel); no member of it is called there.
    internal static class IndicationNamespaceMarker { }
}
