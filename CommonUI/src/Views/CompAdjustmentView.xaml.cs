/*
 * Hosts the overtime comp-or-paid split screen for one employee and timesheet record, with all
 * data and commands in a view model built from the page's navigation, the employee sequence and
 * the record. Each time the page appears it subscribes to the view model's save messages, copies
 * its title into the header, then loads data. The subscriptions are dropped on disappearing, so
 * success or error alerts show only while the page is visible.
 */
using CommonUI.ViewModels;


using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Enumerations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompAdjustmentView : ContentPage
    {
        CompAdjustmentViewModel _viewModel;

        public CompAdjustmentView(int EmpSeq, TimesheetDetail TimeRecord)
        {
            InitializeComponent();

            _viewModel = new CompAdjustmentViewModel(Navigation, EmpSeq, TimeRecord);
            // The platform bar is hidden only for the iOS OS type.
            if (_viewModel.GetDeviceOSType() == DeviceOSType.iOS)
            {
                 NavigationPage.SetHasNavigationBar(this, false);
            }

            Title = PortableResources.Resources.AppResources.CompAdjustment;

            BindingContext = _viewModel;

            // Appearing fires on every return to the page, so data reloads each time.
            Appearing +=async (sender, e) =>
            {
                SubscribeMessages();
                _viewModel.MenuTitle = this.Title;
                await _viewModel.LoadData();                
            };

            Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
            };
        }

        private void SubscribeMessages()
        {            
            MessagingCenter.Subscribe<CompAdjustmentViewModel>(this, "SaveSuccess", (sender) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Success, PortableResources.Resources.AppResources.SaveMsg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<CompAdjustmentViewModel>(this, "SaveError", (sender) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.SavedErrorAlert, PortableResources.Resources.AppResources.OK);
            });
        }

        /// <summary>
        /// The keys must match the subscribed strings exactly, or handlers would pile up across
        /// appearances.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<CompAdjustmentViewModel>(this, "SaveSuccess");
            MessagingCenter.Unsubscribe<CompAdjustmentViewModel>(this, "SaveError");
        }
    }
}
