#nullable enable
namespace FendeVel.Utilities.WPF.Templates.Reports
{
    /// <summary>Отчёт по шаблону</summary>
    public interface IReportBase
    {
        /// <summary>Имя файла отчёта (с диалогом сохранения или без него)</summary>
        bool CreateFileName(string BaseName, out string? FilePath, bool ShowDialog);
    }
}
