/*
 * Holds report templates and their storage. A Report keeps its plots, text labels, panel positions
 * and view number, and writes itself to XML through XmlSerializerEx. A ReportsGroup reads every
 * template file in a folder into Reports, then writes them back under the group's folder. After
 * loading, PostSerializationInit must run to attach a Parameter from a ParametersContainer to each
 * plot by ParameterID; AutoArrange reads those parameters. Every editing command asks CanEdit,
 * which compares the current login with the report's CreateByUser. TextLabelProperties describes
 * one text label and turns into a WPF decoration collection.
 */
using MathCore;
using MathCore.Annotations;
using MathCore.ViewModels;
using FendeVel.ContainerCore;
using FendeVel.ParameterViewerClasses;
using FendeVel.Utilities;
using FendeVel.Utilities.Commands;
using FendeVel.Utilities.WPF.Notifications;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using System.Xml.Serialization;

namespace FendeVel
{
    /// <summary>
    /// Pair of parameter IDs for the diagram panel; the constructor starts both at -1.
    /// </summary>
    public class DiagrammOptions
    {
        public int param1_ID { get; set; }
        public int param2_ID { get; set; }
        public DiagrammOptions() { param1_ID = -1; param2_ID = -1; }
    }

    [Serializable]
    public class Report : ViewModel
    {
        /// <summary>
        /// Character class built from Path.GetInvalidPathChars; GetCurrentUser replaces each match
        /// with an underscore so the login can be used in paths.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex __InvalidChars = new System.Text.RegularExpressions.Regex($"[{string.Join("", System.IO.Path.GetInvalidPathChars())}]", System.Text.RegularExpressions.RegexOptions.Compiled);

        private string _Name = ReportTemplates.Properties.Resources.Text_EmptyReport;
        private string _Desctiption;
        private string _CreateByUser;
        private string _ReportsFilePath;
        private ObservableCollection<TextLabelProperties> _LabelsProps = new ObservableCollection<TextLabelProperties>();
        /// <summary>
        /// Changed by SetViewTypeCommand, which parses the number from a command tag.
        /// </summary>
        private int _View = 1;
        private Position _PositionGraph;
        private Position _PositionTable = Position.hidden;
        private Position _PositionDiagramm = Position.hidden;
        private DiagrammOptions _DiagramSettings = new DiagrammOptions();

        private ObservableCollection<Plot> _Plots = new ObservableCollection<Plot>();
        private double _WebStep = 5.0;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor and calls this one, so a loaded
        /// report keeps the CreateByUser stored in its file rather than the current login.
        /// </summary>
        public Report() : base(true)
        {
            SetViewTypeCommand = new LambdaCommand<string>(OnSetViewTypeExecuted, CanSetViewTypeExecute);
            SetWebStepForPlotCommand = new LambdaCommand<double>(OnSetWebStepForPlotExecuted, CanSetWebStepForPlotExecute);

            AddParameterToPlotCommand = new LambdaCommand<ParametersContainer>(OnAddParameterToPlotExecuted, CanAddParameterToPlotExecute);
        }

        /// <summary>
        /// NoUser set to true gives the author "No name"; otherwise the author is the sanitized
        /// current login.
        /// </summary>
        public Report(bool NoUser = false) : this()
        {
            CreateByUser = !NoUser ? GetCurrentUser() : "No name";
        }

        public Report(string Name, bool NoUser = false) : this(NoUser)
        {
            this.Name = Name;
        }

        #region Свойства

        public string Name { get => _Name; set => Set(ref _Name, value); }

        public string Description { get => _Desctiption; set => Set(ref _Desctiption, value); }

        [NotNull]
        public string CreateByUser { get => _CreateByUser; set => Set(ref _CreateByUser, value); }

        [NotNull]
        public string ReportsFilePath { get => _ReportsFilePath; set => Set(ref _ReportsFilePath, value); }

