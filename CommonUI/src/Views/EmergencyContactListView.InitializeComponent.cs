/*
 * Builds the emergency contact list page in code: it registers the page name and adds resources, a
 * header, a templated contact list, an Add button and a busy overlay.
 */
using CommonUI.ContentViews;
using CommonUI.Controls;
using CommonUI.Converters.Shared;
using CommonUI.Effects;
using CommonUI.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    //[XamlCompilation(XamlCompilationOptions.Compile)] (one per class: the main piece has it)
    public partial class EmergencyContactListView : ContentPage
    {
        private void InitializeComponent()
        {
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("EmergencyContactListPage", this);
            if (StyleId == null)
            {
                StyleId = "EmergencyContactListPage";
            }
            EmergencyContactListPage = this;

            var reverseBooleanConverter = new ReverseBooleanConverter();
            var hexToColorConverter = new HexToColorConverter();
            var titleFontSize = new OnPlatform<Font>
            {
                Android = Font.SystemFontOfSize(22),
                iOS = Font.SystemFontOfSize(22),
                WinPhone = Font.SystemFontOfSize(18)
            };

            this.Resources = new ResourceDictionary();
            this.Resources.Add("ReverseBooleanConverter", reverseBooleanConverter);
            this.Resources.Add("HexToColorConverter", hexToColorConverter);
            this.Resources.Add("TitleFontSize", titleFontSize);

            var titleLabelStyle = new Style(typeof(Label)) { BaseResourceKey = "TitleStyle" };
            titleLabelStyle.Setters.Add(new Setter { Property = Label.FontProperty, Value = titleFontSize });
            this.Resources.Add("TitleLabel", titleLabelStyle);

            var mainGrid = new NOVAGrid();
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.Effects.Add(new SafeAreaBottomPaddingEffect());

            var header = new PageHeaderContentView();
            Grid.SetRow(header, 0);
            header.SetBinding(PageHeaderContentView.PageTitleProperty, "MenuTitle");
            header.SetValue(PageHeaderContentView.ShowBackButtonProperty, true);
            header.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsClock", converter: reverseBooleanConverter));
            mainGrid.Children.Add(header);

            var contactListView = new NOVAListView();
            Grid.SetRow(contactListView, 2);
            Grid.SetColumn(contactListView, 0);
            contactListView.SetBinding(ListView.ItemsSourceProperty, "EmergencyContactList");
            contactListView.SeparatorColor = Color.DarkGray;
            contactListView.BackgroundColor = Color.Transparent;
            contactListView.HasUnevenRows = true;
            var contactTemplateLoader = new ContactCellTemplate { root = this };
            var contactTemplate = new DataTemplate(contactTemplateLoader.LoadDataTemplate);
            contactTemplateLoader.parentValues = new object[] { contactTemplate, contactListView, mainGrid, this };
            contactListView.ItemTemplate = contactTemplate;
            mainGrid.Children.Add(contactListView);

            var separator = new NOVABoxView();
            Grid.SetRow(separator, 3);
            Grid.SetColumn(separator, 0);
            mainGrid.Children.Add(separator);

            var buttonGrid = new NOVAGrid();
            Grid.SetRow(buttonGrid, 4);
            Grid.SetColumn(buttonGrid, 0);
            buttonGrid.SetBinding(VisualElement.IsVisibleProperty, "AllowEdit");
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });

            var addButton = new NOVAButton();
            Grid.SetRow(addButton, 0);
            Grid.SetColumn(addButton, 1);
            addButton.Text = (string)new TranslateExtension { Text = "Add" }.ProvideValue(null);
            addButton.SetBinding(Button.CommandProperty, "AddCommand");
            addButton.AutomationId = "aid_add_button";
            buttonGrid.Children.Add(addButton);
            mainGrid.Children.Add(buttonGrid);

            var busyLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(busyLayout, 0);
            Grid.SetColumn(busyLayout, 0);
            Grid.SetRowSpan(busyLayout, 5);
            busyLayout.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var busyIndicator = new ActivityIndicator();
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            busyIndicator.WidthRequest = 50;
            busyIndicator.HeightRequest = 50;
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyIndicator.Color = Color.Black;
            busyIndicator.VerticalOptions = LayoutOptions.CenterAndExpand;
            busyIndicator.HorizontalOptions = LayoutOptions.CenterAndExpand;
            busyLayout.Children.Add(
                busyIndicator,
                Constraint.RelativeToParent(parent => parent.Width * 0.5 - 25),
                Constraint.RelativeToParent(parent => parent.Height * 0.5 - 25));
            mainGrid.Children.Add(busyLayout);

            Content = mainGrid;
        }
    }
}
