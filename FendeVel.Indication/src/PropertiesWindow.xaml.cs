/*
 * Code-behind of a WPF window whose constructor only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using MathCore.WPF.ViewModels;

namespace FendeVel.Indication
{
    /// <summary>
    /// Логика взаимодействия для PropertiesWindow.xaml
    /// </summary>
    public partial class PropertiesWindow : Window
    {
        public PropertiesWindow() => InitializeComponent();
    }
}
