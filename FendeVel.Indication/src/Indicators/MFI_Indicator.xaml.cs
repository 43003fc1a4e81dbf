/*
 * Keeps four boolean WPF dependency properties mutually exclusive, so at most one is true at a
 * time. All four share one change callback: when any of them becomes true, the callback sets the
 * other three to false. Setting a property to false clears nothing else.
 */
using System.ComponentModel;
using System.Windows;

namespace FendeVel.Indication.Indicators;

/// <summary>
/// Логика взаимодействия для MFI_Indicator.xaml
/// </summary>
public partial class MFI_Indicator
{
    /// <summary>
    /// Each property defaults to false, so none is selected at the start, and each routes changes
    /// through the shared callback below.
    /// </summary>
    public static readonly DependencyProperty ILS1Property = DependencyProperty.Register(
        nameof(ILS1), typeof(bool), typeof(MFI_Indicator), new PropertyMetadata(false, OnILSPropertyChanged));

    public static readonly DependencyProperty ILS2Property = DependencyProperty.Register(
        nameof(ILS2), typeof(bool), typeof(MFI_Indicator), new PropertyMetadata(false, OnILSPropertyChanged));

    public static readonly DependencyProperty VOR1Property = DependencyProperty.Register(
        nameof(VOR1), typeof(bool), typeof(MFI_Indicator), new PropertyMetadata(false, OnILSPropertyChanged));

    public static readonly DependencyProperty VOR2Property = DependencyProperty.Register(
        nameof(VOR2), typeof(bool), typeof(MFI_Indicator), new PropertyMetadata(false, OnILSPropertyChanged));

    public MFI_Indicator() => InitializeComponent();

    /// <summary>
    /// Each SetValue to false here re-enters this callback with NewValue false, which returns at
    /// the first check, so the clearing does not cascade.
    /// </summary>
    private static void OnILSPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Turning a property off does not select another, so all four can be false together.
        if (!(bool)e.NewValue) return;

        var changed_property_name = e.Property.Name;

        // Example: if ILS2 is true and VOR1 is set to true, the VOR1 branch clears ILS1, ILS2 and
        // VOR2, leaving only VOR1 true.
        switch (changed_property_name)
        {
            case nameof(ILS1):
                d.SetValue(ILS2Property, false);
                d.SetValue(VOR1Property, false);
                d.SetValue(VOR2Property, false);
                break;
            case nameof(ILS2):
                d.SetValue(ILS1Property, false);
                d.SetValue(VOR1Property, false);
                d.SetValue(VOR2Property, false);
                break;
            case nameof(VOR1):
                d.SetValue(ILS1Property, false);
                d.SetValue(ILS2Property, false);
                d.SetValue(VOR2Property, false);
                break;
            case nameof(VOR2):
                d.SetValue(ILS1Property, false);
                d.SetValue(ILS2Property, false);
                d.SetValue(VOR1Property, false);
                break;
        }
    }

    /// <summary>
    /// The wrapper only forwards to GetValue and SetValue, so the exclusivity rule also holds for
    /// bindings that set the dependency property directly.
    /// </summary>
    [Description("получение данных с источник ILS1")]
    public bool ILS1
    {
        get => (bool)GetValue(ILS1Property);
        set => SetValue(ILS1Property, value);
    }

    [Description("получение данных с источник ILS2")]
    public bool ILS2
    {
        get => (bool)GetValue(ILS2Property);
        set => SetValue(ILS2Property, value);
    }

    [Description("получение данных с источник VOR1")]
    public bool VOR1
    {
        get => (bool)GetValue(VOR1Property);
        set => SetValue(VOR1Property, value);
    }

    [Description("получение данных с источник VOR2")]
    public bool VOR2
    {
        get => (bool)GetValue(VOR2Property);
        set => SetValue(VOR2Property, value);
    }
}
