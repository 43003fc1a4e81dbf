/*
 * Builds the window from its markup and can bind a supplied view model as its data context.
 */
namespace FendeVel.Database.Dialogs
{
    /// <summary>
    /// Interaction logic for DatabaseConfigurationWindow.xaml
    /// </summary>
    public partial class DatabaseConfigurationWindow
    {
        public DatabaseConfigurationWindow() => InitializeComponent();
        /// <summary>
        /// Chaining to this() makes InitializeComponent run before DataContext is assigned.
        /// </summary>
        public DatabaseConfigurationWindow(DatabaseConfigurationViewModel ViewModel) : this() => DataContext = ViewModel;
    }
}
