/*
 * Declares twenty-one dependency properties on a WPF user control so that outside code or bindings
 * can push values into it: fourteen doubles that default to NaN, six booleans that default to
 * false and one int that defaults to 0. Each pairs a CLR wrapper over GetValue and SetValue with a
 * static field registered with MockUP as owner, with no callbacks or validation. Category and
 * Description attributes feed property grids, and three booleans also carry a ServerParameter
 * attribute holding a string key and a 0d value.
 */
using FendeVel.Indication.Attributes;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace FendeVel.Indication
{
    /// <summary>
    /// Interaction logic for MockUP.xaml
    /// </summary>
    public partial class MockUP : UserControl
    {
        /// <summary>
        /// Loads the control's XAML markup, so named elements from it exist only after this call
        /// returns.
        /// </summary>
        public MockUP()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The Description attribute only supplies text for property grids. It does not affect the
        /// stored value or which property a binding reaches; the registered name alone decides
        /// that.
        /// </summary>
        [Category("Параметры индикатора")]
        [Description("Угол тангажа")]
        public double RollAngle
        {
            // NaN stands for a value that was never set. Any comparison with NaN is false, so code
            // that tests a range such as value > 0 must check double.IsNaN first.
            get => (double)GetValue(RollAngleProperty);
            set => SetValue(RollAngleProperty, value);
        }
        /// <summary>
        /// Because the default is double.NaN, an explicit 0 stays distinguishable from no value at
        /// all. NaN is itself a double, so Register accepts it as matching typeof(double).
        /// </summary>
        public static readonly DependencyProperty RollAngleProperty =
            DependencyProperty.Register(nameof(RollAngle), typeof(double), typeof(MockUP), new PropertyMetadata(double.NaN));

        [Category("Параметры индикатора")]
        [Description("Угол крена")]
        public double PitchAngle
        {
            get => (double)GetValue(PitchAngleProperty);
            set => SetValue(PitchAngleProperty, value);
        }
        public static readonly DependencyProperty PitchAngleProperty =
            DependencyProperty.Register(nameof(PitchAngle), typeof(double), typeof(MockUP), new PropertyMetadata(double.NaN));

        [Category("Параметры индикатора")]
        [Description("Угол курса")]
        public double Azimut
        {
            get => (double)GetValue(AzimutProperty);
            set => SetValue(AzimutProperty, value);
        }
        public static readonly DependencyProperty AzimutProperty =
            DependencyProperty.Register(nameof(Azimut), typeof(double), typeof(MockUP), new PropertyMetadata(double.NaN));

        [Category("Параметры индикатора")]
        [Description("Выбранный курс")]
        public double SelectedAzimut
        {
            get => (double)GetValue(SelectedAzimutProperty);
            set => SetValue(SelectedAzimutProperty, value);
        }
        public static readonly DependencyProperty SelectedAzimutProperty =
            DependencyProperty.Register(nameof(SelectedAzimut), typeof(double), typeof(MockUP), new PropertyMetadata(double.NaN));

        [Category("Параметры индикатора")]
        [Description("Угол наклона траектории")]
        public double FPA_Pitch
        {
            get => (double)GetValue(FPA_PitchProperty);
            set => SetValue(FPA_PitchProperty, value);
        }
        public static readonly DependencyProperty FPA_PitchProperty =
            DependencyProperty.Register(nameof(FPA_Pitch), typeof(double), typeof(MockUP), new PropertyMetadata(double.NaN));

        [Category("Параметры индикатора")]
        [Description("Угол наклона траектории")]
        public double FPA_Roll
        {
            get => (double)GetValue(FPA_RollProperty);
            set => SetValue(FPA_RollProperty, value);
        }
        public static readonly DependencyProperty FPA_RollProperty =
            DependencyProperty.Register(nameof(FPA_Roll), typeof(double), typeof(MockUP), new PropertyMetadata(double.NaN));

        [Category("Параметры индикатора")]
        [Description("Угол крена траектории")]
        public double FPV_Pitch
        {
            get => (double)GetValue(FPV_PitchProperty);
            set => SetValue(FPV_PitchProperty, value);
        }
        public static readonly DependencyProperty FPV_PitchProperty =
            DependencyProperty.Register(nameof(FPV_Pitch), typeof(double), typeof(MockUP), new PropertyMetadata(double.NaN));

        [Category("Параметры индикатора")]
        [Description("Угол тангажа траектории")]
        public double FPV_Roll
        {
            get => (double)GetValue(FPV_RollProperty);
            set => SetValue(FPV_RollProperty, value);
        }
        public static readonly DependencyProperty FPV_RollProperty =
            DependencyProperty.Register(nameof(FPV_Roll), typeof(double), typeof(MockUP), new PropertyMetadata(double.NaN));

        [Category("Параметры индикатора")]
        [Description("Боковая перегрузка")]
        public double nz
        {
            get => (double)GetValue(nzProperty);
            set => SetValue(nzProperty, value);
        }
        /// <summary>
        /// nameof(nz) registers the key in lowercase, as declared. Binding paths resolve property
        /// names case-sensitively, so XAML must use exactly "nz".
        /// </summary>
        public static readonly DependencyProperty nzProperty =
            DependencyProperty.Register(nameof(nz), typeof(double), typeof(MockUP), new PropertyMetadata(double.NaN));

        [Category("Параметры индикатора")]
        [Description("Индекс смещения курса по горизонтали")]
        public double HorizontalTraectoryOffset
        {
            get => (double)GetValue(HorizontalTraectoryOffsetProperty);
            set => SetValue(HorizontalTraectoryOffsetProperty, value);
        }
        /// <summary>
        /// The offsets default to NaN, like the angles. No coercion clamps them, so very large or
        /// infinite values are stored unchanged.
        /// </summary>
        public static readonly DependencyProperty HorizontalTraectoryOffsetProperty =
            DependencyProperty.Register(nameof(HorizontalTraectoryOffset), typeof(double), typeof(MockUP), new PropertyMetadata(double.NaN));

        [Category("Параметры индикатора")]
        [Description("Индекс смещения курса по вертикали")]
        public double VerticalTraectoryOffset
        {
            get => (double)GetValue(VerticalTraectoryOffsetProperty);
            set => SetValue(VerticalTraectoryOffsetProperty, value);
        }
        public static readonly DependencyProperty VerticalTraectoryOffsetProperty =
            DependencyProperty.Register(nameof(VerticalTraectoryOffset), typeof(double), typeof(MockUP), new PropertyMetadata(double.NaN));

        [Category("Параметры индикатора")]
        [Description("Вертикальная направляющая полёта")]
        public double FlightDirector_RollAngle
        {
            get => (double)GetValue(FlightDirector_RollAngleProperty);
            set => SetValue(FlightDirector_RollAngleProperty, value);
        }
        public static readonly DependencyProperty FlightDirector_RollAngleProperty =
            DependencyProperty.Register(nameof(FlightDirector_RollAngle),
                typeof(double), typeof(MockUP), new PropertyMetadata(double.NaN));

        [Category("Параметры индикатора")]
        [Description("Горизонтальная направляющая полёта")]
        public double FlightDirector_PitchAngle
        {
            get => (double)GetValue(FlightDirector_PitchAngleProperty);
            set => SetValue(FlightDirector_PitchAngleProperty, value);
        }
        public static readonly DependencyProperty FlightDirector_PitchAngleProperty =
            DependencyProperty.Register(nameof(FlightDirector_PitchAngle), typeof(double), typeof(MockUP), new PropertyMetadata(double.NaN));

        [Category("Параметры индикатора")]
        [Description("Высота по радиовысотомеру")]
        public double RadioAltimetrValue
        {
            get => (double)GetValue(RadioAltimetrValueProperty);
            set => SetValue(RadioAltimetrValueProperty, value);
        }
        /// <summary>
        /// This value also defaults to NaN, so an unset reading stays distinct from a measured 0.
        /// </summary>
        public static readonly DependencyProperty RadioAltimetrValueProperty =
            DependencyProperty.Register(nameof(RadioAltimetrValue),
                typeof(double), typeof(MockUP), new PropertyMetadata(double.NaN));

        [Category("Параметры индикатора")]
        [Description("Режим FD активен")]
        public bool FD
        {
            get => (bool)GetValue(FDProperty);
            set => SetValue(FDProperty, value);
        }
        /// <summary>
        /// The boolean modes default to false, the opposite of the true defaults used for the flags
        /// in LandingGear, Mechanization and N1. A fresh MockUP therefore reads every one of its
        /// six booleans as false.
        /// </summary>
        public static readonly DependencyProperty FDProperty =
            DependencyProperty.Register(nameof(FD),
                typeof(bool), typeof(MockUP), new PropertyMetadata(false));

        /// <summary>
        /// Unlike the properties above, FPA_MODE has neither a Category nor a Description
        /// attribute, so a property grid lists it under its default category.
        /// </summary>
        public bool FPA_MODE
        {
            get => (bool)GetValue(FPA_MODEProperty);
            set => SetValue(FPA_MODEProperty, value);
        }
        public static readonly DependencyProperty FPA_MODEProperty =
            DependencyProperty.Register(nameof(FPA_MODE),
                typeof(bool), typeof(MockUP), new PropertyMetadata(false));

        /// <summary>
        /// This property has a Description but no Category, so a property grid also places it
        /// outside the shared category.
        /// </summary>
        [Description("Обжатие стоек шасси Ш_обж")]
        public bool Dir_Compressed
        {
            get => (bool)GetValue(Dir_CompressedProperty);
            set => SetValue(Dir_CompressedProperty, value);
        }
        public static readonly DependencyProperty Dir_CompressedProperty =
            DependencyProperty.Register(nameof(Dir_Compressed),
                typeof(bool), typeof(MockUP), new PropertyMetadata(false));

        [Description("Фаза полёта")]
        public int Flight_Phase
        {
            // The wrapper takes an int. Calling SetValue(Flight_PhaseProperty, …) directly with a
            // double or long throws an ArgumentException, because the property system accepts only
            // the registered type.
            get => (int)GetValue(Flight_PhaseProperty);
            set => SetValue(Flight_PhaseProperty, value);
        }
        /// <summary>
        /// The default 0 is an int literal, matching typeof(int). No range is enforced, so negative
        /// or large numbers are stored as given.
        /// </summary>
        public static readonly DependencyProperty Flight_PhaseProperty =
            DependencyProperty.Register(nameof(Flight_Phase), typeof(int), typeof(MockUP), new PropertyMetadata(0));

        #region TRK

        /// <summary>
        /// ServerParameter is attached to the CLR property, not to TRKProperty. Reflection finds it
        /// through typeof(MockUP).GetProperty(nameof(TRK)), not through the static field.
        /// </summary>
        [Category("Параметры индикатора"), ServerParameter("СТАБ_ПУ_ВКЛ", 0d)]
        public bool TRK
        {
            get => (bool)GetValue(TRKProperty);
            set => SetValue(TRKProperty, value);
        }
        /// <summary>
        /// FrameworkPropertyMetadata with only a default sets no flags: no AffectsRender, no
        /// AffectsMeasure and no two-way binding by default. It therefore behaves like the plain
        /// PropertyMetadata used above.
        /// </summary>
        public static readonly DependencyProperty TRKProperty =
            DependencyProperty.Register(nameof(TRK), typeof(bool), typeof(MockUP),
                new FrameworkPropertyMetadata(false));
        #endregion
        /// <summary>
        /// HDG follows the TRK pattern, with its own storage, its own ServerParameter key and a
        /// default of false. Setting HDG changes neither TRK nor LNAV.
        /// </summary>
        [Category("Параметры индикатора"), ServerParameter("СТАБ_КУРС_ВКЛ", 0d)]
        public bool HDG
        {
            get => (bool)GetValue(HDGProperty);
            set => SetValue(HDGProperty, value);
        }
        public static readonly DependencyProperty HDGProperty =
            DependencyProperty.Register(nameof(HDG), typeof(bool), typeof(MockUP), new FrameworkPropertyMetadata(false));

        [Category("Параметры индикатора"), ServerParameter("ГОР_НАВ_ВКЛ", 0d)]
        public bool LNAV
        {
            get => (bool)GetValue(LNAVProperty);
            set => SetValue(LNAVProperty, value);
        }
        /// <summary>
        /// This is the last registration. Like the others, it runs during static initialization of
        /// MockUP, so a duplicate name here would fail before any instance exists.
        /// </summary>
        public static readonly DependencyProperty LNAVProperty =
            DependencyProperty.Register(nameof(LNAV), typeof(bool), typeof(MockUP), new FrameworkPropertyMetadata(false));
    }
}
