/*
 * Builds a WPF binding from a parameter name. The path has the form
 * ContainerName[ParameterName].ParameterPropertyName, so the defaults give Parameter[Speed].Value
 * for "Speed". The target property type is read first, so bool targets with no Converter of their
 * own get the shared 0.5 converter.
 */
using MathCore.Annotations;

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace FendeVel.Indication
{
    class Parameter : MarkupExtension
    {
        public string ContainerName { get; set; } = "Parameter";

        public string ParameterName { get; set; }

        public string ParameterPropertyName { get; set; } = "Value";

        public IValueConverter Converter { get; set; }

        private static readonly IValueConverter __ToBool = new FendeVel.Utilities.Converters.GreateThen(0.5);

        public BindingMode Mode { get; set; } = BindingMode.Default;

        public Parameter([NotNull] string ParameterName) => this.ParameterName = ParameterName;

        public override object ProvideValue(IServiceProvider sp)
        {
            var propertyType = GetPropertyType(sp);
            // An explicit Converter always wins; otherwise only bool targets get __ToBool, and
            // every other target gets no converter.
            var converter = Converter ?? (propertyType == typeof(bool) ? __ToBool : null);
            var path = new PropertyPath($"{ContainerName}[{ParameterName}].{ParameterPropertyName}");
            var binding = new Binding
            {
                Path = path,
                Converter = converter,
                Mode = Mode,
            };
            // The null checks leave the Binding's own defaults untouched when an option was never
            // set.
            if (StringFormat != null)
                binding.StringFormat = StringFormat;
            if (FallbackValue != null)
                binding.FallbackValue = FallbackValue;
            if (TargetNullValue != null)
                binding.TargetNullValue = TargetNullValue;
            return binding.ProvideValue(sp);
        }

        /// <summary>
        /// Assigning a DefaultValue fills both FallbackValue and TargetNullValue.
        /// </summary>
        public object DefaultValue { set => FallbackValue = TargetNullValue = value; }

        public string StringFormat { get; set; }

        public object FallbackValue { get; set; }

        public object TargetNullValue { get; set; }

        private static Type GetPropertyType(IServiceProvider sp)
        {
            var targetProvider = (IProvideValueTarget)sp.GetService(typeof(IProvideValueTarget));
            // If the target is not a DependencyProperty, this returns the type of the target
            // member object itself, so the bool test above cannot match.
            return (targetProvider.TargetProperty as DependencyProperty)?.PropertyType ?? targetProvider.TargetProperty.GetType();
        }
    }
}
