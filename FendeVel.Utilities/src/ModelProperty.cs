/*
 * Wraps a single named value in a WPF Freezable so it can hold bindable data, and reports any
 * change to the Value dependency property through INotifyPropertyChanged under the name Value.
 * Name is a plain CLR property, so it reaches copies only through the constructor call in
 * CreateInstanceCore.
 */
using System;
using System.ComponentModel;
using System.Windows;
using MathCore.Annotations;

namespace FendeVel.Utilities
{
    public sealed class ModelProperty : Freezable, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string PropertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));

        #endregion

        #region Value : object - свойство зависимости

        /// <summary>Идентификатор зависимого свойства <see cref="Value"/></summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register
        (
            nameof(Value),
            typeof(object),
            typeof(ModelProperty),
            new PropertyMetadata
            (
                null,
                (d, _) => ((ModelProperty) d).OnPropertyChanged(nameof(Value))
            )
        );

        /// <summary>Хранимое значение</summary>
        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        #endregion

        [NotNull]
        public string Name { get; set; }

        /// <summary>
        /// The parameterless constructor sets Name to a placeholder so that Name is never null, as
        /// its NotNull contract requires.
        /// </summary>
        public ModelProperty() => Name = "noname";

        public ModelProperty([NotNull] string Name) => this.Name = Name ?? throw new ArgumentNullException(nameof(Name));

        public ModelProperty([NotNull] string Name, [CanBeNull] object Value) : this(Name) => this.Value = Value;

        /// <summary>
        /// Freezable cloning starts from this new instance and then copies dependency properties
        /// such as Value; Name is not a dependency property, so it is passed in here.
        /// </summary>
        protected override Freezable CreateInstanceCore() => new ModelProperty(Name);
    }
}
