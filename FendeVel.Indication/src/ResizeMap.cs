/*
 * Zooms the parent Map to fit a trajectory when a MapPolyline gets one as its DataContext. The
 * behavior waits until the map has a positive render size, fits the view with a 1.2 factor, then
 * unsubscribes itself so the fit runs once per attachment.
 */
using MapControl;
using FendeVel.Indication.Models;
using System;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace FendeVel.Indication
{
    internal class ResizeMap : Behavior<MapPolyline>
    {
        protected override void OnAttached()
        {
            AssociatedObject.DataContextChanged += OnDataContextChanged;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.DataContextChanged -= OnDataContextChanged;
        }

        /// <summary>
        /// The returned task is not awaited here; it is handed to TraceExceptions.
        /// </summary>
        private void OnDataContextChanged(object Sender, DependencyPropertyChangedEventArgs E) => ZoomToFit(Sender).TraceExceptions();

        private async Task ZoomToFit(object Sender)
        {
            if (!(Sender is MapPolyline polyline) 
                || !(polyline.DataContext is TraectoryData traectory)
                || !(VisualTreeHelperExtensions.FindLogicalParent<Map>(polyline) is { } parent))
                return;

            // Polls up to 10 times; once the size is positive the remaining passes skip the delay,
            // so the wait tops out near one second.
            for (var i = 0; i < 10; i++)
            {
                if (!(parent is null) && parent.RenderSize is { Width: > 0, Height: > 0 }) continue;
                await Task.Delay(100);
            }

            if (parent is null || parent.RenderSize is not { Width: > 0, Height: > 0 })
                return;

            OnDetaching();
            parent.ZoomToFit(traectory, 1.2);
        }
    }
}
