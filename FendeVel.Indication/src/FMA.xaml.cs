/*
 * Holds the state of a flight mode annunciator as WPF dependency properties on a user control. The
 * properties cover boolean mode flags, selected speed, Mach, vertical speed and path angle
 * targets, a nullable FMS flag, radio altitude, flight phase and a gear compression flag. Each
 * property is registered once in a static field and exposed through a CLR wrapper that only calls
 * GetValue and SetValue, so values arrive by binding, style or direct assignment and the class
 * computes nothing from them. Ten flags have a companion _status_init flag, but each pair is
 * stored independently. The constructor only loads the XAML markup.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using FendeVel.Indication.Attributes;

namespace FendeVel.Indication
{
    /// <summary>
    /// Логика взаимодействия для FMA.xaml
    /// </summary>
    public partial class FMA : UserControl 
    {
        #region Свойства Зависимости
        #region Зависимость
        /// <summary>
        /// The registered name string must match the CLR wrapper name exactly, because XAML and
        /// bindings find the property by that string. Registering the same name twice on FMA throws
        /// during static initialization, so every new property needs a unique name. AffectsRender
        /// makes each change of SpeedMode invalidate the control's rendering. No other property in
        /// this class registers with that option, so changes to the rest do not request a render
        /// pass by themselves.
        /// </summary>
        public static readonly DependencyProperty SpeedModeProperty = DependencyProperty.Register("SpeedMode", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary> Автомат приборной скорости </summary>
        [Category("Параметры индикатора"), ServerParameter("СТАБ_V/М_ВКЛ", 0.0)]
        public bool SpeedMode
        {
            // The unboxing cast never meets null, because a bool dependency property cannot hold
            // null. Before any assignment, GetValue returns the registered default false.
            get { return (bool)GetValue(SpeedModeProperty); }
            // Bindings, styles and animations write through the property system directly and skip
            // this setter. Logic added here would therefore not run for those updates; a
            // property-changed callback in the metadata is the place that sees every change.
            set { SetValue(SpeedModeProperty, value); }
        }

        #endregion
        #region Зависимость
        /// <summary>
        /// Unlike SpeedMode, this flag has neither AffectsRender nor a ServerParameter attribute.
        /// In this class it is only grouped under the indicator category and is not tied to a
        /// server parameter name.
        /// </summary>
        public static readonly DependencyProperty MachSpeedModeProperty = DependencyProperty.Register("MachSpeedMode", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Автомат чисаМаха </summary>
        [Category("Параметры индикатора")]
        public bool MachSpeedMode
        {
            // Returns false until something assigns the flag, like every bool property registered
            // here with a false default.
            get { return (bool)GetValue(MachSpeedModeProperty); }
            set { SetValue(MachSpeedModeProperty, value); }
        }

        #endregion
        #region Зависимость
        /// <summary>
        /// The metadata carries only a default, with no options or callbacks. Setting the flag just
        /// stores the value and raises the standard change notification to bindings.
        /// </summary>
        public static readonly DependencyProperty ThrustModeProperty = DependencyProperty.Register("ThrustMode", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Автомат тяги </summary>
        [Category("Параметры индикатора"), ServerParameter("СТАБ_ТЯГ_ВКЛ", 0.0)]
        public bool ThrustMode
        {
            get { return (bool)GetValue(ThrustModeProperty); }
            set { SetValue(ThrustModeProperty, value); }
        }

        #endregion
        #region Зависимость
        /// <summary>
        /// The condition written in the summary is not evaluated anywhere in this class. The
        /// property stores whatever value it is given, so combining the server flag, the user
        /// switch and the selected speed has to happen in the code that assigns it.
        /// </summary>
        public static readonly DependencyProperty AFloorModeProperty = DependencyProperty.Register("AFloorMode", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Автомат тяги Режим AlphaFloor 
        ///  new All : AFloorMode = (Флаг ALPHA_FLOOR_ВКЛ==1 AND User==ON) AND SelectedSpeed_KMDU==0
        ///  example : CurrentSpedd < 51 AND Vзад == 0 (нету выбранной скорости) </summary>
        [Category("Параметры индикатора"), ServerParameter("ALPHA_FLOOR_ВКЛ", 0.0)]
        public bool AFloorMode
        {
            // A plain read of the stored flag; no part of the summary's formula runs here.
            get { return (bool)GetValue(AFloorModeProperty); }
            set { SetValue(AFloorModeProperty, value); }
        }

        #endregion
        #region Зависимость
        /// <summary>
        /// Stored apart from MachSpeedMode and SpeedSelectedMach. Nothing in this class switches
        /// between SpeedSelected and SpeedSelectedMach when this flag changes.
        /// </summary>
        public static readonly DependencyProperty SpeedIndicationInMachModeProperty = DependencyProperty.Register("SpeedIndicationInMachMode", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Индикация в числах Маха. Новый аналог – флаг ВЫДЕРЖ_М_ВКЛ </summary>
        [Category("Параметры индикатора"), ServerParameter("ВЫДЕРЖ_М_ВКЛ", 0.0)]
        public bool SpeedIndicationInMachMode
        {
            get { return (bool)GetValue(SpeedIndicationInMachModeProperty); }
            set { SetValue(SpeedIndicationInMachModeProperty, value); }
        }


        #endregion
        #region Зависимость
        /// <summary>
        /// The default is NaN rather than 0, so an unset target can be told apart from a real zero.
        /// NaN is unequal to every value, itself included, so readers must test it with
        /// double.IsNaN rather than ==. The IntervalValue arguments 0 and 1 are attribute data
        /// only. The registration has no validate or coerce callback, so SetValue stores any
        /// double, such as 1.5 or NaN, unchanged.
        /// </summary>
        public static readonly DependencyProperty SpeedSelectedMachProperty = DependencyProperty.Register("SpeedSelectedMach", typeof(double), typeof(FMA),
            new FrameworkPropertyMetadata(double.NaN));
        /// <summary> Выбранная скороть М.. </summary>
        [Category("Параметры индикатора"), ServerParameter("Мзад", 0.0), IntervalValue(0,1)]
        public double SpeedSelectedMach
        {
            // Unboxes the stored value. Because the registered type is double, the property system
            // only accepts doubles here, so the cast does not fail.
            get { return (double)GetValue(SpeedSelectedMachProperty); }
            set { SetValue(SpeedSelectedMachProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// Shares the NaN default of SpeedSelectedMach. The single IntervalValue argument 0 is not
        /// enforced by this registration, which has no validate callback, so a value such as -10 is
        /// stored as given.
        /// </summary>
        public static readonly DependencyProperty SpeedSelectedProperty = DependencyProperty.Register("SpeedSelected", typeof(double), typeof(FMA),
            new FrameworkPropertyMetadata(double.NaN));
        /// <summary> Выбранная скороть... </summary>
        [Category("Параметры индикатора"), ServerParameter("Vзад", 0.0),IntervalValue(0)]
        public double SpeedSelected
        {
            // Returns NaN until a value is assigned, so readers should check double.IsNaN before
            // using it.
            get { return (double)GetValue(SpeedSelectedProperty); }
            set { SetValue(SpeedSelectedProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// TRK and TRK_status_init below are two separate properties. Setting the status flag does
        /// not block, delay or change TRK in this class, so any hold after power-up that its
        /// summary describes must be applied by whoever writes the values.
        /// </summary>
        public static readonly DependencyProperty TRKProperty = DependencyProperty.Register("TRK", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Флаг управления по отворту Flyover </summary>
        [Category("Параметры индикатора"), ServerParameter("TRK", 0.0)]
        public bool TRK
        {
            // Reads only TRK itself; the companion status flag plays no part in this getter.
            get { return (bool)GetValue(TRKProperty); }
            set { SetValue(TRKProperty, value); }
        }
        #endregion
        #region Атрибут блокирующий изминение признака 10с после включения блока
        /// <summary> Атрибут блокирующий изминение признака 10с после включения блока </summary>
        public static readonly DependencyProperty TRK_status_initProperty = DependencyProperty.Register("TRK_status_init", typeof(bool), typeof(FMA),
                new PropertyMetadata(false));
        /// <summary> Атрибут блокирующий изминение 10с после включения блока </summary>
        [Description("TRK статус инициализация 10с")]
        public bool TRK_status_init
        {
            // This flag is registered with PropertyMetadata and carries only a Description, with
            // no Category or ServerParameter attribute. A property browser therefore lists it in
            // its default category, and it is not tied to a server parameter name here.
            get { return (bool)GetValue(TRK_status_initProperty); }
            set { SetValue(TRK_status_initProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// TRK, TO_TRK and GA_TRK are independent booleans. More than one of them can be true at
        /// once, and no priority among them is applied in this class.
        /// </summary>
        public static readonly DependencyProperty TO_TRKProperty = DependencyProperty.Register("TO_TRK", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Флаг управления по отворту Flyover предварительный расчет на взлете </summary>
        [Category("Параметры индикатора"), ServerParameter("TO_TRK", 0.0)]
        public bool TO_TRK
        {
            // Stored and returned as given; TO_TRK_status_init does not gate this getter.
            get { return (bool)GetValue(TO_TRKProperty); }
            set { SetValue(TO_TRKProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary> Атрибут блокирующий изминение признака 10с после включения блока </summary>
        public static readonly DependencyProperty TO_TRK_status_initProperty = DependencyProperty.Register("TO_TRK_status_init", typeof(bool), typeof(FMA),
                new PropertyMetadata(false));
        /// <summary> Атрибут блокирующий изминение 10с после включения блока </summary>
        [Description("TO_TRK статус инициализация 10с")]
        public bool TO_TRK_status_init { get { return (bool)GetValue(TO_TRK_status_initProperty); } set { SetValue(TO_TRK_status_initProperty, value); } }

        #endregion
        #region Зависимость
        /// <summary>
        /// Defaults to false, so a freshly created control reports this flag as off until a value
        /// arrives.
        /// </summary>
        public static readonly DependencyProperty GA_TRKProperty = DependencyProperty.Register("GA_TRK", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> GA_TRK </summary>
        [Category("Параметры индикатора"), ServerParameter("GA_TRK", 0.0)]
        public bool GA_TRK
        {
            // Reads only GA_TRK; GA_TRK_status_init is a separate value.
            get { return (bool)GetValue(GA_TRKProperty); }
            set { SetValue(GA_TRKProperty, value); }
        }
        #endregion
        #region Атрибут блокирующий изминение признака 10с после включения блока
        /// <summary> Атрибут блокирующий изминение признака 10с после включения блока </summary>
        public static readonly DependencyProperty GA_TRK_status_initProperty = DependencyProperty.Register("GA_TRK_status_init", typeof(bool), typeof(FMA),
                new PropertyMetadata(false));
        /// <summary> Атрибут блокирующий изминение 10с после включения блока </summary>
        [Description("GA_TRK статус инициализация 10с")]
        public bool GA_TRK_status_init
        {
            // Like the other status flags, this one only stores a bool, and no timer or countdown
            // exists in this class.
            get { return (bool)GetValue(GA_TRK_status_initProperty); }
            set { SetValue(GA_TRK_status_initProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// LNAV, HDG, LOC, LOCst, LOC_BC and LOC_BCst are separate flags with no coercion between
        /// them. If two are set, both stay true, and choosing what to show is left to whatever
        /// reads them.
        /// </summary>
        public static readonly DependencyProperty LNAVProperty = DependencyProperty.Register("LNAV", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Горизонтальная Навигация </summary>
        [Category("Параметры индикатора"), ServerParameter("LNAV", 0.0)]
        public bool LNAV
        {
            // Returns the stored flag as is.
            get { return (bool)GetValue(LNAVProperty); }
            set { SetValue(LNAVProperty, value); }
        }
        #endregion
        #region Атрибут блокирующий изминение признака 10с после включения блока
        /// <summary> Атрибут блокирующий изминение признака 10с после включения блока </summary>
        public static readonly DependencyProperty LNAV_status_initProperty = DependencyProperty.Register("LNAV_status_init", typeof(bool), typeof(FMA),
                new PropertyMetadata(false));
        /// <summary> Атрибут блокирующий изминение 10с после включения блока </summary>
        [Description("LNAV статус инициализация 10с")]
        public bool LNAV_status_init
        {
            // The status flag stays false until assigned, and it is independent of LNAV.
            get { return (bool)GetValue(LNAV_status_initProperty); }
            set { SetValue(LNAV_status_initProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// The HDG wrapper below lists its setter before its getter. The order has no effect, and
        /// the accessors still do nothing beyond SetValue and GetValue.
        /// </summary>
        public static readonly DependencyProperty HDGProperty = DependencyProperty.Register("HDG", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> ЗАДАННЫЙ Курс (магнитный пут или географический) </summary>
        [Category("Параметры индикатора"), ServerParameter("HDG", 0.0)]
        public bool HDG { set { SetValue(HDGProperty, value); } get { return (bool)GetValue(HDGProperty); } }
        #endregion
        #region Атрибут блокирующий изминение признака 10с после включения блока
        /// <summary> Атрибут блокирующий изминение признака 10с после включения блока </summary>
        public static readonly DependencyProperty HDG_status_initProperty = DependencyProperty.Register("HDG_status_init", typeof(bool), typeof(FMA),
                new PropertyMetadata(false));
        /// <summary> Атрибут блокирующий изминение 10с после включения блока </summary>
        [Description("HDG статус инициализация 10с")]
        public bool HDG_status_init { get { return (bool)GetValue(HDG_status_initProperty); } set { SetValue(HDG_status_initProperty, value); } }
        #endregion
        #region Зависимость
        /// <summary>
        /// LOC is stored apart from its captured form LOCst. Setting one does not clear or set the
        /// other.
        /// </summary>
        public static readonly DependencyProperty LOCProperty = DependencyProperty.Register("LOC", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Боковое Наведение LOC </summary>
        [Category("Параметры индикатора"), ServerParameter("LOC", 0.0)]
        public bool LOC
        {
            // Returns the stored LOC flag; LOC_status_init does not affect it.
            get { return (bool)GetValue(LOCProperty); }
            set { SetValue(LOCProperty, value); }
        }
        #endregion
        #region Атрибут блокирующий изминение признака 10с после включения блока
        /// <summary> Атрибут блокирующий изминение признака 10с после включения блока </summary>
        public static readonly DependencyProperty LOC_status_initProperty = DependencyProperty.Register("LOC_status_init", typeof(bool), typeof(FMA), new PropertyMetadata(false));
        /// <summary> Атрибут блокирующий изминение 10с после включения блока </summary>
        [Description("LOC статус инициализация 10с")]
        public bool LOC_status_init
        {
            // Default false, registered on a single line, and otherwise the same as the other
            // status flags.
            get { return (bool)GetValue(LOC_status_initProperty); }
            set { SetValue(LOC_status_initProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// The server parameter string keeps its asterisk because it is only attribute data. The
        /// property is named with st instead, since an asterisk cannot appear in a C# identifier
        /// and the registered name must match the wrapper.
        /// </summary>
        public static readonly DependencyProperty LOCstProperty = DependencyProperty.Register("LOCst", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Захват Бокового Наведения LOC </summary>
        [Category("Параметры индикатора"), ServerParameter("LOC*", 0.0)]
        public bool LOCst
        {
            // Returns the capture flag as stored, with no relation to LOC enforced.
            get { return (bool)GetValue(LOCstProperty); }
            set { SetValue(LOCstProperty, value); }
        }
        #endregion
        #region Атрибут блокирующий изминение признака 10с после включения блока
        /// <summary> Атрибут блокирующий изминение признака 10с после включения блока </summary>
        public static readonly DependencyProperty LOCst_status_initProperty = DependencyProperty.Register("LOCst_status_init", typeof(bool), typeof(FMA),
                new PropertyMetadata(false));
        /// <summary> Атрибут блокирующий изминение 10с после включения блока </summary>
        [Description("LOCst статус инициализация 10с")]
        public bool LOCst_status_init
        {
            // Independent of LOCst and of LOC_status_init; each status flag is a separate
            // dependency property.
            get { return (bool)GetValue(LOCst_status_initProperty); }
            set { SetValue(LOCst_status_initProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// LOC_BC and LOC have separate flags. Nothing here prevents both from being true together.
        /// </summary>
        public static readonly DependencyProperty LOC_BCProperty = DependencyProperty.Register("LOC_BC", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> :Кросспотоечное Боковое Наведение LOC:BC </summary>
        [Category("Параметры индикатора"), ServerParameter("LOC_BC", 0.0)]
        public bool LOC_BC
        {
            // A plain read of the stored value.
            get { return (bool)GetValue(LOC_BCProperty); }
            set { SetValue(LOC_BCProperty, value); }
        }
        #endregion
        #region Атрибут блокирующий изминение признака 10с после включения блока
        /// <summary> Атрибут блокирующий изминение признака 10с после включения блока </summary>
        public static readonly DependencyProperty LOC_BC_status_initProperty = DependencyProperty.Register("LOC_BC_status_init", typeof(bool), typeof(FMA),
                new PropertyMetadata(false));
        /// <summary> Атрибут блокирующий изминение 10с после включения блока </summary>
        [Description("LOC_BC статус инициализация 10с")]
        public bool LOC_BC_status_init
        {
            // Stored separately from LOC_BC and stays false until assigned.
            get { return (bool)GetValue(LOC_BC_status_initProperty); }
            set { SetValue(LOC_BC_status_initProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// The starred server parameter name maps to the st suffix, in the same way as LOC* and
        /// LOCst.
        /// </summary>
        public static readonly DependencyProperty LOC_BCstProperty = DependencyProperty.Register("LOC_BCst", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Захват Кросспотоечного Бокового Наведения LOC:BC </summary>
        [Category("Параметры индикатора"), ServerParameter("LOC_BC*", 0.0)]
        public bool LOC_BCst
        {
            // Returns the stored capture flag.
            get { return (bool)GetValue(LOC_BCstProperty); }
            set { SetValue(LOC_BCstProperty, value); }
        }
        #endregion
        #region Атрибут блокирующий изминение признака 10с после включения блока
        /// <summary> Атрибут блокирующий изминение признака 10с после включения блока </summary>
        public static readonly DependencyProperty LOC_BCst_status_initProperty = DependencyProperty.Register("LOC_BCst_status_init", typeof(bool), typeof(FMA),
                new PropertyMetadata(false));
        /// <summary> Атрибут блокирующий изминение 10с после включения блока </summary>
        [Description("LOC_BCst статус инициализация 10с")]
        public bool LOC_BCst_status_init
        {
            // The last of the lateral status flags. Like the others, it is written and read
            // independently.
            get { return (bool)GetValue(LOC_BCst_status_initProperty); }
            set { SetValue(LOC_BCst_status_initProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// FD and AP are independent flags. Setting AP does not set FD in this class, nor the
        /// reverse.
        /// </summary>
        public static readonly DependencyProperty FDProperty = DependencyProperty.Register("FD", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Директор активен (Директор = КМДУ * Управление по тангажу от директора </summary>
        [Category("Параметры индикатора"), ServerParameter("Директ_ВКЛ", 0.0)]
        public bool FD
        {
            // Returns false until assigned.
            get { return (bool)GetValue(FDProperty); }
            set { SetValue(FDProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// AP is the only flag outside the track and lateral group with a _status_init companion.
        /// FD, AT, AT_Left and AT_Right have none.
        /// </summary>
        public static readonly DependencyProperty APProperty = DependencyProperty.Register("AP", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> AP </summary>
        [Category("Параметры индикатора"), ServerParameter("АП_ВКЛ", 0.0)]
        public bool AP
        {
            // Reads only AP; AP_status_init is not consulted.
            get { return (bool)GetValue(APProperty); }
            set { SetValue(APProperty, value); }
        }
        #endregion
        #region Атрибут блокирующий изминение признака 10с после включения блока
        /// <summary> Атрибут блокирующий изминение признака 10с после включения блока </summary>
        public static readonly DependencyProperty AP_status_initProperty = DependencyProperty.Register("AP_status_init", typeof(bool), typeof(FMA), new PropertyMetadata(false));
        /// <summary> Атрибут блокирующий изминение 10с после включения блока </summary>
        [Description("AP статус инициализация 10с")]
        public bool AP_status_init
        {
            // Stored separately from AP, with no timing logic attached.
            get { return (bool)GetValue(AP_status_initProperty); }
            set { SetValue(AP_status_initProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// AT, AT_Left and AT_Right are stored separately. AT is not derived from the two side
        /// flags, so AT can read false while either side flag is true unless the supplier keeps
        /// them consistent.
        /// </summary>
        public static readonly DependencyProperty ATProperty = DependencyProperty.Register("AT", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> AT </summary>
        [Category("Параметры индикатора"), ServerParameter("АТ_ВКЛ", 0.0)]
        public bool AT
        {
            get { return (bool)GetValue(ATProperty); }
            set { SetValue(ATProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// Bound by attribute to its own server parameter name, distinct from the one on AT.
        /// </summary>
        public static readonly DependencyProperty AT_LeftProperty = DependencyProperty.Register("AT_Left", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> AT </summary>
        [Category("Параметры индикатора"), ServerParameter("АТ_РУД1_ВКЛ", 0.0)]
        public bool AT_Left
        {
            get { return (bool)GetValue(AT_LeftProperty); }
            set { SetValue(AT_LeftProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// The counterpart of AT_Left with its own server parameter name. Neither side flag
        /// influences the other.
        /// </summary>
        public static readonly DependencyProperty AT_RightProperty = DependencyProperty.Register("AT_Right", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> AT </summary>
        [Category("Параметры индикатора"), ServerParameter("АТ_РУД2_ВКЛ", 0.0)]
        public bool AT_Right
        {
            get { return (bool)GetValue(AT_RightProperty); }
            set { SetValue(AT_RightProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// Stored independently of VySelected. Turning this mode on does not assign or validate a
        /// target value.
        /// </summary>
        public static readonly DependencyProperty StabVyModeProperty = DependencyProperty.Register("StabVyMode", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Управление по  Vy (Регулиуемый параметр высота)</summary>
        [Category("Параметры индикатора"), ServerParameter("СТАБ_Vy_ВКЛ", 0.0)]
        public bool StabVyMode
        {
            get { return (bool)GetValue(StabVyModeProperty); }
            set { SetValue(StabVyModeProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// IntervalValue spans negative to positive infinity, so unlike the speed targets it
        /// carries no bound; a vertical speed target can be negative. The NaN default again marks
        /// that no target has been set.
        /// </summary>
        public static readonly DependencyProperty VySelectedProperty = DependencyProperty.Register("VySelected", typeof(double), typeof(FMA),
            new FrameworkPropertyMetadata(double.NaN));
        /// <summary> Целевая введенная вертикальная скорость, м/с </summary>
        [Category("Параметры индикатора"), ServerParameter("Vy_зад", 0.0),IntervalValue(double.NegativeInfinity,double.PositiveInfinity)]
        public double VySelected
        {
            // Returns NaN until assigned, so check double.IsNaN before formatting or comparing the
            // value.
            get { return (double)GetValue(VySelectedProperty); }
            set { SetValue(VySelectedProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// Independent of FPASelected; the flag does not reset or set the angle.
        /// </summary>
        public static readonly DependencyProperty StabFPAModeProperty = DependencyProperty.Register("StabFPAMode", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Управление по FPA (θ) Угол наклона траектории градус </summary>
        [Category("Параметры индикатора"), ServerParameter("СТАБ_θ_ВКЛ", 0.0)]
        public bool StabFPAMode
        {
            get { return (bool)GetValue(StabFPAModeProperty); }
            set { SetValue(StabFPAModeProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// Unlike the other targets, the default here is 0 rather than NaN, so an unset path angle
        /// reads as a real 0 degrees. The (double) cast is required because the default must match
        /// the property type, and a boxed int 0 would throw at registration. The validate callback
        /// accepts null or any double and also runs on the default. NaN and infinities are doubles
        /// too, so a value such as double.NaN passes, while a false result would make SetValue
        /// throw ArgumentException.
        /// </summary>
        public static readonly DependencyProperty FPASelectedProperty = DependencyProperty.Register("FPASelected", typeof(double), typeof(FMA),
            new FrameworkPropertyMetadata((double)0), (v) => { return (v == null || v is double); });
        /// <summary> Целевой введенный угол наклона траектории, градус </summary>
        [Category("Параметры индикатора"), ServerParameter("θзад", 0.0)]
        public double FPASelected
        {
            // Returns 0 before any assignment, which cannot be told apart from a selected angle of
            // zero.
            get { return (double)GetValue(FPASelectedProperty); }
            set { SetValue(FPASelectedProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// The flags from CLBMode through GSstMode are independent booleans, and none is coerced by
        /// another. The control can hold, for example, CLBMode and DESMode both true if the
        /// supplied values say so.
        /// </summary>
        public static readonly DependencyProperty CLBModeProperty = DependencyProperty.Register("CLBMode", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Набор высоты НАБОР_Н </summary>
        [Category("Параметры индикатора"), ServerParameter("НАБОР_Н_ВКЛ", 0.0)]
        public bool CLBMode
        {
            get { return (bool)GetValue(CLBModeProperty); }
            set { SetValue(CLBModeProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// Set apart from CLBMode, so nothing in this class clears one when the other is set.
        /// </summary>
        public static readonly DependencyProperty DESModeProperty = DependencyProperty.Register("DESMode", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> СНИЖ Снижение </summary>
        [Category("Параметры индикатора"), ServerParameter("СНИЖ_ВКЛ", 0.0)]
        public bool DESMode
        {
            get { return (bool)GetValue(DESModeProperty); }
            set { SetValue(DESModeProperty, value); }
        }

        #endregion
        #region Зависимость
        /// <summary>
        /// ALTMode and ALTstMode are separate properties. Setting the capture flag leaves the hold
        /// flag unchanged.
        /// </summary>
        public static readonly DependencyProperty ALTModeProperty = DependencyProperty.Register("ALTMode", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> СТАБ_Н (Удержание высота) </summary>
        [Category("Параметры индикатора"), ServerParameter("СТАБ_Н_ВКЛ", 0.0)]
        public bool ALTMode
        {
            get { return (bool)GetValue(ALTModeProperty); }
            set { SetValue(ALTModeProperty, value); }
        }

        #endregion
        #region Зависимость
        /// <summary>
        /// Reads its own server parameter name, distinct from the one bound to ALTMode.
        /// </summary>
        public static readonly DependencyProperty ALTstModeProperty = DependencyProperty.Register("ALTstMode", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Захват высоты ЗАХВ_Н </summary>
        [Category("Параметры индикатора"), ServerParameter("ЗАХВ_Н_ВКЛ", 0.0)]
        public bool ALTstMode
        {
            get { return (bool)GetValue(ALTstModeProperty); }
            set { SetValue(ALTstModeProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// Stored like the other mode flags, with no interaction with LNAV.
        /// </summary>
        public static readonly DependencyProperty VNAVModeProperty = DependencyProperty.Register("VNAVMode", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> ВЕРТ_НАВ Вертикальная навигация </summary>
        [Category("Параметры индикатора"), ServerParameter("ВЕРТ_НАВ_ВКЛ", 0.0)]
        public bool VNAVMode
        {
            get { return (bool)GetValue(VNAVModeProperty); }
            set { SetValue(VNAVModeProperty, value); }
        }

        #endregion
        #region Зависимость
        /// <summary>
        /// GSMode and GSstMode follow the same pattern as LOC and LOCst: a st-suffixed flag stored
        /// beside the base flag, each bound to its own server parameter name.
        /// </summary>
        public static readonly DependencyProperty GSModeProperty = DependencyProperty.Register("GSMode", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Управление по глиссаде* Sl(Удержание глиссады) БУПГ </summary>
        [Category("Параметры индикатора"), ServerParameter("СНИЖ_ГЛИСС_ВКЛ", 0.0)]
        public bool GSMode
        {
            get { return (bool)GetValue(GSModeProperty); }
            set { SetValue(GSModeProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// Independent of GSMode, and default false.
        /// </summary>
        public static readonly DependencyProperty GSstModeProperty = DependencyProperty.Register("GSstMode", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> захват бокового наведения по приему радиомаяка (коррекция) БУПГ </summary>
        [Category("Параметры индикатора"), ServerParameter("ЗАХВ_ГЛИСС_ВКЛ", 0.0)]
        public bool GSstMode
        {
            get { return (bool)GetValue(GSstModeProperty); }
            set { SetValue(GSstModeProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// No link exists in this class between TOMode and TO_TRK, so each must be set on its own.
        /// </summary>
        public static readonly DependencyProperty TOModeProperty = DependencyProperty.Register("TOMode", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Режим предварительного расчета набора на взлете </summary>
        [Category("Параметры индикатора"), ServerParameter("НАЧ_НАБОР_Н_ВКЛ", 0.0)]
        public bool TOMode
        {
            get { return (bool)GetValue(TOModeProperty); }
            set { SetValue(TOModeProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// Likewise unrelated here to GA_TRK. GAMode can be true while GA_TRK is false.
        /// </summary>
        public static readonly DependencyProperty GAModeProperty = DependencyProperty.Register("GAMode", typeof(bool), typeof(FMA),
            new FrameworkPropertyMetadata(false));
        /// <summary> Режим Ухода на 2 круг </summary>
        [Category("Параметры индикатора"), ServerParameter("УХОД_2_КРУГ_ВКЛ", 0.0)]
        public bool GAMode
        {
            get { return (bool)GetValue(GAModeProperty); }
            set { SetValue(GAModeProperty, value); }
        }
        #endregion
        #region Зависимость FMS
        /// <summary>
        /// A nullable bool with a null default gives three states: null before a value is received,
        /// then true or false. The (bool?) cast returns null for the unset case instead of
        /// throwing. A reader testing FMS == true treats null the same as false.
        /// </summary>
        public static readonly DependencyProperty FMSProperty = DependencyProperty.Register("FMS", typeof(bool?), typeof(FMA),
            new PropertyMetadata(null));
        /// <summary> Выбранная скороть FMS... </summary>
        [Category("Параметры индикатора"), ServerParameter("Vзад_FMS", 0.0)]
        public bool? FMS { get { return (bool?)GetValue(FMSProperty); } set { SetValue(FMSProperty, value); } }
        #endregion
        #region Зависимость
        /// <summary>
        /// Carries a Description but no ServerParameter, so it is not tied to a server parameter
        /// name in this class. The default is NaN, and any comparison such as RadioAltimetrValue
        /// &lt; 50 is false for NaN, so a threshold test on an unset reading never fires.
        /// </summary>
        public static readonly DependencyProperty RadioAltimetrValueProperty = DependencyProperty.Register("RadioAltimetrValue", typeof(double), typeof(FMA),
            new PropertyMetadata(double.NaN));
        /// <summary> Высота по радиовысотомеру </summary>
        [Category("Параметры индикатора"), Description("Высота по радиовысотомеру")]
        public double RadioAltimetrValue
        {
            get { return (double)GetValue(RadioAltimetrValueProperty); }
            set { SetValue(RadioAltimetrValueProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// A plain int with default 0 and no range check. Any int is stored, and 0 is what readers
        /// see before the first assignment. Without a Category attribute, property browsers list it
        /// in their default category.
        /// </summary>
        public static readonly DependencyProperty Flight_PhaseProperty = DependencyProperty.Register("Flight_Phase", typeof(int), typeof(FMA),
            new PropertyMetadata(0));
        /// <summary> Фаза полёта </summary>
        [Description("Фаза полёта")]
        public int Flight_Phase
        {
            get { return (int)GetValue(Flight_PhaseProperty); }
            set { SetValue(Flight_PhaseProperty, value); }
        }
        #endregion
        #region Зависимость
        /// <summary>
        /// A bool with default false, registered with PropertyMetadata and described only by its
        /// Description attribute. It is not linked to FD or any other flag in this class.
        /// </summary>
        public static readonly DependencyProperty Dir_CompressedProperty = DependencyProperty.Register("Dir_Compressed", typeof(bool), typeof(FMA),
            new PropertyMetadata(false));
        /// <summary> # Директор - контроль обжатия </summary>
        [Description("Обжатие стоек шасси Ш_обж")]
        public bool Dir_Compressed
        {
            get { return (bool)GetValue(Dir_CompressedProperty); }
            set { SetValue(Dir_CompressedProperty, value); }
        }
        #endregion
        #endregion

        #region Конструктор
        /// <summary>
        /// All dependency properties are registered in static fields, so they exist before this
        /// constructor runs. The instance starts with each property at its registered default.
        /// </summary>
        public FMA()
        {
            // This generated method loads FMA.xaml and connects its named elements, so it must run
            // before any code touches them. Values that the markup assigns to this control's own
            // properties are applied during this call and replace any local values set earlier.
            InitializeComponent();
        }
        #endregion
    }
}
