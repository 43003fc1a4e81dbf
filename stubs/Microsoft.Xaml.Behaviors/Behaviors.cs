// Stand-in for the Microsoft.Xaml.Behaviors package: behaviors and triggers attach to and detach from
// their element through the per-element collections of Interaction.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>Something that can be attached to one DependencyObject at a time</summary>
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }
        void Attach(DependencyObject obj);
        void Detach();
    }

    public abstract class Behavior : System.Windows.Media.Animation.Animatable, IAttachedObject
    {
        private readonly Type _AssociatedType;
        private DependencyObject _AssociatedObject;

        internal Behavior(Type AssociatedType) => _AssociatedType = AssociatedType;

        protected DependencyObject AssociatedObject => _AssociatedObject;
        DependencyObject IAttachedObject.AssociatedObject => _AssociatedObject;

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }

        public void Attach(DependencyObject obj)
        {
            if (ReferenceEquals(obj, _AssociatedObject)) return;
            if (_AssociatedObject != null) throw new InvalidOperationException("Behavior is already attached to another element");
            if (obj != null && !_AssociatedType.IsInstanceOfType(obj))
                throw new InvalidOperationException($"{GetType().Name} cannot be attached to {obj.GetType().Name}: {_AssociatedType.Name} expected");
            _AssociatedObject = obj;
            OnAttached();
        }

        public void Detach()
        {
            if (_AssociatedObject is null) return;
            OnDetaching();
            _AssociatedObject = null;
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T)) { }

        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    /// <summary>A trigger: attached like a behavior</summary>
    public abstract class TriggerBase : System.Windows.Media.Animation.Animatable, IAttachedObject
    {
        private DependencyObject _AssociatedObject;

        DependencyObject IAttachedObject.AssociatedObject => _AssociatedObject;

        /// <summary>
        /// Unlike the library's TriggerBase, this stub has no Actions, no type check and no
        /// OnAttached or OnDetaching calls; Attach and Detach only record the element.
        /// </summary>
        public void Attach(DependencyObject obj)
        {
            if (ReferenceEquals(obj, _AssociatedObject)) return;
            if (_AssociatedObject != null) throw new InvalidOperationException("Trigger is already attached to another element");
            _AssociatedObject = obj;
        }

        public void Detach() => _AssociatedObject = null;

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    /// <summary>Collection owned by one element: items added are attached to it, items removed are detached</summary>
    public abstract class AttachableCollection<T> : ObservableCollection<T>, IAttachedObject where T : IAttachedObject
    {
        private DependencyObject _AssociatedObject;

        public DependencyObject AssociatedObject => _AssociatedObject;

        public void Attach(DependencyObject obj)
        {
            if (ReferenceEquals(obj, _AssociatedObject)) return;
            if (_AssociatedObject != null) throw new InvalidOperationException("Collection is already attached");
            _AssociatedObject = obj;
            foreach (var item in this) item.Attach(obj);
        }

        public void Detach()
        {
            foreach (var item in this) item.Detach();
            _AssociatedObject = null;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (T item in e.OldItems) item.Detach();
            // The library throws when an item already in the collection is added again; this stub
            // attaches it again, and Attach returns early for the same element.
            if (e.NewItems != null && _AssociatedObject != null)
                foreach (T item in e.NewItems) item.Attach(_AssociatedObject);
            base.OnCollectionChanged(e);
        }

        protected override void ClearItems()
        {
            foreach (var item in this) item.Detach();
            base.ClearItems();
        }
    }

    public sealed class BehaviorCollection : AttachableCollection<Behavior> { }

    public sealed class TriggerCollection : AttachableCollection<TriggerBase> { }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new FrameworkPropertyMetadata(null));

        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new FrameworkPropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            if (obj is null) throw new ArgumentNullException(nameof(obj));
            if (obj.GetValue(BehaviorsProperty) is BehaviorCollection behaviors) return behaviors;
            behaviors = new BehaviorCollection();
            obj.SetValue(BehaviorsProperty, behaviors);
            behaviors.Attach(obj);
            return behaviors;
        }

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            if (obj is null) throw new ArgumentNullException(nameof(obj));
            if (obj.GetValue(TriggersProperty) is TriggerCollection triggers) return triggers;
            triggers = new TriggerCollection();
            obj.SetValue(TriggersProperty, triggers);
            triggers.Attach(obj);
            return triggers;
        }
    }
}
