/*
 * Keeps a list of named filters of type T, each holding rows of type T2, stored as files in a
 * directory, and exposes the commands a view uses to select, create, rename, save and remove
 * filters and rows. Because T is accessed through reflection, its type must have the static field
 * SettingDirectoryPath, and its base type must expose SettingFileExtension, FilterDirectoryPath,
 * FileName, LoadFilterFromFile, Save, Remove and Rename. The constructor loads the files, builds
 * the commands and reselects the filter named by LastUsed. Changes to the selection, to the enable
 * flag and to any filter's row collection call _StartActionOnStatusChanged. The modal name dialog
 * is shared by creating and renaming, and IsNameEdit decides which of the two the next
 * CreateNewFilterCommand does.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using MathCore.ViewModels;
using NotifyCollectionChangedEventArgs = System.Collections.Specialized.NotifyCollectionChangedEventArgs;

namespace FendeVel.Utilities.WPF.Templates.ViewModels.Base
{
    public class BaseFilterViewModel<T, T2> : ViewModel where T : new() where T2 : new()
    {

        /// <summary>
        /// Called when the selection changes, when the enable flag changes, when rows are added to
        /// or removed from a hooked filter, and by UpdateWhenFilterChangedCommand.
        /// </summary>
        public Action _StartActionOnStatusChanged;

        /// <summary>
        /// Receives the newly selected filter, which can be null, or a filter that has just been
        /// renamed.
        /// </summary>
        public Action<object> OnChangeLastUsedFilter;

        private ObservableCollection<T> _FiltersCollection = new ObservableCollection<T>();

        private T _CurrentFilterViewModel;

        private string _NewFilterName;

        private bool _IsModalVisible;

        /// <summary>
        /// A value with edit set to true puts the modal in rename mode for that filter, and null
        /// means create mode.
        /// </summary>
        private (bool edit, T filter)? _IsNameEdit;


        public ObservableCollection<T> FiltersCollection
        {
            get => _FiltersCollection;
            set => Set(ref _FiltersCollection, value);
        }


        public T CurrentFilterViewModel
        {
            get => _CurrentFilterViewModel;
            set
            {
                // Both callbacks run on every assignment, whether or not Set reports a change.
                Set(ref _CurrentFilterViewModel, value);

                _StartActionOnStatusChanged?.Invoke();

                OnChangeLastUsedFilter?.Invoke(value);
            }
        }


        public string NewFilterName
        {
            get => _NewFilterName;
            set => Set(ref _NewFilterName, value);
        }

        public bool IsModalVisible
        {
            get => _IsModalVisible;
            set => Set(ref _IsModalVisible, value);
        }

        public (bool edit, T filter)? IsNameEdit
        {
            get => _IsNameEdit;
            set => Set(ref _IsNameEdit, value);
        }


        private bool _IsFilterEnable;
        public bool IsFilterEnable
        {
            get => _IsFilterEnable;
            set
            {
                Set(ref _IsFilterEnable, value);
                _StartActionOnStatusChanged?.Invoke();
            }
        }

        /// <summary>
        /// LoadFilters runs before the callbacks are stored, so row hooks made during loading fire
        /// nothing yet, while the selection at the end does fire both callbacks once.
        /// </summary>
        public BaseFilterViewModel(string LastUsed, Action OnFilterChanged = null, Action<object> OnChangeLastUsedFilter = null)
        {
            LoadFilters();

            if (OnFilterChanged != null)
                _StartActionOnStatusChanged = OnFilterChanged;

            if (OnChangeLastUsedFilter != null)
                this.OnChangeLastUsedFilter = OnChangeLastUsedFilter;


            OpenModalCommand = new FendeVel.Utilities.Commands.LambdaCommand(OnOpenModalCommandExecuted);
            CloseModalCommand = new FendeVel.Utilities.Commands.LambdaCommand(OnCloseModalExecuted);
            CreateNewFilterCommand = new FendeVel.Utilities.Commands.LambdaCommand<string>(OnCreateNewFilterCommandExecuted, CanCreateNewFilterCommandExecuted);

            RenameFilterCommand = new FendeVel.Utilities.Commands.LambdaCommand<T>(OnRenameFilterCommandExecuted, CanRenameFilterCommandExecuted);
            RemoveFilterCommand = new FendeVel.Utilities.Commands.LambdaCommand<T>(OnRemoveFilterCommandExecuted, CanRemoveFilterCommandExecuted);
            SaveFilterCommand = new FendeVel.Utilities.Commands.LambdaCommand<T>(OnSaveFilterCommandExecuted, CanSaveFilterCommandExecuted);

            RemoveFilterRowCommand = new FendeVel.Utilities.Commands.LambdaCommand<T2>(OnRemoveFilterRowCommandExecuted, CanRemoveFilterRowCommandExecuted);
            AddFilterRowCommand = new FendeVel.Utilities.Commands.LambdaCommand(OnAddFilterRowCommandExecuted, CanAddFilterRowCommandExecuted);

            SaveAllFiltersCommand = new FendeVel.Utilities.Commands.LambdaCommand(OnSaveAllFiltersCommandExecuted, CanSaveAllFilterCommandExecuted);

            UpdateWhenFilterChangedCommand = new FendeVel.Utilities.Commands.LambdaCommand(OnUpdateWhenFilterChangedCommandExecuted);

            try
            {
                // Picks the filter whose FileName equals LastUsed, otherwise the first filter, or
                // null when there are none. For example, LastUsed "Main" with files Main and Other
                // selects Main. Any exception leaves the selection at its default value.
                CurrentFilterViewModel = FiltersCollection.FirstOrDefault(f => f.GetProperty<T, string>("FileName").Value == LastUsed) ?? FiltersCollection.FirstOrDefault();
            }
            catch (Exception) { }
        }


        #region Commands

        #region UpdateWhenFilterChangedCommand

        public ICommand UpdateWhenFilterChangedCommand { get; }

        private void OnUpdateWhenFilterChangedCommandExecuted()
        {
            _StartActionOnStatusChanged?.Invoke();
        }
        #endregion

        #region RemoveFilterCommand

        public ICommand RemoveFilterCommand { get; }

        private void OnRemoveFilterCommandExecuted(T filter)
        {
            // Remove is called on the filter before it leaves the list, so if Remove throws, the
            // list stays unchanged.
            filter.GetType().BaseType.GetMethod("Remove").Invoke(filter, null);

            // The selection moves to another filter first, or to null if none is left, so the
            // callbacks never see a filter that has been removed.
            if (Equals(CurrentFilterViewModel, filter))
                CurrentFilterViewModel = FiltersCollection.FirstOrDefault(f => !Equals(f, filter));
            FiltersCollection.Remove(filter);
        }

        private bool CanRemoveFilterCommandExecuted(T filter) => filter != null;


        #endregion

        #region RenameFilterCommand

        public ICommand RenameFilterCommand { get; }

        private void OnRenameFilterCommandExecuted(T model)
        {
            // Switches the modal to rename mode and fills in the current name.
            IsNameEdit = (true, model);
            NewFilterName = model.GetProperty<T, string>("FileName").Value;
            IsModalVisible = true;
        }

        private bool CanRenameFilterCommandExecuted(T filter) => filter != null;


        #endregion

        #region OpenModalCommand

        public ICommand OpenModalCommand { get; }

        private void OnOpenModalCommandExecuted()
        {
            IsModalVisible = true;
        }

        #endregion

        #region CloseModalCommand

        public ICommand CloseModalCommand { get; }

        /// <summary>
        /// Closing always resets the modal to create mode.
        /// </summary>
        private void OnCloseModalExecuted()
        {
            IsModalVisible = false;
            NewFilterName = string.Empty;
            IsNameEdit = null;
        }
        #endregion

        #region CreateNewFilterCommand

        public ICommand CreateNewFilterCommand { get; }

        private void OnCreateNewFilterCommandExecuted(string name)
        {
            // Both branches use the name after GetValidFileName has been applied.
            name = name.GetValidFileName();

            if (IsNameEdit is { edit: true }) 
            {
                // A false result from Rename leaves the modal open in rename mode so another name
                // can be tried.
                if (!(IsNameEdit.Value.filter.GetType().BaseType.GetMethod("Rename").Invoke(IsNameEdit.Value.filter, new object[] { name }) is true))
                    return;

                IsModalVisible = false;
                
                OnChangeLastUsedFilter?.Invoke(IsNameEdit.Value.filter);

                IsNameEdit = null;
                NewFilterName = string.Empty;

                return;
            }

            IsModalVisible = false;
            NewFilterName = string.Empty;

            var new_filter = new T();
            // GetField(string) finds public static fields, and the target argument is ignored for
            // a static field.
            var path = (string)(typeof(T).GetField("SettingDirectoryPath").GetValue(typeof(T)));


            new_filter.GetType().BaseType.GetProperty("FilterDirectoryPath").SetValue(new_filter, path);
            new_filter.GetType().BaseType.GetProperty("FileName").SetValue(new_filter, name);

            // Hooks the rows so that editing them triggers the status callback.
            new_filter.GetProperty<T, ObservableCollection<T2>>("Filters").Value.CollectionChanged += OnFilterDataChanged;

            FiltersCollection.Add(new_filter);
            CurrentFilterViewModel = new_filter;
        }

        private bool CanCreateNewFilterCommandExecuted(string name)
        {
            // The normalized name is compared with the == operator, which is case-sensitive, so
            // with "Main" present the name "Main" is refused and "main" is accepted.
            return !string.IsNullOrWhiteSpace(name) && !FiltersCollection.Contains(m => m.GetProperty<T, string>("FileName").Value == name.GetValidFileName());
        }
        #endregion

        #region RemoveFilterRowCommand

        public ICommand RemoveFilterRowCommand { get; }

        private void OnRemoveFilterRowCommandExecuted(T2 filter)
        {
            CurrentFilterViewModel.GetProperty<T, ObservableCollection<T2>>("Filters").Value.Remove(filter);
        }

        /// <summary>
        /// Only needs a current filter and does not check the row argument.
        /// </summary>
        private bool CanRemoveFilterRowCommandExecuted(T2 filter) => CurrentFilterViewModel != null;
        #endregion

        #region AddFilterRowCommand

        public ICommand AddFilterRowCommand { get; }

        private void OnAddFilterRowCommandExecuted()
        {
            AddElementToFilter();
        }

        private bool CanAddFilterRowCommandExecuted() => CurrentFilterViewModel != null;



        #endregion

        #region SaveFilterCommand

        public ICommand SaveFilterCommand { get; }

        private static void OnSaveFilterCommandExecuted(T filter)
        {
            // A success notice is shown only when Save returns true, and a false result shows
            // nothing.
            if (filter.GetType().BaseType.GetMethod("Save").Invoke(filter, null) is true)
                Notifications.Notifier.Show("Succesfully save filter", Notifications.NotifyType.Success, "Ok");
        }

        private static bool CanSaveFilterCommandExecuted(T filter) => filter != null;



        #endregion

        #region SaveAllFiltersCommand

        public ICommand SaveAllFiltersCommand { get; }

        private void OnSaveAllFiltersCommandExecuted()
        {
            // The results of the Save calls are ignored, and no notification is shown.
            FiltersCollection.AsParallel().ForEach(f => f.GetType().BaseType.GetMethod("Save").Invoke(f, null));
        }

        private bool CanSaveAllFilterCommandExecuted() => FiltersCollection != null;



        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Adds the row to the current filter's Filters, and this is guarded by CanExecute only
        /// when called through AddFilterRowCommand.
        /// </summary>
        public void AddElementToFilter(T2 elem) => CurrentFilterViewModel
            .GetProperty<T, ObservableCollection<T2>>("Filters").Value
            .Add(elem);

        public void AddElementToFilter() => CurrentFilterViewModel
            .GetProperty<T, ObservableCollection<T2>>("Filters").Value
            .Add(new T2());

        #endregion

        #region Private Methods

        private void LoadFilters()
        {
            try 
            {
                var directoryPath = (string)(typeof(T).GetField("SettingDirectoryPath").GetValue(typeof(T)));
                
                // A missing directory leaves the list empty and shows no notification.
                if (!Directory.Exists(directoryPath))
                    return;

                // The extension is read from T's base type, so ".flt" gives the search pattern
                // "*.flt".
                var extension = (string)typeof(T).BaseType.GetField("SettingFileExtension").GetValue(typeof(T));

                // Select is lazy: filters are created and read from file while AddItems
                // enumerates. A file that fails to load is shown with its own error and skipped,
                // so the other files still load.
                var filters = Directory.EnumerateFiles(directoryPath, $"*{extension}", SearchOption.TopDirectoryOnly)
                    .Select(f =>
                    {
                        var filter = new T();

                        filter.GetType().BaseType.GetProperty("FilterDirectoryPath").SetValue(filter, directoryPath);
                        // FileName is stored without its extension, and the same form is matched
                        // against LastUsed and new names.
                        filter.GetType().BaseType.GetProperty("FileName").SetValue(filter, Path.GetFileNameWithoutExtension(f));

                        try { filter.GetType().BaseType.GetMethod("LoadFilterFromFile").Invoke(filter, null); }
                        catch (TargetInvocationException Error)
                        {
                            Trace.WriteLine(Error.InnerException.Message);
                            Notifications.Notifier.Show(Error.InnerException.Message, Notifications.NotifyType.Error, $"Error to read filter {Path.GetFileName(f)}");
                            // Returns default, which is null when T is a class, and the Where
                            // below drops that entry.
                            return default;
                        }

                        // Row additions and removals on a loaded filter trigger the status
                        // callback, as on a new one.
                        filter.GetProperty<T, ObservableCollection<T2>>("Filters").Value.CollectionChanged += OnFilterDataChanged;
                        return filter;
                    })
                    .Where(filter => filter != null);

                FiltersCollection.AddItems(filters);
            }
            catch (Exception Error)
            {
                // Errors other than a failed load of one file, such as directory access failures,
                // end the load with a single notification.
                Trace.WriteLine(Error.Message);
                Notifications.Notifier.Show(Error.Message, Notifications.NotifyType.Error, "Error to read filters");
            }
        }

        private void OnFilterDataChanged(object Sender, NotifyCollectionChangedEventArgs E)
        {
            _StartActionOnStatusChanged?.Invoke();
        }

        private void OnFilterDataChanged(object Sender, PropertyChangedEventArgs PropertyChangedEventArgs)
        {
            _StartActionOnStatusChanged?.Invoke();
        }

        #endregion

        /// <summary>
        /// This constructor loads no filters and leaves every command property null.
        /// </summary>
        public BaseFilterViewModel() { }
    }
}
