/*
 * Declares the inputs of the speed indicator control as dependency properties. They cover measured
 * and selected air speed, Mach number, reference speeds such as V1, V2 and Vr, flap and
 * angle-of-attack limit speeds, flap position, weight, altitude and several mode flags. Most
 * numeric values default to NaN, so a value that was never set can be told apart from a real zero.
 * Most properties also carry a ServerParameter name and an IntervalValue range. No registration
 * has a validation or coercion callback, so the property system stores any assigned value without
 * checking those ranges.
 */
using System.Windows;
using System.Windows.Controls;


using System.ComponentModel;
using MathCore;
using MathCore.WPF;
using MathCore.Annotations;
using MathCore.Collections;
using FendeVel.Indication.Attributes;

namespace FendeVel.Indication
{
    public partial class Speed
    {
        #region AirSpeed : double - Воздушная скорость

        /// <summary>
        /// Defaults to NaN rather than 0, so a speed that has not been supplied is distinguishable
        /// from a zero reading. The other double properties registered with double.NaN follow the
        /// same convention.
        /// </summary>
        public static readonly DependencyProperty AirSpeedProperty = DependencyProperty.Register(
                nameof(AirSpeed),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(double.NaN)
            );

        /// <summary>
        /// Nothing in this registration consults the IntervalValue attribute, so a value such as
        /// -40 or 600 is still stored exactly as given by SetValue.
        /// </summary>
        [Category("Параметры индикатора"), Description("Воздушная скорость")]
        [ServerParameter("Vпр1"), IntervalValue(-26, 500)]
        public double AirSpeed { get => (double)GetValue(AirSpeedProperty); set => SetValue(AirSpeedProperty, value); }

        #endregion

        #region VEO : double - Оптимальная скорость полёта на одном двигателе

        public static readonly DependencyProperty VEOProperty = DependencyProperty.Register(
                nameof(VEO),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(double.NaN)
            );

        /// <summary>
        /// ServerParameter and IntervalValue are used here without arguments, unlike AirSpeed,
        /// which passes an explicit name and bounds.
        /// </summary>
        [Category("Параметры индикатора"), Description("Оптимальная скорость полёта на одном двигателе")]
        [ServerParameter]
        [IntervalValue]
        public double VEO { get => (double)GetValue(VEOProperty); set => SetValue(VEOProperty, value); }

        #endregion

        #region MachNumber : double - Число маха

        public static readonly DependencyProperty MachNumberProperty = DependencyProperty.Register(
                nameof(MachNumber),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(double.NaN)
            );

        /// <summary>
        /// Mach is a dimensionless ratio, so its bounds of 0 to 0.96 are on a different scale from
        /// the speed properties around it. SpeedSelectedMach uses the same scale with an upper
        /// bound of 1.
        /// </summary>
        [Category("Параметры индикатора"), Description("Число маха")]
        [ServerParameter("M")]
        [IntervalValue(0, 0.96)]
        public double MachNumber { get => (double)GetValue(MachNumberProperty); set => SetValue(MachNumberProperty, value); }

        #endregion

        #region AirSpeedSelected : double - Выбранная скорость

        public static readonly DependencyProperty AirSpeedSelectedProperty = DependencyProperty.Register(
                nameof(AirSpeedSelected),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(double.NaN)
            );

        /// <summary>
        /// Carries the same -26 to 500 bounds as AirSpeed, so the selected and measured speeds are
        /// declared on one scale.
        /// </summary>
        [Category("Параметры индикатора"), Description("Выбранная скорость")]
        [ServerParameter("Vзад")]
        [IntervalValue(-26, 500)]
        public double AirSpeedSelected { get => (double)GetValue(AirSpeedSelectedProperty); set => SetValue(AirSpeedSelectedProperty, value); }

        #endregion

        #region FMS : bool? - Источник заданной скорости - FMS

        /// <summary>
        /// Nullable flag with a null default, giving three states: true, false, and null until a
        /// value is assigned.
        /// </summary>
        public static readonly DependencyProperty FMSProperty = DependencyProperty.Register(
                nameof(FMS),
                typeof(bool?),
                typeof(Speed),
                new PropertyMetadata(default(bool?))
            );

        [Category("Параметры индикатора"), Description("Источник заданной скорости - FMS")]
        [ServerParameter("Vзад_FMS")]
        public bool? FMS { get => (bool?)GetValue(FMSProperty); set => SetValue(FMSProperty, value); }