        public ObservableCollection<TextLabelProperties> LabelsProps { get => _LabelsProps; set => Set(ref _LabelsProps, value); }

        public int View { get => _View; set => Set(ref _View, value); }

        public Position PositionGraph { get => _PositionGraph; set => Set(ref _PositionGraph, value); }

        public Position PositionTable { get => _PositionTable; set => Set(ref _PositionTable, value); }

        public Position PositionDiagramm { get => _PositionDiagramm; set => Set(ref _PositionDiagramm, value); }

        public DiagrammOptions DiagramSettings { get => _DiagramSettings; set => Set(ref _DiagramSettings, value); }

        public ObservableCollection<Plot> Plots { get => _Plots; set => Set(ref _Plots, value); }

        public double WebStep { get => _WebStep; set => Set(ref _WebStep, value); }

        #endregion

        #region Команды

        public ICommand AddParameterToPlotCommand { get; }
        /// <summary>
        /// All three commands share CanEdit, so only the author or an Admin login can run them.
        /// </summary>
        private bool CanAddParameterToPlotExecute(ParametersContainer dpc) => CanEdit();
        private void OnAddParameterToPlotExecuted(ParametersContainer dpc)
        {
            // The dialog is modal; chosen parameters come back through OnSelectClicked, not
            // through a return value.
            var dialog_controll = new Export.Dialogs.DialogParameterChooser(dpc);
            dialog_controll.OnSelectClicked += SelectParametersToDisplayDialogResult;
            dialog_controll.ShowDialog();
        }
        private void SelectParametersToDisplayDialogResult(IEnumerable<Parameter> Parameters)
        {
            // The ID set is built once, before the loop, from the plots already present, so a
            // parameter that is already plotted is skipped rather than added a second time.
            var ids = Plots.Select(p => p.ParameterID).GetHashSet();
            foreach (var Parameter in Parameters)
                if (!ids.Contains(Parameter.ID))
                    Plots.Add(new Plot(Parameter));
        }

        public ICommand SetViewTypeCommand { get; }
        private bool CanSetViewTypeExecute(string tag) => CanEdit();
        private void OnSetViewTypeExecuted(string tag)
        {
            // An empty or blank tag is ignored; any other text that is not an integer makes
            // int.Parse throw FormatException.
            if (tag.IsNullOrWhiteSpace())
                return;
            View = int.Parse(tag);
        }

        public ICommand SetWebStepForPlotCommand { get; }
        private bool CanSetWebStepForPlotExecute(double step) => CanEdit();
        private void OnSetWebStepForPlotExecuted(double step)
        {
            // The step is handed straight to AutoArrange; the WebStep property is left unchanged.
            AutoArrange(step);
        }

        #endregion

        #region Методы класса

        private bool CanEdit()
        {
            var login = GetCurrentUser();
            // The author check is ordinal and case-sensitive; only the "Admin" comparison ignores
            // case.
            return login == CreateByUser || string.Equals(login, "Admin", StringComparison.OrdinalIgnoreCase);
        }

        public static string GetCurrentUser()
        {
            try
            {
                // Any failure while reading the identity, such as no current user, returns "No
                // name" instead.
                return Report.__InvalidChars.Replace(Database.Identity.User.Current.Name, "_");
            }
            catch (Exception)
            {
                return "No name";
            }
        }

        /// <summary>
        /// Lazy projection; it reads each plot's Parameter when enumerated, so call it after
        /// PostSerializationInit on loaded reports.
        /// </summary>
        public IEnumerable<Parameter> GetParameters() => Plots.Select(p => p.Parameter);

        public override string ToString() => Name;

