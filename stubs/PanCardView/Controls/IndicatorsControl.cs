// Stand-in for the card carousel package's indicators: one dot per item, the current one styled
// as selected.
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace PanCardView.Controls
{
    /// <summary>
    /// Placed inside a <see cref="CarouselView"/>: a row of one Frame per item, styled with
    /// <see cref="SelectedIndicatorStyle"/> for the shown item and
    /// <see cref="UnselectedIndicatorStyle"/> for the others.
    /// </summary>
    public class IndicatorsControl : StackLayout
    {
        public static readonly BindableProperty SelectedIndicatorStyleProperty = BindableProperty.Create(
            nameof(SelectedIndicatorStyle), typeof(Style), typeof(IndicatorsControl), default(Style),
            propertyChanged: (bindable, oldValue, newValue) => ((IndicatorsControl)bindable).Rebuild());

        public static readonly BindableProperty UnselectedIndicatorStyleProperty = BindableProperty.Create(
            nameof(UnselectedIndicatorStyle), typeof(Style), typeof(IndicatorsControl), default(Style),
            propertyChanged: (bindable, oldValue, newValue) => ((IndicatorsControl)bindable).Rebuild());

        private CarouselView _carousel;

        public IndicatorsControl()
        {
            Orientation = StackOrientation.Horizontal;
            Spacing = 5;
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.End;
            InputTransparent = true;
            AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(this, new Rectangle(0.5, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
        }

        public Style SelectedIndicatorStyle
        {
            get => (Style)GetValue(SelectedIndicatorStyleProperty);
            set => SetValue(SelectedIndicatorStyleProperty, value);
        }

        public Style UnselectedIndicatorStyle
        {
            get => (Style)GetValue(UnselectedIndicatorStyleProperty);
            set => SetValue(UnselectedIndicatorStyleProperty, value);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (_carousel != null)
            {
                _carousel.PropertyChanged -= OnCarouselPropertyChanged;
                _carousel.ItemsChanged -= OnCarouselItemsChanged;
            }
            _carousel = Parent as CarouselView;
            if (_carousel != null)
            {
                _carousel.PropertyChanged += OnCarouselPropertyChanged;
                _carousel.ItemsChanged += OnCarouselItemsChanged;
            }
            Rebuild();
        }

        private void OnCarouselPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CarouselView.SelectedIndex))
            {
                Rebuild();
            }
        }

        private void OnCarouselItemsChanged(object sender, EventArgs e)
        {
            Rebuild();
        }

        private void Rebuild()
        {
            var count = _carousel?.ItemsCount ?? 0;
            var selected = _carousel?.SelectedIndex ?? -1;
            while (Children.Count > count)
            {
                Children.RemoveAt(Children.Count - 1);
            }
            while (Children.Count < count)
            {
                Children.Add(new Frame { Padding = 0, WidthRequest = 10, HeightRequest = 10, CornerRadius = 5, HasShadow = false });
            }
            for (var i = 0; i < count; i++)
            {
                Children[i].Style = i == selected ? SelectedIndicatorStyle : UnselectedIndicatorStyle;
            }
        }
    }
}
