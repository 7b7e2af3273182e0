/*
 * A Xamarin.Forms page for adding or editing one direct deposit entry, backed by a
 * DirectDepositEditViewModel that gets the page's navigation and the shared deposit list. The
 * constructor picks the title from whether an entry was passed in and sets the view model as
 * binding context. Each time the page appears, it loads the entry, wires the three distribution
 * radio buttons and subscribes to the view model's "Cancel" message; disappearing unsubscribes
 * again.
 */
using CommonUI.ControlBases;
using CommonUI.Controls;
using CommonUI.ViewModels;
using FenteRio.Data.Models.PaycheckModel;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectDepositEditView : ContentPage
    {
        private DirectDepositEditViewModel _viewModel;
        /// <summary>
        /// True from the end of each Appearing handler until the next Disappearing.
        /// </summary>
        public bool PageShownUp;

        public DirectDepositEditView(DirectDeposit pDirectDeposit, ObservableCollection<DirectDeposit> pDirectDepositList)
        {
            InitializeComponent();

            _viewModel = new DirectDepositEditViewModel(Navigation, pDirectDepositList);

            if (_viewModel.GetDeviceOSType() == FenteRio.Data.Enumerations.DeviceOSType.iOS)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            // A null entry means a new account is being added; the chosen title is also copied to
            // MenuTitle on every appearance.
            if (pDirectDeposit != null)
            {
                Title = PortableResources.Resources.AppResources.EditAccount;
            }
            else
            {
                Title = PortableResources.Resources.AppResources.AddNewAccount;
            }


            BindingContext = _viewModel;


            // Appearing can fire many times for one page instance, so everything here must
            // tolerate being repeated.
            Appearing += async (sender, e) =>
            {
                _viewModel.MenuTitle = Title;

                if (App.Context.Profile.Employee != null)
                {
                    await _viewModel.LoadData(pDirectDeposit);

                    // Indexes 0, 1 and 2 of DistributionTypeList map to the remainder, amount and
                    // percent buttons, so the list needs at least three options after LoadData.
                    RemainderRadioButton.BindingContext = _viewModel.DistributionTypeList[0];
                    // Removing the handler before adding it keeps exactly one subscription per
                    // button across repeated appearances.
                    RemainderRadioButton.SelectionChanged -= RadioButton_SelectionChanged;
                    RemainderRadioButton.SelectionChanged += RadioButton_SelectionChanged;

                    AmountRadioButton.BindingContext = _viewModel.DistributionTypeList[1];
                    AmountRadioButton.SelectionChanged -= RadioButton_SelectionChanged;
                    AmountRadioButton.SelectionChanged += RadioButton_SelectionChanged;

                    PercentRadioButton.BindingContext = _viewModel.DistributionTypeList[2];
                    PercentRadioButton.SelectionChanged -= RadioButton_SelectionChanged;
                    PercentRadioButton.SelectionChanged += RadioButton_SelectionChanged;
                }

                // EntryFromMenu is a one-shot flag: when set, the title load is skipped once and
                // the flag is cleared.
                if (!App.EntryFromMenu)
                {
                    App.LoadTitle(Title);
                }
                else
                {
                    App.EntryFromMenu = false;
                }

                SubscribeMessages();
                PageShownUp = true;
            };

            Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
                PageShownUp = false;
            };
        }

        /// <summary>
        /// Keeps the options mutually exclusive by clearing IsSelected on every option whose Id
        /// differs from the chosen one, then reports that Id to the view model.
        /// </summary>
        private void RadioButton_SelectionChanged(Interface.ISelectable selectedItem)
        {
            foreach (iOption item in _viewModel.DistributionTypeList)
            {
                if (item.Id != ((iOption)(object)selectedItem).Id)
                {
                    item.IsSelected = false;
                }
            }

            _viewModel.UpdatedSelectedDistribution(((iOption)(object)selectedItem).Id);
        }

#region Methods

        private void SubscribeMessages()
        {
            // Navigation is popped only if the user answers Yes to the confirmation.
            MessagingCenter.Subscribe<DirectDepositEditViewModel>(this, "Cancel", async (sender) =>
            {
                var pResult = await DisplayAlert(PortableResources.Resources.AppResources.Confirm, PortableResources.Resources.AppResources.ConfirmCancelMsg, PortableResources.Resources.AppResources.Yes, PortableResources.Resources.AppResources.No);

                if (pResult)
                {
                    await Navigation.PopAsync();
                }
            });
        }

        private void UnsubscribeMessages()
        {
            // Paired with the subscription made on every appearance, so a hidden page never shows
            // the prompt and handlers never pile up.
            MessagingCenter.Unsubscribe<DirectDepositEditViewModel>(this, "Cancel");
        }

#endregion
    }
}
