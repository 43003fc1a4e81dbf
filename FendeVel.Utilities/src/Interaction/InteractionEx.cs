using System.Windows;
using Microsoft.Xaml.Behaviors;
using MathCore.Annotations;

namespace FendeVel.Utilities.Interaction
{
    /// <summary>
    /// Lets a style assign whole sets of behaviors and triggers, which the built-in Interaction
    /// collections cannot take from a style setter.
    /// </summary>
    public static class InteractionEx
    {
        [NotNull] public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached(
                "Behaviors",
                typeof(Behaviors),
                typeof(InteractionEx),
                new UIPropertyMetadata(
                    null, 
                    OnPropertyBehaviorsChanged));

        [CanBeNull, ItemNotNull]
        public static Behaviors GetBehaviors([NotNull] DependencyObject obj) => (Behaviors) obj.GetValue(BehaviorsProperty);

        public static void SetBehaviors([NotNull] DependencyObject obj, [CanBeNull] Behaviors value) => obj.SetValue(BehaviorsProperty, value);
        /// <summary>
        /// Adds a clone of each new behavior to the element's own Interaction collection, since a
        /// behavior attaches to one element only and a style shares its set among all its
        /// elements; clearing or replacing the value never removes behaviors added earlier, so
        /// setting it twice attaches both sets.
        /// </summary>
        private static void OnPropertyBehaviorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null) return;
            // The library collection is per element, so the element's behaviors are attached there
            // rather than held in this property.
            var behaviors = Microsoft.Xaml.Behaviors.Interaction.GetBehaviors(d);
            foreach (var behavior in (Behaviors) e.NewValue)
                behaviors.Add((Behavior)behavior.Clone());
        }

        [NotNull] public static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached(
                "Triggers",
                typeof(Triggers),
                typeof(InteractionEx),
                new UIPropertyMetadata(null, OnPropertyTriggersChanged));

        [CanBeNull, ItemNotNull]
        public static Triggers GetTriggers([NotNull] DependencyObject obj) => (Triggers)obj.GetValue(TriggersProperty);

        public static void SetTriggers([NotNull] DependencyObject obj, [CanBeNull] Triggers value) => obj.SetValue(TriggersProperty, value);

        /// <summary>
        /// Same rule as for behaviors: clones of the items are only ever added, and a null value
        /// leaves existing triggers in place.
        /// </summary>
        private static void OnPropertyTriggersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null) return;
            var triggers = Microsoft.Xaml.Behaviors.Interaction.GetTriggers(d);
            foreach (var trigger in (Triggers) e.NewValue)
                triggers.Add((Microsoft.Xaml.Behaviors.TriggerBase)trigger.Clone());
        }
    }
}
