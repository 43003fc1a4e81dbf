/*
 * Quotes identifiers for use in SQLite statements.
 */
namespace FendeVel.Database.Migrations.Generation
{
  using System;
  internal static class SQLiteProviderManifestExtensions
  {
    public const int MaxObjectNameLength = 255;
    /// <summary>
    /// Embedded double quotes are doubled, so a"b becomes "a""b".
    /// </summary>
    internal static string QuoteIdentifier(string name)
    {
      // SQLite uses double quotes for quoting
      return "\"" + (name ?? throw new ArgumentNullException("name")).Replace("\"", "\"\"") + "\"";
    }
  }
}
