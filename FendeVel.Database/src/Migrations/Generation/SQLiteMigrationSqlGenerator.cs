/*
 * Turns EF6 migration operations into SQLite statements. The public Generate first scans the whole
 * batch for foreign-key and create-table operations and keeps them in fields. It then translates
 * each operation in list order through the private Generate overloads and drops any that return
 * null. CREATE TABLE and ADD COLUMN read those fields to place foreign keys inline, so the fields
 * are valid only during a public Generate call and reflect just the current batch. Column types
 * map EF primitive kinds to type names, and history rows become INSERT or DELETE text whose number
 * and date literals use the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Globalization;
using System.Linq;
using System.Text;

namespace FendeVel.Database.Migrations.Generation
{
    /// <summary>
    /// Генератор SQL миграций для SQLite. Схема ("dbo.") отбрасывается; внешние ключи входят в CREATE TABLE
    /// (и в ADD COLUMN, если столбец добавляется той же миграцией), так как SQLite не добавляет ограничения
    /// к существующей таблице; удаление внешних ключей и изменение типа столбца (SQLite типизирует значения, а не
    /// столбцы) пропускаются; имена индексов дополняются именем таблицы (в SQLite они общие для всей базы).
    /// Записи истории миграций пишутся со значениями, встроенными в текст команды.
    /// </summary>
    public class SQLiteMigrationSqlGenerator : MigrationSqlGenerator
    {
        /// <summary>
        /// Refilled at the start of each batch, so a key listed after its CreateTable in the batch
        /// still reaches that table's definition.
        /// </summary>
        private AddForeignKeyOperation[] _ForeignKeys = Array.Empty<AddForeignKeyOperation>();
        private HashSet<string> _CreatedTables = new HashSet<string>();
        private HashSet<(string Table, string Column)> _AddedColumns = new HashSet<(string, string)>();

        public override IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> migrationOperations, string providerManifestToken)
        {
            // Materialized once, because the operations are scanned four times before the loop.
            var operations = migrationOperations.ToArray();
            _ForeignKeys = operations.OfType<AddForeignKeyOperation>().ToArray();
            _CreatedTables = new HashSet<string>(operations.OfType<CreateTableOperation>().Select(o => Name(o.Name)));
            _AddedColumns = new HashSet<(string, string)>(operations.OfType<AddColumnOperation>().Select(o => (Name(o.Table), o.Column.Name)));

            var statements = new List<MigrationStatement>();
            foreach (var operation in operations)
            {
                // A null result means the operation has no SQLite form and is left out of the
                // script.
                var sql = Generate(operation);
                if (sql != null) statements.Add(new MigrationStatement { Sql = sql });
            }
            return statements;
        }

        private string Generate(MigrationOperation operation)
        {
            switch (operation)
            {
                case CreateTableOperation create: return Generate(create);
                case DropTableOperation drop: return $"DROP TABLE {Quote(drop.Name)}";
                case AddColumnOperation add: return Generate(add);
                case DropColumnOperation drop: return $"ALTER TABLE {Quote(drop.Table)} DROP COLUMN {Quote(drop.Name)}";
                case RenameColumnOperation rename: return $"ALTER TABLE {Quote(rename.Table)} RENAME COLUMN {Quote(rename.Name)} TO {Quote(rename.NewName)}";
                case RenameTableOperation rename: return $"ALTER TABLE {Quote(rename.Name)} RENAME TO {Quote(rename.NewName)}";
                case CreateIndexOperation index:
                    // Index names get a table prefix: index IX_Code on dbo.Flights becomes
                    // Flights_IX_Code, so two tables can each have an IX_Code.
                    return $"CREATE {(index.IsUnique ? "UNIQUE " : "")}INDEX {Quote(IndexName(index.Table, index.Name))} ON {Quote(index.Table)} ({string.Join(", ", index.Columns.Select(Quote))})";
                // IF EXISTS keeps the drop from failing when the index is absent.
                case DropIndexOperation index: return $"DROP INDEX IF EXISTS {Quote(IndexName(index.Table, index.Name))}";
                case AddForeignKeyOperation _:      // входит в CREATE TABLE / ADD COLUMN, к существующим столбцам не добавляется
                case DropForeignKeyOperation _:     // SQLite не удаляет ограничения без пересоздания таблицы
                case AlterColumnOperation _:        // тип столбца в SQLite - лишь подсказка
                case MoveTableOperation _:          // схем нет
                case RenameIndexOperation _:
                    return null;
                // Raw SQL goes through unchanged, so it must already be valid SQLite.
                case SqlOperation sql: return sql.Sql;
                case HistoryOperation history: return Generate(history);
                // Any other operation throws and stops the script.
                default: throw new NotSupportedException($"Операция миграции {operation.GetType().Name} не поддерживается для SQLite");
            }
        }

        private string Generate(CreateTableOperation operation)
        {
            var table = Name(operation.Name);
            // A table without a primary key yields an empty list and no key clause.
            var key = operation.PrimaryKey?.Columns ?? (IList<string>)Array.Empty<string>();
            // Only a one-column identity key is written as INTEGER PRIMARY KEY AUTOINCREMENT.
            // SQLite allows AUTOINCREMENT only on a column declared exactly INTEGER PRIMARY KEY,
            // and the mapped type int would not qualify.
            var single_identity = key.Count == 1 && operation.Columns.Any(c => c.Name == key[0] && c.IsIdentity);
            var lines = new List<string>();
            foreach (var column in operation.Columns)
                lines.Add(single_identity && column.Name == key[0]
                    ? $"{Quote(column.Name)} INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL"
                    : ColumnDefinition(column, false));
            // A composite or non-identity key gets a table-level clause; for example, key (A, B)
            // gives PRIMARY KEY (A, B) with each name quoted.
            if (key.Count > 0 && !single_identity)
                lines.Add($"PRIMARY KEY ({string.Join(", ", key.Select(Quote))})");
            // Keys are matched by schema-less table name. For the access tables of
            // AddApplicationFunctionality this adds two FOREIGN KEY lines, each with ON DELETE
            // CASCADE.
            foreach (var fk in _ForeignKeys.Where(f => Name(f.DependentTable) == table))
                lines.Add($"FOREIGN KEY ({string.Join(", ", fk.DependentColumns.Select(Quote))}) {References(fk)}");
            return $"CREATE TABLE {Quote(table)} (\r\n    {string.Join(",\r\n    ", lines)}\r\n)";
        }

        private string Generate(AddColumnOperation operation)
        {
            var table = Name(operation.Table);
            var sql = new StringBuilder($"ALTER TABLE {Quote(table)} ADD COLUMN {ColumnDefinition(operation.Column, true)}");
            // A key is attached only when the table already exists and the key has exactly this
            // one column; a new table carries its keys in CREATE TABLE instead. Keys spanning
            // several columns get no clause here.
            var fk = _ForeignKeys.FirstOrDefault(f =>
                Name(f.DependentTable) == table && !_CreatedTables.Contains(table)
                && f.DependentColumns.Count == 1 && f.DependentColumns[0] == operation.Column.Name);
            if (fk != null) sql.Append(' ').Append(References(fk));
            return sql.ToString();
        }

        private static string References(AddForeignKeyOperation fk) =>
            $"REFERENCES {Quote(fk.PrincipalTable)} ({string.Join(", ", fk.PrincipalColumns.Select(Quote))})"
            + (fk.CascadeDelete ? " ON DELETE CASCADE" : "");

        /// <summary>Определение столбца; новому столбцу NOT NULL без значения по умолчанию даётся значение типа по умолчанию</summary>
        private static string ColumnDefinition(ColumnModel column, bool IsAdded)
        {
            var sql = new StringBuilder($"{Quote(column.Name)} {ColumnType(column)}");
            // IsNullable null counts as nullable, so only an explicit false adds NOT NULL.
            var nullable = column.IsNullable ?? true;
            if (!nullable) sql.Append(" NOT NULL");
            // A SQL default comes first, then a literal default. Failing both, a NOT NULL column
            // added to an existing table gets the type's CLR default, because SQLite rejects ADD
            // COLUMN ... NOT NULL without a non-null default; for example, a required double gives
            // DEFAULT 0. Inside CREATE TABLE no default is invented.
            if (column.DefaultValueSql != null) sql.Append(" DEFAULT (").Append(column.DefaultValueSql).Append(')');
            else if (column.DefaultValue != null) sql.Append(" DEFAULT ").Append(Literal(column.DefaultValue));
            else if (!nullable && IsAdded) sql.Append(" DEFAULT ").Append(Literal(column.ClrDefaultValue ?? (column.Type == PrimitiveTypeKind.String ? "" : (object)Array.Empty<byte>())));
            return sql.ToString();
        }

        private static string ColumnType(ColumnModel column)
        {
            // An explicit store type from the model wins over the mapping below.
            if (!string.IsNullOrEmpty(column.StoreType)) return column.StoreType;
            switch (column.Type)
            {
                case PrimitiveTypeKind.Boolean: return "bit";
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte: return "tinyint";
                case PrimitiveTypeKind.Int16: return "smallint";
                case PrimitiveTypeKind.Int32: return "int";
                case PrimitiveTypeKind.Int64: return "bigint";
                case PrimitiveTypeKind.Single: return "real";
                case PrimitiveTypeKind.Double: return "float";
                case PrimitiveTypeKind.Decimal: return "decimal";
                case PrimitiveTypeKind.DateTime: return "datetime";
                case PrimitiveTypeKind.DateTimeOffset: return "datetimeoffset";
                case PrimitiveTypeKind.Time: return "time";
                case PrimitiveTypeKind.Guid: return "uniqueidentifier";
                case PrimitiveTypeKind.Binary: return "blob";
                // MaxLength 200 gives nvarchar(200). SQLite gives any type name containing CHAR
                // text affinity and does not enforce the length.
                case PrimitiveTypeKind.String: return column.MaxLength.HasValue ? $"nvarchar({column.MaxLength.Value})" : "nvarchar";
                default: throw new NotSupportedException($"Тип {column.Type} не поддерживается для SQLite");
            }
        }

        /// <summary>Запись или удаление строк истории миграций</summary>
        private static string Generate(HistoryOperation operation)
        {
            // Each command tree becomes one statement, and they are joined with a semicolon and a
            // line break into a single MigrationStatement.
            var sql = new List<string>();
            foreach (var tree in operation.CommandTrees)
                switch (tree)
                {
                    case DbInsertCommandTree insert:
                        var clauses = insert.SetClauses.Cast<DbSetClause>().ToArray();
                        // Column names come from the set clauses and their values are inlined in
                        // the same order; the index only names the helper parameter @p0, @p1 and
                        // so on.
                        sql.Add($"INSERT INTO {Quote(TableName(insert.Target))} ({string.Join(", ", clauses.Select(c => Quote(((DbPropertyExpression)c.Property).Property.Name)))}) "
                            + $"VALUES ({string.Join(", ", clauses.Select((c, i) => Value(c.Value, i)))})");
                        break;
                    case DbDeleteCommandTree delete:
                        sql.Add($"DELETE FROM {Quote(TableName(delete.Target))} WHERE {Predicate(delete.Predicate)}");
                        break;
                    default: throw new NotSupportedException($"Команда истории миграций {tree.GetType().Name} не поддерживается");
                }
            return string.Join(";\r\n", sql);
        }

        private static string TableName(DbExpressionBinding Target)
        {
            // The entity set's store table name is preferred, with the set name as a fallback.
            var set = ((DbScanExpression)Target.Expression).Target;
            return set.Table ?? set.Name;
        }

        private static string Predicate(DbExpression expression)
        {
            switch (expression)
            {
                case DbAndExpression and: return $"({Predicate(and.Left)} AND {Predicate(and.Right)})";
                // Only equality, AND, properties and constants are rendered, so a delete by two
                // key columns gives (A = 'x' AND B = 'y'); anything else throws.
                case DbComparisonExpression cmp when cmp.ExpressionKind == DbExpressionKind.Equals:
                    return $"{Predicate(cmp.Left)} = {Predicate(cmp.Right)}";
                case DbPropertyExpression property: return Quote(property.Property.Name);
                // Index 0 here only names the throwaway parameter.
                case DbConstantExpression _: return Value(expression, 0);
                default: throw new NotSupportedException($"Выражение {expression.ExpressionKind} не поддерживается");
            }
        }

        /// <summary>Значение константы в тексте команды, с типом, который дал бы ей параметр SQLite</summary>
        private static string Value(DbExpression expression, int index)
        {
            // DbNullExpression is checked first because it is not a DbConstantExpression, and the
            // cast below would fail on it.
            if (expression is DbNullExpression) return "NULL";
            var constant = (DbConstantExpression)expression;
            var parameter = SqLiteProviderServicesHelper.CreateSqLiteParameter("@p" + index, constant.ResultType, ParameterMode.In, constant.Value);
            switch (parameter.DbType)
            {
                case DbType.AnsiString:
                case DbType.AnsiStringFixedLength:
                case DbType.String:
                case DbType.StringFixedLength:
                    // String-typed parameters are converted with the invariant culture before
                    // quoting, so a non-string constant bound as text still becomes a quoted
                    // string.
                    return Literal(Convert.ToString(parameter.Value, CultureInfo.InvariantCulture));
                default: return Literal(parameter.Value);
            }
        }

        private static string Literal(object value)
        {
            switch (value)
            {
                case null: return "NULL";
                // Quotes are doubled: O'Hare becomes 'O''Hare'.
                case string s: return "'" + s.Replace("'", "''") + "'";
                case bool b: return b ? "1" : "0";
                // Bytes become a hex blob: { 0x0A, 0xFF } gives X'0AFF'.
                case byte[] bytes: return "X'" + string.Concat(bytes.Select(x => x.ToString("X2"))) + "'";
                // The F digits drop trailing zeros, so half a second past noon prints as ...
                // 12:00:00.5.
                case DateTime time: return "'" + time.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture) + "'";
                case DateTimeOffset time: return "'" + time.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFFzzz", CultureInfo.InvariantCulture) + "'";
                case Guid guid: return "'" + guid + "'";
                case TimeSpan span: return "'" + span.ToString("c") + "'";
                // Enums must be matched before IFormattable, which they also implement, so they
                // are written as their integer value rather than their name.
                case Enum e: return Convert.ToInt64(e).ToString(CultureInfo.InvariantCulture);
                // The invariant culture keeps the decimal point a dot, so 1.5 stays 1.5 even under
                // a culture that would print 1,5.
                case IFormattable number: return number.ToString(null, CultureInfo.InvariantCulture);
                // Anything else is quoted as its ToString text.
                default: return Literal(value.ToString());
            }
        }

        private static string IndexName(string Table, string Index) => Name(Table) + "_" + Index;

        /// <summary>Имя без схемы: "dbo.Flights" - "Flights"</summary>
        private static string Name(string name)
        {
            var dot = name.IndexOf('.');
            // Only the part up to the first dot is removed, so "a.b.c" gives "b.c", and a name
            // without a dot is kept as is.
            return dot < 0 ? name : name.Substring(dot + 1);
        }

        /// <summary>
        /// Every identifier passes through Name first, so the dbo. schema never reaches the SQL.
        /// </summary>
        private static string Quote(string name) => SQLiteProviderManifestExtensions.QuoteIdentifier(Name(name));
    }
}
