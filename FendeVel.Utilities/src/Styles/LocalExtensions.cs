/*
 * Finds the nearest Window ancestor of an object in the visual tree and runs an action on it.
 */
using System;
using System.Windows;
using System.Windows.Media;
// ReSharper disable once CheckNamespace

namespace FendeVel.Utilities.Styles {
    internal static class LocalExtensions {
        public static void ForWindowFromChild(this object ChildDependencyObject, Action<Window> action) {
            var dp = ChildDependencyObject as DependencyObject;
            // The action is skipped for input that is not a DependencyObject, or when no ancestor
            // is a Window. The start object itself is never checked.
            while(dp is not null && VisualTreeHelper.GetParent(dp) is { } parent) {
                if(parent is Window window) {
                    action(window);
                    break;
                }
                else dp = parent;
            }
        }
    }
}
