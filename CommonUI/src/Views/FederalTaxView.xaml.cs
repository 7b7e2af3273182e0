/*
 * Shows and edits federal tax withholding settings held in a FederalTaxViewModel. Each time the
 * page appears it sets the menu title, reloads the data and subscribes to messages from the view
 * model. Each time it disappears it unsubscribes them. The "Hamburger" and "Cancel" messages both
 * ask for confirmation when CheckChanges reports edits, then restore the saved og values and leave
 * edit mode; "Hamburger" also pops the page.
 */
using CommonUI.ViewModels;

using FenteRio.Data.Enumerations;

using PortableResources;

using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    /// <summary>
    /// Page for viewing and editing federal tax withholding settings.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FederalTaxView : ContentPage
    {
        /// <summary>
        /// Private members
        /// </summary>
        private FederalTaxViewModel _viewModel;

        /// <summary>
        /// The page show up
        /// </summary>
        public bool PageShownUp;

        /// <summary>
        /// Initializes a new instance of the <see cref="FederalTaxView" /> class.
        /// </summary>
        public FederalTaxView(FederalTaxViewModel pViewModel)
        {
            InitializeComponent();
            _viewModel = pViewModel;
            // Clears the error text before binding so the page does not open with a leftover
            // message.
            _viewModel.ErrorMessage = "";

            // Only Android hides the navigation bar; other platforms keep it and get the localized
            // back-button title.
            if (_viewModel.GetDeviceOSType() == DeviceOSType.Android)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

            BindingContext = _viewModel;

            // Appearing can fire many times, so data is reloaded and handlers re-subscribed on
            // every showing; the Disappearing handler undoes the subscriptions so they do not
            // stack up.
            this.Appearing += (sender, e) =>
            {
                _viewModel.MenuTitle = this.Title;
                _viewModel.LoadData();

                // App.EntryFromMenu works as a one-shot flag: when it is set, the title load is
                // skipped once and the flag is cleared so the next appearance loads it.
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

            this.Disappearing += (sender, e) =>
            {
                UnsubscribeMessages();
                PageShownUp = false;
            };
        }

        private void SubscribeMessages()
        {
            // The handlers fire only for messages sent by a FederalTaxViewModel, and the page is
            // the subscriber key that UnsubscribeMessages later uses.
            MessagingCenter.Subscribe<FederalTaxViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<FederalTaxViewModel>(this, "Hamburger", async (sender) =>
            {
                // If the user answers No, nothing is reverted and the page stays open in its
                // current mode.
                if (_viewModel.CheckChanges())
                {
                    if (await DisplayAlert(PortableResources.Resources.AppResources.Confirm, PortableResources.Resources.AppResources.ConfirmCancelMsg, PortableResources.Resources.AppResources.Yes, PortableResources.Resources.AppResources.No))
                    {
                        _viewModel.FilingStatus = _viewModel.ogFilingStatus;
                        _viewModel.Allowances = _viewModel.ogAllowances;
                        _viewModel.AmountWithheld = _viewModel.ogAmountWithheld;
                        _viewModel.ClaimExemption = _viewModel.ogClaimExemption;

                        // The picker is matched by Description against ogFilingStatus; if several
                        // items match the last one wins, and if none match the selection is left
                        // as it was.
                        foreach (var eachItem in _viewModel.FilingStatusList)
                        {
                            if (eachItem.Description == _viewModel.ogFilingStatus)
                            {
                                _viewModel.SelectedPickerItem = eachItem;
                            }
                        }

                        _viewModel.IsEditMode = false;
                        await Navigation.PopAsync();
                    }
                }
                else
                {
                    _viewModel.IsEditMode = false;
                    await Navigation.PopAsync();
                }
            });

            // Unlike "Hamburger", this keeps the page open and resyncs the picker through
            // UpdatePicker instead of a loop.
            MessagingCenter.Subscribe<FederalTaxViewModel>(this, "Cancel", async (sender) =>
            {
                if (_viewModel.CheckChanges())
                {
                    if (await DisplayAlert(PortableResources.Resources.AppResources.Confirm, PortableResources.Resources.AppResources.ConfirmCancelMsg, PortableResources.Resources.AppResources.Yes, PortableResources.Resources.AppResources.No))
                    {
                        _viewModel.FilingStatus = _viewModel.ogFilingStatus;
                        _viewModel.Allowances = _viewModel.ogAllowances;
                        _viewModel.AmountWithheld = _viewModel.ogAmountWithheld;
                        _viewModel.ClaimExemption = _viewModel.ogClaimExemption;

                        _viewModel.UpdatePicker();
                        _viewModel.IsEditMode = false;
                    }
                }
                else
                {
                    _viewModel.IsEditMode = false;
                }
            });
        }

        /// <summary>
        /// The type arguments and message keys must match those in SubscribeMessages exactly or the
        /// subscriptions stay active.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<FederalTaxViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<FederalTaxViewModel>(this, "Hamburger");
            MessagingCenter.Unsubscribe<FederalTaxViewModel>(this, "Cancel");
        }
    }
}