        #endregion

        #region AirSpeedTrend : double - Изменение воздушной скорости за 10 секунд

        public static readonly DependencyProperty AirSpeedTrendProperty = DependencyProperty.Register(
                nameof(AirSpeedTrend),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(double.NaN)
            );

        /// <summary>
        /// Bounded to -10 to 10 by its attribute. Because the default is NaN, the trend stays NaN
        /// until it is supplied.
        /// </summary>
        [Category("Параметры индикатора"), Description("Изменение воздушной скорости за 10 секунд")]
        [ServerParameter]
        [IntervalValue(-10.0, 10.0)]
        public double AirSpeedTrend { get => (double)GetValue(AirSpeedTrendProperty); set => SetValue(AirSpeedTrendProperty, value); }

        #endregion

        #region Vr : double - Rotating velocity

        public static readonly DependencyProperty VrProperty = DependencyProperty.Register(
                nameof(Vr),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(double.NaN)
            );

        /// <summary>
        /// Shares its 30 to 450 bounds with V_FE_NEXT.
        /// </summary>
        [Category("Параметры индикатора"), Description("Rotating velocity")]
        [ServerParameter("Vr")]
        [IntervalValue(30, 450)]
        public double Vr { get => (double)GetValue(VrProperty); set => SetValue(VrProperty, value); }

        #endregion

        #region V_S : double - V_S

        public static readonly DependencyProperty V_SProperty = DependencyProperty.Register(
                nameof(V_S),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(double.NaN)
            );

        /// <summary>
        /// Same -26 to 500 bounds as AirSpeed, written here as double literals.
        /// </summary>
        [Category("Параметры индикатора"), Description("V_S")]
        [ServerParameter("V_S")]
        [IntervalValue(-26d, 500d)]
        public double V_S { get => (double)GetValue(V_SProperty); set => SetValue(V_SProperty, value); }

        #endregion

        #region V_F : double - Минимальная скорость уборки закрылков на взлёте

        /// <summary>
        /// Unlike the neighbouring speeds, V_F defaults to 0 rather than NaN and has no
        /// IntervalValue attribute. An unset V_F therefore reads as 0 and cannot be told apart from
        /// a real zero.
        /// </summary>
        public static readonly DependencyProperty V_FProperty = DependencyProperty.Register(
                nameof(V_F),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(0d)
            );

        [Description("Минимальная скорость уборки закрылков на взлёте")]
        [ServerParameter("V_F")]
        [Category("Параметры индикатора")]
        public double V_F { get => (double)GetValue(V_FProperty); set => SetValue(V_FProperty, value); }

        #endregion

        #region V1 : double - Скорость принятия решения

        public static readonly DependencyProperty V1Property = DependencyProperty.Register(
                nameof(V1),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(double.NaN)
            );

        /// <summary>
        /// V1 and V2 share the widest speed range, 0 to 999. V1 takes its server name from the
        /// attribute without an argument, while V2 names "V2" explicitly.
        /// </summary>
        [Category("Параметры индикатора"), Description("Скорость принятия решения")]
        [ServerParameter]
        [IntervalValue(0, 999)]
        public double V1 { get => (double)GetValue(V1Property); set => SetValue(V1Property, value); }

        #endregion

        #region V2 : double - Скорость отрыва

        public static readonly DependencyProperty V2Property = DependencyProperty.Register(
                nameof(V2),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(double.NaN)
            );

        [Category("Параметры индикатора"), Description("Скорость отрыва")]
        [ServerParameter("V2")]
        [IntervalValue(0, 999)]
        public double V2 { get => (double)GetValue(V2Property); set => SetValue(V2Property, value); }

        #endregion

        #region V_FE_NEXT : double - Следующая скорость выпуска закрылков

        public static readonly DependencyProperty V_FE_NEXTProperty = DependencyProperty.Register(
                nameof(V_FE_NEXT),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(double.NaN)
            );

        [Category("Параметры индикатора"), Description("Следующая скорость выпуска закрылков")]
        [ServerParameter("V_FE_NEXT")]
        [IntervalValue(30, 450)]
        public double V_FE_NEXT { get => (double)GetValue(V_FE_NEXTProperty); set => SetValue(V_FE_NEXTProperty, value); }

        #endregion

        #region Flaps : int - Положение закрылков

