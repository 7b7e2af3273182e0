/*
 * Displays table data for the given title using its own AdminConsoleViewModel, which LoadData
 * creates and fills before any event is wired. The view model's ViewDataSelect event is answered
 * with an alert asking the user to select a table view. While shown, the page marks itself as an
 * admin console child, subscribes to error messages and runs the view model's single-page close
 * timer, undoing each on disappearing. The nested DataContentList_View type holds one row as an ID
 * plus seven string columns, exposed through the DataContentLists_View property.
 */
using TalvaFen.ViewModels;
using FenteRio.Data.Models;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using CommonUI.ViewModels;
using PortableResources.Resources;
using Xamarin.Forms.Xaml;

namespace TalvaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataContentView : ContentPage
    {
        private AdminConsoleViewModel _viewModel;
        private ObservableCollection<DataContentList_View> _DataContentLists_View;

        public DataContentView(string Title)
        {
            try
            {
                InitializeComponent();
                
                // LoadData assigns _viewModel, so it has to run before the next line subscribes to
                // the view model's event.
                LoadData(Title);
                _viewModel.ViewDataSelect += _viewModel_ViewDataSelect;

                this.Appearing += delegate (object sender, EventArgs e)
                {
                    App.IsAdminConsole_Child_Active = true;
                    SubscribeMessages();
                    // This page uses the CloseOnePage timer pair rather than the EnableTimer and
                    // DisableTimer calls used by the other admin pages.
                    _viewModel.EnableTimer_CloseOnePage();
                };

                this.Disappearing += delegate (object sender, EventArgs e)
                {
                    App.IsAdminConsole_Child_Active = false;
                    UnsubscribeMessages();
                    _viewModel.DisableTimer_CloseOnePage();
                };
            }
            catch (Exception ex)
            {
                _viewModel?.PostError(ex);
                this.Appearing += delegate (object sender, EventArgs e)
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }
        private async void LoadData(string Title)
        {
            _viewModel = new AdminConsoleViewModel(this.Navigation);
            _viewModel.LoadDataViewData(Title);
            this.BindingContext = this._viewModel;
        }

        private void _viewModel_ViewDataSelect(object o, EventArgs e)
        {
            try
            {
                DisplayAlert(AppResources.Error, AppResources.SelectTableView, AppResources.OK);
            }
            catch (Exception ex)
            {
                _viewModel.PostError(ex);
            }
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

        /// <summary>
        /// Raises PropertyChanged on the page itself, so bindings whose source is the page, not the
        /// view model set as BindingContext, see a replaced collection; changes inside the
        /// collection are reported by ObservableCollection.
        /// </summary>
        public ObservableCollection<DataContentList_View> DataContentLists_View
        {
            get
            {
                return _DataContentLists_View;
            }
            set
            {
                _DataContentLists_View = value;
                OnPropertyChanged(nameof(DataContentLists_View));
            }
        }

        public class DataContentList_View
        {
            public string ID { get; set; }
            public string Col1 { get; set; }
            public string Col2 { get; set; }
            public string Col3 { get; set; }
            public string Col4 { get; set; }
            public string Col5 { get; set; }
            public string Col6 { get; set; }
            public string Col7 { get; set; }
        }



    }
}
