/*
 * Builds the benefits summary page in code: converters and styles go into the page resources, then
 * a grid holds a header whose visibility binds to IsClock through ReverseBooleanConverter, a
 * scroll view bound to BenefitSummary that lists GroupedEnrollmentPlans through a template, a
 * frame of totals, a footer and a busy overlay bound to IsBusy.
 */
using CommonUI.ContentViews;
using CommonUI.Controls;
using CommonUI.Converters.BenefitsSummaryConverters;
using CommonUI.Converters.Shared;
using CommonUI.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class BenefitsSummaryView : ContentPage
    {
        private BenefitsSummaryView BenefitsSummaryPage;
        private NOVAStackLayout EnrollmentPlans;

        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.Add("ReverseBooleanConverter", new ReverseBooleanConverter());
            resources.Add("HexToColorConverter", new HexToColorConverter());
            resources.Add("ValueToVisibilityConverter", new ValueToVisibilityConverter());
            resources.Add("WarningToTextColorConverter", new WarningToTextColorConverter());
            resources.Add("WarningToBackgroundColorConverter", new WarningToBackgroundColorConverter());

            var titleFontSize = new OnPlatform<Font>
            {
                Android = (Font)new FontTypeConverter().ConvertFromInvariantString("22"),
                iOS = (Font)new FontTypeConverter().ConvertFromInvariantString("22"),
                WinPhone = (Font)new FontTypeConverter().ConvertFromInvariantString("18")
            };
            resources.Add("TitleFontSize", titleFontSize);

            var titleLabel = new Style(typeof(Label)) { BaseResourceKey = "TitleStyle" };
            titleLabel.Setters.Add(new Setter { Property = Label.FontProperty, Value = (Font)titleFontSize });
            resources.Add("TitleLabel", titleLabel);

            var sectionHeader = new Style(typeof(Label));
            sectionHeader.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
            sectionHeader.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            resources.Add("SectionHeader", sectionHeader);

            Resources = resources;

            EnrollmentPlans = new NOVAStackLayout();

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("BenefitsSummaryPage", this);
            if (StyleId == null)
            {
                StyleId = "BenefitsSummaryPage";
            }
            nameScope.RegisterName("EnrollmentPlans", EnrollmentPlans);
            if (EnrollmentPlans.StyleId == null)
            {
                EnrollmentPlans.StyleId = "EnrollmentPlans";
            }
            BenefitsSummaryPage = this;

            var mainGrid = new NOVAGrid { RowSpacing = 0 };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var header = new PageHeaderContentView();
            Grid.SetRow(header, 0);
            Grid.SetColumn(header, 0);
            header.SetBinding(PageHeaderContentView.PageTitleProperty, "MenuTitle");
            header.SetValue(PageHeaderContentView.ShowEmployeeImageProperty, true);
            header.SetValue(PageHeaderContentView.ShowNotificationButtonProperty, true);
            header.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsClock", converter: (IValueConverter)resources["ReverseBooleanConverter"]));
            mainGrid.Children.Add(header);

            var scrollView = new NOVAScrollView();
            Grid.SetRow(scrollView, 2);

            var contentStack = new NOVAStackLayout { Orientation = StackOrientation.Vertical };
            contentStack.SetBinding(BindableObject.BindingContextProperty, "BenefitSummary");

            EnrollmentPlans.Orientation = StackOrientation.Vertical;
            EnrollmentPlans.SetBinding(BindableLayout.ItemsSourceProperty, "GroupedEnrollmentPlans");
            EnrollmentPlans.Spacing = 0;

            var templateLoader = new PlanTypeTemplate { root = this };
            var enrollmentPlanTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
            templateLoader.parentValues = new object[] { enrollmentPlanTemplate, EnrollmentPlans, contentStack, scrollView, mainGrid, this };
            BindableLayout.SetItemTemplate(EnrollmentPlans, enrollmentPlanTemplate);
            contentStack.Children.Add(EnrollmentPlans);

            var summaryStack = new NOVAStackLayout();
            summaryStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.ShowSummarySection", source: this));

            var summaryFrame = new Frame { CornerRadius = 10f };
            summaryFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "TabSelected");
            summaryFrame.Margin = new Thickness(5);
            summaryFrame.Padding = new Thickness(10);
            summaryFrame.HasShadow = false;

            var totalsGrid = new NOVAGrid();
            totalsGrid.SetBinding(BindableObject.BindingContextProperty, "TotalCostDetails");
            totalsGrid.BackgroundColor = Color.Transparent;
            Grid.SetRow(totalsGrid, 1);
            Grid.SetColumn(totalsGrid, 0);
            totalsGrid.Padding = new Thickness(10);
            totalsGrid.Margin = new Thickness(-10, 0, -10, 0);
            totalsGrid.VerticalOptions = LayoutOptions.FillAndExpand;
            totalsGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            totalsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            totalsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var totalDetailsLabel = new NOVALabel();
            Grid.SetRow(totalDetailsLabel, 0);
            Grid.SetColumn(totalDetailsLabel, 0);
            Grid.SetColumnSpan(totalDetailsLabel, 2);
            totalDetailsLabel.Text = Translate("TotalDetails");
            totalDetailsLabel.VerticalOptions = LayoutOptions.Start;
            totalDetailsLabel.HorizontalOptions = LayoutOptions.Start;
            totalDetailsLabel.FontSize = 16;
            totalDetailsLabel.FontAttributes = FontAttributes.Bold;
            totalDetailsLabel.TextColor = Color.White;
            totalsGrid.Children.Add(totalDetailsLabel);

            totalsGrid.Children.Add(CreateCaptionLabel(1, "PayPerPaycheck", "BindingContext.ShowEmployeeContributions"));
            totalsGrid.Children.Add(CreateAmountLabel(1, "EmployeeTotalPerPaycheck", "BindingContext.ShowEmployeeContributions"));
            totalsGrid.Children.Add(CreateCaptionLabel(2, "CompanyPaysPerPaycheck", "BindingContext.ShowCompanyContributions"));
            totalsGrid.Children.Add(CreateAmountLabel(2, "CompanyTotalPerPaycheck", "BindingContext.ShowCompanyContributions"));

            var separator = new NOVABoxView();
            Grid.SetRow(separator, 3);
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 2);
            separator.Color = Color.White;
            totalsGrid.Children.Add(separator);

            totalsGrid.Children.Add(CreateCaptionLabel(4, "YouPayPerYear", "BindingContext.ShowEmployeeContributions"));
            totalsGrid.Children.Add(CreateAmountLabel(4, "EmployeeTotalPerYear", "BindingContext.ShowEmployeeContributions"));
            totalsGrid.Children.Add(CreateCaptionLabel(5, "CompanyPaysPerYear", "BindingContext.ShowCompanyContributions"));
            totalsGrid.Children.Add(CreateAmountLabel(5, "CompanyTotalPerYear", "BindingContext.ShowCompanyContributions"));
            totalsGrid.Children.Add(CreateCaptionLabel(6, "BenefitsCostPerYear", "BindingContext.ShowTotalPremium"));
            totalsGrid.Children.Add(CreateAmountLabel(6, "BenefitsTotalPerYear", "BindingContext.ShowTotalPremium"));

            summaryFrame.Content = totalsGrid;
            summaryStack.Children.Add(summaryFrame);
            contentStack.Children.Add(summaryStack);
            scrollView.Content = contentStack;
            mainGrid.Children.Add(scrollView);

            var footer = new NavigationFooterContentView();
            Grid.SetRow(footer, 3);
            mainGrid.Children.Add(footer);

            var busyLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(busyLayout, 0);
            Grid.SetColumn(busyLayout, 0);
            Grid.SetRowSpan(busyLayout, 3);
            busyLayout.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var busyIndicator = new ActivityIndicator();
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            busyIndicator.WidthRequest = 50;
            busyIndicator.HeightRequest = 50;
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyIndicator.Color = Color.Black;
            busyIndicator.VerticalOptions = LayoutOptions.CenterAndExpand;
            busyIndicator.HorizontalOptions = LayoutOptions.CenterAndExpand;
            RelativeLayout.SetXConstraint(busyIndicator, Constraint.RelativeToParent(parent => parent.Width * 0.5 - 25));
            RelativeLayout.SetYConstraint(busyIndicator, Constraint.RelativeToParent(parent => parent.Height * 0.5 - 25));
            ((System.Collections.Generic.ICollection<View>)busyLayout.Children).Add(busyIndicator);
            mainGrid.Children.Add(busyLayout);

            Content = mainGrid;
        }

        private NOVALabel CreateCaptionLabel(int row, string textKey, string visibilityPath)
        {
            var label = new NOVALabel();
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            // With the page as source, the BindingContext path reads the page's view model, not
            // TotalCostDetails inherited by the grid.
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath, source: this));
            label.Text = Translate(textKey);
            label.VerticalOptions = LayoutOptions.Start;
            label.HorizontalOptions = LayoutOptions.Start;
            label.FontSize = 14;
            label.TextColor = Color.White;
            return label;
        }

        private NOVALabel CreateAmountLabel(int row, string amountPath, string visibilityPath)
        {
            var label = new NOVALabel();
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath, source: this));
            // The amount binds to the inherited TotalCostDetails and is formatted as currency.
            label.SetBinding(Label.TextProperty, new Binding(amountPath, stringFormat: "{0:C}"));
            label.VerticalOptions = LayoutOptions.Start;
            label.HorizontalOptions = LayoutOptions.End;
            label.FontSize = 14;
            label.TextColor = Color.White;
            return label;
        }

        private static string Translate(string key)
        {
            // ProvideValue is called with no service provider to get the translated text outside
            // XAML.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
