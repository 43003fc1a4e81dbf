/*
 * Builds FendeVelContext instances from a settable connection name and lists the numeric Flight
 * properties for display. GetFlightProperties filters Flight's public properties through IsNumeric
 * and wraps each one kept in a FlightProperty. Each FlightProperty holds the property's name and a
 * localized label.
 */
using System.Linq;
using System.Reflection;
using MathCore.Annotations;
using FendeVel.Database.Identity;

namespace FendeVel.Database
{
    public static class WELVOTECDatabase
    {
        private static string __ConnectionName = "MSSQLLocalDB";
        public static string ConnectionName
        {
            get => __ConnectionName;
            set => __ConnectionName = value;
        }

        /// <summary>
        /// A null argument falls back to ConnectionName, which starts as MSSQLLocalDB.
        /// </summary>
        public static FendeVelContext GetContext(string connection = null) => new FendeVelContext(connection ?? ConnectionName);

        /// <summary>
        /// Booleans count as numeric here, and so do enums, because GetTypeCode reports an enum's
        /// underlying integer type. Nullable&lt;T&gt; counts when T does, checked recursively,
        /// while strings, DateTime and other objects do not.
        /// </summary>
        private static bool IsNumeric(System.Type type)
        {
            switch (System.Type.GetTypeCode(type))
            {
                case System.TypeCode.Boolean:
                case System.TypeCode.SByte:
                case System.TypeCode.Byte:
                case System.TypeCode.Int16:
                case System.TypeCode.UInt16:
                case System.TypeCode.Int32:
                case System.TypeCode.UInt32:
                case System.TypeCode.Int64:
                case System.TypeCode.UInt64:
                case System.TypeCode.Single:
                case System.TypeCode.Double:
                case System.TypeCode.Decimal: return true;
                case System.TypeCode.Object: return type.IsGenericType
                    && (type.GetGenericTypeDefinition() == typeof(System.Nullable<>))
                    && IsNumeric(System.Nullable.GetUnderlyingType(type));
                default: return false;
            }
        }

        /// <summary>
        /// Leaves out the key and the two airport foreign keys, so only measured values remain.
        /// </summary>
        public static FlightProperty[] GetFlightProperties() => typeof(Flight).GetProperties()
                                                                    .Where(property => property.Name != nameof(Flight.FlightId)
                                                                        && property.Name != nameof(Flight.TakeoffAirport_AirportId)
                                                                        && property.Name != nameof(Flight.LandingAirport_AirportId)
                                                                        && IsNumeric(property.PropertyType))
                                                                   .Select(property => new FlightProperty(property))
                                                                   .ToArray();
    }

    public class FlightProperty
    {
        public string PropertyName { get; }

        public string DisplayName { get; }

        public FlightProperty([NotNull] MemberInfo property)
        {
            PropertyName = property.Name;
            // Falls back to the property name when the DisplayNameLoc attribute is missing.
            DisplayName = (property.GetCustomAttribute(typeof(DisplayNameLocAttribute)) as DisplayNameLocAttribute)?.DisplayName ?? property.Name;
        }

        /// <summary>
        /// A bound list of these shows the label rather than the type name.
        /// </summary>
        public override string ToString() => DisplayName;
    }
}
