using System.Data;
using System.Data.Entity.Core.Metadata.Edm;

namespace FendeVel.Database.Migrations.Generation
{
    /// <summary>Сведения о типе и его фасетах (закрытые помощники поставщика System.Data.SQLite.EF6 недоступны)</summary>
    internal static class TypeUsageHelper
    {
        internal static PrimitiveTypeKind GetPrimitiveTypeKind(TypeUsage type) => ((PrimitiveType)type.EdmType).PrimitiveTypeKind;

        internal static bool GetIsNullable(TypeUsage type) =>
            !type.Facets.TryGetValue("Nullable", false, out var facet) || facet.Value is null || (bool)facet.Value;

        internal static bool TryGetMaxLength(TypeUsage type, out int MaxLength)
        {
            MaxLength = 0;
            if (!type.Facets.TryGetValue("MaxLength", false, out var facet) || facet.IsUnbounded || !(facet.Value is int length))
                return false;
            MaxLength = length;
            return true;
        }

        internal static bool TryGetIsFixedLength(TypeUsage type, out bool IsFixedLength)
        {
            IsFixedLength = false;
            if (!type.Facets.TryGetValue("FixedLength", false, out var facet) || !(facet.Value is bool fixed_length))
                return false;
            IsFixedLength = fixed_length;
            return true;
        }

        internal static bool GetIsUnicode(TypeUsage type) =>
            !type.Facets.TryGetValue("Unicode", false, out var facet) || !(facet.Value is bool unicode) || unicode;
    }

    internal static class MetadataHelpers
    {
        internal static ParameterDirection ParameterModeToParameterDirection(ParameterMode mode)
        {
            switch (mode)
            {
                case ParameterMode.In: return ParameterDirection.Input;
                case ParameterMode.Out: return ParameterDirection.Output;
                case ParameterMode.InOut: return ParameterDirection.InputOutput;
                case ParameterMode.ReturnValue: return ParameterDirection.ReturnValue;
                default: return ParameterDirection.Input;
            }
        }
    }
}