        /// <summary>
        /// Errors are traced and reported by returning false; a write that fails after the file
        /// was opened may leave it partly written.
        /// </summary>
        public bool Serialize(string filepath)
        {
            try
            {
                // Opening with StreamWriter replaces any existing file at that path.
                using (var writer = new StreamWriter(filepath))
                {
                    var SerializerXml = XmlSerializerEx.GetSerializerXml(typeof(Report));
                    // With a TextWriter target, the Encoding in the settings does not change the
                    // output bytes; the StreamWriter's own UTF-8 encoding is used. The inner using
                    // disposes the XmlWriter first, which flushes the XML before the stream
                    // closes.
                    using (var XWriter = XmlWriter.Create(writer, new XmlWriterSettings() { Indent = true, Encoding = Encoding.UTF8 }))
                        SerializerXml.Serialize(XWriter, this);
                }
                return true;
            }
            catch (Exception error)
            {
                System.Diagnostics.Trace.TraceError("Report.Serialize error: {0}", error);
                return false;
            }
        }

        /// <summary>
        /// Looks up each plot's ParameterID in the container and sets both the Parameter and the
        /// Header, which becomes the parameter's name.
        /// </summary>
        public void PostSerializationInit(ParametersContainer DPC)
        {
            foreach (var plot in Plots)
            {
                var parameter = DPC[plot.ParameterID];
                plot.Parameter = parameter;
                plot.Header = parameter.Name;
            }
        }

