/*
 * Turns a combo box of SelectableObject wrappers into a multi-select list and shows the chosen
 * objects as a comma-separated summary in tbObjects. Each wrapper's IsSelected flag holds the
 * selection state. SelectedItems reads and writes those flags, and each path that changes them
 * rebuilds the summary. The checkbox handler also notifies through SelectionChanged and
 * SelectionChangedCommand.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FendeVel
{
    public partial class SelectableCombobox : UserControl
    {
        public static readonly DependencyProperty SelectionChangedCommandProperty =
            DependencyProperty.Register(nameof(SelectionChangedCommand), typeof(ICommand), typeof(SelectableCombobox),
                new PropertyMetadata(default(ICommand)));
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable<object>), typeof(SelectableCombobox),
                new PropertyMetadata(default(IEnumerable<object>)));

        public delegate void SelectionChangedHandler();

        public event SelectionChangedHandler SelectionChanged;

        public ICommand SelectionChangedCommand
        {
            get => (ICommand)GetValue(SelectionChangedCommandProperty);
            set => SetValue(SelectionChangedCommandProperty, value);
        }

        public IEnumerable<object> ItemsSource
        {
            get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }
        public SelectableCombobox() => InitializeComponent();

        public IEnumerable<object> SelectedItems
        {
            // The getter is lazy, so each enumeration re-reads the flags and a stored reference
            // sees later changes.
            get
            {
                foreach (var item in cbObjects.Items.Cast<SelectableObject>())
                    if (item.IsSelected)
                        yield return item.Object;
            }
            set
            {
                // Items whose Object is missing from value are deselected, so assigning replaces
                // the selection instead of adding to it.
                foreach (var item in cbObjects.Items.Cast<SelectableObject>())
                    item.IsSelected = value.Contains(item.Object);
                UpdateObjectsString();
            }
        }

        private void OnCbObjectCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            // The summary is refreshed before listeners run, and the command receives the lazy
            // SelectedItems sequence.
            UpdateObjectsString();
            SelectionChanged?.Invoke();
            SelectionChangedCommand?.Execute(SelectedItems);
        }

        private void UpdateObjectsString()
        {
            tbObjects.Text = string.Join(", ", SelectedItems.Select(i =>
            {
                // A public ShortName property is used when the runtime type has one. If it is not
                // a string, the as cast yields null and Join writes an empty entry.
                var display_property = i.GetType().GetProperty("ShortName");
                return display_property != null ? display_property.GetValue(i) as string : i.ToString();
            }));
        }

        /// <summary>
        /// Clearing SelectedItem stops the combo box from keeping a single selection, so only the
        /// checkboxes carry state.
        /// </summary>
        private void OnCbObjectsSelectionChanged(object sender, SelectionChangedEventArgs e) => ((ComboBox) sender).SelectedItem = null;

        private void StackPanel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;
            var checkbox = (CheckBox)((StackPanel)sender).Children[0];
            checkbox.IsChecked = !checkbox.IsChecked;
            e.Handled = true;
        }

        /// <summary>
        /// Reads ItemsSource, not cbObjects.Items, and goes through the SelectedItems setter, which
        /// refreshes the text.
        /// </summary>
        private void OnCheckAllClick(object Sender, RoutedEventArgs E) => SelectedItems = ItemsSource.Cast<SelectableObject>().Select(i => i.Object);

        private void OnUncheckAllClick(object Sender, RoutedEventArgs E)
        {
            foreach (var item in cbObjects.Items.Cast<SelectableObject>())
                item.IsSelected = false;
            UpdateObjectsString();
        }
    }
}
