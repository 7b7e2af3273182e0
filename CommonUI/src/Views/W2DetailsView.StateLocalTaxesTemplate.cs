using System;
using CommonUI.W2Details;
using CommonUI.Controls;
using CommonUI.Resources;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class W2DetailsView : ContentPage
    {
        #region Delegate Event Handlers
        EventHandler _onDownloadCompleteEventHandler;
        #endregion  // Delegate Event Handlers

        public W2DetailsView()
        {
            InitializeComponent();
        }

        #region Class Methods
        /// <param name="parameter">The bindable object.</param>
        /// <param name="oldValue">the old value of the object bound to property</param>
        /// <param name="newValue">The new value of the object bound to property</param>
        void OnParameterChanged(object parameter, object oldValue, object newValue)
        {

#if DEBUG
            if (parameter == oldValue)
                Debug.WriteLine($"{new StackTrace().GetFrame(0).GetMethod().Name}:  parameter == oldValue");
            if (!(newValue is W2DetailsViewModel))
                Debug.WriteLine($"{new StackTrace().GetFrame(0).GetMethod().Name}:  parameter is not W2DetailsViewModel");
#endif
            if (parameter != oldValue && newValue is W2DetailsViewModel viewModel)
                BindingContext = viewModel;

        }  // OnParameterChanged

        void OnDownloadCompleteEventHandler(object sender, EventArgs e)
        {
            if (sender is W2DetailsViewModel viewModel)
            {
                ViewModel = viewModel;
            }
                        
            Utilities.MessageBox.ShowInformation(CommonUI.Resources.AppResources.LoadComplete, null);

        }  // OnDownloadCompleteEventHandler


        #endregion

        #region Data Templates
        /// <summary>
        /// Template for the state and local boxes (15 to 20) of the statement.
        /// </summary>
        sealed partial class StateLocalTaxesTemplate
        {
            internal object LoadDataTemplate()
            {
                var grid = new NOVAGrid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Transparent
                };

                var rowHeights = new[]
                {
                    GridLength.Auto, GridLength.Auto, GridLength.Auto, GridLength.Auto, new GridLength(1),
                    GridLength.Auto, GridLength.Auto, new GridLength(1),
                    GridLength.Auto, GridLength.Auto, new GridLength(1),
                    GridLength.Auto, GridLength.Auto, new GridLength(3)
                };
                foreach (var height in rowHeights)
                    grid.RowDefinitions.Add(new RowDefinition { Height = height });

                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // Box 15
                AddHeading(grid, 0, 0, "15.", "aid_{0}Box15._label");
                AddHeading(grid, 0, 1, Translate("State"), "aid_{0}State_label");
                AddValue(grid, 1, 1, "stateName", LayoutOptions.Start, "aid_{0}StateName_label");
                AddHeading(grid, 2, 0, "", "aid_{0}EmptyBox15.Title_label");
                AddHeading(grid, 2, 1, Translate("EmployersStateID"), "aid_{0}EmployersStateID_label");
                AddValue(grid, 3, 1, "employerStateId", LayoutOptions.Start, "aid_{0}EmployersStateIDValue_label");
                AddSeparator(grid, 4);

                // Box 16
                AddHeading(grid, 5, 0, "16.", "aid_{0}Box16._label");
                AddHeading(grid, 5, 1, Translate("StateWagesTipsEtc"), "aid_{0}StateWagesTipsEtc_label");
                AddValue(grid, 5, 2, "stateWagesTipsEtc", LayoutOptions.End, "aid_{0}StateWagesTipsEtcValue_label");

                // Box 17
                AddHeading(grid, 6, 0, "17.", "aid_{0}Box17._label");
                AddHeading(grid, 6, 1, Translate("StateIncome"), "aid_{0}StateIncome_label");
                AddValue(grid, 6, 2, "stateIncomeTax", LayoutOptions.End, "aid_{0}StateIncomeValue_label");
                AddSeparator(grid, 7);

                // Box 18
                AddHeading(grid, 8, 0, "18.", "aid_{0}Box18._label");
                AddHeading(grid, 8, 1, Translate("LocalWagesTipsEtc"), "aid_{0}LocalWagesTipsEtc_label");
                AddValue(grid, 8, 2, "localWagesTipsEtc", LayoutOptions.End, "aid_{0}LocalWagesTipsEtcValue_label", "{0:N}");

                // Box 19
                AddHeading(grid, 9, 0, "19.", "aid_{0}Box19._label");
                AddHeading(grid, 9, 1, Translate("LocalIncome"), "aid_{0}LocalIncome_label");
                AddValue(grid, 9, 2, "localIncomeTax", LayoutOptions.End, "aid_{0}LocalIncomeValue_label", "{0:N}");
                AddSeparator(grid, 10);

                // Box 20
                AddHeading(grid, 11, 0, "20.", "aid_{0}20._label");
                AddHeading(grid, 11, 1, Translate("Locality"), "aid_{0}Locality_label");
                AddValue(grid, 12, 1, "localDescription", LayoutOptions.Start, "aid_{0}LocalityValue_label");
                AddSeparator(grid, 13);

                return grid;
            }

            static string Translate(string key)
            {
                return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
            }

            static NOVALabel CreateLabel(int row, int column, LayoutOptions horizontalOptions, string automationIdFormat)
            {
                var label = new NOVALabel
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = horizontalOptions,
                    FontSize = 16
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, column);
                label.SetBinding(Element.AutomationIdProperty, new Binding("Id", stringFormat: automationIdFormat));
                return label;
            }

            static void AddHeading(Grid grid, int row, int column, string text, string automationIdFormat)
            {
                var label = CreateLabel(row, column, LayoutOptions.Start, automationIdFormat);
                label.Text = text;
                label.FontAttributes = FontAttributes.Bold;
                grid.Children.Add(label);
            }

            static void AddValue(Grid grid, int row, int column, string path, LayoutOptions horizontalOptions, string automationIdFormat, string stringFormat = null)
            {
                var label = CreateLabel(row, column, horizontalOptions, automationIdFormat);
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
                grid.Children.Add(label);
            }

            static void AddSeparator(Grid grid, int row)
            {
                var separator = new NOVABoxView();
                Grid.SetRow(separator, row);
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 3);
                separator.SetDynamicResource(BoxView.ColorProperty, "FooterSeparatorColor");
                grid.Children.Add(separator);
            }
        }
        #endregion  // Data Templates
    }
}
