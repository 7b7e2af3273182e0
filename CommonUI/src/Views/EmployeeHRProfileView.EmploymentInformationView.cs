/*
 * Builds the employment information block of the HR profile page in code. The result is a two-row
 * grid: a header with the start date caption and value, and a details grid with the end date and
 * employment status. Captions and cell visibility bind to the element named "HRProfilePage",
 * reading its binding context's field configuration list through a converter looked up by key,
 * with the field name as the converter parameter. Values and automation IDs bind to the element's
 * own binding context (StartDate, StopDate, EmploymentStatusDescription, Id). Converters are
 * searched in the page's resources first and then in the application's.
 */
using CommonUI.Controls;
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    //[XamlCompilation(XamlCompilationOptions.Compile)] (one per class: the main piece has it)
    public partial class EmployeeHRProfileView : ContentPage
    {
        /// <summary>
        /// The path goes through BindingContext on the source page, so the captions and visibility
        /// follow the page's current view model rather than the row's data.
        /// </summary>
        private const string FieldConfigListPath = "BindingContext.EmploymentInformationFieldConfigList";

        /// <summary>
        /// This constructor only builds the XAML. No view model is created or bound here, unlike
        /// the constructor that takes an employee.
        /// </summary>
        public EmployeeHRProfileView()
        {
            InitializeComponent();
        }

        private View CreateEmploymentInformationView()
        {
            // The element is looked up once and used as the source of every field-configuration
            // binding built below.
            object hrProfilePage = this.FindByName<object>("HRProfilePage");

            // The container has a fixed 35-unit header row and a details row sized to its content.
            var container = new NOVAGrid
            {
                RowSpacing = 0,
                Padding = new Thickness(15, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            container.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            container.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            container.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Header with the start date
            var header = new NOVAGrid { Padding = new Thickness(10, 5) };
            Grid.SetRow(header, 0);
            header.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableHeader");
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var startDateCaption = new NOVALabel
            {
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.WordWrap
            };
            Grid.SetColumn(startDateCaption, 0);
            // The caption text is whatever the caption converter returns for the "StartDate" entry
            // of the configuration list.
            startDateCaption.SetBinding(Label.TextProperty, CreateFieldConfigBinding(hrProfilePage, "FieldConfigurationToCaptionConverter", "StartDate"));
            startDateCaption.SetDynamicResource(Label.TextColorProperty, "TableHeaderText");
            // Automation IDs are built from the bound Id; an Id of 42 gives
            // "aid_EI42StartDateCaption_label". The detail labels below put the Id first instead,
            // giving "aid_42EIEndDateCaption_label".
            startDateCaption.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_EI{0}StartDateCaption_label"));
            header.Children.Add(startDateCaption);

            var startDateValue = new NOVALabel
            {
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                LineBreakMode = LineBreakMode.WordWrap
            };
            Grid.SetColumn(startDateValue, 1);
            // The format gives a two-digit month, a two-digit day and a four-digit year separated
            // by slashes.
            startDateValue.SetBinding(Label.TextProperty, new Binding("StartDate", stringFormat: "{0:MM/dd/yyyy}"));
            startDateValue.SetDynamicResource(Label.TextColorProperty, "TableHeaderText");
            startDateValue.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_EI{0}StartDateValue_label"));
            header.Children.Add(startDateValue);

            // The header has no visibility binding, so the start date row shows whatever the field
            // configuration says.
            container.Children.Add(header);

            // Details with the end date and the employment status
            var details = new NOVAGrid { Padding = new Thickness(10) };
            Grid.SetRow(details, 1);
            Grid.SetColumn(details, 0);
            details.SetDynamicResource(VisualElement.BackgroundColorProperty, "TableBackground");
            details.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            details.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The caption column is 2* and the value column 1*, so captions take two thirds of the
            // width.
            details.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            details.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var endDateCaption = new NOVALabel { FontAttributes = FontAttributes.Bold };
            endDateCaption.SetBinding(Label.TextProperty, CreateFieldConfigBinding(hrProfilePage, "FieldConfigurationToCaptionConverter", "StopDate"));
            endDateCaption.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_{0}EIEndDateCaption_label"));
            // Visibility is bound on the wrapping cell. The caption and value of a field share a
            // field name, so they hide and show together.
            details.Children.Add(CreateDetailCell(hrProfilePage, endDateCaption, 0, 0, "StopDate"));

            var endDateValue = new NOVALabel();
            endDateValue.SetBinding(Label.TextProperty, new Binding("StopDate", stringFormat: "{0:MM/dd/yyyy}"));
            endDateValue.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_{0}EIEndDateValue_label"));
            details.Children.Add(CreateDetailCell(hrProfilePage, endDateValue, 0, 1, "StopDate"));

            var statusCaption = new NOVALabel { FontAttributes = FontAttributes.Bold };
            statusCaption.SetBinding(Label.TextProperty, CreateFieldConfigBinding(hrProfilePage, "FieldConfigurationToCaptionConverter", "EmpStatus"));
            statusCaption.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_{0}EIStatusCaption_label"));
            details.Children.Add(CreateDetailCell(hrProfilePage, statusCaption, 1, 0, "EmpStatus"));

            var statusValue = new NOVALabel();
            statusValue.SetBinding(Label.TextProperty, new Binding("EmploymentStatusDescription"));
            statusValue.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: "aid_{0}EIStatusValue_label"));
            details.Children.Add(CreateDetailCell(hrProfilePage, statusValue, 1, 1, "EmpStatus"));

            container.Children.Add(details);

            return container;
        }

        /// <summary>
        /// This overwrites the label's text colour, alignment and font size, so values set on those
        /// properties before the call are replaced. It wraps the label in a cell placed at the
        /// given row and column, visible according to the field's configuration.
        /// </summary>
        private NOVAContentView CreateDetailCell(object hrProfilePage, NOVALabel label, int row, int column, string fieldName)
        {
            label.SetDynamicResource(Label.TextColorProperty, "DefaultText");
            label.VerticalOptions = LayoutOptions.Start;
            label.HorizontalOptions = LayoutOptions.Start;
            label.FontSize = 14;

            var cell = new NOVAContentView { Padding = new Thickness(0, 2, 0, 1) };
            Grid.SetRow(cell, row);
            Grid.SetColumn(cell, column);
            cell.SetBinding(VisualElement.IsVisibleProperty, CreateFieldConfigBinding(hrProfilePage, "FieldConfigurationToVisibilityConverter", fieldName));
            cell.Content = label;
            return cell;
        }

        private Binding CreateFieldConfigBinding(object hrProfilePage, string converterKey, string fieldName)
        {
            // If GetConverter finds nothing, the binding is created with a null converter and
            // passes the list through unconverted.
            return new Binding(FieldConfigListPath, converter: GetConverter(converterKey), converterParameter: fieldName, source: hrProfilePage);
        }

        private IValueConverter GetConverter(string key)
        {
            // Page resources win over application resources. A resource that exists but is not an
            // IValueConverter yields null instead of falling through to the application lookup.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value as IValueConverter;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
    }
}
