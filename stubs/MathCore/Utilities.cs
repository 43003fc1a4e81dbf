// Stand-in for MathCore members used by FendeVel.Utilities (012): System.CopyrightAttribute (authorship
// marker of borrowed code). Placed in the namespaces the callers import.
namespace System
{
    /// <summary>Marks code taken from another author</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class CopyrightAttribute : Attribute
    {
        public string Author { get; }

        /// <summary>Where the code was published</summary>
        public string url { get; set; }

        public CopyrightAttribute(string Author) => this.Author = Author;
    }
}

namespace System
{
    /// <summary>MathCore's reflection access to a named property of an object</summary>
    public static class MathCoreObjectPropertyExtensions
    {
        public static ObjectProperty<TValue> GetProperty<TObject, TValue>(this TObject obj, string Name) => new(obj, Name);
    }

    /// <summary>A named property of one object, read through reflection</summary>
    public sealed class ObjectProperty<TValue>
    {
        private readonly object _Object;
        private readonly Reflection.PropertyInfo _Property;

        public ObjectProperty(object Object, string Name)
        {
            _Object = Object ?? throw new ArgumentNullException(nameof(Object));
            _Property = Object.GetType().GetProperty(Name, Reflection.BindingFlags.Instance | Reflection.BindingFlags.Public | Reflection.BindingFlags.NonPublic)
                ?? throw new MissingMemberException(Object.GetType().Name, Name);
        }

        public TValue Value => (TValue)_Property.GetValue(_Object);
    }
}

namespace System.Linq
{
    /// <summary>MathCore's collection helpers</summary>
    public static class MathCoreCollectionExtensions
    {
        public static void AddItems<T>(this Collections.Generic.ICollection<T> collection, Collections.Generic.IEnumerable<T> items)
        {
            foreach (var item in items) collection.Add(item);
        }

        public static void ForEach<T>(this Collections.Generic.IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items) action(item);
        }
    }
}
