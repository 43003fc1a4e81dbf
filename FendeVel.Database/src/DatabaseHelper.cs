/*
 * Copies property values between unrelated objects by reflection.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using MathCore.Annotations;

// ReSharper disable once CheckNamespace
namespace FendeVel.Database
{
    internal static class DatabaseHelper
    {
        /// <summary>
        /// Each readable source property is copied into the first writable destination property
        /// with the same name and an assignable type, and the break stops after that match. A
        /// source int Id can fill an object Id but not a string Id, and unmatched properties are
        /// skipped.
        /// </summary>
        public static void MapTo([NotNull] this object Source, [NotNull] object Destination)
        {
            if (Source is null) throw new ArgumentNullException(nameof(Source));
            if (Destination is null) throw new ArgumentNullException(nameof(Destination));
            var source_properties = Source.GetType().GetProperties().Where(p => p.CanRead);
            var dest_properties = Destination.GetType().GetProperties().Where(p => p.CanWrite);

            foreach (var src_prop in source_properties)
                foreach (var dst_prop in dest_properties)
                    if (dst_prop.Name == src_prop.Name && dst_prop.PropertyType.IsAssignableFrom(src_prop.PropertyType))
                    {
                        dst_prop.SetValue(Destination, src_prop.GetValue(Source));
                        break;
                    }
        }
    }
}
