// Stand-in for the maps control package's map view. There is no map drawing here: the screen
// (the stand-in phone) reads Pins and VisibleRegion, and reports taps and camera stops through
// SendPinClicked and SendCameraIdled, as a platform renderer would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// A map view holding pins and a camera. Pins come from <see cref="Pins"/> directly or are
    /// made from <see cref="ItemsSource"/> with <see cref="ItemTemplate"/>.
    /// </summary>
    public class Map : View
    {
        /// <summary>Closest zoom level the camera reports.</summary>
        private const double MaxZoom = 21.0;

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(Map), default(IEnumerable),
            propertyChanged: (bindable, oldValue, newValue) => ((Map)bindable).OnItemsSourceChanged((IEnumerable)oldValue, (IEnumerable)newValue));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate), typeof(DataTemplate), typeof(Map), default(DataTemplate),
            propertyChanged: (bindable, oldValue, newValue) => ((Map)bindable).ResetItemPins());

        public static readonly BindableProperty SelectedPinProperty = BindableProperty.Create(
            nameof(SelectedPin), typeof(Pin), typeof(Map), default(Pin), BindingMode.TwoWay);

        public static readonly BindableProperty UiSettingsProperty = BindableProperty.Create(
            nameof(UiSettings), typeof(UiSettings), typeof(Map), default(UiSettings),
            defaultValueCreator: bindable => new UiSettings());

        public static readonly BindableProperty MyLocationEnabledProperty = BindableProperty.Create(
            nameof(MyLocationEnabled), typeof(bool), typeof(Map), false);

        private static readonly BindablePropertyKey RegionPropertyKey = BindableProperty.CreateReadOnly(
            nameof(Region), typeof(MapRegion), typeof(Map), default(MapRegion));

        public static readonly BindableProperty RegionProperty = RegionPropertyKey.BindableProperty;

        private static readonly BindablePropertyKey VisibleRegionPropertyKey = BindableProperty.CreateReadOnly(
            nameof(VisibleRegion), typeof(MapSpan), typeof(Map), default(MapSpan));

        public static readonly BindableProperty VisibleRegionProperty = VisibleRegionPropertyKey.BindableProperty;

        private static readonly BindablePropertyKey CameraPositionPropertyKey = BindableProperty.CreateReadOnly(
            nameof(CameraPosition), typeof(CameraPosition), typeof(Map), default(CameraPosition));

        public static readonly BindableProperty CameraPositionProperty = CameraPositionPropertyKey.BindableProperty;

        private readonly ObservableCollection<Pin> _pins = new ObservableCollection<Pin>();

        // Pins made from ItemsSource, in item order, paired with their item.
        private readonly List<KeyValuePair<object, Pin>> _itemPins = new List<KeyValuePair<object, Pin>>();

        /// <summary>
        /// Raised when a pin is tapped (see <see cref="SendPinClicked"/>).
        /// </summary>
        public event EventHandler<PinClickedEventArgs> PinClicked;

        /// <summary>
        /// Raised when the camera comes to rest (see <see cref="SendCameraIdled"/>).
        /// </summary>
        public event EventHandler<CameraIdledEventArgs> CameraIdled;

        /// <summary>
        /// The pins on the map, including those made from <see cref="ItemsSource"/>.
        /// </summary>
        public IList<Pin> Pins => _pins;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Makes a <see cref="Pin"/> for each item of <see cref="ItemsSource"/>; the item becomes
        /// the pin's BindingContext. Without a template, items that are pins are shown as they are.
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public Pin SelectedPin
        {
            get => (Pin)GetValue(SelectedPinProperty);
            set => SetValue(SelectedPinProperty, value);
        }

        public UiSettings UiSettings
        {
            get => (UiSettings)GetValue(UiSettingsProperty);
            set => SetValue(UiSettingsProperty, value);
        }

        public bool MyLocationEnabled
        {
            get => (bool)GetValue(MyLocationEnabledProperty);
            set => SetValue(MyLocationEnabledProperty, value);
        }

        /// <summary>
        /// The four corners of the visible area; null until the camera first comes to rest.
        /// </summary>
        public MapRegion Region
        {
            get => (MapRegion)GetValue(RegionProperty);
            private set => SetValue(RegionPropertyKey, value);
        }

        /// <summary>
        /// The visible area as a span; null until the camera first comes to rest.
        /// </summary>
        public MapSpan VisibleRegion
        {
            get => (MapSpan)GetValue(VisibleRegionProperty);
            private set => SetValue(VisibleRegionPropertyKey, value);
        }

        public CameraPosition CameraPosition
        {
            get => (CameraPosition)GetValue(CameraPositionProperty);
            private set => SetValue(CameraPositionPropertyKey, value);
        }

        /// <summary>
        /// Moves the camera to show <paramref name="mapSpan"/>. As on a phone, the camera comes to
        /// rest after this returns: <see cref="Region"/> and <see cref="VisibleRegion"/> change and
        /// <see cref="CameraIdled"/> is raised from the main thread's queue.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            if (mapSpan == null)
            {
                throw new ArgumentNullException(nameof(mapSpan));
            }
            Device.BeginInvokeOnMainThread(() => SendCameraIdled(mapSpan));
        }

        /// <summary>
        /// Reports that the camera came to rest showing <paramref name="visibleRegion"/> (as a
        /// platform renderer does after a pan, zoom or move): updates <see cref="VisibleRegion"/>,
        /// <see cref="Region"/> and <see cref="CameraPosition"/>, then raises <see cref="CameraIdled"/>.
        /// </summary>
        public void SendCameraIdled(MapSpan visibleRegion)
        {
            if (visibleRegion == null)
            {
                throw new ArgumentNullException(nameof(visibleRegion));
            }
            var camera = new CameraPosition(visibleRegion.Center, ZoomFor(visibleRegion));
            VisibleRegion = visibleRegion;
            Region = MapRegion.FromSpan(visibleRegion);
            CameraPosition = camera;
            CameraIdled?.Invoke(this, new CameraIdledEventArgs(camera));
        }

        /// <summary>
        /// Reports a tap on <paramref name="pin"/> (as a platform renderer does): raises
        /// <see cref="PinClicked"/> and, unless a handler set Handled, selects the pin. Returns
        /// whether a handler handled it.
        /// </summary>
        public bool SendPinClicked(Pin pin)
        {
            if (pin == null)
            {
                throw new ArgumentNullException(nameof(pin));
            }
            var args = new PinClickedEventArgs(pin);
            PinClicked?.Invoke(this, args);
            if (!args.Handled)
            {
                SelectedPin = pin;
            }
            return args.Handled;
        }

        /// <summary>
        /// Zoom level whose 256-point-wide view covers the span's longitude extent.
        /// </summary>
        private static double ZoomFor(MapSpan span)
        {
            var zoom = Math.Log(360.0 / span.LongitudeDegrees, 2.0);
            return Math.Min(Math.Max(zoom, 0.0), MaxZoom);
        }

        private void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= OnItemsCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += OnItemsCollectionChanged;
            }
            ResetItemPins();
        }

        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add when e.NewStartingIndex >= 0 && e.NewStartingIndex <= _itemPins.Count:
                    var index = e.NewStartingIndex;
                    foreach (var item in e.NewItems)
                    {
                        var pin = CreatePin(item);
                        _itemPins.Insert(index++, new KeyValuePair<object, Pin>(item, pin));
                        if (pin != null)
                        {
                            _pins.Add(pin);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        RemoveItemPin(item);
                    }
                    break;
                default:
                    ResetItemPins();
                    break;
            }
        }

        private void RemoveItemPin(object item)
        {
            var at = _itemPins.FindIndex(entry => ReferenceEquals(entry.Key, item));
            if (at < 0)
            {
                at = _itemPins.FindIndex(entry => Equals(entry.Key, item));
            }
            if (at < 0)
            {
                return;
            }
            RemoveFromPins(_itemPins[at].Value);
            _itemPins.RemoveAt(at);
        }

        private void RemoveFromPins(Pin pin)
        {
            if (pin == null)
            {
                return;
            }
            // Pins compare by value; remove this very instance.
            for (var i = 0; i < _pins.Count; i++)
            {
                if (ReferenceEquals(_pins[i], pin))
                {
                    _pins.RemoveAt(i);
                    return;
                }
            }
        }

        private void ResetItemPins()
        {
            foreach (var entry in _itemPins)
            {
                RemoveFromPins(entry.Value);
            }
            _itemPins.Clear();
            if (ItemsSource == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                var pin = CreatePin(item);
                _itemPins.Add(new KeyValuePair<object, Pin>(item, pin));
                if (pin != null)
                {
                    _pins.Add(pin);
                }
            }
        }

        private Pin CreatePin(object item)
        {
            var template = ItemTemplate;
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, this);
            }
            if (template == null)
            {
                return item as Pin;
            }
            if (!(template.CreateContent() is Pin pin))
            {
                throw new InvalidOperationException("The map's ItemTemplate must create a Pin.");
            }
            pin.BindingContext = item;
            return pin;
        }
    }
}
