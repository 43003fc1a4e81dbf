// Stand-in for MathCore (members called by 002 FendeVel.Export.ParametersExport and shared by 011/012):
// string extensions (IsNullOrWhiteSpace, IsNullOrEmpty, GetValidFileName, GetFreeName),
// IEnumerable<T>.Contains(predicate), FileInfo.GetFileNameWithoutExtension(), and the namespace
// MathCore.Extensions.DateTimeExtensions that 002 imports. Placed in the namespaces the callers import.
using System.Collections.Generic;
using System.Linq;

namespace System
{
    public static class MathCoreStringExtensions
    {
        /// <summary>string.IsNullOrWhiteSpace as an extension</summary>
        public static bool IsNullOrWhiteSpace(this string str) => string.IsNullOrWhiteSpace(str);

        /// <summary>string.IsNullOrEmpty as an extension</summary>
        public static bool IsNullOrEmpty(this string str) => string.IsNullOrEmpty(str);

        /// <summary>Characters not allowed in a file name (Windows set, so names stay the same on every system)</summary>
        private static readonly char[] __InvalidFileNameChars =
            "<>:\"/\\|?*".Concat(Enumerable.Range(0, 32).Select(i => (char)i)).ToArray();

        /// <summary>Replaces the characters not allowed in a file name by '_'</summary>
        public static string GetValidFileName(this string FileName)
        {
            if (FileName is null) return null;
            var chars = FileName.ToCharArray();
            for (var i = 0; i < chars.Length; i++)
                if (Array.IndexOf(__InvalidFileNameChars, chars[i]) >= 0) chars[i] = '_';
            return new string(chars);
        }

        /// <summary>The name itself if it is not among Names, else "Name 1", "Name 2"... (the first free one)</summary>
        public static string GetFreeName(this string Name, IEnumerable<string> Names)
        {
            var used = new HashSet<string>(Names ?? Enumerable.Empty<string>());
            if (!used.Contains(Name)) return Name;
            for (var i = 1; ; i++)
            {
                var name = $"{Name} {i}";
                if (!used.Contains(name)) return name;
            }
        }
    }
}

namespace System.Linq
{
    public static class MathCoreEnumerableContainsExtensions
    {
        /// <summary>Is there an item that satisfies the predicate</summary>
        public static bool Contains<T>(this IEnumerable<T> items, Func<T, bool> Selector) => items.Any(Selector);
    }
}

namespace System.IO
{
    public static class MathCoreFileInfoNameExtensions
    {
        /// <summary>File name without its extension</summary>
        public static string GetFileNameWithoutExtension(this FileInfo file) => Path.GetFileNameWithoutExtension(file.Name);
    }
}

namespace MathCore.Extensions.DateTimeExtensions
{
    // The namespace is imported by 002 (ExportViewModel.cs); no member of it is called.
    internal static class NamespaceMarker { }
}
