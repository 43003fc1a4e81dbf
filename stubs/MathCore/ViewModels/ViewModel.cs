// Stand-in for MathCore's MathCore.ViewModels.ViewModel: an INotifyPropertyChanged base with Set(ref ...),
// and property-dependency notices declared by [DependencyOn] / [AffectsThe].
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace MathCore.ViewModels
{
    /// <summary>Base view model: raises PropertyChanged, then the notices of the properties that depend on it</summary>
    public abstract class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised when a property change asks that command states be re-queried</summary>
        public static event EventHandler CommandsStateUpdateRequested;

        /// <summary>Property name -> names of the properties whose notices follow it</summary>
        private readonly Dictionary<string, List<string>> _Dependencies;

        protected ViewModel() : this(true) { }

        protected ViewModel(bool CheckDependencies)
        {
            if (CheckDependencies) _Dependencies = GetDependencies(GetType());
        }

        private static readonly Dictionary<Type, Dictionary<string, List<string>>> __DependenciesCache = new();

        private static Dictionary<string, List<string>> GetDependencies(Type type)
        {
            lock (__DependenciesCache)
            {
                if (__DependenciesCache.TryGetValue(type, out var cached)) return cached;
                var result = new Dictionary<string, List<string>>();
                void Add(string source, string target)
                {
                    if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(target) || source == target) return;
                    if (!result.TryGetValue(source, out var list)) result[source] = list = new List<string>();
                    if (!list.Contains(target)) list.Add(target);
                }
                foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    foreach (DependencyOnAttribute a in property.GetCustomAttributes(typeof(DependencyOnAttribute), true))
                        Add(a.Name, property.Name);
                    foreach (AffectsTheAttribute a in property.GetCustomAttributes(typeof(AffectsTheAttribute), true))
                        Add(property.Name, a.Name);
                }
                __DependenciesCache[type] = result;
                return result;
            }
        }

        /// <summary>Raises PropertyChanged for the property and, transitively, for those that depend on it</summary>
        [MathCore.Annotations.NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string PropertyName = null, bool UpdateCommandsState = false)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
            if (UpdateCommandsState) CommandsStateUpdateRequested?.Invoke(this, EventArgs.Empty);
            if (_Dependencies is null || PropertyName is null || _Dependencies.Count == 0) return;
            var raised = new HashSet<string> { PropertyName };
            var queue = new Queue<string>();
            queue.Enqueue(PropertyName);
            while (queue.Count > 0)
                if (_Dependencies.TryGetValue(queue.Dequeue(), out var dependents))
                    foreach (var name in dependents)
                        if (raised.Add(name))
                        {
                            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
                            queue.Enqueue(name);
                        }
        }

        /// <summary>Sets the field; when the value changed, raises the change notice and returns true</summary>
        [MathCore.Annotations.NotifyPropertyChangedInvocator]
        protected virtual bool Set<T>(ref T field, T value, [CallerMemberName] string PropertyName = null)
        {
            if (Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(PropertyName);
            return true;
        }
    }

    /// <summary>The marked property changes when the named property changes</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class DependencyOnAttribute : Attribute
    {
        public string Name { get; }
        public DependencyOnAttribute(string Name) => this.Name = Name;
    }

    /// <summary>A change of the marked property changes the named property</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class AffectsTheAttribute : Attribute
    {
        public string Name { get; }
        public AffectsTheAttribute(string Name) => this.Name = Name;
    }
}
