/*
 * Implements a stepper control that moves through an ordered list of string options rather than a
 * numeric range. The plus and minus handlers look up the current Value in ItemsSource, move one
 * position, write the neighbouring entry back to Value and pass the new position to
 * StepperCommand. Every change to Value, whether from those handlers or from a binding, reaches
 * QuantityChanged, which copies it into the QtyValue element from the XAML markup.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.Generic;

namespace CustomerApp.Views
{
    public partial class StepperContentView : ContentView
    {
        /// <summary>
        /// Two-way, so the options chosen by the button handlers flow back to the bound source; the
        /// default "0" is shown until a binding supplies a value.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(string), typeof(StepperContentView), "0", BindingMode.TwoWay, propertyChanged: QuantityChanged);

        public static readonly BindableProperty MaxValueProperty =
              BindableProperty.Create(nameof(MaxValue), typeof(string), typeof(StepperContentView), "Max", BindingMode.TwoWay, propertyChanged: MaxValueChanged);

        public static readonly BindableProperty MinValueProperty =
          BindableProperty.Create(nameof(MinValue), typeof(string), typeof(StepperContentView), "Min", BindingMode.TwoWay, propertyChanged: null);

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IList<string>), typeof(StepperContentView),
        defaultBindingMode: BindingMode.Default, propertyChanged: OnItemsSourceChanged);

        private int index;
        public static readonly BindableProperty StepperCommandProperty =
            BindableProperty.Create(nameof(StepperCommand), typeof(ICommand), typeof(StepperContentView), null, BindingMode.OneWay);

        public StepperContentView()
        {
            InitializeComponent();
        }

        private int Index
        {
            get => index;
            set
            {
                if (index == value)
                    return;

                index = value;
                OnPropertyChanged(nameof(Index));
            }
        }

        public ICommand StepperCommand
        {
            get => (ICommand)GetValue(StepperCommandProperty);
            set
            {
                if (Equals(StepperCommand, value))
                    return;

                SetValue(StepperCommandProperty, value);
                OnPropertyChanged();
            }
        }

        public IList<string> ItemsSource
        {
            get => (IList<string>)GetValue(ItemsSourceProperty);
            set
            {
                if (Equals(ItemsSource, value))
                    return;

                SetValue(ItemsSourceProperty, value);
                OnPropertyChanged();
            }
        }

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set
            {
                if (string.Equals(Value, value))
                    return;

                SetValue(ValueProperty, value);
                OnPropertyChanged();
            }
        }

        public string MaxValue
        {
            get => (string)GetValue(MaxValueProperty);
            set
            {
                if (string.Equals(MaxValue, value))
                    return;

                SetValue(MaxValueProperty, value);
                OnPropertyChanged();
            }
        }

        public string MinValue
        {
            get => (string)GetValue(MinValueProperty);
            set
            {
                if (string.Equals(MinValue, value))
                    return;

                SetValue(MinValueProperty, value);
                OnPropertyChanged();
            }
        }

        static void OnItemsSourceChanged(BindableObject bindable, object oldvalue, object newvalue)
        {

        }

        /// <summary>
        /// Steps one position back, e.g. options ["1","2","3"] with Value "2": IndexOf gives 1,
        /// decremented to 0, so Value becomes "1" and the command runs with 0.
        /// </summary>
        void ButtonMinus_Clicked(object sender, System.EventArgs e)
        {
            // The "Any" value is excluded from stepping down, so the minus button leaves it as is.
            if (string.IsNullOrEmpty(Value) || ItemsSource == null || (Value == "Any"))
                return;

            int currentIndex = ItemsSource.IndexOf(Value);

            // currentIndex <= 0 covers both the first option and a Value missing from the list
            // (IndexOf returns -1), so stepping back never goes below the first entry.
            if (currentIndex > ItemsSource.Count - 1 || currentIndex <= 0)
                return;

            currentIndex--;
            Value = ItemsSource[currentIndex];
            StepperCommand?.Execute(currentIndex);
        }

        /// <summary>
        /// Steps one position forward, e.g. options ["1","2","3"] with Value "2": IndexOf gives 1,
        /// incremented to 2, so Value becomes "3" and the command runs with 2.
        /// </summary>
        void ButtonPlus_Clicked(object sender, System.EventArgs e)
        {
            if (ItemsSource == null)
                return;

            if (Index == (ItemsSource.Count - 1))
                return;


            // A Value not found in the list yields -1, which the increment turns into 0, so
            // pressing plus then selects the first option.
            int tempIndex = ItemsSource.IndexOf(Value);

            if (tempIndex > ItemsSource.Count - 1)
                return;

            tempIndex++;

            // At the last option the increment points past the end, and returning here leaves
            // Value unchanged.
            if (tempIndex > ItemsSource.Count - 1)
                return;

            Value = (ItemsSource[tempIndex]);
            // The command receives the new position as an int, not the option text.
            StepperCommand?.Execute(tempIndex);
        }

        /// <summary>
        /// Runs after each change of Value; Convert.ToString turns a null value into an empty
        /// label.
        /// </summary>
        static void QuantityChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as StepperContentView).QtyValue.Text = Convert.ToString(newValue);
        }

        static void MaxValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }
    }
}