        /// <summary>
        /// The int default of -1 lies below the 0 to 5 interval, so an unset flap position can be
        /// recognised as out of range.
        /// </summary>
        public static readonly DependencyProperty FlapsProperty = DependencyProperty.Register(
            nameof(Flaps),
            typeof(int),
            typeof(Speed),
            new PropertyMetadata(-1)
        );

        /// <summary>
        /// The upper bound is written as the double 5d next to an int lower bound, even though the
        /// property itself is an int.
        /// </summary>
        [Category("Параметры индикатора"), Description("Положение закрылков")]
        [ServerParameter("Xзп")]
        [IntervalValue(0, 5d)]
        public int Flaps { get => (int)GetValue(FlapsProperty); set => SetValue(FlapsProperty, value); }

        #endregion

        #region G : double - Взлётный вес

        public static readonly DependencyProperty GProperty = DependencyProperty.Register(
                nameof(G),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(double.NaN)
            );

        /// <summary>
        /// PositiveInfinity leaves the interval without a finite upper bound, so only the lower
        /// limit of 0 is stated.
        /// </summary>
        [Category("Параметры индикатора"), Description("Взлётный вес")]
        [ServerParameter("G")]
        [IntervalValue(0, double.PositiveInfinity)]
        public double G { get => (double)GetValue(GProperty); set => SetValue(GProperty, value); }

        #endregion

        #region Altitude : double - Высота полёта

        /// <summary>
        /// Bound to the barometric altitude "Hбар1", the name IndicatorViewModel reads altitude
        /// under; the take-off weight has its own name "G" above.
        /// </summary>
        public static readonly DependencyProperty AltitudeProperty = DependencyProperty.Register(
                nameof(Altitude),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(double.NaN)
            );

        /// <summary>
        /// Bounded -30 to 5000. Vls and V_AOA_PROT below carry the same bounds.
        /// </summary>
        [Category("Параметры индикатора"), Description("Высота полёта")]
        [ServerParameter("Hбар1")]
        [IntervalValue(-30, 5000)]
        public double Altitude { get => (double)GetValue(AltitudeProperty); set => SetValue(AltitudeProperty, value); }

        #endregion

        #region Vls : double - Минимальная скорость

        /// <summary>
        /// Vls defaults to 0.0 instead of NaN. An unset value therefore reads as zero.
        /// </summary>
        public static readonly DependencyProperty VlsProperty = DependencyProperty.Register(
                nameof(Vls),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(0.0d)
            );

        /// <summary>
        /// Vls has a range but no ServerParameter attribute, unlike most properties in this class.
        /// </summary>
        [Category("Параметры индикатора"), Description("Минимальная скорость")]
        [IntervalValue(-30.0d, 5000)]
        public double Vls { get => (double)GetValue(VlsProperty); set => SetValue(VlsProperty, value); }

        #endregion

        #region V_AOA_PROT : double - Скорость включения СДУ по углу

        public static readonly DependencyProperty V_AOA_PROTProperty = DependencyProperty.Register(
                nameof(V_AOA_PROT),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(double.NaN)
            );

        [Category("Параметры индикатора"), Description("Скорость включения СДУ по углу")]
        [ServerParameter("V_AOA_PROT")]
        [IntervalValue(-30, 5000)]
        public double V_AOA_PROT { get => (double)GetValue(V_AOA_PROTProperty); set => SetValue(V_AOA_PROTProperty, value); }

        #endregion

        #region V_AOA_MAX : double - Минимальная скорость при максимальном угле атаки

        public static readonly DependencyProperty V_AOA_MAXProperty = DependencyProperty.Register(
                nameof(V_AOA_MAX),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(double.NaN)
            );

        /// <summary>
        /// Its lower bound is 42, whereas V_AOA_PROT just above allows values down to -30.
        /// </summary>
        [Category("Параметры индикатора"), Description("Минимальная скорость при максимальном угле атаки")]
        [ServerParameter("V_AOA_MAX")]
        [IntervalValue(42, 5000)]
        public double V_AOA_MAX { get => (double)GetValue(V_AOA_MAXProperty); set => SetValue(V_AOA_MAXProperty, value); }

        #endregion

        #region V_MAX : double 

        /// <summary>Скорость максимальная эксплуатационная</summary>
        public static readonly DependencyProperty V_MAXProperty = DependencyProperty.Register(
                nameof(V_MAX),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(double.NaN)
            );

