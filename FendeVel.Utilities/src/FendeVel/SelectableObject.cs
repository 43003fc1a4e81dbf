/*
 * Pairs any object with a selection flag and raises PropertyChanged when either one changes, so a
 * bound list can track which items are ticked. Both setters compare first and do nothing for an
 * equal value. The parameterised constructor writes the fields directly, so creating an item
 * raises no event.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FendeVel
{
    /// <summary>Объект с отметкой выбора (элемент SelectableCombobox)</summary>
    public class SelectableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool _IsSelected;
        public bool IsSelected
        {
            get => _IsSelected;
            set
            {
                if (_IsSelected == value) return;
                _IsSelected = value;
                OnPropertyChanged();
            }
        }

        private object _Object;
        public object Object
        {
            get => _Object;
            set
            {
                // Static Equals accepts null on either side, so setting null over null is a no-op
                // and raises nothing.
                if (Equals(_Object, value)) return;
                _Object = value;
                OnPropertyChanged();
            }
        }

        public SelectableObject() { }

        public SelectableObject(object Object, bool IsSelected = false)
        {
            _Object = Object;
            _IsSelected = IsSelected;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string PropertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
    }
}
