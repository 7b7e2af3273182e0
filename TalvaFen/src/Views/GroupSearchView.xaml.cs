/*
 * Hosts a group search page around a view model supplied by the caller. The constructor binds that
 * model and starts its InitData with the group number, primary group number and sequence, and an
 * optional geofencing group list. While the page is visible, error messages from view models are
 * shown as alerts.
 */
using TalvaFen.ViewModels;
using FenteRio.Data.Models;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using CommonUI.ViewModels;
using PortableResources.Resources;
using Xamarin.Forms.Xaml;
using GroupModel = FenteRio.Data.Models.GroupModel;

namespace TalvaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupSearchView : ContentPage
    {

        GroupSearchViewModel _viewModel;
        public GroupSearchView(GroupSearchViewModel pViewModel,
                                int pGrpNum, int pPrimaryGrpNum, int pPrimaryGrpSeq,
                                ObservableCollection<GroupModel.GroupValue> GeoFencingGroupPicker = null)
        {
            try
            {
                InitializeComponent();
                _viewModel = pViewModel;
                this.BindingContext = pViewModel;
                // LoadData is not awaited, so the page is returned while InitData may still be
                // running.
                LoadData(pGrpNum, pPrimaryGrpNum, pPrimaryGrpSeq, GeoFencingGroupPicker);

                // Subscribing on Appearing and unsubscribing on Disappearing means alerts are
                // raised only while this page is on screen. Each appearance also starts with no
                // handler, instead of adding another.
                this.Appearing += delegate (object sender, EventArgs e)
                {
                    SubscribeMessages();
                };

                this.Disappearing += delegate (object sender, EventArgs e)
                {
                    UnsubscribeMessages();
                };

            }
            catch (Exception ex)
            {
                pViewModel.PostError(ex);

                // No alert can be shown before the page is displayed, so the generic error is
                // deferred to Appearing and then shown on each appearance.
                this.Appearing += delegate (object sender, EventArgs e)
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }
        private void SubscribeMessages()
        {

            // Any BaseViewModel can send "ErrorMessage" with its text as the argument.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
        }

        private async void LoadData(int pGrpNum, int pPrimaryGrpNum, int pPrimaryGrpSeq,
                                    ObservableCollection<GroupModel.GroupValue> GeoFencingGroupPicker = null)
        {
           await _viewModel.InitData(pGrpNum, pPrimaryGrpNum, pPrimaryGrpSeq, GeoFencingGroupPicker);
        }
    }
}
