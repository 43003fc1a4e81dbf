// Stand-in for the Ookii.Dialogs.Wpf package: the Vista-style dialogs are plain wrappers over the
// framework's own dialogs (Microsoft.Win32.SaveFileDialog, WinForms FolderBrowserDialog).
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        /// <summary>
        /// The library uses Description as the window title when this is true; this stub ignores
        /// it.
        /// </summary>
        public bool UseDescriptionForTitle { get; set; }
        public string Description { get; set; } = "";
        public string SelectedPath { get; set; } = "";

        public bool? ShowDialog()
        {
            using var dialog = new FolderBrowserDialog { Description = Description, SelectedPath = SelectedPath };
            if (dialog.ShowDialog() != DialogResult.OK) return false;
            SelectedPath = dialog.SelectedPath;
            return true;
        }
    }

    public class VistaSaveFileDialog
    {
        public string Title { get; set; }
        public string Filter { get; set; }
        public string FileName { get; set; } = "";
        public string InitialDirectory { get; set; }
        public bool RestoreDirectory { get; set; }
        public string DefaultExt { get; set; }
        public bool AddExtension { get; set; }

        public bool? ShowDialog()
        {
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                Title = Title,
                Filter = Filter ?? "",
                FileName = FileName ?? "",
                InitialDirectory = InitialDirectory ?? "",
                RestoreDirectory = RestoreDirectory,
                DefaultExt = DefaultExt ?? "",
                AddExtension = AddExtension
            };
            var result = dialog.ShowDialog();
            if (result == true) FileName = dialog.FileName;
            return result;
        }
    }
}
