/*
 * Lets the user build named export templates, each a list of flight parameters with output
 * settings, and writes the chosen parameters over a time range to a CSV or Excel file, for one
 * open recording or for many recording files in turn. A constructor finds the database
 * configuration that matches the container, loads that configuration's template store, then picks
 * or creates a template and hooks each template's parameter list so that any edit reruns the
 * background search that fills FiltredContainer. Commands edit the selected template's list,
 * rename, create or remove templates, and save the store. Export asks for a target on the UI
 * dispatcher and then leaves that thread. ExecuteAsync matches template parameters by ID in the
 * container and hands them to the CSV writer or to OpenXMLExportAsync; for many files, each file
 * is first loaded into a fresh container built from the template's configuration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Diagnostics;
using System.Drawing;
using CellValues = DocumentFormat.OpenXml.Spreadsheet.CellValues;
using MathCore.Annotations;
using MathCore.ViewModels;
using MathCore.WPF.Commands;
using OpenXmlEx;
using OpenXmlEx.Styles;
using OpenXmlEx.Styles.Base;
using OpenXmlEx.SubClasses;
using FendeVel.Export.Classes;
using FendeVel.Export.ParametersExport.Model;
using FendeVel.ContainerCore;
using static FendeVel.ContainerCore.Algorithms.DataExport;
using FendeVel.Export.Properties;
using FendeVel.Utilities;
using FendeVel.Utilities.WPF.Notifications;
using Application = System.Windows.Application;
using MessageBox = Notification.Wpf.MessageBox;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using MathCore.Extensions.DateTimeExtensions;
using Notification.Wpf.Classes;
using FendeVel.Export.Models;
using FendeVel.Utilities.Dialogs;

namespace FendeVel.Export.ParametersExport.ViewModel
{
    /// <summary>
    /// Holds the export dialog's state: the time range, the template store and its selected
    /// template, the search over that template's list, and the modal used to name templates. Every
    /// public constructor chains to the parameterless one, so the commands always exist before any
    /// data is loaded.
    /// </summary>
    public class ExportViewModel : MathCore.ViewModels.ViewModel
    {
        /// <summary>
        /// Set by LoadConfiguration before anything else. LoadTemplates builds the store name from
        /// it, and each template created here copies it. StartExport later reads the template's own
        /// Configuration to locate the container file.
        /// </summary>
        private DbLightConfiguration _Configuration;

        /// <summary>
        /// Base passed to GetFreeName together with the current template names when a default
        /// template has to be created.
        /// </summary>
        private const string __BaseTemplateName = "New";

        #region Tmin, Tmax

        private double _Tmin;

        public double Tmin
        {
            get => _Tmin;
            set
            {
                // A negative value is stored as 0; for example, setting -5 stores 0. Only when Set
                // reports a change is FromStart cleared, so that GetTmin starts using Tmin instead
                // of 0.
                if (Set(ref _Tmin, value < 0 ? 0 : value))
                    FromStart = false;
            }
        }

        /// <summary>
        /// While true, GetTmin returns 0 whatever Tmin holds. The Tmin setter clears it.
        /// </summary>
        private bool _FromStart = true;

        public bool FromStart
        {
            get => _FromStart;
            set => Set(ref _FromStart, value);
        }

        private double _Tmax;

        public double Tmax
        {
            get => _Tmax;
            set
            {
                // No clamping happens here. A change clears ToEnd, so GetTmax returns this value
                // instead of the container's length.
                if (Set(ref _Tmax, value))
                    ToEnd = false;
            }
        }

        /// <summary>
        /// While true, the export runs up to the MaxSeconds of whichever container is being
        /// exported.
        /// </summary>
        private bool _ToEnd = true;

        public bool ToEnd
        {
            get => _ToEnd;
            set => Set(ref _ToEnd, value);
        }

        #endregion

        /// <summary>
        /// For example, with FromStart true and Tmin 40 the export starts at 0; once Tmin is set to
        /// 40, FromStart turns false and the export starts at 40.
        /// </summary>
        public double GetTmin() => FromStart ? 0 : Tmin;

        /// <summary>
        /// Takes the container because the open-ended range depends on the recording. In a
        /// multi-file export each loaded container supplies its own MaxSeconds.
        /// </summary>
        public double GetTmax(ParametersContainer dpc) => ToEnd ? dpc.MaxSeconds : Tmax;

        /// <summary>
        /// Template store built by LoadTemplates. It supplies Filters, SelectedFilter,
        /// LastUsedFilterName and Save, and every list-editing command works on its SelectedFilter.
        /// </summary>
        private ExportTemplateModel _ParamsExportViewModel;

        public ExportTemplateModel ParamsExportViewModel { get => _ParamsExportViewModel; set => Set(ref _ParamsExportViewModel, value); }

        /// <summary>
        /// Created in InitSecondarySettings with OnChooseParameterFromWindowCommandExecuted as its
        /// callback. Its DPC is the parameter source for the add-all and add-filtered commands.
        /// </summary>
        private ParametersViewViewModel _ParamViewModel;

        public ParametersViewViewModel ParamViewModel { get => _ParamViewModel; set => Set(ref _ParamViewModel, value); }
        
        private ObservableCollection<Parameter> _FiltredContainer;
        /// <summary>
        /// Result of the latest search. When the search string is blank it is the selected
        /// template's live list itself; otherwise it is a new collection that holds only the
        /// matches.
        /// </summary>
        public ObservableCollection<Parameter> FiltredContainer { get => _FiltredContainer; set => Set(ref _FiltredContainer, value); }

        /// <summary>
        /// Each of these four flags enables one field in the search, and a match in any enabled
        /// field is enough. Changing a flag alone does not rerun the search.
        /// </summary>
        private bool _FindInRusName = true;

        public bool FindInRusName { get => _FindInRusName; set => Set(ref _FindInRusName, value); }

        private bool _FindInEngName = true;

        public bool FindInEngName { get => _FindInEngName; set => Set(ref _FindInEngName, value); }

        private bool _FindInRusComments = true;

        public bool FindInRusComments { get => _FindInRusComments; set => Set(ref _FindInRusComments, value); }

        private bool _FindInEngComments = true;

        public bool FindInEngComments { get => _FindInEngComments; set => Set(ref _FindInEngComments, value); }

        private string _FindString = string.Empty;

        public string FindString
        {
            get => _FindString;
            set
            {
                // The search is rerun on every assignment, even when Set reports no change.
                Set(ref _FindString, value);
                OnFindRowOnChanged();
            }
        }

        /// <summary>
        /// Search counter, incremented on the caller's thread. A search stores its result only if
        /// its number is still the latest. For example, if search 1 finishes after search 2 has
        /// started, 1 no longer equals 2, so the result of search 1 is dropped.
        /// </summary>
        private int _FindVersion;
        /// <summary>
        /// Makes the version check and the assignment to FiltredContainer happen as one step
        /// between concurrent searches.
        /// </summary>
        private readonly object _FindLock = new object();

        /// <summary>
        /// async void event-style handler. Yielding with ConfigureAwait(false) moves the filtering
        /// off the caller's thread, so typing in the search box stays responsive. The list is
        /// copied and the search numbered before that, on the caller's thread, since that thread
        /// may go on changing the list; only the latest search sets the result.
        /// </summary>
        private async void OnFindRowOnChanged()
        {
            var version = ++_FindVersion;
            var parameters = ParamsExportViewModel.SelectedFilter.ParametersToExport;
            var copy = parameters.ToArray();
            await Task.Yield().ConfigureAwait(false);

            ObservableCollection<Parameter> found;
            // A null or whitespace search shows the live list rather than the copy, so later edits
            // to the template appear without another search.
            if (!FindString.IsNullOrWhiteSpace())
                found = new ObservableCollection<Parameter>(
                    copy
                                         .AsParallel()
                                         .Where(parameter =>
                                         {
                                             // Both sides are upper-cased before the call, so
                                             // letter case does not decide a match. AsParallel
                                             // without AsOrdered does not keep source order, so
                                             // the matches may appear in a different order from
                                             // the template list.
                                             return ((FindInRusName && Finder.Regular.FindString(FindString.ToUpper(), parameter.NameRus.ToUpper()))
                                                     || (FindInEngName && Finder.Regular.FindString(FindString.ToUpper(), parameter.NameEng.ToUpper()))
                                                     || (FindInEngComments && Finder.Regular.FindString(FindString.ToUpper(), parameter.CommentEng.ToUpper()))
                                                     || (FindInRusComments && Finder.Regular.FindString(FindString.ToUpper(), parameter.CommentRus.ToUpper())));
                                         })
                                         .ToArray());
            else
                found = parameters;
            // The stale-search check and the store run together under the lock.
            lock (_FindLock)
                if (version == _FindVersion) FiltredContainer = found;
        }

        #region LogText

        private string _LogText;

        /// <summary>
        /// Collects the messages that ReadContainer writes for files that could not be loaded
        /// during a multi-file export.
        /// </summary>
        public string LogText { get => _LogText; set => Set(ref _LogText, value); }

        #endregion

        private string _NewFilterName;

        /// <summary>
        /// Text of the naming modal. Rename prefills it with the current name, and closing or
        /// creating clears it.
        /// </summary>
        public string NewFilterName { get => _NewFilterName; set => Set(ref _NewFilterName, value); }

        private bool _IsModalVisible;

        public bool IsModalVisible { get => _IsModalVisible; set => Set(ref _IsModalVisible, value); }

        /// <summary>
        /// Null means the modal creates a new template; (true, model) means it renames that model.
        /// Rename sets it, and close and create reset it.
        /// </summary>
        private (bool IsEdit, BaseExportTemplateModel Model)? _IsNameEdit = null;

        public (bool IsEdit, BaseExportTemplateModel Model)? IsNameEdit
        {
            get => _IsNameEdit;
            set => Set(ref _IsNameEdit, value);
        }

        /// <summary>
        /// Every command that takes a Parameter or a template is disabled for a null argument, and
        /// its handler also returns early on null.
        /// </summary>
        public ExportViewModel() : base(true)
        {
            RemoveParameterCommand = new LambdaCommand<Parameter>(OnRemoveParameterCommandExecuted, p => p != null);
            MoveParameterUpCommand = new LambdaCommand<Parameter>(OnMoveParameterUpCommandExecuted, p => p != null);
            MoveParameterDownCommand = new LambdaCommand<Parameter>(OnMoveParameterDownCommandExecuted, p => p != null);

            AddAllParameterCommand = new LambdaCommand(OnAddAllParameterCommandExecute);
            RemoveAllParameterCommand = new LambdaCommand(OnRemoveAllParameterCommandExecute);

            RenameFilterCommand = new LambdaCommand<BaseExportTemplateModel>(OnRenameFilterCommandExecuted, CanRenameFilterCommandExecuted);
            OpenModalCommand = new LambdaCommand(OnOpenModalCommandExecuted);
            CloseModalCommand = new LambdaCommand(OnCloseModalExecuted);
            CreateNewFilterCommand = new LambdaCommand<string>(OnCreateNewFilterCommandExecuted, CanCreateNewFilterCommandExecuted);

            RemoveFilterRowCommand = new LambdaCommand<BaseExportTemplateModel>(OnRemoveFilterRowCommandExecuted, filter => filter != null);

            SaveFilterCommand = new LambdaCommand(OnSaveFilterCommandExecuted);
        }

        /// <summary>
        /// Order matters: the configuration must be loaded before the template store, and the store
        /// before the template lookup below.
        /// </summary>
        public ExportViewModel([NotNull] ParametersContainer dpc, [NotNull] IEnumerable<Parameter> Parameters, double Tmin, double Tmax, bool UTC, double Frequency, bool ShowNoneRegistered, int CountOfDigitsAfterDot, string TemplateName) : this()
        {
            LoadConfiguration(dpc);
            LoadTemplates();

            var freq = Parameter.GetFrequencyByPeriod(Frequency);

            // A Tmin of 0 or less leaves FromStart true. A Tmax at or beyond MaxSeconds leaves
            // ToEnd true; for example, with MaxSeconds 3600, a Tmax of 3600 exports to the end of
            // the recording.
            if (Tmin > 0)
                this.Tmin = Tmin;
            if (Tmax < dpc.MaxSeconds)
                this.Tmax = Tmax;

            var template = ParamsExportViewModel.Filters.FirstOrDefault(f => f.SettingName == TemplateName);
            if (template != null)
            {
                ParamsExportViewModel.SelectedFilter = null;
                ParamsExportViewModel.SelectedFilter = template;
                ParamsExportViewModel.SelectedFilter.SettingName = TemplateName;
                ParamsExportViewModel.SelectedFilter.CountOfDigitsAfterDot = CountOfDigitsAfterDot;
                ParamsExportViewModel.SelectedFilter.UTC = UTC;
                // The stored template's list is replaced by the caller's parameters, so the saved
                // content is overwritten once the store is saved.
                ParamsExportViewModel.SelectedFilter.ParametersToExport = new ObservableCollection<Parameter>(Parameters);
                ParamsExportViewModel.SelectedFilter.SelectedFrequency = freq;
                ParamsExportViewModel.SelectedFilter.ShowOnlyRegistred = ShowNoneRegistered;
            }
            else
            {
                // No template has the requested name, so one is built from the arguments and added
                // to the store.
                template = new BaseExportTemplateModel
                {
                    Configuration = _Configuration,
                    SettingName = TemplateName,
                    CountOfDigitsAfterDot = CountOfDigitsAfterDot,
                    UTC = UTC,
                    ParametersToExport = new ObservableCollection<Parameter>(Parameters),
                    SelectedFrequency = freq,
                    ShowOnlyRegistred = ShowNoneRegistered
                };
                ParamsExportViewModel.Filters.Add(template);
            }

            // Looked up again by name so that SelectedFilter points at the matching template in
            // both branches.
            ParamsExportViewModel.SelectedFilter = ParamsExportViewModel.Filters.FirstOrDefault(f => f.SettingName == TemplateName);
            ParamsExportViewModel.SelectedFilter.ParametersToExport.CollectionChanged += OnParametersCollectionChanged;

            InitSecondarySettings(dpc);
        }

        /// <summary>
        /// Guarantees at least one template exists. AddNewTemplate selects the one it creates;
        /// otherwise the current selection is kept, or the first template is used.
        /// InitSecondarySettings needs a non-null SelectedFilter.
        /// </summary>
        public ExportViewModel(ParametersContainer dpc) : this()
        {
            LoadConfiguration(dpc);
            LoadTemplates();

            if (ParamsExportViewModel.Filters.Count == 0)
                AddNewTemplate(GetFreeFilterName());

            ParamsExportViewModel.SelectedFilter ??= ParamsExportViewModel.Filters.FirstOrDefault();

            InitSecondarySettings(dpc);
        }

        private void LoadConfiguration(ParametersContainer dpc)
        {
            // A container whose name contains "acms" takes the first configuration whose name
            // contains "acms"; any other container takes one containing "fdr". Both checks are
            // case-sensitive. When nothing matches, the constructor fails, because every later
            // step reads _Configuration.
            _Configuration = DbLightConfigurations.Configurations.FirstOrDefault(f => f.Name.Contains(dpc.Name.Contains("acms") ? "acms" : "fdr"));
            if (_Configuration == null)
                throw new ArgumentNullException(nameof(_Configuration));
        }

        private void LoadTemplates()
        {
            // The store name includes the configuration name, so each configuration keeps its own
            // set of templates.
            ParamsExportViewModel = new ExportTemplateModel("ExportTemplate C-" + _Configuration.Name);
        }

        private void AddNewTemplate(string name)
        {
            var template = new BaseExportTemplateModel
            {
                Configuration = _Configuration,
                SettingName = name
            };
            // The list is hooked before the template is added and selected, so edits made right
            // after creation already rerun the search.
            template.ParametersToExport.CollectionChanged += OnParametersCollectionChanged;
            ParamsExportViewModel.Filters.Add(template);
            ParamsExportViewModel.SelectedFilter = template;
        }

        private void InitSecondarySettings(ParametersContainer dpc)
        {
            // Parameters picked in the parameter view come back through
            // OnChooseParameterFromWindowCommandExecuted.
            ParamViewModel = new ParametersViewViewModel(OnChooseParameterFromWindowCommandExecuted, dpc);

            // Hooks each template's list, not only the selected one, so a change in any of them
            // reruns the search over the selected list.
            foreach (var filter in ParamsExportViewModel.Filters)
                filter.ParametersToExport.CollectionChanged += OnParametersCollectionChanged;
            // The handler is attached to the template that is selected at this moment only.
            // Whenever that template raises PropertyChanged, the name of the currently selected
            // template, or null, is stored as LastUsedFilterName.
            ParamsExportViewModel.SelectedFilter.PropertyChanged += (_, _) =>
            {
                ParamsExportViewModel.LastUsedFilterName = ParamsExportViewModel.SelectedFilter?.SettingName;
            };
        }

        private string GetFreeFilterName() => __BaseTemplateName.GetFreeName(ParamsExportViewModel.Filters.Select(f => f.SettingName));

        #region SaveFilterCommand

        public ICommand SaveFilterCommand { get; }

        private void OnSaveFilterCommandExecuted()
        {
            // Save reports failure through its return value, which is turned into an error
            // notification here.
            if (!ParamsExportViewModel.Save())
                Notifier.Show("Error to save filter", NotifyType.Error);
        }

        #endregion

        #region RemoveParameterCommand

        public ICommand RemoveParameterCommand { get; }

        private void OnRemoveParameterCommandExecuted(Parameter parameter)
        {
            if (parameter == null) return;
            // Removing a parameter that is not in the list changes nothing.
            ParamsExportViewModel.SelectedFilter.ParametersToExport.Remove(parameter);
        }
        #endregion

        #region MoveParameterUpCommand

        public ICommand MoveParameterUpCommand { get; }

        private void OnMoveParameterUpCommandExecuted(Parameter parameter)
        {
            if (parameter == null)
                return;

            var parameters_list = ParamsExportViewModel.SelectedFilter.ParametersToExport;
            // IndexOf is -1 when the parameter is absent and 0 when it is already first; both
            // leave the list unchanged.
            int index = parameters_list.IndexOf(parameter);
            if (index <= 0)
                return;

            // For example, a parameter at index 2 is removed and reinserted at 1. Remove and
            // Insert each raise CollectionChanged, so the search runs twice.
            parameters_list.Remove(parameter);
            parameters_list.Insert(index - 1, parameter);
        }
        #endregion

        #region MoveParameterDownCommand

        public ICommand MoveParameterDownCommand { get; }

        /// <summary>Переместить выбранный параметр в коллекции вниз</summary>
        /// <param name="parameter">Параметр, перемещаемый вниз</param>
        private void OnMoveParameterDownCommandExecuted(Parameter parameter)
        {
            if (parameter == null)
                return;

            var parameters_list = ParamsExportViewModel.SelectedFilter.ParametersToExport;
            int index = parameters_list.IndexOf(parameter);
            // For example, in a list of 4 the item at index 3 stays put. An item at index 1 is
            // removed, leaving 3 items, and reinserted at 2, after its former next neighbour.
            if (index < 0 || index == parameters_list.Count - 1)
                return;

            parameters_list.Remove(parameter);
            parameters_list.Insert(index + 1, parameter);
        }

        #endregion

        #region AddAllParameterCommand

        [NotNull] public ICommand AddAllParameterCommand { get; }

        [NotNull] public ICommand RemoveAllParameterCommand { get; }
        private void OnAddAllParameterCommandExecute()
        {
            // Where is lazy, so each Contains check sees the items added so far. A parameter
            // repeated in the source is therefore added only once, and the source order is kept.
            var paramsToAdd = ParamViewModel.DPC.Parameters
                                            .Where(parameter => !ParamsExportViewModel
                                                                       .SelectedFilter
                                                                       .ParametersToExport.Contains(parameter));
            foreach (var parameterToAdd in paramsToAdd)
                ParamsExportViewModel.SelectedFilter.ParametersToExport.Add(parameterToAdd);
        }

        /// <summary>
        /// Clear empties the selected template's list and triggers one search.
        /// </summary>
        private void OnRemoveAllParameterCommandExecute() => ParamsExportViewModel.SelectedFilter.ParametersToExport.Clear();
        #endregion

        #region AddGroupParametersCommand

        public ICommand _AddGroupParametersCommand;

        /// <summary>
        /// The command is built on first read and kept in the public field above.
        /// </summary>
        public ICommand AddGroupParametersCommand => _AddGroupParametersCommand
            ?? (_AddGroupParametersCommand = Command.New<IEnumerable<Parameter>>(OnAddGroupParametersCommandExecuted));

        private void OnAddGroupParametersCommandExecuted(IEnumerable<Parameter> parameters)
        {
            // Only parameters missing from the selected template are added. A null argument makes
            // Where throw.
            var paramsToAdd = parameters.Where(parameter => !ParamsExportViewModel
                                                                              .SelectedFilter
                                                                              .ParametersToExport.Contains(parameter));
            foreach (var parameterToAdd in paramsToAdd)
                ParamsExportViewModel.SelectedFilter.ParametersToExport.Add(parameterToAdd);
        }

        #endregion

        #region SelectParametersFromFilterViewModel
        /// <summary>
        /// typeof(Parameter) stands for any parameter class. Any other choice matches only
        /// parameters of exactly that runtime type, not of its subclasses.
        /// </summary>
        private Type _SelectedParameterType = typeof(Parameter);

        public Type SelectedParameterType
        {
            get => _SelectedParameterType;
            set => Set(ref _SelectedParameterType, value);
        }

        /// <summary>
        /// Choices offered for SelectedParameterType.
        /// </summary>
        private IEnumerable<Type> _KnownParametersTypes = new[] { typeof(Parameter), typeof(Arinc717Parameter), typeof(DerivedParameter) };

        public IEnumerable<Type> KnownParametersTypes
        {
            get => _KnownParametersTypes;
            set => Set(ref _KnownParametersTypes, value);
        }

        private ParameterType _SelectedType;
        /// <summary>
        /// Compared for equality with each parameter's Type when adding by filter; there is no
        /// value that matches every type.
        /// </summary>
        public ParameterType SelectedType { get => _SelectedType; set => Set(ref _SelectedType, value); }

        public ICommand _AddFiltredParametersCommand;

        public ICommand AddFiltredParametersCommand => _AddFiltredParametersCommand ?? (_AddFiltredParametersCommand = Command.New(OnAddFiltredParametersCommandExecuted));

        private void OnAddFiltredParametersCommandExecuted()
        {
            // For example, with Arinc717Parameter chosen, only parameters whose runtime type is
            // exactly Arinc717Parameter, whose Type equals SelectedType and which are not yet in
            // the template are added, in DPC order.
            var paramsToAdd = ParamViewModel.DPC.Parameters.Where(
                                                                  parameter => (SelectedParameterType == typeof(Parameter) ||
                                                                                parameter.GetType() == SelectedParameterType)
                                                                               && (parameter.Type == SelectedType)
                                                                               && !ParamsExportViewModel
                                                                                         .SelectedFilter
                                                                                         .ParametersToExport.Contains(parameter));
            foreach (var parameterToAdd in paramsToAdd)
                ParamsExportViewModel.SelectedFilter.ParametersToExport.Add(parameterToAdd);
        }

        #endregion

        public ICommand RenameFilterCommand { get; }
        private void OnRenameFilterCommandExecuted(BaseExportTemplateModel model)
        {
            // Opens the modal in rename mode, prefilled with the template's current name.
            IsNameEdit = (true, model);
            NewFilterName = model.SettingName;
            IsModalVisible = true;
        }
        private static bool CanRenameFilterCommandExecuted(BaseExportTemplateModel filter) => filter != null;

        public ICommand OpenModalCommand { get; }
        private void OnOpenModalCommandExecuted() => IsModalVisible = true;

        public ICommand CloseModalCommand { get; }
        private void OnCloseModalExecuted()
        {
            // Closing the modal also drops any pending rename, so the next create adds a new
            // template.
            IsModalVisible = false;
            NewFilterName = string.Empty;
            IsNameEdit = null;
        }

        public ICommand CreateNewFilterCommand { get; }
        private void OnCreateNewFilterCommandExecuted(string name)
        {
            // The name is passed through GetValidFileName before use, the same way
            // CanCreateNewFilterCommandExecuted checks it.
            name = name.GetValidFileName();
            if (IsNameEdit is { IsEdit: true })
            {
                // Rename mode: only the name of the model changes, and the selection stays as it
                // is.
                IsNameEdit.Value.Model.SettingName = name;
                IsModalVisible = false;
                IsNameEdit = null;
                NewFilterName = string.Empty;
            }
            else
            {
                IsModalVisible = false;
                NewFilterName = string.Empty;
                // Create mode: the new template is added, hooked and selected.
                AddNewTemplate(name);
            }
        }
        /// <summary>
        /// Disabled for a blank name and for a name that, once passed through GetValidFileName,
        /// matches an existing template. Renaming a template to its current name is therefore
        /// disabled too.
        /// </summary>
        private bool CanCreateNewFilterCommandExecuted(string name) => !name.IsNullOrWhiteSpace() && !ParamsExportViewModel.Filters.Contains(m => m.SettingName == name.GetValidFileName());

        public ICommand RemoveFilterRowCommand { get; }
        /// <summary>
        /// Removes the row from the store only; persisting the change is left to SaveFilterCommand.
        /// </summary>
        private void OnRemoveFilterRowCommandExecuted(BaseExportTemplateModel filter) => ParamsExportViewModel.Filters.Remove(filter);

        /// <summary>
        /// Every template list change reruns the search over the selected template.
        /// </summary>
        private void OnParametersCollectionChanged(object Sender, NotifyCollectionChangedEventArgs E) => OnFindRowOnChanged();

        private void OnChooseParameterFromWindowCommandExecuted(object Param)
        {
            // Anything other than a Parameter is ignored.
            if (!(Param is Parameter parameter))
                return;

            if (ParamsExportViewModel.Filters.Count == 0 || ParamsExportViewModel.SelectedFilter == null)
            {
                Notifier.Show("Create or select template to continue", NotifyType.Warning);
                return;
            }

            // A parameter is added at most once; a repeat only produces an information notice.
            if (!ParamsExportViewModel.SelectedFilter.ParametersToExport.Contains(parameter))
            {
                ParamsExportViewModel.SelectedFilter.ParametersToExport.Add(parameter);
                return;
            }

            Notifier.Show("Parameter " + parameter.Name + " has already been added", NotifyType.Information);
        }

        #region ExportMethods

        /// <summary>
        /// Throws when the container has no data file and does nothing for a null template. The
        /// dialog runs on the UI dispatcher, and the export then continues off that thread.
        /// </summary>
        public async Task SaveDataAsync([NotNull] ParametersContainer dpc, BaseExportTemplateModel ExportModel)
        {
            if (dpc.DataFile == null)
                throw new ArgumentNullException(nameof(dpc.DataFile));
            if (ExportModel is null)
                return;

            var progress = default(NotifierProgress<(double? value, string s, string status, bool? showCancel)>);
            await Application.Current.Dispatcher;
            var dialog = new SaveFileDialog
            {
                FileName = dpc.DataFile.GetFileNameWithoutExtension(),
                Filter = ExportModel.Extension == ".csv" ? "CSV Files (*.csv)|*.csv|Excel Files (*.xlsx)|*.xlsx" : "Excel Files (*.xlsx)|*.xlsx|CSV Files (*.csv)|*.csv",
            };

            // A cancelled dialog returns before any progress bar exists.
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

            var file_path = dialog.FileName;

            await Task.Yield().ConfigureAwait(false);

            // The progress bar's Cancel token reaches every stage, so cancelling it stops the
            // export.
            progress = Notifier.ShowProgressBar("Please wait, writing to the files...");
            try
            {
                if (await InitExportAsync(file_path, dpc, ExportModel, progress, progress.Cancel))
                {
                    try
                    {
                        // The success window appears only when the export reported true and the
                        // file is there. Its buttons open either the folder or the file.
                        if (File.Exists(file_path))
                        {
                            Notifier.ShowButtonWindow(
                                                              Resources.DlgSaveImage_PopupText_Saved ?? "",
                                                              "Success",
                                                              (_, _) => Process.Start(Path.GetDirectoryName(file_path)),
                                                              Resources.Open_the_folder ?? "",
                                                              (_, _) => Process.Start(file_path),
                                                              Resources.Open_the_file ?? "",
                                                              TimeSpan.FromSeconds(10));
                        }
                    }
                    catch (Exception e) { Notifier.Show(e); }
                }
            }
            finally { progress?.Dispose(); }
        }

        /// <summary>
        /// async void: it cannot be awaited, and errors after the first await are not returned to
        /// the caller. An empty file list returns at once.
        /// </summary>
        public async void SaveDataAsync(IEnumerable<string> files, BaseExportTemplateModel ExportModel)
        {
            string[] file_names = files.ToArray();
            if (file_names.Length == 0)
                return;

            await Application.Current.Dispatcher;
            var result = new FolderDialog();
            // The folder dialog runs on the UI dispatcher, and a false Value means the user
            // cancelled it.
            if (!result.Value)
                return;
            string DirectoryPath = result.Dialog.SelectedPath;

            await Task.Yield().ConfigureAwait(false);

            // True only when the loop over all files finished without an exception. A file that
            // could not be read does not count as a failure.
            if (await InitMultiExportAsync(DirectoryPath, file_names, ExportModel).ConfigureAwait(false))
            {
                try
                {
                    var dir = new DirectoryInfo(DirectoryPath);
                    if (dir.Exists)
                    {
                        Notifier.ShowButtonWindow(
                                                          Resources.DlgSaveImage_PopupText_Saved ?? "",
                                                          "Success",
                                                          (_, _) => Process.Start(dir.FullName),
                                                          Resources.Open_the_folder ?? "",
                                                          null,
                                                          null,
                                                          TimeSpan.FromSeconds(10));
                    }
                }
                catch (Exception e) { Notifier.Show(e); }
            }
        }

        /// <summary>
        /// Returns true only when the chosen writer finished. Cancellation shows a cancellation
        /// notice and any other exception is traced and shown; both give false.
        /// </summary>
        private async Task<bool> InitExportAsync(string OutFileName, ParametersContainer dpc, BaseExportTemplateModel ExportModel, NotifierProgress<(double? value, string s, string status, bool? showCancel)> Progress, CancellationToken Cancel)
        {
            if (Progress != null)
                Progress.WaitingTimer.BaseWaitingMessage = Resources.Calculation_of_waiting_time;

            // Before the export starts, the bar shows the output file name and a cancel button.
            Progress?.Report((null, Path.GetFileName(OutFileName), null, true));

            try
            {
                return await ExecuteAsync(OutFileName, dpc, ExportModel, Progress, Cancel);
            }
            catch (OperationCanceledException) { Notifier.ShowCancellation(); }
            catch (Exception e)
            {
                Trace.TraceError($"Ошибка при экспорте параметров {e.Message} - {e}");
                Notifier.Show(e);
            }

            return false;
        }

        private async Task<bool> InitMultiExportAsync(string DirectoryPath, string[] files, BaseExportTemplateModel ExportModel)
        {
            // One progress bar covers the whole batch and is disposed when the method returns.
            using var progress = Notifier.ShowProgressBar("Please wait, writing to the files...", true, true, "", false, 1u);
            try
            {
                progress.WaitingTimer.BaseWaitingMessage = Resources.Calculation_of_waiting_time;
                double counter = 0;
                int total_lenght = files.Length;
                foreach (string flight in files)
                {
                    // Reported before each file starts. For example, with 4 files the bar shows
                    // 0%, 25%, 50% and 75%; no 100% is reported here.
                    double percent = counter / total_lenght;
                    progress.Report((percent, $"{percent:P}", null, true));

                    // The result is ignored, so a file that cannot be read is skipped, with its
                    // reason in LogText, and the batch goes on.
                    await StartExport(DirectoryPath, flight, ExportModel, progress, progress.Cancel);
                    counter++;
                }
                return true;
            }
            catch (OperationCanceledException) { Notifier.ShowCancellation(); }
            catch (Exception e)
            {
                Trace.TraceError($"Ошибка при экспорте параметров {e.Message} - {e}");
                Notifier.Show(e);
                return false;
            }

            return false;
        }

        private async Task<bool> StartExport(string DirectoryPath, string flight, BaseExportTemplateModel ExportModel, IProgress<(double? value, string s, string status, bool? showCancel)> progress, CancellationToken Cancel)
        {
            // A fresh container is loaded from the databases folder under the application
            // directory for each file. Its parameters are the ones the template IDs are matched
            // against in ExecuteAsync.
            var container = await ParametersContainer.LoadContainerAsync(AppDomain.CurrentDomain.BaseDirectory + "\\databases\\" + ExportModel.Configuration.ContainerFileName, Cancel);
            if (!ReadContainer(flight, container))
                return false;
            // The output name is "PE ", then the input file name, the current short date passed
            // through GetValidFileName, and the template's extension.
            var name_of_file = "PE " + Path.GetFileName(flight) + " " + DateTime.Now.ToShortDateString().GetValidFileName() + ExportModel.Extension;
            return await ExecuteAsync(Path.Combine(DirectoryPath, name_of_file), container, ExportModel, progress, Cancel);
        }

        private async Task<bool> ExecuteAsync(string FilePath, ParametersContainer container, BaseExportTemplateModel ExportModel, IProgress<(double? value, string s, string status, bool? showCancel)> progress, CancellationToken Cancel)
        {
            // Parameters are matched by ID against the container being exported, so a template
            // built on one recording can be applied to another one of the same configuration. An
            // ID the container lacks is left out of the list.
            var list = ExportModel.ParametersToExport.Select(p => container.Parameters.FirstOrDefault(v => v.ID == p.ID)).Where(p => p != null).ToArray();

            // The range comes from the dialog settings, and the end is resolved against this
            // container.
            double Tmin = GetTmin();
            double Tmax = GetTmax(container);
            double selected_step = ExportModel.dt;
            bool ShowNonRegistred = ExportModel.ShowOnlyRegistred;
            int CountOfDigitsAfterDot = ExportModel.CountOfDigitsAfterDot;

            var extension = Path.GetExtension(FilePath);
            bool new_line_each_parameter = true;
            bool interpolated_parameter_marker = true;
            bool UTC = ExportModel.UTC;
            bool header = true;
            // The format follows the output path's extension; any other extension returns false
            // without writing.
            switch (extension)
            {
                case ".csv":
                    // The value from the CSV writer is multiplied by 100 before it reaches the
                    // shared bar.
                    var slowed_csv_progress = new SlowedProgress<double>(d => progress.Report((d * 100, null, null, null)), 50);
                    // The CSV path gets the bounds in ascending order, so a reversed range still
                    // exports. Columns are separated by ";", and the registered-only option
                    // selects no interpolation instead of linear.
                    await container.ExportCSVToAsync(
                        FilePath,
                        list,
                        Math.Min(Tmin, Tmax),
                        Math.Max(Tmin, Tmax),
                        selected_step,
                        ShowNonRegistred ? Interpolation.NoInterpolate : Interpolation.Linear,
                        ";",
                        header,
                        UTC,
                        interpolated_parameter_marker,
                        new_line_each_parameter,
                        CountOfDigitsAfterDot,
                        progress: slowed_csv_progress, cancellation: Cancel
                    ).ConfigureAwait(false);
                    break;

                case ".xlsx":
                    var slowed_progress = new SlowedProgress<(int, string)>(d => progress.Report((d.Item1, d.Item2, null, null)), 50);
                    // Unlike the CSV path, Tmin and Tmax are passed as they are.
                    return await OpenXMLExportAsync(FilePath, container, list.ToList(), Tmin, Tmax, selected_step, ShowNonRegistred, UTC, interpolated_parameter_marker, new_line_each_parameter, header, CountOfDigitsAfterDot, slowed_progress, Cancel);
                default: return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false for a null container or for a file the container cannot load. In the
        /// second case, CheckFileValidity is run only so that the text of any exception it throws
        /// ends up in LogText.
        /// </summary>
        public bool ReadContainer(string FilePath, ParametersContainer container)
        {
            if (container == null)
            {
                LogText += "container is null \n";
                return false;
            }
            if (!container.LoadDataFile(FilePath))
            {
                try { container.CheckFileValidity(100); }
                catch (Exception e) { LogText += $"{FilePath}\n{e}\n"; }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the values of the listed parameters, deletes any existing output file, then writes
        /// a data sheet and a flight-info sheet through EasyWriter. It returns false only when a
        /// parameter value fails with an error other than IndexOutOfRangeException; cancellation
        /// throws.
        /// </summary>
        private async Task<bool> OpenXMLExportAsync(string OutFileName, ParametersContainer Container, IReadOnlyCollection<Parameter> Parameters,
            double Tmin, double Tmax, double dt, bool ShowNonRegistred, bool UTC, bool addUnitsRow, bool addInterpolationMark,
            bool printHeader, int CountOfDigitsAfterDot, IProgress<(int percent, string status)> Progress, CancellationToken Cancel = default)
        {
            Cancel.ThrowIfCancellationRequested();

            // For example, 3 digits gives "0.###", so 2.5 is written as "2.5" and 2.0 as "2". Zero
            // or a negative count gives "0", which rounds to a whole number.
            string double_value_formatter = CountOfDigitsAfterDot switch {
                <= 0 => "0",
                _ => "0." + "".PadLeft(CountOfDigitsAfterDot, '#')
            };

            // Values must be read before parameter[t] is indexed in the row loop below.
            await Container.ReadParamsAsync(Parameters, Progress, Cancel).ConfigureAwait(false);
            Cancel.ThrowIfCancellationRequested();

            // Style ids for header, column-name and table cells, used with the Styles list passed
            // to the writer.
            const uint HEADER_STYLE_ID = 2u, COLUMNNAME_STYLE_ID = 3u, TABLE_STYLE_ID = 4u;
            if (File.Exists(OutFileName))
                File.Delete(OutFileName);
            using (var writer = new EasyWriter(OutFileName, Styles))
            {
                {
                    #region Вкладка с данными

                    string sheetTitle1 = Resources.ExcelExport_Data;
                    writer.AddNewSheet(sheetTitle1);
                    // Columns 1 and 2 hold the time and are 10 wide.
                    List<WidthOpenXmlEx> widths = new List<WidthOpenXmlEx> { new WidthOpenXmlEx(1, 2, 10.0) };
                    
                    int i = -1;
                    foreach (var parameter in Parameters)
                    {
                        i++;
                        var column_name = parameter.NeedInterpolate ? parameter.Name + " (i)" : parameter.Name;
                        uint columnIndex = (uint)(i + 3);
                        // Width is 1.5 per character, kept within 10 to 25. For example, 4
                        // characters give 6, raised to 10; 12 give 18; 20 give 30, cut to 25. The
                        // " (i)" suffix counts toward the length.
                        double width = column_name.Length * 1.5;
                        var width2 = width < 10 ? 10 : width > 25 ? 25 : width;
                        widths.Add(new WidthOpenXmlEx(columnIndex, columnIndex, width2));
                    }

                    writer.SetWidth(widths);

                    // Row 1 holds the headers: seconds, time text (labelled UTC when that option
                    // is on), then one column per parameter, with the unit in parentheses when it
                    // has one.
                    writer.AddRow(1);
                    writer.AddCell("Time(s):", 1, 1, HEADER_STYLE_ID);
                    writer.AddCell(UTC ? "Time, UTC" : "Time", 2, 1, HEADER_STYLE_ID);
                    uint x = 3u;
                    foreach (var parameter in Parameters)
                    {
                        Cancel.ThrowIfCancellationRequested();
                        var column_name = parameter.NeedInterpolate ? parameter.Name + " (i)" : parameter.Name;
                        writer.AddCell(parameter.PhUnit.IsNullOrEmpty() ? column_name + ":" : $"{column_name}({parameter.PhUnit}):", x, 1, COLUMNNAME_STYLE_ID);
                        x++;
                    }
                    x--;
                    writer.CloseRow(1);

                    uint y = 2u;
                    // Parameters whose value could not be read: the notice is shown once for each.
                    var failed = new HashSet<Parameter>();
                    // Steps from Tmin to Tmax inclusive by dt. dt must be positive for the loop to
                    // end, and a Tmin above Tmax writes no data rows.
                    for (double t = Tmin; t <= Tmax; t += dt)
                    {
                        writer.AddRow(y);
                        Cancel.ThrowIfCancellationRequested();
                        // Written with up to four decimals, and any comma is replaced by a dot so
                        // the text reads as a number; for example, 12.5 is written as "12.5".
                        writer.AddCell(t.ToString("0.####").Replace(',', '.'), 1, y, TABLE_STYLE_ID, CellValues.Number);
                        writer.AddCell(Container.GetTimeStr(ref t, ref UTC), 2, y, TABLE_STYLE_ID);
                        x = 3u;
                        if(Progress != null)
                        {
                            // Fraction of the range already written. For example, t = 30 in 0..120
                            // gives 0.25, reported as 25. When Tmin equals Tmax the one row is the
                            // whole range.
                            var percent = Tmax > Tmin ? (t - Tmin) / (Tmax - Tmin) : 1;
                            Progress?.Report((((int)(percent * 100)), $"{percent:P}"));
                        }
                        foreach (var parameter in Parameters)
                        {
                            Cancel.ThrowIfCancellationRequested();
                            try
                            {
                                // Under the registered-only option, a time with no registered
                                // value gives an empty cell. Either way x advances, so columns
                                // stay aligned with the header.
                                if (ShowNonRegistred && !parameter.IsRegistredTime(ref t, dt))
                                    writer.AddCell(string.Empty, x, y, TABLE_STYLE_ID);
                                else writer.AddCell(parameter[t].ToString(double_value_formatter).Replace(',', '.'), x, y, TABLE_STYLE_ID, CellValues.Number);
                            }
                            catch (OperationCanceledException) { throw; }
                            catch (IndexOutOfRangeException e) { if (failed.Add(parameter)) Notifier.Show($"Ошибка при экспорте параметра {parameter.Name}\n {e.Message} - {e}, Параметр будет исключен из отчёта", MessageType: NotifyType.Error); }
                            catch (Exception e)
                            {
                                // Any other error ends the export with false. The using block
                                // still disposes the writer, so the file holds only the rows
                                // written so far.
                                Notifier.Show($"Ошибка при экспорте параметра {parameter.Name}\n {e.Message} - {e}, Попробуйте убрать этот параметр и повторить запрос.\n"
                                    + "Если ошибка повторится сообщите разработчикам.", MessageType: NotifyType.Error);
                                return false;
                            }
                            x++;
                        }

                        writer.CloseRow(y);
                        y++;
                    }
                    // After the row loop x points one past the last written column, so the filter
                    // covers row 1 from column 1 to the last parameter column (two time columns,
                    // then one per parameter).
                    writer.SetFilter(1, (uint)Parameters.Count + 2, 1, Style: 1);
                    #endregion

                    #region Вторая вкладка с информацией по полёту

                    // The second sheet holds flight attributes. "NAN" stands in for any missing
                    // attribute or a missing attribute set.
                    string sheetTitle2 = Resources.ExcelExport_Info;
                    writer.AddNewSheet(sheetTitle2);

                    // Columns 1 to 7 are 20 wide.
                    List<WidthOpenXmlEx> widths2 = new List<WidthOpenXmlEx> { new WidthOpenXmlEx(1, 7, 20) };
                    writer.SetWidth(widths2);

                    writer.AddRow(1);
                    writer.AddCell(Resources.ExcelExport_AircraftType, 1, 1);
                    writer.AddCell(Resources.ExcelExport_AircraftNumber, 2, 1);
                    writer.AddCell(Resources.ExcelExport_FlightNumber, 3, 1);
                    writer.AddCell(Resources.ExcelExport_Date, 4, 1);
                    writer.AddCell(Resources.ExcelExport_Airports, 5, 1);
                    writer.AddCell(Resources.ExcelExport_ArrDepTime, 6, 1);
                    writer.CloseRow(1);

                    writer.AddRow(2);
                    writer.AddCell("WELVOTEC-95", 1, 2);
                    writer.AddCell(Container.Attributes?.AirplaneID ?? "NAN", 2, 2);
                    writer.AddCell(Container.Attributes?.FlightNo ?? "NAN", 3, 2);
                    writer.AddCell(Container.Attributes?.FlightDate.ToString() ?? "NAN", 4, 2);
                    writer.AddCell((Container.Attributes?.AirportDepartureIATA ?? "NAN") + "/" + (Container.Attributes?.AirportDestinationIATA ?? "NAN"), 5, 2);
                    var max_seconds = Container.MaxSeconds;
                    // The span shown runs from the export start to the end of the recording, not
                    // to Tmax.
                    writer.AddCell(Container.GetTimeStr(ref Tmin, ref UTC) + "/" + Container.GetTimeStr(ref max_seconds, ref UTC), 6, 2);
                    writer.CloseRow(2);

                    // Row 3 stays empty, and from row 4 each exported parameter gets one line,
                    // "Name - Comment".
                    uint infoRows = 3 + 1; //3. добавляем пустую строку
                    //4. добавляем описание выгружаемых параметров
                    foreach (var param in Parameters)
                    {
                        writer.AddRow(infoRows, 0, false, true);
                        writer.AddCell(param.Name + " - " + param.Comment, 1, infoRows);
                        Cancel.ThrowIfCancellationRequested();
                        writer.CloseRow(infoRows);
                        infoRows++;
                    }

                    #endregion
                }
                return true;
            }
        }

        /// <summary>
        /// Shared by all exports. Its entries are, in order, the header style, the column-name
        /// style and the table-cell style.
        /// </summary>
        private static OpenXmlExStyles Styles = new OpenXmlExStyles(new List<BaseOpenXmlExStyle>
        {
            new BaseOpenXmlExStyle {FontColor = Color.Black,
                FontSize = 12,
                IsBoldFont = true,
                LeftBorderStyle = DocumentFormat.OpenXml.Spreadsheet.BorderStyleValues.Thick,
                RightBorderStyle = DocumentFormat.OpenXml.Spreadsheet.BorderStyleValues.Thick,
                BottomBorderStyle = DocumentFormat.OpenXml.Spreadsheet.BorderStyleValues.Thick,
                BorderColor = Color.Black,
                FillColor = Color.Orange,
            FillPattern = DocumentFormat.OpenXml.Spreadsheet.PatternValues.Solid}, //Header Style
            new BaseOpenXmlExStyle {FontColor = Color.Black,
                FontSize = 12,
                IsBoldFont = true,
                LeftBorderStyle = DocumentFormat.OpenXml.Spreadsheet.BorderStyleValues.Thick,
                RightBorderStyle = DocumentFormat.OpenXml.Spreadsheet.BorderStyleValues.Thick,
                BottomBorderStyle = DocumentFormat.OpenXml.Spreadsheet.BorderStyleValues.Thick,
                BorderColor = Color.Black,
                FillColor = Color.LightSteelBlue,
                FillPattern = DocumentFormat.OpenXml.Spreadsheet.PatternValues.Solid}, //Column name Style
            new BaseOpenXmlExStyle {FontSize = 12,
                LeftBorderStyle = DocumentFormat.OpenXml.Spreadsheet.BorderStyleValues.Dashed,
                RightBorderStyle = DocumentFormat.OpenXml.Spreadsheet.BorderStyleValues.Dashed,
                BorderColor = Color.Black} //Table Style
        });

        #endregion

        #region Filter
        /// <summary>
        /// Applies the same test as the background search, reading FindString and the four flags at
        /// call time.
        /// </summary>
        private bool FilterParameter(Parameter parameter)
        {
            return (FindInRusName && Finder.Regular.FindString(FindString.ToUpper(), parameter.NameRus.ToUpper()))
                        || (FindInEngName && Finder.Regular.FindString(FindString.ToUpper(), parameter.NameEng.ToUpper()))
                        || (FindInEngComments && Finder.Regular.FindString(FindString.ToUpper(), parameter.CommentEng.ToUpper()))
                        || (FindInRusComments && Finder.Regular.FindString(FindString.ToUpper(), parameter.CommentRus.ToUpper()));
        }
        #endregion
    }
}