        /// <summary>
        /// Авторазмещение параметров на графике 
        /// </summary>
        /// <param name="GridStep">Шаг сетки</param>
        public void AutoArrange(double GridStep)
        {
            //дискретные параметры горизонтально в самом низу
            var binary_y = 100.0 - GridStep + 1;
            // Example with GridStep 5: binary_y starts at 96, so discrete plots stack at Y 96, 91,
            // 86 on the left edge. After three of them binary_y is 81, which is the lower limit
            // for the continuous columns.
            foreach (var p in Plots.Where(p => p.Parameter.IsDiscrete))
            {
                p.TemporaryY = p.Y = binary_y;
                p.HorisontalPosition = 0;
                binary_y -= GridStep;
            }

            //непрерывные параметры разместить в 4 столбца 
            var column_start_y = GridStep * 3;
            // Four columns each start at 3×GridStep, for example 15, and sit at horizontal
            // positions index×95/4, that is 0, 23.75, 47.5 and 71.25.
            var column_y = new double[4].Initialize(b => column_start_y);
            // Filling begins with the rightmost column, index 3, and moves left.
            var index = column_y.Length - 1;
            var continuous_plots = Plots.Where(p => !p.Parameter.IsDiscrete).ToList();
            var overflow = -1;
            for (var i = 0; i < continuous_plots.Count; i++)
            {
                // A column is left when the next plot would pass binary_y. This is checked once
                // per plot, so the plot goes into the next column to the left without testing that
                // column against the limit.
                if (index >= 0 && column_y[index] + continuous_plots[i].Height > binary_y)
                    index--;
                if (index >= 0)
                {
                    continuous_plots[i].TemporaryY = continuous_plots[i].Y = column_y[index];
                    continuous_plots[i].HorisontalPosition = index * 95.0 / 4.0;
                    // Example with GridStep 5, binary_y 96 and height 30: the first plot sits at
                    // 15 and the column moves to 60. The second sits at 60 and the column moves to
                    // 105. The third would reach 135, so it goes to column 2 at 15.
                    column_y[index] += continuous_plots[i].Height + GridStep * 3;
                }
                else
                {
                    // When all four columns are used up, the rest are placed at TemporaryY 50 and
                    // their Y is left unchanged. They are spread evenly across the width from the
                    // first overflowing plot on; with 3 left over they get 0, 33.3 and 66.7.
                    if (overflow < 0) overflow = i;
                    continuous_plots[i].TemporaryY = 50;
                    continuous_plots[i].HorisontalPosition = (i - overflow) * 100.0 / (continuous_plots.Count - overflow);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// XmlInclude lets the serializer write and read the two derived group types wherever a
    /// ReportsGroup is expected.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(ServerReportsGroup))]
    [XmlInclude(typeof(UserReportsGroup))]
    public class ReportsGroup
    {
        [NonSerialized]
        public const string FileExtension = ".report";

        /// <summary>Список отчётов отчётностей </summary>
        [NotNull, ItemNotNull]
        public List<Report> Reports { get; set; } = new List<Report>();
        /// <summary>Имя папки, содержащей файлы каталогов</summary>
        [NotNull]
        public string Name { get; set; } = ReportTemplates.Properties.Resources.Text_EmptyGroup;
        /// <summary>Логин пользователя, создавшего каталог</summary>
        [NotNull]
        public string CreateByUser { get; set; }

        /// <summary>
        /// Set by DeserializeReportsGroup to the parent of the folder it read.
        /// </summary>
        public string ReportsGroupPath { get; set; }

        /// <summary>
        /// Does the same sanitizing as Report.GetCurrentUser, but one character at a time against
        /// the invalid-path array.
        /// </summary>
        public static string GetCurrentUser()
        {
            try
            {
                var invalid_chars = System.IO.Path.GetInvalidPathChars();
                return new string(Database.Identity.User.Current.Name
                .Select(c => Array.IndexOf(invalid_chars, c) >= 0 ? '_' : c)
                .ToArray()
                );
            }
            catch (Exception)
            {
                return "No name";
            }
        }

        /// <summary>Создать директорию с именем группы в указанной поддиректории</summary>
        /// <param name="destination">Поддиректория для создания типовой ветви для хранения группы</param>
        public bool CreateDir([NotNull] string destination)
        {
            // The "Express" group uses destination itself; any other group gets a subfolder named
            // after the group.
            var dir = new DirectoryInfo(Name != "Express" ? Path.Combine(destination, Name) : destination);
            try
            {
                return dir.CheckExistsOrCreate();
            }
            catch (Exception error)
            {
                System.Diagnostics.Trace.TraceError("ReportGroup.CreateDir error: {0}", error);
                return false;
            }
        }

        /// <summary>Returns false when the group folder or any template could not be written</summary>
        public virtual bool SerializeReportsInGroup([NotNull] string destination)
        {
            try
            {
                if (!CreateDir(destination))
                    return false;
                // Results are combined with the non-short-circuit &=, so the other reports are
                // still written after one fails, and one failure makes the whole result false.
                var saved = true;
                if (this is ServerReportsGroup)
                {
                    // For a server group only the current user's own templates are written back,
                    // so templates of other authors are never overwritten from this client; the
                    // Express group is written flat into destination, as CreateDir prepared it.
                    foreach (var report in Reports.Where(r => r.CreateByUser == GetCurrentUser()))
                        saved &= report.Serialize(Name == "Express" ? Path.Combine(destination, report.Name + FileExtension) : Path.Combine(destination, Name, report.Name + FileExtension));
                }
                else
                {
                    // A user group writes every report, whatever its author, into the same folder
                    // layout that CreateDir prepared.
                    if (Name == "Express")
                        foreach (var report in Reports)
                            saved &= report.Serialize(Path.Combine(destination, report.Name + FileExtension));
                    else
                        foreach (var report in Reports)
                            saved &= report.Serialize(Path.Combine(destination, Name, report.Name + FileExtension));
                }
                return saved;
            }
            catch (Exception error)
            {
                System.Diagnostics.Trace.TraceError("ReportGroup.Serialize error: {0}", error);
                return false;
            }
        }

        public bool DeserializeReportsGroup([NotNull] string destination, [CanBeNull] string filter = null)
        {
            // With no filter, every "*.report" file in the folder is read.
            if (string.IsNullOrWhiteSpace(filter))
                filter = "*" + ReportsGroup.FileExtension;
            var directory = new DirectoryInfo(destination);
            // A folder that does not exist returns false before anything is changed.
            if (!Directory.Exists(destination)) return false;
            try
            {
                // The word "Express" as a filter is not a file pattern: it names the group
                // "Express" and then uses the default pattern. Any other filter names the group
                // after the folder.
                if (filter == "Express")
                {
                    Name = filter;
                    filter = "*" + ReportsGroup.FileExtension;
                }
                else
                    Name = directory.Name;
                if (directory.Parent != null) ReportsGroupPath = directory.Parent.FullName;
                var serializer = XmlSerializerEx.GetSerializerXml(typeof(Report));
                // The file list is taken in full before parsing starts.
                var files = Directory.EnumerateFiles(destination, filter).ToArray();
                // Loaded reports are appended, and Reports is not cleared first, so reading the
                // same folder twice repeats its templates.
                Reports.AddRange(files
                    .Select(f =>
                    {
                        try
                        {
                            using (var file = new XmlTextReader(f))
                            {
                                // Turning off the resolver keeps the reader from fetching external
                                // DTDs or entities that a template may point to.
                                file.XmlResolver = null;
                                return serializer.Deserialize(file);
                            }
                        }
                        catch (Exception e)
                        {
                            // A broken file shows a ten-second error notice and is skipped; it
                            // does not make the method return false.
                            Utilities.WPF.Notifications.Notifier.Show($"Ошибка чтения шаблона:\n{ f }\n{e.Message}", NotifyType.Error, "Template have error", TimeSpan.FromSeconds(10));
                            return null;
                        }
                    })
                    .Where(f => f != null).Cast<Report>());
                // Every report in the list, including any that were there before, gets this folder
                // as its ReportsFilePath.
                foreach (var report in Reports)
                { report.ReportsFilePath = destination; }
            }
            catch (Exception error)
            {
                System.Diagnostics.Trace.TraceError("ReportGroup.Deserialize error: {0}", error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Call after DeserializeReportsGroup so that each plot of each report gets its Parameter
        /// and Header before AutoArrange or GetParameters is used.
        /// </summary>
        public void PostSerializationInit([NotNull] ParametersContainer DPC)
        {
            foreach (var report in Reports)
                report.PostSerializationInit(DPC);
        }

        public override string ToString() => Name;
    }

    /// <summary>
    /// Has no members of its own; SerializeReportsInGroup checks for this type to limit writing to
    /// the current user's templates.
    /// </summary>
    [Serializable]
    public class ServerReportsGroup : ReportsGroup
    { }

    [Serializable]
    public class UserReportsGroup : ReportsGroup
    { }

}
namespace FendeVel.ParameterViewerClasses
{
    /// <summary>
    /// One text label on a report; the property initializers give a new label its default position,
    /// text and font.
    /// </summary>
    public class TextLabelProperties
    {
        public double PositionX { get; set; } = 50.0;
        public double PositionY { get; set; } = 20.0;
        public string Message { get; set; } = ReportTemplates.Properties.Resources.Text_TypeSomeText;
        public string FontFamilyName { get; set; } = "Arial";
        public FontStyle FontStyle { get; set; } = FontStyles.Normal;
        public FontWeight FontWeight { get; set; } = FontWeights.Normal;
        public double FontSize { get; set; } = ReportTemplates.Properties.Settings.Default.GlobalFontSize;
        public Color FontColor { get; set; } = Colors.Black;
        public List<System.Windows.TextDecorationLocation> Decoration { get; set; } = new List<System.Windows.TextDecorationLocation>();

        public override string ToString() => $"{Message}({PositionX},{PositionY})";

        /// <summary>
        /// Each decoration location becomes a TextDecoration drawn with a 1-unit pen in FontColor;
        /// an empty Decoration list gives an empty collection.
        /// </summary>
        public static implicit operator System.Windows.TextDecorationCollection(TextLabelProperties properties) => new System.Windows.TextDecorationCollection(properties.Decoration.Select(d => new System.Windows.TextDecoration(d, new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(properties.FontColor), 1), 0, System.Windows.TextDecorationUnit.FontRecommended, System.Windows.TextDecorationUnit.FontRecommended)));
    }
}
