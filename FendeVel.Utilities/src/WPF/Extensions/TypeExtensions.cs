using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MathCore;

namespace FendeVel.Utilities.WPF.Extensions
{
    public static class TypeExtensions
    {
        /// <summary>
        /// Writes the public properties of type to ToFilePath, as an indented tree or as dotted
        /// paths. The file is created or overwritten, and a missing parent directory is created
        /// first.
        /// </summary>
        public static async Task WritePropertyInfoToFile(this Type type, String ToFilePath, Type[] ScipTypes,
            MemberTypes MemberType = MemberTypes.All, Boolean PrintLikeTree = true)
        {
            // A bare file name has no directory part, so nothing is created and the file goes to
            // the current directory.
            var dir = Path.GetDirectoryName(ToFilePath);
            if (!String.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            using var file   = File.Create(ToFilePath);
            using var writer = new StreamWriter(file);
            if (PrintLikeTree)
            {
                foreach (var info in type
                   .GetProperties()
                   .Where(p => MemberType == MemberTypes.All || p.MemberType == MemberType)
                ) await info.WritePropTree(writer, ScipTypes, 0);
            }
            else
            {
                foreach (var property in type.GetPropertyPathTree(ScipTypes, MemberType))
                    await writer.WriteLineAsync(property);
            }
        }

        /// <summary>
        /// The name is written before the skip check, so a skipped type still shows as a leaf. Each
        /// level adds two spaces, so lvl 2 gets four. A type already opened higher on the branch
        /// (Parents) also shows as a leaf, so a type that holds itself ends.
        /// </summary>
        private static async Task WritePropTree(this PropertyInfo property, StreamWriter writer, Type[] ScipTypes, Int32 lvl, MemberTypes MemberType = MemberTypes.All, Type[] Parents = null)
        {
            var shift = lvl > 0 ? String.Concat(Enumerable.Repeat("  ", lvl)) : String.Empty;
            await writer.WriteLineAsync($@"{shift}{property.Name}");

            var type = property.PropertyType;
            // Skip types are matched by FullName here.
            if (ScipTypes.Contains(t => t.FullName == type.FullName) || Parents?.Contains(type) == true) return;

            foreach (var info in property
               .PropertyType
               .GetProperties()
               .Where(p => MemberType == MemberTypes.All || p.MemberType == MemberType)
            ) await WritePropTree(info, writer, ScipTypes, lvl + 1, Parents: (Parents ?? Type.EmptyTypes).Append(type).ToArray());
        }

        /// <summary>
        /// Collects every path into a list before returning, so the result can be enumerated more
        /// than once.
        /// </summary>
        public static IEnumerable<String> GetPropertyPathTree(this Type type, Type[] ScipTypes, MemberTypes MemberType = MemberTypes.All)
        {
            var paths = new List<String>();
            foreach (var info in type
               .GetProperties()
               .Where(p => MemberType == MemberTypes.All || p.MemberType == MemberType)
            )
            {
                if (ScipTypes.Contains(n => n.FullName == info.PropertyType.FullName))
                    paths.Add(info.Name);
                else paths.AddRange(info.GetPropTree(ScipTypes, MemberType: MemberType));
            }

            return paths;
        }

        /// <summary>
        /// Builds the dotted path, for example "Address" then "Address.City". A path is emitted
        /// only where it ends at a skip type, so a branch without one yields nothing; nor does a
        /// branch back to a type already opened higher on it (Parents), so a type that holds
        /// itself ends.
        /// </summary>
        private static IEnumerable<String> GetPropTree(this PropertyInfo property, Type[] ScipTypes, String PropFullPath = null, MemberTypes MemberType = MemberTypes.All, Type[] Parents = null)
        {
            PropFullPath = PropFullPath.IsNullOrWhiteSpace()
                ? property.Name
                : $"{PropFullPath}.{property.Name}";
            var type = property.PropertyType;
            // Skip types are matched by short Name here.
            if (ScipTypes.Contains(t => t.Name == type.Name))
                return new[] { PropFullPath };
            if (Parents?.Contains(type) == true)
                return Enumerable.Empty<String>();
            Parents = (Parents ?? Type.EmptyTypes).Append(type).ToArray();
            return property
               .PropertyType
               .GetProperties()
               .Where(p => MemberType == MemberTypes.All || p.MemberType == MemberType)
               .SelectMany(p => p.GetPropTree(ScipTypes, PropFullPath, MemberType, Parents));
        }
    }
}
