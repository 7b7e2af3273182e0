/*
 * Shows the admin console list page backed by an AdminConsoleViewModel. On each appearance it
 * raises the shared App.IsAdminConsoleActive flag, loads data, subscribes to error messages and
 * starts the view model's timer. On disappearing it unsubscribes and stops the timer. Each list
 * item coming into view calls EnableTimer again.
 */
using TalvaFen.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using CommonUI.ViewModels;
using PortableResources.Resources;
using Xamarin.Forms.Xaml;

namespace TalvaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdminConsoleView : ContentPage
    {
        AdminConsoleViewModel _viewModel;
        public AdminConsoleView()
        {
            try
            {
                InitializeComponent();
                _viewModel = new AdminConsoleViewModel(this.Navigation);

                this.BindingContext = _viewModel;

                this.Appearing += delegate (object sender, EventArgs e)
                {
                    App.IsAdminConsoleActive = true;
                    _viewModel.LoadData();
                    SubscribeMessages();
                    _viewModel.EnableTimer();

                    // For one second after each appearance, isBackTapClicked is true; this is set
                    // on a thread-pool task that the Appearing handler does not wait for.
                    Task.Run(async () =>
                    {
                        _viewModel.isBackTapClicked = true;
                        await Task.Delay(1000);
                        _viewModel.isBackTapClicked = false;
                    });

                };

                this.Disappearing += delegate (object sender, EventArgs e)
                {
                    // The flag is kept while a child page such as AuthenticateView or
                    // DataContentView has set IsAdminConsole_Child_Active, so moving into a child
                    // does not mark the console inactive.
                    if(App.IsAdminConsole_Child_Active == false) App.IsAdminConsoleActive = false;
                    UnsubscribeMessages();
                    _viewModel.DisableTimer();
                };

                ACListView.ItemAppearing += ACListView_ItemAppearing;
            }
            catch (Exception ex)
            {
                // A failure before the view model exists leaves _viewModel null, so only the alert
                // on appearing reports it.
                _viewModel?.PostError(ex);

                this.Appearing += delegate (object sender, EventArgs e)
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        void ACListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            _viewModel.EnableTimer();
        }
        private void SubscribeMessages()
        {

            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
        }
    }
}
