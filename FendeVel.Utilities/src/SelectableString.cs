/*
 * Wraps a read-only string with a selection flag, comparing instances by both text and flag, and
 * converts implicitly to and from string.
 */
using System;

namespace FendeVel.Utilities
{
    public class SelectableString : ViewModel, IEquatable<SelectableString>
    {
        private bool _Selected;
        private readonly string _Value;

        public bool Selected { get => _Selected; set => Set(ref _Selected, value); }

        public string Value => _Value;

        public SelectableString(string Value) : base(true) => _Value = Value;

        public SelectableString(string Value, bool Selected) : base(true)
        {
            _Value = Value;
            _Selected = Selected;
        }

        public bool Equals(SelectableString other) =>
            other != null && (ReferenceEquals(this, other) || _Selected == other._Selected && _Value == other._Value);

        public override bool Equals(object obj) =>
            obj != null && (ReferenceEquals(this, obj) || obj.GetType() == GetType() && Equals((SelectableString)obj));

        /// <summary>
        /// Hashes only the read-only text, so the hash stays stable when Selected toggles while
        /// equal instances still hash alike.
        /// </summary>
        public override int GetHashCode() => _Value?.GetHashCode() ?? 0;

        /// <summary>
        /// For example, a selected "abc" prints as [x]:abc.
        /// </summary>
        public override string ToString() => "[" + (_Selected ? "x" : "-") + "]:" + _Value;

        /// <summary>
        /// Routes through object.Equals, so two nulls compare equal without calling the instance
        /// method.
        /// </summary>
        public static bool operator ==(SelectableString left, SelectableString right) => Equals(left, right);

        public static bool operator !=(SelectableString left, SelectableString right) => !Equals(left, right);

        public static implicit operator string(SelectableString Str) => Str?._Value;

        /// <summary>
        /// Wrappers made this way start unselected.
        /// </summary>
        public static implicit operator SelectableString(string str) => new SelectableString(str);

    }
}