        /// <summary>
        /// V_MAX, V_AOA_SW, SWS and AircraftOnGround carry only a category attribute, with no
        /// description, server name or range.
        /// </summary>
        [Category("Параметры индикатора")]
        public double V_MAX { get => (double)GetValue(V_MAXProperty); set => SetValue(V_MAXProperty, value); }

        #endregion

        #region V_AOA_SW : double - V_AOA_SW

        public static readonly DependencyProperty V_AOA_SWProperty = DependencyProperty.Register(
                nameof(V_AOA_SW),
                typeof(double),
                typeof(Speed),
                new PropertyMetadata(double.NaN)
            );

        [Category("Параметры индикатора")]
        public double V_AOA_SW { get => (double)GetValue(V_AOA_SWProperty); set => SetValue(V_AOA_SWProperty, value); }

        #endregion

        #region SWS : bool? - Сигнализация СПОУ - выдача отказного сообщения

        /// <summary>
        /// SWS and AircraftOnGround are nullable flags defaulting to null, so "not yet assigned" is
        /// a third state besides true and false.
        /// </summary>
        public static readonly DependencyProperty SWSProperty = DependencyProperty.Register(
                nameof(SWS),
                typeof(bool?),
                typeof(Speed),
                new PropertyMetadata(default(bool?))
            );

        [Category("Параметры индикатора")]
        public bool? SWS { get => (bool?)GetValue(SWSProperty); set => SetValue(SWSProperty, value); }

        #endregion

        #region AircraftOnGround : bool?

        public static readonly DependencyProperty AircraftOnGroundProperty = DependencyProperty.Register(
                nameof(AircraftOnGround),
                typeof(bool?),
                typeof(Speed),
                new PropertyMetadata(default(bool?))
            );

        [Category("Параметры индикатора")]
        public bool? AircraftOnGround { get => (bool?)GetValue(AircraftOnGroundProperty); set => SetValue(AircraftOnGroundProperty, value); }

        #endregion

        #region Button_CAS_MACH : bool

        /// <summary>
        /// Non-nullable flag defaulting to false, so an unset state and an assigned false look the
        /// same, unlike the nullable flags above.
        /// </summary>
        public static readonly DependencyProperty Button_CAS_MACHProperty = DependencyProperty.Register(
                nameof(Button_CAS_MACH),
                typeof(bool),
                typeof(Speed),
                new PropertyMetadata(false)
            );

        [Category("Параметры индикатора")]
        [ServerParameter("ВЫДЕРЖ_М_ВКЛ")]
        public bool Button_CAS_MACH { get => (bool)GetValue(Button_CAS_MACHProperty); set => SetValue(Button_CAS_MACHProperty, value); }

        #endregion

        #region SpeedSelectedMach : double - Выбранная скорость полета по маху

        /// <summary>Выбранная скорость полета по маху</summary>
        public static readonly DependencyProperty SpeedSelectedMachProperty = DependencyProperty.Register(
                nameof(SpeedSelectedMach),
                typeof(double),
                typeof(Speed),
                new FrameworkPropertyMetadata(double.NaN)
            );

        /// <summary>
        /// Registered with FrameworkPropertyMetadata but without any framework options, so it
        /// behaves like the PropertyMetadata registrations. Its range of 0 to 1 is in Mach units,
        /// not speed units.
        /// </summary>
        [ServerParameter("Мзад")]
        [IntervalValue(0, 1)]
        [Category("Параметры индикатора")]
        public double SpeedSelectedMach { get => (double)GetValue(SpeedSelectedMachProperty); set => SetValue(SpeedSelectedMachProperty, value); }

        #endregion

        #region Direct_Mode : bool - Включен режим Direct Mode

        public static readonly DependencyProperty Direct_ModeProperty = DependencyProperty.Register(
                nameof(Direct_Mode),
                typeof(bool),
                typeof(Speed),
                new PropertyMetadata(default(bool))
            );

        /// <summary>
        /// default(bool) is false, so the mode starts switched off until a true value is assigned.
        /// </summary>
        [Description("Включен режим DIRECT MODE")]
        [ServerParameter("Мин_реж_FCS")]
        [Category("Параметры индикатора")]
        public bool Direct_Mode { get => (bool)GetValue(Direct_ModeProperty); set => SetValue(Direct_ModeProperty, value); }

        #endregion

        /// <summary>
        /// InitializeComponent loads the control's XAML markup and must run before any named
        /// element in it is accessed.
        /// </summary>
        public Speed() => InitializeComponent();
    }
}
