/*
 * Helpers that locate the WPF Window for a UI element and read its native handle for Win32
 * messages.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using JetBrains.Annotations;

namespace FendeVel.Indication.Styles
{
    internal static class LocalExtensions
    {
        public static void ForWindowFromChild([NotNull] this object childDependencyObject, [NotNull] Action<Window> action)
        {
            if (!(childDependencyObject is DependencyObject dependency)) return;
            if (!(dependency.FindVisualParent<Window>() is { } window)) return;
            action(window);
        }

        public static void InvokeAsWindow(this object obj, Action<Window> WindowAction)
        {
            // Only a FrameworkElement whose TemplatedParent is the Window itself qualifies;
            // anything else makes the call a silent no-op.
            if (!(obj is FrameworkElement { TemplatedParent: Window window })) return;
            WindowAction(window);
        }

        public static IntPtr GetWindowHandle(this Window window) => new WindowInteropHelper(window).Handle;
    }
}
