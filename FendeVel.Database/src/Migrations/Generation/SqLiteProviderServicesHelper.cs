/*
 * Builds SQLiteParameter objects from Entity Framework type metadata. CreateSqLiteParameter first
 * rewrites Guid types as strings, then sets the direction. It gets the DbType and size from
 * GetSqLiteDbType and finally sets nullability. GetSqLiteDbType maps each primitive kind to a
 * DbType. GetParameterSize and GetStringDbType handle the size and flavour of string and binary
 * values.
 */
using System;
using System.Data;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Common.CommandTrees.ExpressionBuilder;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Migrations.Sql;
using System.Data.SQLite;

namespace FendeVel.Database.Migrations.Generation
{
  using System.Data;
  using System.Data.Entity.Core.Common;
  using System.Data.Entity.Core.Mapping;
  using System.Data.SQLite;

  internal static class SqLiteProviderServicesHelper
  {
    internal static SQLiteParameter CreateSqLiteParameter(
      string name,
      TypeUsage type,
      ParameterMode mode,
      object value)
    {
      PrimitiveTypeKind primitiveTypeKind = TypeUsageHelper.GetPrimitiveTypeKind(type);
      // The replacement string type is non-Unicode and fixed-length. Guid parameters therefore end
      // up as DbType.AnsiStringFixedLength, and the Guid case in GetSqLiteDbType is not reached
      // from here.
      if (primitiveTypeKind == PrimitiveTypeKind.Guid)
        type = TypeUsage.CreateStringTypeUsage(
          PrimitiveType.GetEdmPrimitiveType(PrimitiveTypeKind.String),
          false,
          true);
      SQLiteParameter parameter = new SQLiteParameter(name, value);
      ParameterDirection parameterDirection = MetadataHelpers.ParameterModeToParameterDirection(mode);
      // Direction, DbType, size and nullability are each assigned only when they differ from what
      // the constructor produced.
      if (parameter.Direction != parameterDirection)
        parameter.Direction = parameterDirection;
      // Out, InOut and ReturnValue modes all count as output here.
      bool forOutParam = mode != ParameterMode.In;
      int? size;
      DbType dbType = GetSqLiteDbType(type, forOutParam, out size);
      if (parameter.DbType != dbType)
        parameter.DbType = dbType;
      // Output parameters always get the computed size. Input parameters get it only when it
      // differs from the current size.
      if (size.HasValue && ((forOutParam || parameter.Size != size.Value)))
        parameter.Size = size.Value;
      bool isNullable = TypeUsageHelper.GetIsNullable(type);
      // Output parameters always get the nullability explicitly. Input parameters get it only when
      // it differs.
      if ((forOutParam || isNullable != parameter.IsNullable))
        parameter.IsNullable = isNullable;
      return parameter;
    }

    private static DbType GetSqLiteDbType(TypeUsage type, bool IsOutParam, out int? size)
    {
      PrimitiveTypeKind primitiveTypeKind = TypeUsageHelper.GetPrimitiveTypeKind(type);
      size = null;
      switch (primitiveTypeKind)
      {
        case PrimitiveTypeKind.Binary:
          // Binary and String are the only kinds that carry a size.
          size = GetParameterSize(type, IsOutParam);
          return GetBinaryDbType(type);
        case PrimitiveTypeKind.Boolean:
          return DbType.Boolean;
        case PrimitiveTypeKind.Byte:
          return DbType.Byte;
        case PrimitiveTypeKind.Time:
          return DbType.Time;
        case PrimitiveTypeKind.DateTimeOffset:
          return DbType.DateTimeOffset;
        case PrimitiveTypeKind.DateTime:
          return DbType.DateTime;
        case PrimitiveTypeKind.Decimal:
          return DbType.Decimal;
        case PrimitiveTypeKind.Double:
          return DbType.Double;
        case PrimitiveTypeKind.Guid:
          return DbType.Guid;
        case PrimitiveTypeKind.Int16:
          return DbType.Int16;
        case PrimitiveTypeKind.Int32:
          return DbType.Int32;
        case PrimitiveTypeKind.Int64:
          return DbType.Int64;
        case PrimitiveTypeKind.SByte:
          return DbType.SByte;
        case PrimitiveTypeKind.Single:
          return DbType.Single;
        case PrimitiveTypeKind.String:
          size = GetParameterSize(type, IsOutParam);
          return GetStringDbType(type);
        default:
          // Any kind not listed, for example spatial types, throws.
          throw new InvalidOperationException(string.Format("Unknown PrimitiveTypeKind {0}", primitiveTypeKind));
      }
    }

    private static int? GetParameterSize(TypeUsage type, bool IsOutParam)
    {
      int MaxLength;
      // The MaxLength facet is used when the type has one. Without it, input parameters get no
      // size and output parameters get int.MaxValue.
      if (TypeUsageHelper.TryGetMaxLength(type, out MaxLength))
        return MaxLength;
      if (!IsOutParam)
        return null;
      return int.MaxValue;
    }

    private static DbType GetStringDbType(TypeUsage type)
    {
      bool FixedLength;
      // A missing fixed-length facet is treated as variable length.
      if (!TypeUsageHelper.TryGetIsFixedLength(type, out FixedLength))
        FixedLength = false;
      bool isUnicode = TypeUsageHelper.GetIsUnicode(type);
      // Fixed length and Unicode together select one of four types. For example, variable-length
      // Unicode gives String and fixed-length non-Unicode gives AnsiStringFixedLength.
      if (!FixedLength)
      {
        if (!isUnicode)
          return DbType.AnsiString;
        return DbType.String;
      }
      if (!isUnicode)
        return DbType.AnsiStringFixedLength;
      return DbType.StringFixedLength;
    }

    private static DbType GetBinaryDbType(TypeUsage type)
    {
      // Binary columns map to DbType.Binary whatever their facets.
      return DbType.Binary;
    }
  }
}
