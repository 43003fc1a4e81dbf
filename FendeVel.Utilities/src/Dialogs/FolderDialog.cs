/*
 * Wraps a WPF folder picker: the constructor sets up the dialog, shows it at once and records in
 * Value whether the user confirmed. It then keeps the instance in the public Dialog field, so
 * ShowDialog can show the same dialog again.
 */
namespace FendeVel.Utilities.Dialogs
{
    public class FolderDialog
    {
        public Ookii.Dialogs.Wpf.VistaFolderBrowserDialog Dialog;
        public bool Value { get; set; }
        public FolderDialog(string TitleOrDescription = "", bool UseDescriptionForTitle = true
            , string SelectedPath = null)
        {
            var Dialog = new Ookii.Dialogs.Wpf.VistaFolderBrowserDialog();

            if (UseDescriptionForTitle)
            {
                Dialog.UseDescriptionForTitle = true;
            }

            if (!string.IsNullOrEmpty(TitleOrDescription))
            {
                Dialog.Description = TitleOrDescription;
            }

            if (!string.IsNullOrEmpty(SelectedPath))
            {
                Dialog.SelectedPath = SelectedPath;
            }

            // ShowDialog returns a nullable bool, and a null result counts as false, so Value is
            // true only when the user confirmed.
            Value = Dialog.ShowDialog() ?? false;
            this.Dialog = Dialog;
        }
        public bool? ShowDialog(string TitleOrDescription = "", bool UseDescriptionForTitle = true)
        {
            // Passing false or an empty title keeps the flag or description set by an earlier
            // call, because neither branch resets them.
            if (UseDescriptionForTitle)
            {
                Dialog.UseDescriptionForTitle = true;
            }

            if (!string.IsNullOrEmpty(TitleOrDescription))
            {
                Dialog.Description = TitleOrDescription;
            }

            Value = Dialog.ShowDialog() ?? false;
            return Value;
        }
    }
}
