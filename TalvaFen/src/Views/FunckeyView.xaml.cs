/*
 * Shows a function key selection list bound to a MainMenuViewModel supplied by the caller, so the
 * page shares that view model's state rather than creating its own. Error messages from any
 * BaseViewModel are shown as alerts only while the page is on screen, through subscriptions added
 * on Appearing and removed on Disappearing.
 */
using TalvaFen.ViewModels;
using MainMenuViewModel = TalvaFen.ViewModels.MainMenuViewModel;
using System;
using Xamarin.Forms;
using CommonUI.ViewModels;
using FenteRio.Data.Models;
using PortableResources.Resources;
using Xamarin.Forms.Xaml;

namespace TalvaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FunckeyView : ContentPage
    {
        MainMenuViewModel _viewModel;
        public FunckeyView(MainMenuViewModel pViewModel)
        {
            try
            {
                InitializeComponent();

                _viewModel = pViewModel;

                this.BindingContext = _viewModel;
                this.Appearing += delegate (object sender, EventArgs e)
                {
                    SubscribeMessages();
                };

                this.Disappearing += delegate (object sender, EventArgs e)
                {
                    UnsubscribeMessages();
                };

                FunckeyListSelectview.ItemAppearing += FunckeyListSelectview_ItemAppearing;
            }
            catch (Exception ex)
            {

                // If InitializeComponent threw, _viewModel was never assigned and is null, so no
                // error is posted; the alert on appearing still informs the user.
                _viewModel?.PostError(ex);

                this.Appearing += delegate (object sender, EventArgs e)
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }
        void FunckeyListSelectview_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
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
