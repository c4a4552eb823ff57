/*
 * Defines a reusable view with two string bindable properties, Label and Value, each defaulting to
 * an empty string. The property wrappers read through GetValue and write through SetValue, and
 * they skip the write when the new text matches the current text ordinally.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace CustomerApp.Views
{
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute (global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DispositionDetailItemView : ContentView
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create (propertyName : "Value", returnType : typeof (string), declaringType : typeof (DispositionDetailItemView), defaultValue : "");
        
        public static readonly BindableProperty LabelProperty = BindableProperty.Create (propertyName : "Label", returnType : typeof (string), declaringType : typeof (DispositionDetailItemView), defaultValue : "");
        
        public DispositionDetailItemView ()
        {
            // Loads the compiled XAML for this view, so it has to run before any child element is
            // used.
            InitializeComponent ();
        }
        
        public string Label {
            get {
                return (string)GetValue (LabelProperty);
            }
            set {
                // The ordinal comparison is case-sensitive, so changing "Total" to "total" still
                // counts as a change and is written.
                if (string.Equals (Label, value, StringComparison.Ordinal)) return;
                SetValue (LabelProperty, value);
                OnPropertyChanged (nameof(Label));
            }
        }
        
        public string Value {
            get {
                return (string)GetValue (ValueProperty);
            }
            set {
                if (string.Equals (Value, value, StringComparison.Ordinal)) return;
                SetValue (ValueProperty, value);
                OnPropertyChanged (nameof(Value));
            }
        }
    }
}
