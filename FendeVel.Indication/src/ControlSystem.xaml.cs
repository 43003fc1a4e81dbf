/*
 * Exposes a set of numeric and boolean indicator values on a WPF user control as dependency
 * properties, so a host can set them directly or through data binding, styles or animation. Each
 * public property is a thin wrapper that reads and writes through GetValue and SetValue on a
 * static DependencyProperty registered further down in this class. The visual layout comes from
 * the XAML loaded by the constructor. The class does no validation, coercion or change handling,
 * so whatever value arrives is stored as is. Numeric values start at 0.0 and every boolean value
 * starts at true until something sets it.
 */
namespace FendeVel.Indication
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Логика взаимодействия для ControlSystem.xaml
    /// </summary>
    public partial class ControlSystem : UserControl
    {
        /// <summary>
        /// The Category attribute only groups the property under a shared heading in a designer's
        /// property grid and has no effect at run time; every property in this class uses the same
        /// category text.
        /// </summary>
        [Category("Параметры индикатора")]
        public double MFS_L_CE
        {
            // GetValue returns object, so the cast is needed; it cannot fail because the property
            // is registered with typeof(double) and WPF rejects values of any other type in
            // SetValue.
            get => (double)GetValue(MFS_L_CEProperty);
            // Keep the wrapper to this single call: bindings and the XAML loader set dependency
            // properties through SetValue directly, so extra logic added here would be skipped on
            // those paths. No range check is made, so negative, NaN or infinite doubles are stored
            // unchanged.
            set => SetValue(MFS_L_CEProperty, value);
        }

        [Category("Параметры индикатора")]
        public double MFS_L_OB
        {
            get => (double)GetValue(MFS_L_OBProperty);
            set => SetValue(MFS_L_OBProperty, value);
        }

        [Category("Параметры индикатора")]
        public double MFS_L_IB
        {
            get => (double)GetValue(MFS_L_IBProperty);
            set => SetValue(MFS_L_IBProperty, value);
        }

        [Category("Параметры индикатора")]
        public double MFS_R_CE
        {
            get => (double)GetValue(MFS_R_CEProperty);
            set => SetValue(MFS_R_CEProperty, value);
        }

        [Category("Параметры индикатора")]
        public double MFS_R_OB
        {
            get => (double)GetValue(MFS_R_OBProperty);
            set => SetValue(MFS_R_OBProperty, value);
        }

        [Category("Параметры индикатора")]
        public double MFS_R_IB
        {
            get => (double)GetValue(MFS_R_IBProperty);
            set => SetValue(MFS_R_IBProperty, value);
        }

        /// <summary>
        /// Boolean flags default to true (see their registrations), so a freshly created control
        /// reads true here until a host sets false.
        /// </summary>
        [Category("Параметры индикатора")]
        public bool GS_L_OB_RETRACTED
        {
            get => (bool)GetValue(GS_L_OB_RETRACTEDProperty);
            set => SetValue(GS_L_OB_RETRACTEDProperty, value);
        }

        [Category("Параметры индикатора")]
        public bool GS_L_IB_RETRACTED
        {
            get => (bool)GetValue(GS_L_IB_RETRACTEDProperty);
            set => SetValue(GS_L_IB_RETRACTEDProperty, value);
        }

        [Category("Параметры индикатора")]
        public bool GS_R_OB_RETRACTED
        {
            get => (bool)GetValue(GS_R_OB_RETRACTEDProperty);
            set => SetValue(GS_R_OB_RETRACTEDProperty, value);
        }

        [Category("Параметры индикатора")]
        public bool GS_R_IB_RETRACTED
        {
            get => (bool)GetValue(GS_R_IB_RETRACTEDProperty);
            set => SetValue(GS_R_IB_RETRACTEDProperty, value);
        }

        /// <summary>
        /// Same true default as the flags above; a host that needs false must set it explicitly
        /// rather than rely on the default.
        /// </summary>
        [Category("Параметры индикатора")]
        public bool SS_L_PRIOR
        {
            get => (bool)GetValue(SS_L_PRIORProperty);
            set => SetValue(SS_L_PRIORProperty, value);
        }

        [Category("Параметры индикатора")]
        public bool SS_R_PRIOR
        {
            get => (bool)GetValue(SS_R_PRIORProperty);
            set => SetValue(SS_R_PRIORProperty, value);
        }

        /// <summary>
        /// The remaining properties are numeric with default 0.0, and nothing clamps them, so any
        /// limit on their range has to be kept by whatever sets or reads them.
        /// </summary>
        [Category("Параметры индикатора")]
        public double AILER_L
        {
            get => (double)GetValue(AILER_LProperty);
            set => SetValue(AILER_LProperty, value);
        }

        [Category("Параметры индикатора")]
        public double AILER_R
        {
            get => (double)GetValue(AILER_RProperty);
            set => SetValue(AILER_RProperty, value);
        }

        [Category("Параметры индикатора")]
        public double AIL_TRIM
        {
            get => (double)GetValue(AIL_TRIMProperty);
            set => SetValue(AIL_TRIMProperty, value);
        }

        [Category("Параметры индикатора")]
        public double ELEV_L
        {
            get => (double)GetValue(ELEV_LProperty);
            set => SetValue(ELEV_LProperty, value);
        }

        [Category("Параметры индикатора")]
        public double ELEV_R
        {
            get => (double)GetValue(ELEV_RProperty);
            set => SetValue(ELEV_RProperty, value);
        }

        [Category("Параметры индикатора")]
        public double STAB_L
        {
            get => (double)GetValue(STAB_LProperty);
            set => SetValue(STAB_LProperty, value);
        }

        [Category("Параметры индикатора")]
        public double STAB_R
        {
            get => (double)GetValue(STAB_RProperty);
            set => SetValue(STAB_RProperty, value);
        }

        [Category("Параметры индикатора")]
        public double SS_PITCH_L
        {
            get => (double)GetValue(SS_PITCH_LProperty);
            set => SetValue(SS_PITCH_LProperty, value);
        }

        [Category("Параметры индикатора")]
        public double SS_ROLL_L
        {
            get => (double)GetValue(SS_ROLL_LProperty);
            set => SetValue(SS_ROLL_LProperty, value);
        }

        [Category("Параметры индикатора")]
        public double SS_PITCH_R
        {
            get => (double)GetValue(SS_PITCH_RProperty);
            set => SetValue(SS_PITCH_RProperty, value);
        }

        [Category("Параметры индикатора")]
        public double SS_ROLL_R
        {
            get => (double)GetValue(SS_ROLL_RProperty);
            set => SetValue(SS_ROLL_RProperty, value);
        }

        [Category("Параметры индикатора")]
        public double RUDDER
        {
            get => (double)GetValue(RUDDERProperty);
            set => SetValue(RUDDERProperty, value);
        }

        [Category("Параметры индикатора")]
        public double RUD_TRIM
        {
            get => (double)GetValue(RUD_TRIMProperty);
            set => SetValue(RUD_TRIMProperty, value);
        }

        /// <summary>
        /// LG_WOW is registered as a double, not a bool like the flags above, so a binding to it
        /// must supply a numeric value; its default is 0.0.
        /// </summary>
        [Category("Параметры индикатора")]
        public double LG_WOW
        {
            get => (double)GetValue(LG_WOWProperty);
            set => SetValue(LG_WOWProperty, value);
        }

        /// <summary>
        /// InitializeComponent is the generated method that loads ControlSystem.xaml and connects
        /// its named elements, so it must run before that content is used. The dependency
        /// properties already exist at this point because static fields are initialised before any
        /// instance is constructed.
        /// </summary>
        public ControlSystem() => InitializeComponent();

        #region Dependency Provider

        /// <summary>
        /// Each registration ties the CLR name to a value type, the owner type ControlSystem and a
        /// default held in PropertyMetadata. nameof keeps the registered name in step with the
        /// wrapper on a rename, and the names must match for XAML and bindings to find the
        /// property. Registering the same name twice for this owner throws during type
        /// initialisation. The default literal must match the registered type: 0.0 is a double,
        /// whereas a bare 0 would be an int and make registration throw.
        /// </summary>
        public static readonly DependencyProperty MFS_L_CEProperty = DependencyProperty.Register(nameof(MFS_L_CE), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty MFS_L_OBProperty = DependencyProperty.Register(nameof(MFS_L_OB), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty MFS_L_IBProperty = DependencyProperty.Register(nameof(MFS_L_IB), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty MFS_R_CEProperty = DependencyProperty.Register(nameof(MFS_R_CE), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty MFS_R_OBProperty = DependencyProperty.Register(nameof(MFS_R_OB), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty MFS_R_IBProperty = DependencyProperty.Register(nameof(MFS_R_IB), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        /// <summary>
        /// Boolean registrations use true as their default; since defaults live in the shared
        /// metadata rather than per instance, every ControlSystem reports true until a local or
        /// bound value is set.
        /// </summary>
        public static readonly DependencyProperty GS_L_OB_RETRACTEDProperty = DependencyProperty.Register(nameof(GS_L_OB_RETRACTED), typeof(bool), typeof(ControlSystem), new PropertyMetadata(true));

        public static readonly DependencyProperty GS_L_IB_RETRACTEDProperty = DependencyProperty.Register(nameof(GS_L_IB_RETRACTED), typeof(bool), typeof(ControlSystem), new PropertyMetadata(true));

        public static readonly DependencyProperty GS_R_OB_RETRACTEDProperty = DependencyProperty.Register(nameof(GS_R_OB_RETRACTED), typeof(bool), typeof(ControlSystem), new PropertyMetadata(true));

        public static readonly DependencyProperty GS_R_IB_RETRACTEDProperty = DependencyProperty.Register(nameof(GS_R_IB_RETRACTED), typeof(bool), typeof(ControlSystem), new PropertyMetadata(true));

        public static readonly DependencyProperty SS_L_PRIORProperty = DependencyProperty.Register(nameof(SS_L_PRIOR), typeof(bool), typeof(ControlSystem), new PropertyMetadata(true));

        public static readonly DependencyProperty SS_R_PRIORProperty = DependencyProperty.Register(nameof(SS_R_PRIOR), typeof(bool), typeof(ControlSystem), new PropertyMetadata(true));

        /// <summary>
        /// None of these metadata objects supplies a PropertyChangedCallback or
        /// CoerceValueCallback, so setting a value runs no code in this class; only bindings or
        /// triggers that depend on the property react to it.
        /// </summary>
        public static readonly DependencyProperty AILER_LProperty = DependencyProperty.Register(nameof(AILER_L), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty AILER_RProperty = DependencyProperty.Register(nameof(AILER_R), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty AIL_TRIMProperty = DependencyProperty.Register(nameof(AIL_TRIM), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty ELEV_LProperty = DependencyProperty.Register(nameof(ELEV_L), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty ELEV_RProperty = DependencyProperty.Register(nameof(ELEV_R), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty STAB_LProperty = DependencyProperty.Register(nameof(STAB_L), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty STAB_RProperty = DependencyProperty.Register(nameof(STAB_R), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty SS_PITCH_LProperty = DependencyProperty.Register(nameof(SS_PITCH_L), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty SS_ROLL_LProperty = DependencyProperty.Register(nameof(SS_ROLL_L), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty SS_PITCH_RProperty = DependencyProperty.Register(nameof(SS_PITCH_R), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty SS_ROLL_RProperty = DependencyProperty.Register(nameof(SS_ROLL_R), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty RUDDERProperty = DependencyProperty.Register(nameof(RUDDER), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        public static readonly DependencyProperty RUD_TRIMProperty = DependencyProperty.Register(nameof(RUD_TRIM), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        /// <summary>
        /// Like the other numeric registrations this one defaults to 0.0. Adding another indicator
        /// value means a new registration here plus a wrapper above with the same name and the same
        /// type.
        /// </summary>
        public static readonly DependencyProperty LG_WOWProperty = DependencyProperty.Register(nameof(LG_WOW), typeof(double), typeof(ControlSystem), new PropertyMetadata(0.0));

        #endregion
    }
}
