/*
 * Loads a parameter database from XML, then opens a recording of 12-bit words stored as
 * little-endian byte pairs in subframes of WordsPerSecond words, one subframe per second, and
 * decodes parameter values on demand. Load fills the parameter list plus lookups by name and by
 * nonzero ID. LoadDataFile reads the words, takes the starting subframe phase from the first sync
 * word, marks which subframes carry their expected sync word, and clears all loaded values. Read
 * sends each unloaded parameter to word decoding, to a calculator from an assembly, or to the
 * AlgorithmValueInitialize event, and nothing is decoded before a data file is loaded. The time
 * helpers build clock strings and a UTC time from the UTC_* parameters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using FendeVel.ContainerCore.Parameters;

namespace FendeVel.ContainerCore
{
    /// <summary>
    /// Контейнер параметров: база параметров (XML) и файл записи ARINC 717,
    /// из которого по запросу декодируются значения параметров
    /// </summary>
    /// <remarks>
    /// База параметров (XML):
    /// <code>
    /// &lt;Container Name="..._acms..." WordsPerSecond="256"&gt;
    ///   &lt;Parameter ID="2001" Name="..." [Kind="Arinc717|Derived|Algorithm"] NameRus="" NameEng="" CommentRus="" CommentEng=""
    ///              PhUnit="" [Min="" Max=""] [Discrete="true"] [Interpolate="true"] [Type="Analog|Discrete|Character|Algorithm"] [Mark="..."]
    ///              Arinc717: Words="2,130" (слово 1..W на отсчёт; "12+13" - старшее и младшее слово одного отсчёта)
    ///                        [Subframes="1,3"] [Bits="1-12" (1 - младший бит)] [Signed="true"] [Scale="1"] [Offset="0"]
    ///              Derived:  [Assembly="DllBased.dll" Class="DllBased.Calculator"] (IDllBasedParameterCalculator)
    ///              Algorithm: [Algorithm="имя для AlgorithmValueInitialize" (по умолчанию Name)]&gt;
    ///     &lt;Plot Color="#RRGGBB" Min="" Max="" Width="1" [FixedMin="true"] [FixedMax="true"] [Text="0=OFF;1=ON"] /&gt;
    ///   &lt;/Parameter&gt;
    /// &lt;/Container&gt;
    /// </code>
    /// Значение = код (со знаком при Signed) * Scale + Offset; частота = число слов * число субкадров / 4.
    /// </remarks>
    public class ParametersContainer
    {
        /// <summary>Синхрослова субкадров 1-4 (слово 1 субкадра)</summary>
        internal static readonly ushort[] SyncWords = { 0x247, 0x5B8, 0xA47, 0xDB8 };

        /// <summary>Параметр-заглушка для отсутствующих в базе имён</summary>
        public static Parameter EmptyParameter { get; } = new Parameter { Name = string.Empty };

        /// <summary>
        /// All parameters in database order; both maps point to the same objects, and a later
        /// duplicate name or ID replaces the earlier one in its map while both stay in the list.
        /// </summary>
        private readonly List<Parameter> _Parameters = new List<Parameter>();
        private readonly Dictionary<string, Parameter> _ByName = new Dictionary<string, Parameter>();
        private readonly Dictionary<int, Parameter> _ByID = new Dictionary<int, Parameter>();

        private ushort[] _Words;     // 12-битные слова записи
        private bool[] _InSync;      // субкадр начинается своим синхрословом
        private int _Phase;          // номер (0..3) первого субкадра файла в кадре
        private int _AlgorithmRequests; // глубина вложенности запросов AlgorithmValueInitialize

        /// <summary>Имя базы параметров</summary>
        public string Name { get; private set; }

        /// <summary>Число слов в субкадре (в секунду)</summary>
        internal int WordsPerSecond { get; private set; }

        public FileInfo DatabaseFile { get; private set; }
        public string DatabaseFilePath => DatabaseFile?.FullName;

        public FileInfo DataFile { get; private set; }
        public string CurrentFileName => DataFile?.FullName;
        public bool IsDataFileLoaded => _Words != null;

        /// <summary>Длина записи, с (число субкадров)</summary>
        public double MaxSeconds { get; private set; }

        public IEnumerable<Parameter> Parameters => _Parameters;

        /// <summary>Атрибуты полёта</summary>
        public FlightAttributes Attributes { get; set; }

        /// <summary>Запрос значения алгоритмического параметра</summary>
        public event EventHandler<AlgorithmValueInitializeEventArgs> AlgorithmValueInitialize;

        /// <summary>
        /// An unknown or null name gives the shared EmptyParameter, never null, so callers can
        /// chain without checks; Read skips it.
        /// </summary>
        public Parameter this[string name] => name != null && _ByName.TryGetValue(name, out var p) ? p : EmptyParameter;

        /// <summary>
        /// An unknown ID, including 0, gives EmptyParameter.
        /// </summary>
        public Parameter this[int id] => _ByID.TryGetValue(id, out var p) ? p : EmptyParameter;

        /// <summary>Параметр по метке (id = 0 - любой идентификатор)</summary>
        public Parameter GetParameterByMark(string mark, int id)
        {
            // Marks match case-insensitively, and the first match in database order wins.
            var parameter = _Parameters.FirstOrDefault(p => string.Equals(p.Mark, mark, StringComparison.OrdinalIgnoreCase) && (id == 0 || p.ID == id));
            if (parameter is null) return EmptyParameter;
            // Параметр по метке читается сразу: вызывающий код обращается к значениям без ReadParams
            ReadParams(parameter);
            return parameter;
        }

        #region Загрузка базы параметров

        public static ParametersContainer LoadContainer(string FilePath) => LoadContainer(new FileInfo(FilePath));

        public static ParametersContainer LoadContainer(FileInfo File)
        {
            // A null or missing file gives null; malformed XML or attribute values throw from the
            // parsers.
            if (File is null || !File.Exists) return null;
            var container = new ParametersContainer { DatabaseFile = File };
            container.Load(XDocument.Load(File.FullName).Root);
            return container;
        }

        public static Task<ParametersContainer> LoadContainerAsync(string FilePath, CancellationToken Cancel = default) =>
            LoadContainerAsync(new FileInfo(FilePath), Cancel);

        public static Task<ParametersContainer> LoadContainerAsync(FileInfo File, CancellationToken Cancel = default) =>
            Task.Run(() => LoadContainer(File), Cancel);

        /// <summary>
        /// An absent attribute gives def; one that is present but empty stays empty.
        /// </summary>
        private static string Attr(XElement e, string name, string def = "") => (string)e.Attribute(name) ?? def;

        /// <summary>
        /// Parsed with the invariant culture, so "0.5" reads the same on every system; a present
        /// but unparsable value throws FormatException.
        /// </summary>
        private static double Num(XElement e, string name, double def) =>
            e.Attribute(name) is { } a ? double.Parse(a.Value, CultureInfo.InvariantCulture) : def;

        /// <summary>
        /// Absent means false; a present value must parse as a bool ("true" or "false" in any
        /// case), or bool.Parse throws.
        /// </summary>
        private static bool Flag(XElement e, string name) => e.Attribute(name) is { } a && bool.Parse(a.Value);

        /// <summary>
        /// Splits on sep and skips empty entries: "2,,130" → [2, 130], and "1-12" with '-' → [1,
        /// 12].
        /// </summary>
        private static int[] Ints(string s, char sep) =>
            s.Split(new[] { sep }, StringSplitOptions.RemoveEmptyEntries).Select(v => int.Parse(v.Trim(), CultureInfo.InvariantCulture)).ToArray();

        private void Load(XElement root)
        {
            Name = Attr(root, "Name", Path.GetFileNameWithoutExtension(DatabaseFile.Name));
            WordsPerSecond = (int)Num(root, "WordsPerSecond", 256);
            foreach (var e in root.Elements("Parameter"))
            {
                Parameter p;
                // Kind is case-sensitive; anything except "Derived" or "Algorithm", including an
                // absent Kind, builds an ARINC 717 parameter.
                switch (Attr(e, "Kind", "Arinc717"))
                {
                    case "Derived":
                        p = new DerivedParameter { CalculatorAssembly = (string)e.Attribute("Assembly"), CalculatorClass = (string)e.Attribute("Class") };
                        break;
                    case "Algorithm":
                        // The algorithm name defaults to the parameter's Name attribute.
                        p = new AlgorithmParameter { AlgorithmName = Attr(e, "Algorithm", Attr(e, "Name")), Type = ParameterType.Algorithm };
                        break;
                    default:
                        // Words="2,130" → [[2], [130]], two samples per subframe; "12+13" → [[12,
                        // 13]], one sample joined from two words with the first one high.
                        var words = Attr(e, "Words").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(g => Ints(g, '+')).ToArray();
                        var a = new Arinc717Parameter { Words = words };
                        if (e.Attribute("Subframes") != null) a.Subframes = Ints(Attr(e, "Subframes"), ',');
                        // The default bit range spans every word of the first group: one word →
                        // "1-12", two → "1-24". A single number such as "5" gives BitFrom = BitTo
                        // = 5. Words must list at least one group, since words[0] is read.
                        var bits = Ints(Attr(e, "Bits", "1-" + 12 * words[0].Length), '-');
                        a.BitFrom = bits[0];
                        a.BitTo = bits[bits.Length - 1];
                        a.Signed = Flag(e, "Signed");
                        a.Scale = Num(e, "Scale", 1);
                        a.Offset = Num(e, "Offset", 0);
                        // Samples per second = groups per subframe × share of the four subframes
                        // used; 2 groups with Subframes="1,3" → 2 × 2 / 4 = 1 Hz.
                        a.Frequency = words.Length * a.Subframes.Length / 4d;
                        p = a;
                        break;
                }
                p.ID = (int)Num(e, "ID", 0);
                p.Name = Attr(e, "Name");
                p.NameRus = Attr(e, "NameRus");
                p.NameEng = Attr(e, "NameEng");
                p.CommentRus = Attr(e, "CommentRus");
                p.CommentEng = Attr(e, "CommentEng");
                p.PhUnit = Attr(e, "PhUnit");
                p.MinimumValidRange = Num(e, "Min", double.NegativeInfinity);
                p.MaximumValidRange = Num(e, "Max", double.PositiveInfinity);
                p.IsDiscrete = Flag(e, "Discrete");
                p.NeedInterpolate = Flag(e, "Interpolate");
                p.Mark = (string)e.Attribute("Mark");
                // An explicit Type (a case-sensitive enum name) wins; otherwise Discrete="true"
                // gives Discrete, and else the type set for the kind stays (Analog, or Algorithm
                // for algorithm parameters).
                if (e.Attribute("Type") != null) p.Type = (ParameterType)Enum.Parse(typeof(ParameterType), Attr(e, "Type"));
                else if (p.IsDiscrete) p.Type = ParameterType.Discrete;
                if (e.Element("Plot") is { } plot)
                {
                    // The color needs six hex digits after an optional '#', e.g. "#FF8000" → 255,
                    // 128, 0; shorter text throws in Substring.
                    var color = Attr(plot, "Color", "#000000").TrimStart('#');
                    p.PlotDefault = new PlotDefault
                    {
                        AutoMin = !Flag(plot, "FixedMin"),
                        AutoMax = !Flag(plot, "FixedMax"),
                        Min = Num(plot, "Min", 0),
                        Max = Num(plot, "Max", 1),
                        PolylineWidth = Num(plot, "Width", 1),
                        Red = byte.Parse(color.Substring(0, 2), NumberStyles.HexNumber),
                        Green = byte.Parse(color.Substring(2, 2), NumberStyles.HexNumber),
                        Blue = byte.Parse(color.Substring(4, 2), NumberStyles.HexNumber),
                        TextCodedValues = Attr(plot, "Text")
                    };
                }
                _Parameters.Add(p);
                _ByName[p.Name] = p;
                // ID 0 is not indexed, so this[0] returns EmptyParameter.
                if (p.ID != 0) _ByID[p.ID] = p;
            }
        }

        #endregion

        #region Файл данных

        /// <summary>Открыть файл записи; false - формат не поддерживается (файл не начинается синхрословом)</summary>
        public bool LoadDataFile(string FilePath)
        {
            var file = new FileInfo(FilePath);
            if (!file.Exists) return false;
            var bytes = File.ReadAllBytes(file.FullName);
            // Only whole subframes count, and a trailing partial one is ignored: with 256 words, a
            // subframe is 512 bytes, so 1300 bytes → 2 subframes.
            var subframes = bytes.Length / (2 * WordsPerSecond);
            if (subframes == 0) return false;
            // The first word, low byte first and masked to 12 bits; its index in SyncWords is the
            // phase of the file's first subframe, and a word matching none rejects the file.
            var phase = Array.IndexOf(SyncWords, (ushort)((bytes[0] | bytes[1] << 8) & 0xFFF));
            if (phase < 0) return false;

            var words = new ushort[subframes * WordsPerSecond];
            // Each word is two little-endian bytes with the top four bits dropped.
            for (var i = 0; i < words.Length; i++) words[i] = (ushort)((bytes[2 * i] | bytes[2 * i + 1] << 8) & 0xFFF);
            var in_sync = new bool[subframes];
            // Subframe s should carry sync word (phase + s) % 4; with phase 2, s = 0 →
            // SyncWords[2], s = 1 → [3], s = 2 → [0].
            for (var s = 0; s < subframes; s++) in_sync[s] = words[s * WordsPerSecond] == SyncWords[(phase + s) % 4];

            // Values from the previous file are cleared before the new words are set, so later
            // reads decode from the new file.
            foreach (var p in _Parameters) p.Clear();
            _Words = words;
            _InSync = in_sync;
            _Phase = phase;
            DataFile = file;
            // One subframe counts as one second.
            MaxSeconds = subframes;
            // Attributes are replaced with those stored beside the new file, or an empty set if
            // there are none.
            Attributes = FlightAttributes.LoadAttributes(file.FullName);
            return true;
        }

        public Task<bool> LoadDataFileAsync(string FilePath, CancellationToken Cancel = default) => Task.Run(() => LoadDataFile(FilePath), Cancel);

        /// <summary>Не меньше Percent % субкадров файла начинаются своим синхрословом</summary>
        public bool CheckFileValidity(int Percent)
        {
            if (_InSync is null) throw new InvalidOperationException("Файл данных не загружен");
            // Compared in doubles so integer division cannot round: 95 of 100 in sync passes
            // Percent 95, and 94 does not.
            return _InSync.Count(s => s) * 100d >= Percent * (double)_InSync.Length;
        }

        public Task<bool> CheckFileValidityAsync(int Percent, IProgress<double> progress = null, CancellationToken cancel = default) =>
            Task.Run(() =>
            {
                var result = CheckFileValidity(Percent);
                progress?.Report(1);
                return result;
            }, cancel);

        #endregion

        #region Чтение параметров

        public void ReadParams(params Parameter[] Parameters) => ReadParams((IEnumerable<Parameter>)Parameters);

        public void ReadParams(IEnumerable<Parameter> Parameters) => Read(Parameters, null, default);

        public Task ReadParamsAsync(CancellationToken Cancel, params Parameter[] Parameters) =>
            Task.Run(() => Read(Parameters, null, Cancel), Cancel);

        public Task ReadParamsAsync(IProgress<(int, string)> Progress, CancellationToken Cancel, params Parameter[] Parameters) =>
            Task.Run(() => Read(Parameters, Progress, Cancel), Cancel);

        public Task ReadParamsAsync(IEnumerable<Parameter> Parameters, IProgress<(int, string)> Progress = null, CancellationToken Cancel = default) =>
            Task.Run(() => Read(Parameters, Progress, Cancel), Cancel);

        private void Read(IEnumerable<Parameter> Parameters, IProgress<(int, string)> Progress, CancellationToken Cancel)
        {
            // Дубликаты, null и заглушка пропускаются; уже считанные параметры не читаются повторно
            var list = Parameters.Where(p => p != null && !ReferenceEquals(p, EmptyParameter)).Distinct().ToArray();
            for (var i = 0; i < list.Length; i++)
            {
                Cancel.ThrowIfCancellationRequested();
                var p = list[i];
                // Already loaded parameters only count toward progress. An unmatched case (no
                // file, a derived parameter without a class, an algorithm request already running)
                // leaves the parameter unloaded, so a later call tries again.
                if (!p.IsLoaded)
                    switch (p)
                    {
                        case Arinc717Parameter a when IsDataFileLoaded: Decode(a); break;
                        case DerivedParameter d when d.CalculatorClass != null && IsDataFileLoaded: Calculate(d); break;
                        // A nonzero _AlgorithmRequests means a handler is running, so algorithm
                        // parameters read from inside it stay unloaded.
                        case AlgorithmParameter g when _AlgorithmRequests == 0 && IsDataFileLoaded: RequestAlgorithmValue(g); break;
                    }
                // Integer percent that reaches 100 at the last item.
                Progress?.Report(((i + 1) * 100 / list.Length, p.Name));
            }
        }

        private void Decode(Arinc717Parameter p)
        {
            var w = WordsPerSecond;
            var values = new List<Registration>();
            for (var s = 0; s < _InSync.Length; s++)
            {
                // Субкадры вне синхронизации не декодируются
                if (!_InSync[s] || Array.IndexOf(p.Subframes, (_Phase + s) % 4 + 1) < 0) continue;
                foreach (var group in p.Words)
                {
                    long raw = 0;
                    // Words of a group are joined with the first one highest, and word − 1 turns
                    // the 1-based number into an index: [12, 13] → word12 << 12 | word13, a 24-bit
                    // code.
                    foreach (var word in group) raw = raw << 12 | _Words[s * w + word - 1];
                    // Sample time is the subframe second plus the offset of the group's first
                    // word: word 129 of 256 in subframe 5 → 5 + 128/256 = 5.5 s. Time and value
                    // are stored as float.
                    values.Add(new Registration((float)(s + (group[0] - 1) / (double)w), (float)p.Decode(raw)));
                }
            }
            // Groups listed out of word order give unordered times within a subframe, so the
            // samples are sorted by time.
            values.Sort((a, b) => a.Time.CompareTo(b.Time));
            p.SetValues(values);
        }

        private void Calculate(DerivedParameter p)
        {
            // Помечаем заранее: вычислитель сам читает параметры контейнера
            p.IsLoaded = true;
            try
            {
                // The assembly path is relative to the application base directory.
                var assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, p.CalculatorAssembly));
                // GetType with throwOnError throws for a missing class, and the cast throws if the
                // type does not implement IDllBasedParameterCalculator; both errors land in catch.
                var calculator = (IDllBasedParameterCalculator)Activator.CreateInstance(assembly.GetType(p.CalculatorClass, true));
                // Calculate runs only when Initialize returns true; when it returns false, the
                // parameter stays marked as loaded with whatever values it already has.
                if (calculator.Initialize(p, this)) calculator.Calculate();
            }
            catch (Exception e)
            {
                // On failure the mark is undone so a later read retries, and the error is traced
                // rather than thrown.
                p.IsLoaded = false;
                Trace.TraceError($"Ошибка расчёта параметра {p.Name} ({p.CalculatorAssembly}: {p.CalculatorClass}): {e}");
            }
        }

        private void RequestAlgorithmValue(AlgorithmParameter p)
        {
            var args = new AlgorithmValueInitializeEventArgs(p.AlgorithmName);
            // Пока обработчик считает значение (и читает другие параметры), алгоритмические параметры не запрашиваются повторно
            _AlgorithmRequests++;
            // finally restores the depth even when the handler throws; the exception then
            // propagates out of Read.
            try { AlgorithmValueInitialize?.Invoke(this, args); }
            finally { _AlgorithmRequests--; }
            // A value is stored as one sample at time 0; NaN (no handler, or the handler left it
            // unset) leaves the parameter unloaded.
            if (!double.IsNaN(args.Value)) p.SetValues(new List<Registration> { new Registration(0, (float)args.Value) });
        }

        #endregion

        #region Время

        /// <summary>Строка времени "ЧЧ:ММ:СС.дддд"</summary>
        public static string GetTimeStr(double s, int digits)
        {
            // NaN and infinities are returned as their invariant text instead of a clock.
            if (double.IsNaN(s) || double.IsInfinity(s)) return s.ToString(CultureInfo.InvariantCulture);
            var sign = s < 0 ? "-" : string.Empty;
            // Rounding before the split carries into minutes and hours: 59.99996 with 4 digits →
            // 60.0000 → "00:01:00.0000".
            s = Math.Round(Math.Abs(s), digits);
            // Hours do not wrap at 24: 90000 s → "25:00:00".
            var h = (int)(s / 3600);
            var m = (int)(s % 3600 / 60);
            var sec = s - h * 3600 - m * 60;
            var format = digits > 0 ? "00." + new string('0', digits) : "00";
            return $"{sign}{h:00}:{m:00}:{sec.ToString(format, CultureInfo.InvariantCulture)}";
        }

        public string GetTimeStr(double t, bool utc, int digits) => utc ? GetUTCTimeStr(ref t, digits) : GetTimeStr(t, digits);

        /// <summary>
        /// Always uses three decimals, and neither ref argument is changed.
        /// </summary>
        public string GetTimeStr(ref double t, ref bool utc) => GetTimeStr(t, utc, 3);

        /// <summary>Время UTC (секунды суток) для момента записи t по параметрам UTC_Hours/Minutes/Seconds</summary>
        public double GetUTCTime(double t)
        {
            // A missing name resolves to EmptyParameter, which has no values, so the result is
            // NaN.
            Parameter hours = this["UTC_Hours"], minutes = this["UTC_Minutes"], seconds = this["UTC_Seconds"];
            ReadParams(hours, minutes, seconds);
            if (!seconds.IsValid || !minutes.IsValid || !hours.IsValid) return double.NaN;
            // The seconds sample that ValueIndexOf returns for t anchors the calculation.
            var sample = seconds.Values.RegistredValues[seconds.Values.ValueIndexOf(t)];
            // Значение UTC относится к секунде (субкадру), в которой записано
            var second = Math.Floor(sample.Time);
            // Hours and minutes are read just before the end of that second, and then the offset
            // of t past the whole second is added: 10 h, 15 min, a sample of 30 at 12.0 and t =
            // 12.4 → 36000 + 900 + 30 + 0.4 = 36930.4.
            var utc = hours[second + 0.999] * 3600 + minutes[second + 0.999] * 60 + sample.Value + (t - second);
            // Wraps into [0, 86400) even for negative sums: −5 → 86395.
            return (utc % 86400 + 86400) % 86400;
        }

        public string GetUTCTimeStr(ref double t, int digits) => GetTimeStr(GetUTCTime(t), digits);

        #endregion
    }
}
