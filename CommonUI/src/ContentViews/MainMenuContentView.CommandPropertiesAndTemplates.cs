/*
 * Builds the main menu's list cell templates and declares two command properties that bindings can
 * set. Page, group and indented sub-page cells each hold a label bound by property name to the
 * item behind the cell, styled with resources from FindStaticResource.
 */
using Xamarin.Forms;
using System.Windows.Input;
using Xamarin.Forms.Xaml;
using CommonUI.Controls;

namespace CommonUI.ContentViews
{
    public partial class MainMenuContentView : ContentView
    {
        /// <summary>
        /// Both command properties default to null and bind two-way.
        /// </summary>
        public static readonly BindableProperty HamburgerClickedCommandProperty = BindableProperty.Create<MainMenuContentView, ICommand>(w => w.HamburgerClickedCommand, default(ICommand), BindingMode.TwoWay);
        
        public static readonly BindableProperty MenuItemSelectedCommandProperty = BindableProperty.Create<MainMenuContentView, ICommand>(w => w.MenuItemSelectedCommand, default(ICommand), BindingMode.TwoWay);

        private DataTemplate CreatePageItemTemplate()
        {
            // The factory lambda runs for each cell the list creates, so these resource lookups
            // repeat per cell, not once per template.
            return new DataTemplate(() =>
            {
                var label = new NOVALabel();
                label.SetBinding(Label.TextProperty, "PageLabel");
                label.VerticalOptions = LayoutOptions.Center;
                label.Style = (Style)FindStaticResource("SubMenuLabel");
                // The text color comes from the item's IsEnabled value, passed through the
                // converter.
                label.SetBinding(Label.TextColorProperty, new Binding("IsEnabled", converter: (IValueConverter)FindStaticResource("EnabledToTextColorForMenuConverter")));
                return new ViewCell { View = label };
            });
        }

        private DataTemplate CreateGroupItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new NOVALabel();
                label.SetBinding(Label.TextProperty, "GroupLabel");
                label.VerticalOptions = LayoutOptions.Center;
                label.Style = (Style)FindStaticResource("SubMenuLabel");
                // Group color is a dynamic reference to the Link resource, so it follows later
                // changes to that resource and ignores IsEnabled.
                label.SetDynamicResource(Label.TextColorProperty, "Link");
                label.FontAttributes = FontAttributes.Bold;
                return new ViewCell { View = label };
            });
        }

        private DataTemplate CreateSubPageItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var container = new NOVAContentView();
                // A left padding of 11 indents sub-pages; the label inside matches a page item.
                container.SetValue(Layout.PaddingProperty, new Thickness(11, 0, 0, 0));
                var label = new NOVALabel();
                label.SetBinding(Label.TextProperty, "PageLabel");
                label.VerticalOptions = LayoutOptions.Center;
                label.Style = (Style)FindStaticResource("SubMenuLabel");
                label.SetBinding(Label.TextColorProperty, new Binding("IsEnabled", converter: (IValueConverter)FindStaticResource("EnabledToTextColorForMenuConverter")));
                container.SetValue(ContentView.ContentProperty, label);
                return new ViewCell { View = container };
            });
        }

        private object FindStaticResource(string key)
        {
            // The view's own dictionary is searched first, then the application's, and no parent
            // elements; a missing key yields null.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
