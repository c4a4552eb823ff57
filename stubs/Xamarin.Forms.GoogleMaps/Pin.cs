// Stand-in for the maps control package's map pin (marker).
using System;

namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// A marker on the map. Two pins are equal when their label, address and position are.
    /// </summary>
    public class Pin : BindableObject
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(
            nameof(Label), typeof(string), typeof(Pin), default(string));

        public static readonly BindableProperty AddressProperty = BindableProperty.Create(
            nameof(Address), typeof(string), typeof(Pin), default(string));

        public static readonly BindableProperty PositionProperty = BindableProperty.Create(
            nameof(Position), typeof(Position), typeof(Pin), default(Position));

        public static readonly BindableProperty IconProperty = BindableProperty.Create(
            nameof(Icon), typeof(BitmapDescriptor), typeof(Pin), default(BitmapDescriptor));

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        public Position Position
        {
            get => (Position)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public BitmapDescriptor Icon
        {
            get => (BitmapDescriptor)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// Free data for the app; not part of equality.
        /// </summary>
        public object Tag { get; set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return obj is Pin other
                && string.Equals(Label, other.Label, StringComparison.Ordinal)
                && string.Equals(Address, other.Address, StringComparison.Ordinal)
                && Position == other.Position;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Label, Address, Position);
        }

        public static bool operator ==(Pin left, Pin right)
        {
            return left is null ? right is null : left.Equals(right);
        }

        public static bool operator !=(Pin left, Pin right)
        {
            return !(left == right);
        }
    }
}
