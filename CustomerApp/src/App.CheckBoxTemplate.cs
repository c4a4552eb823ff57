/*
 * Builds in code a Xamarin.Forms control template for a check box. A root grid has an "Unchecked"
 * grid and a "Checked" grid stacked in column 0, and a ContentPresenter in column 1 for the
 * templated control's own content. Both box grids are registered by name in a name scope attached
 * to the root. Their sizes, colours and icon styling come from template bindings. So any control
 * this template is applied to must expose HeightRequest, CheckedBackgroundColor,
 * UncheckedBorderColor, CheckedBorderColor, IconColor and IconFontSize.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace CustomerApp
{
    /// <summary>
    /// The app.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Builds the check box template: an unchecked box, a checked box with an icon
        /// and the templated content next to them.
        /// </summary>
        internal static ControlTemplate CreateCheckBoxTemplate()
        {
            // ControlTemplate calls this factory each time the template is applied, so every
            // control instance gets its own visual tree and its own name scope.
            return new ControlTemplate(() =>
            {
                var root = new Grid();
                // Attaching the scope to the root makes the names "Unchecked" and "Checked"
                // resolve within this template instance, so two check boxes on one page do not
                // collide.
                var nameScope = new NameScope();
                NameScope.SetNameScope(root, nameScope);

                // Both columns are auto-sized: column 0 fits the box and column 1 fits the
                // presented content.
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var uncheckedGrid = new Grid { StyleId = "Unchecked" };
                ((INameScope)nameScope).RegisterName("Unchecked", uncheckedGrid);
                // The unchecked grid shares column 0 with the checked grid added later, so the two
                // occupy the same cell.
                Grid.SetColumn(uncheckedGrid, 0);

                var uncheckedOuterFrame = new Frame
                {
                    Padding = new Thickness(0),
                    CornerRadius = 3f,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HasShadow = false
                };
                // Width and height both bind to the control's HeightRequest, so the box is square;
                // for example, a HeightRequest of 24 requests a 24 by 24 frame.
                uncheckedOuterFrame.SetBinding(VisualElement.WidthRequestProperty, new TemplateBinding("HeightRequest"));
                uncheckedOuterFrame.SetBinding(VisualElement.HeightRequestProperty, new TemplateBinding("HeightRequest"));
                // The outer frame is filled with CheckedBackgroundColor, and the white inner frame
                // is inset over it by a 1-unit margin.
                uncheckedOuterFrame.SetBinding(VisualElement.BackgroundColorProperty, new TemplateBinding("CheckedBackgroundColor"));
                uncheckedOuterFrame.SetBinding(Frame.BorderColorProperty, new TemplateBinding("UncheckedBorderColor"));

                var uncheckedInnerFrame = new Frame
                {
                    Padding = new Thickness(0),
                    Margin = new Thickness(1),
                    CornerRadius = 3f,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HasShadow = false,
                    BackgroundColor = Color.White
                };
                uncheckedInnerFrame.SetBinding(VisualElement.WidthRequestProperty, new TemplateBinding("HeightRequest"));
                uncheckedInnerFrame.SetBinding(VisualElement.HeightRequestProperty, new TemplateBinding("HeightRequest"));
                uncheckedInnerFrame.SetBinding(Frame.BorderColorProperty, new TemplateBinding("UncheckedBorderColor"));

                // The inner frame is nested inside the outer one before the outer frame is added
                // to the unchecked grid.
                uncheckedOuterFrame.Content = uncheckedInnerFrame;
                uncheckedGrid.Children.Add(uncheckedOuterFrame);
                root.Children.Add(uncheckedGrid);

                var checkedGrid = new Grid { StyleId = "Checked" };
                ((INameScope)nameScope).RegisterName("Checked", checkedGrid);
                // The checked grid is placed in the same cell as the unchecked grid; because it is
                // added to the root later, it is drawn on top.
                Grid.SetColumn(checkedGrid, 0);

                var checkedOuterFrame = new Frame
                {
                    Padding = new Thickness(0),
                    CornerRadius = 3f,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    BackgroundColor = Color.Transparent
                };
                checkedOuterFrame.SetBinding(VisualElement.WidthRequestProperty, new TemplateBinding("HeightRequest"));
                checkedOuterFrame.SetBinding(VisualElement.HeightRequestProperty, new TemplateBinding("HeightRequest"));
                checkedOuterFrame.SetBinding(Frame.BorderColorProperty, new TemplateBinding("CheckedBorderColor"));

                var checkedInnerFrame = new Frame
                {
                    Margin = new Thickness(0),
                    CornerRadius = 3f,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    BorderColor = Color.Transparent
                };
                checkedInnerFrame.SetBinding(VisualElement.WidthRequestProperty, new TemplateBinding("HeightRequest"));
                checkedInnerFrame.SetBinding(VisualElement.HeightRequestProperty, new TemplateBinding("HeightRequest"));
                checkedInnerFrame.SetBinding(VisualElement.BackgroundColorProperty, new TemplateBinding("CheckedBackgroundColor"));

                // The inner frame carries the CheckedBackgroundColor fill, and the outer frame
                // contributes only the CheckedBorderColor border.
                checkedOuterFrame.Content = checkedInnerFrame;
                checkedGrid.Children.Add(checkedOuterFrame);

                var iconLabel = new Label
                {
                    Text = "\uE93A",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // The icon's font comes from the FontIconFill style as a dynamic resource, so
                // replacing that resource restyles the glyph while the page is shown.
                iconLabel.SetDynamicResource(VisualElement.StyleProperty, "FontIconFill");
                iconLabel.SetBinding(Label.TextColorProperty, new TemplateBinding("IconColor"));
                iconLabel.SetBinding(Label.FontSizeProperty, new TemplateBinding("IconFontSize"));

                // The icon is added after the frames, so it is drawn centred above the filled box.
                checkedGrid.Children.Add(iconLabel);
                root.Children.Add(checkedGrid);

                var presenter = new ContentPresenter
                {
                    VerticalOptions = LayoutOptions.Center
                };
                // Column 1 holds the presenter, which shows the templated control's Content beside
                // the box.
                Grid.SetColumn(presenter, 1);
                root.Children.Add(presenter);

                return root;
            });
        }
    }
}
