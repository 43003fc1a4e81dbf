/*
 * Declares eleven dependency properties on a WPF user control: seven doubles that default to 0 and
 * four boolean flags, ending in RETRACTED, that default to true. Each pairs a CLR wrapper over
 * GetValue and SetValue with a static field registered with Mechanization as owner. No change
 * callback, coercion or validation is attached. Values are stored exactly as set, so a negative,
 * NaN or out-of-range double is accepted without complaint.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;


namespace FendeVel.Indication
{
    /// <summary>
    /// Interaction logic for Mechanization.xaml
    /// </summary>
    public partial class Mechanization : UserControl
    {
        /// <summary>
        /// Loads the control's XAML markup. Named elements from that markup become available only
        /// once InitializeComponent has returned.
        /// </summary>
        public Mechanization()
        {
            InitializeComponent();
        }

        #region MFS_L_CE
        [Category("Параметры индикатора")]
        public double MFS_L_CE
        {
            // When the property is unset, this returns the metadata default of 0.0. The cast
            // unboxes a double, which holds because SetValue accepts only doubles for this
            // property.
            get => (double)GetValue(MFS_L_CEProperty);
            set => SetValue(MFS_L_CEProperty, value);
        }

        /// <summary>
        /// The default is written 0d because Register throws an ArgumentException when the
        /// default's type differs from typeof(double). A plain 0 would box as an int and fail
        /// during static initialization.
        /// </summary>
        public static readonly DependencyProperty MFS_L_CEProperty = DependencyProperty.Register(
            nameof(MFS_L_CE), typeof(double), typeof(Mechanization), new PropertyMetadata(0d));
        #endregion

        #region MFS_R_CE        

        [Category("Параметры индикатора")]
        public double MFS_R_CE
        {
            get => (double)GetValue(MFS_R_CEProperty);
            // Assigning the value the property already holds raises no change notification,
            // because the property system compares it with the current value before notifying.
            set => SetValue(MFS_R_CEProperty, value);
        }

        public static readonly DependencyProperty MFS_R_CEProperty = DependencyProperty.Register(
            nameof(MFS_R_CE), typeof(double), typeof(Mechanization), new PropertyMetadata(0d));
        #endregion

        #region GS_L_OB_uborka_zakr_LO_LK_PK  Уборка левых закрылков
        [Category("Параметры индикатора")]
        public bool GS_L_OB_RETRACTED
        {
            get => (bool)GetValue(GS_L_OB_RETRACTEDProperty);
            set => SetValue(GS_L_OB_RETRACTEDProperty, value);
        }

        /// <summary>
        /// Unlike the doubles, the flag defaults to true, so all four RETRACTED flags read true on
        /// a fresh control until they are set.
        /// </summary>
        public static readonly DependencyProperty GS_L_OB_RETRACTEDProperty =
            DependencyProperty.Register(nameof(GS_L_OB_RETRACTED), typeof(bool), typeof(Mechanization), new PropertyMetadata(true));
        #endregion

        #region  GS_L_IB_uborka_zakr_LI_LS_PS Retracting left flaps
        [Category("Параметры индикатора")]
        public bool GS_L_IB_RETRACTED
        {
            get => (bool)GetValue(GS_L_IB_RETRACTEDProperty);
            set => SetValue(GS_L_IB_RETRACTEDProperty, value);
        }

        public static readonly DependencyProperty GS_L_IB_RETRACTEDProperty =
            DependencyProperty.Register(nameof(GS_L_IB_RETRACTED), typeof(bool), typeof(Mechanization), new PropertyMetadata(true));

        #endregion

        #region GS_R_OB_uborka_zakr_RO_RK_LK  Retracting right flaps
        [Category("Параметры индикатора")]
        public bool GS_R_OB_RETRACTED
        {
            get => (bool)GetValue(GS_R_OB_RETRACTEDProperty);
            set => SetValue(GS_R_OB_RETRACTEDProperty, value);
        }

        public static readonly DependencyProperty GS_R_OB_RETRACTEDProperty =
            DependencyProperty.Register(nameof(GS_R_OB_RETRACTED), typeof(bool), typeof(Mechanization), new PropertyMetadata(true));

        #endregion

        #region GS_R_IB_uborka_zakr_RI_RS_LS  Retracting right flaps

        [Category("Параметры индикатора")]
        public bool GS_R_IB_RETRACTED
        {
            get => (bool)GetValue(GS_R_IB_RETRACTEDProperty);
            set => SetValue(GS_R_IB_RETRACTEDProperty, value);
        }

        public static readonly DependencyProperty GS_R_IB_RETRACTEDProperty =
            DependencyProperty.Register(nameof(GS_R_IB_RETRACTED), typeof(bool), typeof(Mechanization), new PropertyMetadata(true));
        #endregion
        #region FLAP_LEV

        /// <summary>
        /// FLAP_LEV is stored separately from FLAP_L and FLAP_R. Nothing here links the three, so
        /// setting one leaves the others unchanged.
        /// </summary>
        [Category("Параметры индикатора")]
        public double FLAP_LEV
        {
            get => (double)GetValue(FLAP_LEVProperty);
            set => SetValue(FLAP_LEVProperty, value);
        }
        public static readonly DependencyProperty FLAP_LEVProperty = DependencyProperty.Register(
            nameof(FLAP_LEV), typeof(double), typeof(Mechanization), new PropertyMetadata(0d));
        #endregion
        #region SLAT_L   Предкрылок левый

        [Category("Параметры индикатора")]
        public double SLAT_L
        {
            get => (double)GetValue(SLAT_LProperty);
            set => SetValue(SLAT_LProperty, value);
        }

        public static readonly DependencyProperty SLAT_LProperty = DependencyProperty.Register(
           nameof(SLAT_L), typeof(double), typeof(Mechanization), new PropertyMetadata(0d));
        #endregion

        #region SLAT_R Предкрылок правый

        /// <summary>
        /// SLAT_R has its own storage, separate from SLAT_L. The pair is not kept in sync, so a
        /// caller must set both.
        /// </summary>
        [Category("Параметры индикатора")]
        public double SLAT_R
        {
            get => (double)GetValue(SLAT_RProperty);
            set => SetValue(SLAT_RProperty, value);
        }

        public static readonly DependencyProperty SLAT_RProperty = DependencyProperty.Register(
            nameof(SLAT_R), typeof(double), typeof(Mechanization), new PropertyMetadata(0d));

        #endregion

        #region FLAP_L

        [Category("Параметры индикатора")]
        public double FLAP_L
        {
            get => (double)GetValue(FLAP_LProperty);
            set => SetValue(FLAP_LProperty, value);
        }

        public static readonly DependencyProperty FLAP_LProperty = DependencyProperty.Register(
            nameof(FLAP_L), typeof(double), typeof(Mechanization), new PropertyMetadata(0d));
        #endregion

        #region FLAP_R

        [Category("Параметры индикатора")]
        public double FLAP_R
        {
            get => (double)GetValue(FLAP_RProperty);
            set => SetValue(FLAP_RProperty, value);
        }

        /// <summary>
        /// This is the last of the eleven registrations. Static fields initialize in declaration
        /// order during static construction, before the first Mechanization instance is created.
        /// </summary>
        public static readonly DependencyProperty FLAP_RProperty = DependencyProperty.Register(
            nameof(FLAP_R), typeof(double), typeof(Mechanization), new PropertyMetadata(0d));

        #endregion
       
    }
}
