/*
 * Lists offline punches under a menu title passed in by the caller, through a
 * ViewOfflinePunchViewModel. One constructor passes -1 where the other passes an employee
 * sequence. Both constructors bind and load the view model, then tie its timer and message
 * subscriptions to Appearing and Disappearing. The employee constructor also restarts the timer
 * when the list scrolls or when either date picker gains or loses focus.
 */
using TalvaFen.ViewModels;
using PortableResources.Resources;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;
using CommonUI.Controls;

namespace TalvaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewOfflinePunchView : ContentPage
    {
        private ViewOfflinePunchViewModel _viewModel;
        /// <summary>
        /// True between Appearing and Disappearing; public so outside code can check whether the
        /// page is on screen.
        /// </summary>
        public bool PageShownUp;

        public ViewOfflinePunchView(string Title)
        {
            try
            {
                InitializeComponent();

                _viewModel = new ViewOfflinePunchViewModel(this.Navigation, -1);
                this.BindingContext = _viewModel;
                _viewModel.LoadData();

                this._viewModel.MenuTitle = Title;

                this.Appearing += (sender, e) =>
                {
                    _viewModel.EnableTimer();

                    SubscribeMessages();
                    PageShownUp = true;
                };

                this.Disappearing += (sender, e) =>
                {
                    _viewModel.DisableTimer();
                    UnsubscribeMessages();
                    PageShownUp = false;
                };
            }
            catch (Exception ex)
            {
                // The error is logged now, but the alert waits for Appearing, when the page can
                // show it; the null-conditional covers a failure before the view model exists.
                _viewModel?.PostError(ex);
                this.Appearing += (sender, e) =>
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        public ViewOfflinePunchView(string Title, int EmpSeq)
        {
            try
            {
                InitializeComponent();

                _viewModel = new ViewOfflinePunchViewModel(this.Navigation, EmpSeq);
                this.BindingContext = _viewModel;
                _viewModel.LoadData();

                this._viewModel.MenuTitle = Title;

                OfflinePunchListView.Scrolled += OfflinePunchListView_Scrolled;
                
                DatePicker_SDate.Focused += DatePicker_Date_Focused;
                DatePicker_EDate.Focused += DatePicker_Date_Focused;
                //This event captures when the focus is lost
                DatePicker_SDate.Unfocused += DatePicker_Date_Focused;
                //This event captures when the focus is lost
                DatePicker_EDate.Unfocused += DatePicker_Date_Focused;

                this.Appearing += (sender, e) =>
                {
                    _viewModel.EnableTimer();

                    SubscribeMessages();
                    PageShownUp = true;
                };

                this.Disappearing += (sender, e) =>
                {
                    _viewModel.DisableTimer();
                    UnsubscribeMessages();
                    PageShownUp = false;
                };
            }
            catch (Exception ex)
            {
                _viewModel?.PostError(ex);
                this.Appearing += (sender, e) =>
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        /// <summary>
        /// Scrolling and each focus change on a date picker restart the view model's timer through
        /// EnableTimer.
        /// </summary>
        private void OfflinePunchListView_Scrolled(object sender, ScrolledEventArgs e)
        {
            _viewModel.EnableTimer();
        }

        private void DatePicker_Date_Focused(object sender, FocusEventArgs e)
        {
            _viewModel.EnableTimer();
        }

        private void SubscribeMessages()
        {
            try
            {
                // Unsubscribing first means repeated Appearing events leave one handler per
                // message for this page.
                UnsubscribeMessages();

                MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
                {
                    DisplayAlert(AppResources.Error, arg, AppResources.OK);
                });

                // Lets the view model dismiss an open date picker by removing its focus; the null
                // checks skip a picker that is not there.
                MessagingCenter.Subscribe<ViewOfflinePunchViewModel>(this, "CloseActiveControls", (sender) =>
                {
                    if (DatePicker_SDate != null)
                    {
                        DatePicker_SDate.Unfocus();
                    }

                    if (DatePicker_EDate != null)
                    {
                        DatePicker_EDate.Unfocus();
                    }
                });
            }
            catch (Exception ex)
            {
                // The error is shown at once because this runs from Appearing, when the page is
                // already visible.
                _viewModel.PostError(ex);
                DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
            }
        }

        private void UnsubscribeMessages()
        {
            try
            {
                MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
                MessagingCenter.Unsubscribe<ViewOfflinePunchViewModel>(this, "CloseActiveControls");
            }
            catch (Exception ex)
            {
                _viewModel.PostError(ex);
                DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
            }
        }

        /// <summary>
        /// Lets outside code close this page through the view model; errors here are logged only,
        /// with no alert.
        /// </summary>
        public async Task CloseCurrentScreen()
        {
            try
            {
                await _viewModel.CloseCurrentScreen();
            }
            catch (Exception ex)
            {
                _viewModel.PostError(ex);
            }
        }
    }
}
