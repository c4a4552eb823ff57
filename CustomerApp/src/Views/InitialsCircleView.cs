/*
 * Shows the initials of a name inside a circle. Name, CornerRadius and FontFamily each have a
 * change callback that writes straight into the InitialsLabel or Circle elements. CircleColor,
 * Font, FontSize and TextColor have no callback, so they can reach the visuals only through
 * bindings, which resolve against the view itself because the constructor makes it Container's
 * binding context. Each property wrapper skips the write when the new value equals the current
 * one.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace CustomerApp.Views
{
	[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class InitialsCircleView : global::Xamarin.Forms.ContentView
	{
		/// <summary>
		/// Runs from the FontFamily change callback, when the property already holds newValue, so
		/// reading this.FontFamily gives the same string. A null or empty family leaves the label's
		/// previous font family unchanged.
		/// </summary>
		void UpdateFontFamily (string newValue)
		{
		    if (string.IsNullOrEmpty (newValue)) {
		        return;
		    }
		    this.InitialsLabel.FontFamily = this.FontFamily;
		}
		
		public InitialsCircleView()
		{
		    InitializeComponent ();
			// Bindings inside Container resolve against this view's bindable properties rather
			// than an inherited context.
			this.Container.BindingContext = this;
			
		}
		
		public Color CircleColor
		{
		    get { return (Color)GetValue(CircleColorProperty); }
		    set
		    {
		        // An equal value returns before SetValue, so no change callback or notification
		        // follows.
		        if (CircleColor == value) {
		                return;
		        }
		        SetValue(CircleColorProperty, value);
		        OnPropertyChanged("CircleColor");
		    }
		}

		/// <summary>
		/// Gets or sets the corner radius for the inner circle.
		/// </summary>
		/// <value>The corner radius.</value>
		public double CornerRadius
		{
		    get { return (double)GetValue(CornerRadiusProperty); }
		    set
		    {
		        if (CornerRadius == value) return;
		        SetValue(CornerRadiusProperty, value);
		        OnPropertyChanged("CornerRadius");
		    }
		}

		public Font Font
		{
		    get { return (Font)GetValue(FontProperty); }
		    set
		    {
		        if (Font == value) return;
		        SetValue(FontProperty, value);
		        OnPropertyChanged("Font");
		    }
		}

		public string FontFamily
		{
		    get { return (string)GetValue(FontFamilyProperty); }
		    set
		    {
		        // Ordinal comparison is case-sensitive, so "Arial" and "arial" count as different
		        // families.
		        if (string.Equals(FontFamily, value, StringComparison.Ordinal)) {
		            return;
		        }
		        SetValue(FontFamilyProperty, value);
		        OnPropertyChanged("FontFamily");
		    }
		}

		public int FontSize
		{
		    get { return (int)GetValue(FontSizeProperty); }
		    set
		    {
		        if (FontSize == value) return;
		        SetValue(FontSizeProperty, value);
		        OnPropertyChanged("FontSize");
		    }
		}


		public string Name
		{
		    get { return (string)GetValue(NameProperty); }
		    set
		    {
		        if (string.Equals(Name, value, StringComparison.Ordinal)) {
		            return;
		        }
		        SetValue(NameProperty, value);
		        OnPropertyChanged("Name");
		    }
		}

		public Color TextColor
		{
		    get { return (Color)GetValue(TextColorProperty); }
		    set
		    {
		        if (TextColor == value) {
		            return;
		        }
		        SetValue(TextColorProperty, value);
		        OnPropertyChanged("TextColor");
		    }
		}
		
		/// <summary>
		/// Called only from CornerRadiusProperty's change callback.
		/// </summary>
		void UpdateCornerRadius(double radius)
		{
		    this.Circle.CornerRadius = radius;
		}
		
        /// <summary>
        /// Builds initials from the first letter of the first and last space-separated words,
        /// upper-cased, and shows them in the label.
        /// </summary>
        void UpdateTextWithName(string name)
        {
            // A null or empty name returns early, so the label keeps whatever text it showed
            // before.
            if (string.IsNullOrEmpty (name)) {
                return;
            }
            var acronyms = string.Empty;
            // Only the space character separates words, and empty entries are dropped, so runs of
            // spaces do not make empty words.
            var words = name.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0) {
                var initials = words.Select(word => word[0].ToString().ToUpper()).ToArray();

                if (initials.Length > 1) {
                    // For "mary ann smith" the initials are M, A, S, and only the first and last
                    // are kept, giving "MS".
                    initials = new[] { initials[0], initials[initials.Length - 1] };
		            acronyms = string.Join(string.Empty, initials);
		            this.InitialsLabel.FontFamily = this.FontFamily;
		            this.InitialsLabel.Text = acronyms;
                } else {
                    // A single word such as "cher" gives "C".
                    acronyms = initials[0];
    	            this.InitialsLabel.FontFamily = this.FontFamily;
    	            this.InitialsLabel.Text = acronyms;
                }
            } else {
                // Reached when the name is only spaces, such as "   ", which leaves no words, so
                // the label is cleared.
                this.InitialsLabel.Text = string.Empty;
            }
        }
		
		/// <summary>
		/// The default colour is read from the current application's resource dictionary when this
		/// static field is initialized.
		/// </summary>
		public static readonly BindableProperty CircleColorProperty = BindableProperty.Create(propertyName: "CircleColor",
		    returnType: typeof(Color),
		    declaringType: typeof(InitialsCircleView),
		    defaultValue: (Color)Application.Current.Resources["PrilaTiaOrange"],
		    defaultValueCreator: null,
		    propertyChanged: null);
		    
		public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(
		    propertyName: "CornerRadius",
		    returnType: typeof(double),
		    declaringType: typeof(InitialsCircleView),
		    defaultValue: (double)0,
		    defaultValueCreator: null,
		    propertyChanged: (bindable, oldVal, newVal) =>
		    {
		        // The cast guards against the callback being invoked on a bindable object that is
		        // not this view.
		        var controlName = bindable as InitialsCircleView;
		        if (controlName != null) {
		            controlName.UpdateCornerRadius((double)newVal);
		        }
		    }
	);
	
		    
		public static readonly BindableProperty FontProperty = BindableProperty.Create(
		    propertyName: "Font",
		    returnType: typeof(Font),
		    declaringType: typeof(InitialsCircleView),
		    defaultValueCreator: null,
		    defaultValue: Font.Default);

		public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(
		    propertyName: "FontFamily",
		    returnType: typeof(string),
		    declaringType: typeof(InitialsCircleView),
		    defaultValue: string.Empty,
		    defaultValueCreator: null,
		    propertyChanged: (bindable, oldVal, newVal) =>
		    {
		        // Forwards the new family to the label through UpdateFontFamily.
		        var controlName = bindable as InitialsCircleView;
		        if (controlName != null) {
		            controlName.UpdateFontFamily((string) newVal);
		        }
		    });
		    
		/// <summary>
		/// The size is an int, and its default is 14.
		/// </summary>
		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
		    propertyName: "FontSize",
		    returnType: typeof(int),
		    declaringType: typeof(InitialsCircleView),
		    defaultValue: 14);
		    
		    
		public static readonly BindableProperty NameProperty = BindableProperty.Create(
		    propertyName: "Name",
		    returnType: typeof(string),
		    declaringType: typeof(InitialsCircleView),
		    defaultValue: string.Empty,
		    defaultValueCreator: null,
		    propertyChanged: (bindable, oldVal, newVal) =>
		    {
		        // Each Name change recomputes the initials shown in the label.
		        var controlName = bindable as InitialsCircleView;
		        if (controlName != null) {
		            controlName.UpdateTextWithName ((string) newVal);
		        }
		    }
		);
		 
		/// <summary>
		/// The default text colour is white, and it has no callback, so it only affects the view
		/// through bindings.
		/// </summary>
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
		    propertyName: "TextColor",
		    returnType: typeof(Color),
		    declaringType: typeof(InitialsCircleView),
		    defaultValue: Color.White);
	}
}
