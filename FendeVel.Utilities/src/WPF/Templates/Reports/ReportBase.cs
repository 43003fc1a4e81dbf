/*
 * Produces Excel reports from ClosedXML.Report templates and reports each outcome through
 * Notifier. GetReport checks the arguments, asks for a target path with CreateFileName and hands
 * off to SaveWithNotifi, which runs Save under a cancellable progress-bar notification. Save sends
 * enumerable data through GetEnumerableTemplate, which wraps the items in a ReportBaseContainer,
 * and sends any other object straight to GetTemplate. Template errors are shown inside GetTemplate
 * and come back as a false result, not as an exception.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ClosedXML.Report;
using Notification.Wpf.Classes;
using Ookii.Dialogs.Wpf;
using FendeVel.Utilities.WPF.Notifications;
using FendeVel.Utilities.WPF.Properties;
// ReSharper disable RedundantBoolCompare
// ReSharper disable MethodOverloadWithOptionalParameter
#nullable enable

namespace FendeVel.Utilities.WPF.Templates.Reports
{
    public abstract class ReportBase : IReportBase
    {
        /// <summary>
        /// Because this is async void, the caller cannot await it, and any exception, including the
        /// ArgumentNullException below, is raised on the synchronization context instead of being
        /// returned to the caller.
        /// </summary>
        public async void GetReport<T>( T arg, string BaseName, string TemplatePath )
        {
            // ReSharper disable once InvertIf
            if (arg != null)
            {
                if (TemplatePath.IsNullOrWhiteSpace())
                    throw new ArgumentNullException(nameof(TemplatePath), "Путь к шаблону не может быть пустым");

                // The static overload is used with its defaults, so a save dialog for an .xlsx
                // file is shown, and cancelling it ends the call with nothing written.
                if (CreateFileName(BaseName, out var FilePath))
                {
                    // The popup for the file appears only when the save succeeded.
                    if (await SaveWithNotifi( arg, FilePath, TemplatePath ) is true)
                        ShowReportPopUpMessage( FilePath );
                }
            }
        }

        public bool Save<T>(T obj, string FilePath, string? TemplateFilePath, IProgress<(double? progress, string text, string? details, bool? IsIndeterminate)>? progress = null, CancellationToken Cancel = default)
        {
            progress?.Report((null, "Generate report", null, true));

            // Any IEnumerable takes the container path, including a string, which implements
            // IEnumerable<char> and so becomes a list of chars.
            XLTemplate? template = obj is System.Collections.IEnumerable
                ? GetEnumerableTemplate( TemplateFilePath!, obj! )
                : GetTemplate(TemplateFilePath!, obj);

            // A null template means GetTemplate has already shown why it failed.
            if (template is null)
                return false;

            progress?.Report((null, "Save file", null, true));
            // Cancellation is checked only here, after generation and before writing, and the
            // exception is caught by SaveWithNotifi.
            Cancel.ThrowIfCancellationRequested();
            
            template.SaveAs(FilePath);

            return true;
        }

        /// <summary>
        /// Returns false on every failure path, after showing a notification for it.
        /// </summary>
        public async Task<bool> SaveWithNotifi<T>(T obj, string FilePath, string? TemplateFilePath)
        {
            // Returns control to the caller before the template work begins.
            await Task.Yield().ConfigureAwait(false);

            // The progress notification serves as the IProgress sink and as the source of the
            // cancel token, and it is disposed when the method exits on any path.
            using var notify_progress = Notifier.ShowProgressBar("Save", true);
            try
            {
                if (Save(obj, FilePath, TemplateFilePath, notify_progress, notify_progress.Cancel) is true)
                    return true;

                // When GetTemplate failed, this notice comes after the one it has already shown.
                Notifier.Show(Resources.FailedToGenerateReport);
            }
            catch (OperationCanceledException)
            {
                Notifier.ShowCancellation();
            }
            catch (Exception error)
            {
                // Other failures, such as an error from SaveAs or from reflection in
                // GetEnumerableTemplate, are shown and traced.
                Notifier.ShowDataWindow(NotifyType.Warning.ToString(), $"Error to export {error.Message} - {error}");
                Trace.TraceError($"Ошибка при экспорте параметров {error.Message} - {error}");
            }
            return false;
        }

        public async Task<bool> SaveAsync<T>(T obj, string FilePath, string? TemplateFilePath, CancellationToken Cancel = default)
        {
            // Unlike SaveWithNotifi, this reports no progress and lets exceptions, including
            // cancellation, reach the awaiting caller.
            return await Task.Run(() => Save( obj, FilePath, TemplateFilePath, Cancel: Cancel ), Cancel);
        }

        bool IReportBase.CreateFileName(string BaseName, out string? FilePath, bool ShowDialog) => CreateFileName(BaseName, out FilePath, ShowDialog, ".xlsx", "Excel Files (*.xlsx)|*.xlsx");

        /// <summary>
        /// The suggested name is BaseName followed by the current short date and time, with ':'
        /// replaced by '_', so a time of 14:05 becomes 14_05.
        /// </summary>
        public static bool CreateFileName(string BaseName, out string? FilePath, bool ShowDialog = true, string DefaultExt = ".xlsx", string Filter = "Excel Files (*.xlsx)|*.xlsx")
        {
            var date = DateTime.Now;
            FilePath = $"{date.ToShortDateString()} {date.ToShortTimeString().Replace(':', '_')}";

            // Without the dialog, the bare name comes back with no directory and no extension, and
            // GetValidFileName is not applied to it.
            if (ShowDialog is false)
            {
                FilePath = $"{BaseName} {FilePath}";
                return true;
            }

            var dialog = new VistaSaveFileDialog
            {
                Title = $"Save {BaseName}",
                Filter = Filter,
                FileName = $"{BaseName} {FilePath}".GetValidFileName(),
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments),
                RestoreDirectory = true,
                DefaultExt = DefaultExt,
                AddExtension = true
            };

            // ShowDialog returns bool?, so a false or a null result counts as a cancel, and
            // FilePath is then left holding the date text.
            if (dialog.ShowDialog() != true)
                return false;

            FilePath = dialog.FileName;
            return true;
        }
        
        public void ShowReportPopUpMessage(string FilePath) => Notifier.ShowFilePopUpMessage( FilePath );
        
        public void OpenReportFile(string FilePath)
        {
            try
            {
                Process.Start(FilePath);
            }
            catch (Exception Error)
            {
                Notifier.Show(Error);
            }
        }
        
        public void OpenReportDirectory(string FilePath)
        {
            try
            {
                // A path with no directory part, such as a root, throws into the catch and is
                // shown like any other failure.
                Process.Start(Path.GetDirectoryName(FilePath) ?? throw new ArgumentNullException(nameof(FilePath), "Имя файла не может быть null"));
            }
            catch (Exception Error)
            {
                Notifier.Show(Error);
            }
        }

        /// <summary>
        /// Gives the template the items of an enumerable argument through the Values property.
        /// </summary>
        public class ReportBaseContainer<T>
        {
            public ReportBaseContainer(System.Collections.Generic.List<T> values)
            {
                Values = values;
            }

            /// <summary>
            /// Used by Activator.CreateInstance in GetEnumerableTemplate, which then sets Values
            /// through reflection.
            /// </summary>
            public ReportBaseContainer()
            {
            }

            public System.Collections.Generic.List<T>? Values { get; set; }

        }

        #region Private methods

        private static XLTemplate? GetEnumerableTemplate( string TemplateFilePath, object obj )
        {
            // The item type comes from the IEnumerable<T> the runtime type implements, e.g.
            // List<Row> and Row[] give Row; a non-generic enumerable gives object.
            var item_type = obj.GetType().GetInterfaces()
               .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IEnumerable<>))
              ?.GetGenericArguments()[0] ?? typeof(object);

            var list_type = typeof( System.Collections.Generic.List<> ).MakeGenericType( item_type )!;   
            
            // Enumerable has one method named Cast, so GetMethod("Cast") finds it without a
            // parameter list.
            var list_cast_method = typeof( Enumerable )
               .GetMethod( "Cast" )
               .MakeGenericMethod( item_type );

            // The List<T> constructor copies the cast items, so an int[] {1, 2} becomes a
            // List<int> {1, 2} held in ReportBaseContainer<int>.Values.
            var list_obj = Activator.CreateInstance( list_type, list_cast_method.Invoke( null, new object[] { obj } ) );
            var report_obj_type = typeof(ReportBaseContainer<>).MakeGenericType(item_type)!;
            var report_obj = Activator.CreateInstance( report_obj_type );
            report_obj.GetType().GetProperty("Values").SetValue(report_obj, list_obj);

            // Reflection errors in the steps above are not caught here or in GetTemplate, so they
            // propagate to the caller of Save.
            return GetTemplate<object>(TemplateFilePath, report_obj);
        }

        /// <summary>
        /// Loads the template, binds obj and generates it, and returns null after a notification
        /// for any failure.
        /// </summary>
        private static XLTemplate? GetTemplate<T>(string TemplateFilePath, T obj)
        {
            try
            {
                var template = new XLTemplate(TemplateFilePath);
                template.AddVariable(obj);
                template.Generate();
                return template;
            }
            catch (OperationCanceledException)
            {
                Notifier.ShowCancellation();
            }
            catch (FileNotFoundException)
            {
                Notifier.Show(Resources.TemplateNotFound, NotifyType.Warning);
            }
            catch (IOException IOError)
            {
                Notifier.Show(IOError);
            }
            catch (Exception Error)
            {
                Notifier.ShowDataWindow(NotifyType.Warning.ToString(), $"Error to export {Error.Message} - {Error}");
            }
            return null;
        }

        #endregion

    }
}
