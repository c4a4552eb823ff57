using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using UXDivers.Grial;

namespace CustomerApp
{
    public partial class DialogsResources : ResourceDictionary
    {

      [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
      private void InitializeComponent()
      {
        if (global::Xamarin.Forms.Internals.ResourceLoader.IsEnabled)
        {
          var resourceLoader = new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery { AssemblyName = typeof(DialogsResources).GetTypeInfo().Assembly.GetName(), ResourcePath = "Controls/Popups/Resources/DialogsResources.xaml", Instance = this };
          if (global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(resourceLoader))
          {
            __InitComponentRuntime();
            return;
          }
        }
        
        if (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(GetType()) != null )
        {
          __InitComponentRuntime();
          return;
        }

        Add("DialogsCloseWhenBackgroundIsClicked", false);
        Add("DialogsIconsSize", 22d);
        Add("CustomActionSheetPositioning", LayoutOptions.End);
        Add("CustomActionSheetFontSize", 16d);
        Add("DialogsVerticalPositioning", LayoutOptions.Center);
        Add("DialogsIsSeparatorVisible", true);
        Add("DialogsTitleFontSize", 16d);
        Add("DialogsBodyFontSize", 16d);
        Add("NotificationsVerticalPositioning", LayoutOptions.Start);
        Add("NotificationsFontSize", 14d);
        Add("NotificationsIconSize", 40d);
        Add("NotificationsPadding", new Thickness(20d));

        var customActionSheetStyle = new Style(typeof(VisualElement));
        customActionSheetStyle.Setters.Add(DynamicSetter(VisualElement.BackgroundColorProperty, "CustomActionSheetBackgroundColor"));
        customActionSheetStyle.Setters.Add(DynamicSetter(Effects.BackgroundGradientProperty, "CustomActionSheetGradient"));
        Add("CustomActionSheetStyle", customActionSheetStyle);

        var listViewStyle = new Style(typeof(ListView));
        listViewStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
        listViewStyle.Setters.Add(new Setter { Property = ListView.SeparatorVisibilityProperty, Value = SeparatorVisibility.None });
        listViewStyle.Setters.Add(new Setter { Property = ListView.RowHeightProperty, Value = 55 });
        Add("CustomActionSheetListViewStyle", listViewStyle);

        var titleStyle = new Style(typeof(Label));
        titleStyle.Setters.Add(DynamicSetter(Label.TextColorProperty, "CustomActionSheetTextColor"));
        titleStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
        titleStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = StaticResource("CustomActionSheetFontSize") });
        titleStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation });
        titleStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = StaticResource("AppBoldFontFamily") });
        titleStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
        Add("CustomActionSheetTitleStyle", titleStyle);

        var labelStyle = new Style(typeof(Label)) { BasedOn = (Style)StaticResource("LabelBoldStyle") };
        labelStyle.Setters.Add(DynamicSetter(Label.TextColorProperty, "CustomActionSheetTextColor"));
        labelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
        labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = StaticResource("CustomActionSheetFontSize") });
        labelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
        labelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
        labelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
        labelStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation });
        Add("CustomActionSheetLabelStyle", labelStyle);

        var iconStyle = new Style(typeof(Label)) { BasedOn = (Style)StaticResource("FontIcon") };
        iconStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = StaticResource("CustomActionSheetFontSize") });
        iconStyle.Setters.Add(DynamicSetter(Label.TextColorProperty, "CustomActionSheetTextColor"));
        Add("CustomActionSheetIconStyle", iconStyle);

        var primaryActionButtonStyle = CreateDialogButtonStyle("PrimaryActionButtonStyle");
        primaryActionButtonStyle.Setters.Add(DynamicSetter(View.MarginProperty, "DialogsButtonMargin"));
        Add("DialogPrimaryActionButtonStyle", primaryActionButtonStyle);

        Add("DialogSecondaryActionButtonStyle", CreateDialogButtonStyle("SecondaryActionButtonStyle"));
        Add("DialogSaveButtonStyle", CreateDialogButtonStyle("SaveButtonStyle"));
        Add("DialogDeleteButtonStyle", CreateDialogButtonStyle("DeleteButtonStyle"));
        Add("DialogOutlineInverseButtonStyle", CreateDialogButtonStyle("OutlineInverseButtonStyle"));
        Add("DialogOutlineButtonStyle", CreateDialogButtonStyle("OutlineButtonStyle"));
        Add("DialogPrimaryActionOutlineButtonStyle", CreateDialogButtonStyle("PrimaryActionOutlineButtonStyle"));
        Add("DialogSecondaryActionOutlineButtonStyle", CreateDialogButtonStyle("SecondaryActionOutlineButtonStyle"));
        Add("DialogSaveOutlineButtonStyle", CreateDialogButtonStyle("SaveOutlineButtonStyle"));
        Add("DialogDeleteOutlineButtonStyle", CreateDialogButtonStyle("DeleteOutlineButtonStyle"));
      }

      private Style CreateDialogButtonStyle(string basedOnKey)
      {
        var style = new Style(typeof(Button)) { BasedOn = (Style)StaticResource(basedOnKey) };
        style.Setters.Add(DynamicSetter(VisualElement.HeightRequestProperty, "DialogsButtonHeightRequest"));
        style.Setters.Add(DynamicSetter(Button.CornerRadiusProperty, "DialogsButtonCornerRadius"));
        style.Setters.Add(DynamicSetter(VisualElement.WidthRequestProperty, "DialogsButtonWidthRequest"));
        return style;
      }

      private static Setter DynamicSetter(BindableProperty property, string key)
      {
        return new Setter { Property = property, Value = new global::Xamarin.Forms.Internals.DynamicResource(key) };
      }

      private object StaticResource(string key)
      {
        object value;
        if (TryGetValue(key, out value))
          return value;
        if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
          return value;
        throw new KeyNotFoundException($"StaticResource not found for key {key}");
      }
    }
}
