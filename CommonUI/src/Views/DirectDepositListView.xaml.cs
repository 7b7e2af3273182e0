/*
 * Shows the direct deposit list page in one of two modes, chosen by the constructor argument. With
 * no list, it loads the signed-in employee's deposits by their iSeq; with a list, it shows that
 * list as a preview before submitting. Each Appearing sets the title for the chosen mode. While
 * the page is visible it listens for delete requests from its view model, asks the user to
 * confirm, and then lets the view model delete.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;

using CommonUI.ViewModels;
using FenteRio.Data.Models;
using PaycheckModel = FenteRio.Data.Models.PaycheckModel;
using FenteRio.Data.Models.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FenteRio.Data.Enumerations;

namespace CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectDepositListView : MasterDetailPage
    {
        DirectDepositListViewModel _viewModel;
        /// <summary>
        /// Null means normal list mode; a non-null list switches Appearing to preview mode.
        /// </summary>
        ObservableCollection<PaycheckModel.DirectDeposit> _directDepositList;
        public bool PageShownUp = false;
        public DirectDepositListView(ObservableCollection<PaycheckModel.DirectDeposit> pDirectDepositList = null)
        {
            InitializeComponent();

            _viewModel = new DirectDepositListViewModel(Navigation);
            _directDepositList = pDirectDepositList;

            if (_viewModel.GetDeviceOSType() == DeviceOSType.iPad)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            BindingContext = _viewModel;

            Appearing += async (sender, e) =>
            {
                if (_directDepositList == null)
                {
                    // Nothing loads in submit mode or when the profile has no employee, and the
                    // title is not set here before App.LoadTitle.
                    if (!_viewModel.SubmitMode && App.Context.Profile.Employee != null)
                    {
                        Title = PortableResources.Resources.AppResources.DirectDeposit;
                        _viewModel.MenuTitle = PortableResources.Resources.AppResources.DirectDeposit;
                        await _viewModel.LoadData(App.Context.Profile.Employee.iSeq);
                    }
                }
                else
                {
                    Title = PortableResources.Resources.AppResources.PreviewAndSubmit;
                    _viewModel.MenuTitle = PortableResources.Resources.AppResources.PreviewAndSubmit;
                    _viewModel.LoadPreviewData(_directDepositList);
                }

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

        void SubscribeMessages()
        {
            MessagingCenter.Subscribe<DirectDepositListViewModel, PaycheckModel.DirectDeposit>(this, "DeleteDirectDeposit", async (sender, arg) =>
            {
                // Shows only the last four characters of the account number: 123456789 gives 6789,
                // while a number shorter than four characters keeps all of it because of Math.Max.
                StringBuilder strMsg = new StringBuilder(string.Format(PortableResources.Resources.AppResources.DeleteAccountEndingMsg, arg.cAccountTypeString, arg.cAccountNumber.Substring(Math.Max(0, arg.cAccountNumber.Length - 4))));
                // Only the first true flag among amount, percent and remainder adds a suffix; with
                // none set, the message ends after the account.
                if (arg.lShowAmount)
                {
                    strMsg.Append(" (" + PortableResources.Resources.AppResources.FlatAmount + ") " + arg.nAmount.ToString("F"));
                }
                else if (arg.lShowPercent)
                {
                    // nPercentage is multiplied by 100 here, so 0.25 shows as 25%.
                    strMsg.Append(" (" + PortableResources.Resources.AppResources.Percentage + ") " + (arg.nPercentage * 100).ToString() + "%");
                }
                else if (arg.lShowRemainder)
                {
                    strMsg.Append(" (" + PortableResources.Resources.AppResources.Remainder + ") ");
                }
                var answer = await DisplayAlert(PortableResources.Resources.AppResources.Confirm, strMsg.ToString(), PortableResources.Resources.AppResources.Yes, PortableResources.Resources.AppResources.No);

                // Declining leaves the deposit untouched; only Yes passes it to the view model.
                if (answer)
                {
                    _viewModel.DeleteDirectDeposit(arg);
                }
            });
        }

        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<DirectDepositListViewModel, PaycheckModel.DirectDeposit>(this, "DeleteDirectDeposit");
        }
    }
}
