/*
 * Exposes a reusable contact block's texts, image address, button visibility flags and phone,
 * email and schedule commands as bindable properties that a hosting page can bind or assign. Each
 * property has a static BindableProperty registration, and its wrapper reads through GetValue and
 * writes through SetValue. Each setter returns early when the new value equals the current one,
 * and otherwise stores it and raises a change notification under the property's name.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RequestContactView : ContentView
	{


		/// <summary>
		/// TwoWay is the default mode here, so a binding that names no mode also pushes changes
		/// made in the view back to its source.
		/// </summary>
		public static readonly BindableProperty ValueProperty =
			BindableProperty.Create(nameof(Value), typeof(string), typeof(RequestContactView), string.Empty, BindingMode.TwoWay);

		public static readonly BindableProperty LabelProperty =
			BindableProperty.Create(nameof(Label), typeof(string), typeof(RequestContactView), string.Empty, BindingMode.TwoWay);

		/// <summary>
		/// The visibility flags default to false, so each button stays hidden until something sets
		/// its flag to true.
		/// </summary>
		public static readonly BindableProperty ShowContactButtonsProperty =
			BindableProperty.Create(nameof(ShowContactButtons), typeof(bool), typeof(RequestContactView), false, BindingMode.TwoWay);

		public static readonly BindableProperty ShowScheduleButtonProperty =
			BindableProperty.Create(nameof(ShowScheduleButton), typeof(bool), typeof(RequestContactView), false, BindingMode.TwoWay);

		public static readonly BindableProperty ShowPhoneButtonProperty =
			BindableProperty.Create(nameof(ShowPhoneButton), typeof(bool), typeof(RequestContactView), false, BindingMode.TwoWay);

		public static readonly BindableProperty ShowEmailButtonProperty =
			BindableProperty.Create(nameof(ShowEmailButton), typeof(bool), typeof(RequestContactView), false, BindingMode.TwoWay);

		/// <summary>
		/// Command properties default to null, so no action is attached until one is bound or
		/// assigned.
		/// </summary>
		public static readonly BindableProperty PhoneCommandProperty =
			BindableProperty.Create(nameof(PhoneCommand), typeof(Command), typeof(RequestContactView), null, BindingMode.TwoWay);

		public static readonly BindableProperty EmailCommandProperty =
			BindableProperty.Create(nameof(EmailCommand), typeof(Command), typeof(RequestContactView), null, BindingMode.TwoWay);

		public static readonly BindableProperty ImageUriProperty =
			BindableProperty.Create(nameof(ImageUri), typeof(string), typeof(RequestContactView), string.Empty, BindingMode.TwoWay);

		public static readonly BindableProperty ScheduleCommandProperty =
			 BindableProperty.Create(nameof(ScheduleCommand), typeof(Command), typeof(RequestContactView), null, BindingMode.TwoWay);

		public static readonly BindableProperty TitleLabelProperty =
			BindableProperty.Create(nameof(TitleLabel), typeof(string), typeof(RequestContactView), string.Empty, BindingMode.TwoWay);

		public RequestContactView()
		{
			// Builds the child elements declared in the XAML, so named elements are unset before
			// this call returns.
			InitializeComponent();
		}

		public string Label
		{
			get { return (string)GetValue(LabelProperty); }
			set
			{
				// Ordinal comparison matches exact characters, and null equals null, so assigning
				// the same text or null twice writes once. Bindings set LabelProperty directly
				// through the bindable property system and do not run this setter.
				if (string.Equals(Label, value, StringComparison.Ordinal))
					return;
				SetValue(LabelProperty, value);
				OnPropertyChanged(nameof(Label));
			}
		}

		public string Value
		{
			get { return (string)GetValue(ValueProperty); }
			set
			{
				if (string.Equals(Value, value, StringComparison.Ordinal))
					return;
				SetValue(ValueProperty, value);
				OnPropertyChanged(nameof(Value));
			}
		}

		public bool ShowContactButtons
		{
			get { return (bool)GetValue(ShowContactButtonsProperty); }
			set
			{
				// Bool flags compare by value, so repeating true or false causes no write and no
				// notification.
				if (ShowContactButtons == value)
					return;
				SetValue(ShowContactButtonsProperty, value);
				OnPropertyChanged(nameof(ShowContactButtons));
			}
		}

		public bool ShowScheduleButton
		{
			get { return (bool)GetValue(ShowScheduleButtonProperty); }
			set
			{
				if (ShowScheduleButton == value)
					return;
				SetValue(ShowScheduleButtonProperty, value);
				OnPropertyChanged(nameof(ShowScheduleButton));
			}
		}

		public bool ShowPhoneButton
		{
			get { return (bool)GetValue(ShowPhoneButtonProperty); }
			set
			{
				if (ShowPhoneButton == value)
					return;
				SetValue(ShowPhoneButtonProperty, value);
				OnPropertyChanged(nameof(ShowPhoneButton));
			}
		}

		public bool ShowEmailButton
		{
			get { return (bool)GetValue(ShowEmailButtonProperty); }
			set
			{
				if (ShowEmailButton == value)
					return;
				SetValue(ShowEmailButtonProperty, value);
				OnPropertyChanged(nameof(ShowEmailButton));
			}
		}

		public ICommand PhoneCommand
		{
			get { return (ICommand)GetValue(PhoneCommandProperty); }
			set
			{
				// Static object.Equals treats two nulls as equal and otherwise uses the command's
				// own Equals, which is reference identity unless overridden. A different instance
				// of an equivalent command therefore still gets stored.
				if (Equals(PhoneCommand, value))
					return;
				SetValue(PhoneCommandProperty, value);
				OnPropertyChanged(nameof(PhoneCommand));
			}
		}

		public ICommand EmailCommand
		{
			get { return (ICommand)GetValue(EmailCommandProperty); }
			set
			{
				if (Equals(EmailCommand, value))
					return;
				SetValue(EmailCommandProperty, value);
				OnPropertyChanged(nameof(EmailCommand));
			}
		}

		public string ImageUri
		{
			get { return (string)GetValue(ImageUriProperty); }
			set
			{
				// The image address is kept as plain text, and case differences count as a change.
				if (string.Equals(ImageUri, value, StringComparison.Ordinal))
					return;
				SetValue(ImageUriProperty, value);
				OnPropertyChanged(nameof(ImageUri));
			}
		}

		public ICommand ScheduleCommand
		{
			get { return (ICommand)GetValue(ScheduleCommandProperty); }
			set
			{
				if (Equals(ScheduleCommand, value))
					return;
				SetValue(ScheduleCommandProperty, value);
				OnPropertyChanged(nameof(ScheduleCommand));
			}
		}

		public string TitleLabel
		{
			get { return (string)GetValue(TitleLabelProperty); }
			set
			{
				if (string.Equals(TitleLabel, value, StringComparison.Ordinal))
					return;
				SetValue(TitleLabelProperty, value);
				OnPropertyChanged(nameof(TitleLabel));
			}
		}
	}
}
