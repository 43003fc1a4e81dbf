// Stand-in for MathCore (members called by 011 FendeVel chart templates): IEnumerable<T>.GetHashSet(),
// T[].Initialize(Func<int,T>), DirectoryInfo.CheckExistsOrCreate(), XmlSerializerEx.GetSerializerXml(Type).
// Placed in the namespaces the callers import.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MathCore
{
    /// <summary>Cache of XmlSerializer instances, one per type</summary>
    public static class XmlSerializerEx
    {
        private static readonly ConcurrentDictionary<System.Type, XmlSerializer> __Serializers = new ConcurrentDictionary<System.Type, XmlSerializer>();

        /// <summary>The XmlSerializer of the type (made once, then reused)</summary>
        public static XmlSerializer GetSerializerXml(System.Type type) => __Serializers.GetOrAdd(type, t => new XmlSerializer(t));
    }
}

namespace System.Linq
{
    public static class MathCoreHashSetExtensions
    {
        /// <summary>The items collected into a HashSet</summary>
        public static HashSet<T> GetHashSet<T>(this IEnumerable<T> items) => new HashSet<T>(items);
    }
}

namespace System
{
    public static class MathCoreArrayInitializeExtensions
    {
        /// <summary>Fills every element of the array with the value computed from its index; returns the array</summary>
        public static T[] Initialize<T>(this T[] array, Func<int, T> Initializer)
        {
            for (var i = 0; i < array.Length; i++) array[i] = Initializer(i);
            return array;
        }
    }
}

namespace System.IO
{
    public static class MathCoreDirectoryInfoExtensions
    {
        /// <summary>Creates the directory when it does not exist; true when it exists afterwards</summary>
        public static bool CheckExistsOrCreate(this DirectoryInfo directory)
        {
            directory.Refresh();
            if (!directory.Exists) directory.Create();
            directory.Refresh();
            return directory.Exists;
        }
    }
}
