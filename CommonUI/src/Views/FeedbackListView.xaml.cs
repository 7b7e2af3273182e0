/*
 * Builds the feedback list page: it creates its view model from the page's navigation, hides the
 * navigation bar on Android and binds the view model. Each appearance reloads data for the
 * profile's employee, if any, then subscribes messages and sets PageShownUp; each disappearance
 * unsubscribes and clears it.
 */
using System;

using CommonUI.ViewModels;

using FenteRio.Data.Enumerations;

using PortableResources.Resources;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackListView
    {
        private FeedbackListViewModel _viewModel;
        public bool PageShownUp;

        public FeedbackListView()
        {
            InitializeComponent();

            // Created first, since the Android check below asks the view model for the OS type.
            this._viewModel = new FeedbackListViewModel(this.Navigation);
            if (this._viewModel.GetDeviceOSType() == DeviceOSType.Android)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            this.Title = AppResources.Feedback;
            this.BindingContext = this._viewModel;
            this.Appearing += async (sender, e) =>
            {
                this._viewModel.MenuTitle = this.Title;

                if (App.Context.Profile.Employee != null)
                {
                    await this._viewModel.LoadData(App.Context.Profile.Employee.iSeq);
                }

                // A menu entry skips the title load once and resets the flag, so later appearances
                // load the title again.
                if (!App.EntryFromMenu)
                {
                    App.LoadTitle(this.Title);
                }
                else
                {
                    App.EntryFromMenu = false;
                }

                this.SubscribeMessages();
                this.PageShownUp = true;
            };

            this.Disappearing += (sender, e) =>
            {
                this.UnsubscribeMessages();
                this.PageShownUp = false;
            };
        }

        private void SubscribeMessages()
        {

        }

        private void UnsubscribeMessages()
        {

        }
    }
}
