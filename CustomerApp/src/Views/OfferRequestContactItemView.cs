/*
 * Defines a reusable contact row whose label, value, button visibility and phone and email
 * commands can be bound from a parent's XAML. Each property wraps a BindableProperty. Its CLR
 * setter ignores equal values, stores the new value through SetValue and raises a change
 * notification. Bindings write through SetValue directly, so they bypass that setter.
 */
using System;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OfferRequestContactItemView : ContentView
	{
		public OfferRequestContactItemView()
		{
			// Builds the child views declared in the compiled XAML.
			InitializeComponent();
		}

		/// <summary>
		/// Defaults to an empty string, so an unbound Value reads as "" rather than null.
		/// </summary>
		public static readonly BindableProperty ValueProperty =
			BindableProperty.Create(nameof(Value), typeof(string), typeof(OfferRequestContactItemView), "");

		public string Label
		{
			get { return (string)GetValue(LabelProperty); }
			set
			{
				if (string.Equals(Label, value)) return;
				SetValue(LabelProperty, value);
				OnPropertyChanged(nameof(Label));
			}
		}

		public static readonly BindableProperty LabelProperty =
			BindableProperty.Create(nameof(Label), typeof(string), typeof(OfferRequestContactItemView), "");

		public string Value
		{
			get { return (string)GetValue(ValueProperty); }
			set
			{
				// string.Equals is ordinal and handles null, so assigning identical text again
				// causes no SetValue or notification.
				if (string.Equals(Value, value)) return;
				SetValue(ValueProperty, value);
				OnPropertyChanged(nameof(Value));
			}
		}

		public bool ShowContactButtons
		{
			get { return (bool)GetValue(ShowContactButtonsProperty); }
			set
			{
				if (ShowContactButtons == value) return;
				SetValue(ShowContactButtonsProperty, value);
				OnPropertyChanged(nameof(ShowContactButtons));
			}
		}

		/// <summary>
		/// Defaults to false until a binding or caller sets it.
		/// </summary>
		public static readonly BindableProperty ShowContactButtonsProperty =
			BindableProperty.Create(nameof(ShowContactButtons), typeof(bool), typeof(OfferRequestContactItemView), false);

		public ICommand PhoneCommand
		{
			get { return (ICommand)GetValue(PhoneCommandProperty); }
			set
			{
				if (Equals(PhoneCommand, value)) return;
				SetValue(PhoneCommandProperty, value);
				OnPropertyChanged(nameof(PhoneCommand));
			}
		}

		/// <summary>
		/// Defaults to null, so no command exists until a parent supplies one.
		/// </summary>
		public static readonly BindableProperty PhoneCommandProperty =
			BindableProperty.Create(nameof(PhoneCommand), typeof(Command), typeof(OfferRequestContactItemView),
									default(Command));

		public ICommand EmailCommand
		{
			get { return (ICommand)GetValue(EmailCommandProperty); }
			set
			{
				if (Equals(EmailCommand, value)) return;
				SetValue(EmailCommandProperty, value);
				OnPropertyChanged(nameof(EmailCommand));
			}
		}

		public static readonly BindableProperty EmailCommandProperty =
			BindableProperty.Create(nameof(EmailCommand), typeof(Command), typeof(OfferRequestContactItemView),
									default(Command));
	}
}
