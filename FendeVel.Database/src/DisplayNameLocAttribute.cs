/*
 * Supplies a display name for classes, methods, properties and events by looking up a resource key
 * in the project's resource table and falling back to the key itself when the lookup finds
 * nothing.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Resources;
using System.Runtime.CompilerServices;
using MathCore.Annotations;
using FendeVel.Database.Properties;

namespace FendeVel.Database
{
    /// <inheritdoc />
    /// <summary>Атрибут переопределения отображаемого имени атрибута</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
    public class DisplayNameLocAttribute : System.ComponentModel.DisplayNameAttribute
    {
        private readonly string _ResourceName;
        /// <summary>
        /// The lookup runs on every read and is not cached, so the text follows the resource
        /// culture current at that moment.
        /// </summary>
        [NotNull] public override string DisplayName => LookupResource(_ResourceName) ?? _ResourceName;

        public DisplayNameLocAttribute(string ResourceName) => _ResourceName = ResourceName;

        [CanBeNull]
        private static string LookupResource([NotNull] string ResourceName) => Resources.ResourceManager.GetString(ResourceName);
        
    }
}
