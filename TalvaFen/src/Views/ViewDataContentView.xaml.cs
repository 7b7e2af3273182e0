/*
 * Shows one table of local data in a Zumero DataGrid, chosen by a ViewTableName value. The
 * constructor builds the view model through LoadData. LoadData loads the column header, sets the
 * page title and fills the grid for the chosen table, then binds the page to the view model. While
 * the page is on screen, it listens for LoadViewData_ messages that switch the grid to another
 * table and for error messages, and it runs the view model's close timer. Disappearing removes
 * both, so the subscriptions and the timer exist only while the page is visible.
 */
using CommonUI.ViewModels;
using TalvaFen.ViewModels;
using FenteRio.Data.Enumerations;
using PortableResources.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zumero;

namespace TalvaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewDataContentView : ContentPage
    {
        /// <summary>
        /// Created in LoadData; the Appearing and Disappearing handlers and every message handler
        /// use it and assume it was set.
        /// </summary>
        public ViewDataContentViewModel _viewModel;

        public ViewDataContentView(ViewTableName _ViewSelection)
        {
            try
            {
                InitializeComponent();

                // LoadData is async void but awaits nothing, so it runs to completion here and
                // _viewModel is assigned before any handler below can run.
                this.LoadData(_ViewSelection);

                // Subscribing on each appearance and unsubscribing on each disappearance keeps the
                // message handlers and the close timer in step with the page's visibility when the
                // user returns to it.
                this.Appearing += (sender, e) =>
                {
                    SubscribeMessages();
                    _viewModel.EnableTimer_CloseOnePage();
                };

                this.Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                    _viewModel.DisableTimer_CloseOnePage();
                };
            }
            catch (Exception ex)
            {
                // The page is not shown yet during construction, so the alert is deferred to
                // Appearing; the null-conditional covers a failure before the view model exists.
                _viewModel?.PostError(ex);
                this.Appearing += (sender, e) =>
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        /// <summary>
        /// The header is loaded before the data source for the same table, and BindingContext is
        /// set last, after the title and rows are in place. A ViewTableName with no case here still
        /// gets a header and a binding, but no title or data source.
        /// </summary>
        private async void LoadData(ViewTableName ViewSelection)
        {
            try
            {
                this._viewModel = new ViewDataContentViewModel(this.Navigation);

                // Local reference to the grid declared in XAML, handed to the view model's
                // GetDataSource_ methods so they can load rows into it.
                Zumero.DataGrid _gridforward = datagrid; 

                this._viewModel.LoadHeader(ViewSelection);

                switch(ViewSelection)
                {
                    case ViewTableName.Employee:
                        this._viewModel.Title_NEWS = AppResources.ViewEmployee;
                        this._viewModel.GetDataSource_Employee(_gridforward);
                        break;
                    case ViewTableName.Punch:
                        this._viewModel.Title_NEWS = AppResources.ViewPunches;
                        this._viewModel.GetDataSource_Punch(_gridforward);
                        break;
                    case ViewTableName.FunctionKey:
                        this._viewModel.Title_NEWS = AppResources.ViewFunctionKey;
                        this._viewModel.GetDataSource_FunctionKey(_gridforward);
                        break;
                    case ViewTableName.Profile:
                        this._viewModel.Title_NEWS = AppResources.ViewProfile;
                        this._viewModel.GetDataSource_Profile(_gridforward);
                        break;
                    case ViewTableName.EmployeeLockout:
                        this._viewModel.Title_NEWS = AppResources.ViewEmpLockout;
                        this._viewModel.GetDataSource_EmployeeLockout(_gridforward);
                        break;
                    case ViewTableName.GlobalLockout:
                        this._viewModel.Title_NEWS = AppResources.ViewGlobalLockout;
                        this._viewModel.GetDataSource_GlobalLockout(_gridforward);
                        break;
                    case ViewTableName.Groups:
                        this._viewModel.Title_NEWS = AppResources.ViewGroup;
                        this._viewModel.GetDataSource_Group(_gridforward);
                        break;
                    case ViewTableName.GroupValue:
                        this._viewModel.Title_NEWS = AppResources.ViewGroupValue;
                        this._viewModel.GetDataSource_GroupValue(_gridforward);
                        break;
                    case ViewTableName.LockoutSchedule:
                        this._viewModel.Title_NEWS = AppResources.ViewLockoutSch;
                        this._viewModel.GetDataSource_LockoutSchedule(_gridforward);
                        break;
                    case ViewTableName.PayPolicy:
                        this._viewModel.Title_NEWS = AppResources.ViewPayPolicy;
                        this._viewModel.GetDataSource_PayPolicy(_gridforward);
                        break;
                }

                this.BindingContext = this._viewModel;
            }
            catch (Exception ex)
            {
                this._viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// Handlers are registered without a source filter, so a message from any
        /// ViewDataContentViewModel, not only this page's, reloads this grid. Each handler ignores
        /// the sender and works on _viewModel.
        /// </summary>
        private void SubscribeMessages()
        {
            //----- Error Popup

            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });

            // Each reload handler follows one pattern: load the header for the new table, reset
            // the grid's translation to 0,0 so it is not left at an offset from the earlier table,
            // then fill it.
            MessagingCenter.Subscribe<ViewDataContentViewModel>(this, "LoadViewData_Employee", (sender) =>
            {
                _viewModel.LoadHeader(ViewTableName.Employee);

                Zumero.DataGrid _gridforward = datagrid;

                _gridforward.TranslationX = 0;
                _gridforward.TranslationY = 0;

                _viewModel.GetDataSource_Employee(_gridforward);
            });

            MessagingCenter.Subscribe<ViewDataContentViewModel>(this, "LoadViewData_Punch", (sender) =>
            {
                _viewModel.LoadHeader(ViewTableName.Punch);

                Zumero.DataGrid _gridforward = datagrid;

                _gridforward.TranslationX = 0;
                _gridforward.TranslationY = 0;

                _viewModel.GetDataSource_Punch(_gridforward);
            });

            MessagingCenter.Subscribe<ViewDataContentViewModel>(this, "LoadViewData_FunctionKey", (sender) =>
            {
                _viewModel.LoadHeader(ViewTableName.FunctionKey);

                Zumero.DataGrid _gridforward = datagrid;

                _gridforward.TranslationX = 0;
                _gridforward.TranslationY = 0;

                _viewModel.GetDataSource_FunctionKey(_gridforward);
            });

            MessagingCenter.Subscribe<ViewDataContentViewModel>(this, "LoadViewData_Profile", (sender) =>
            {
                _viewModel.LoadHeader(ViewTableName.Profile);

                Zumero.DataGrid _gridforward = datagrid;

                _gridforward.TranslationX = 0;
                _gridforward.TranslationY = 0;

                _viewModel.GetDataSource_Profile(_gridforward);
            });

            // The message key says Group while the table value is Groups; senders must use the key
            // as spelled here.
            MessagingCenter.Subscribe<ViewDataContentViewModel>(this, "LoadViewData_Group", (sender) =>
            {
                _viewModel.LoadHeader(ViewTableName.Groups);

                Zumero.DataGrid _gridforward = datagrid;

                _gridforward.TranslationX = 0;
                _gridforward.TranslationY = 0;

                _viewModel.GetDataSource_Group(_gridforward);
            });

            MessagingCenter.Subscribe<ViewDataContentViewModel>(this, "LoadViewData_GroupValue", (sender) =>
            {
                _viewModel.LoadHeader(ViewTableName.GroupValue);

                Zumero.DataGrid _gridforward = datagrid;

                _gridforward.TranslationX = 0;
                _gridforward.TranslationY = 0;

                _viewModel.GetDataSource_GroupValue(_gridforward);
            });

            MessagingCenter.Subscribe<ViewDataContentViewModel>(this, "LoadViewData_EmployeeLockout", (sender) =>
            {
                _viewModel.LoadHeader(ViewTableName.EmployeeLockout);

                Zumero.DataGrid _gridforward = datagrid;

                _gridforward.TranslationX = 0;
                _gridforward.TranslationY = 0;

                _viewModel.GetDataSource_EmployeeLockout(_gridforward);
            });

            MessagingCenter.Subscribe<ViewDataContentViewModel>(this, "LoadViewData_LockoutSchedule", (sender) =>
            {
                _viewModel.LoadHeader(ViewTableName.LockoutSchedule);

                Zumero.DataGrid _gridforward = datagrid;

                _gridforward.TranslationX = 0;
                _gridforward.TranslationY = 0;

                _viewModel.GetDataSource_LockoutSchedule(_gridforward);
            });

            MessagingCenter.Subscribe<ViewDataContentViewModel>(this, "LoadViewData_PayPolicy", (sender) =>
            {
                _viewModel.LoadHeader(ViewTableName.PayPolicy);

                Zumero.DataGrid _gridforward = datagrid;

                _gridforward.TranslationX = 0;
                _gridforward.TranslationY = 0;

                _viewModel.GetDataSource_PayPolicy(_gridforward);
            });

            MessagingCenter.Subscribe<ViewDataContentViewModel>(this, "LoadViewData_GlobalLockout", (sender) =>
            {
                _viewModel.LoadHeader(ViewTableName.GlobalLockout);

                Zumero.DataGrid _gridforward = datagrid;

                _gridforward.TranslationX = 0;
                _gridforward.TranslationY = 0;

                _viewModel.GetDataSource_GlobalLockout(_gridforward);
            });
        }

        /// <summary>
        /// Each call must match its Subscribe in key and type arguments; a mismatch would leave
        /// that handler registered after the page disappears.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ViewDataContentViewModel>(this, "LoadViewData_Employee");
            MessagingCenter.Unsubscribe<ViewDataContentViewModel>(this, "LoadViewData_Punch");
            MessagingCenter.Unsubscribe<ViewDataContentViewModel>(this, "LoadViewData_FunctionKey");
            MessagingCenter.Unsubscribe<ViewDataContentViewModel>(this, "LoadViewData_Profile");
            MessagingCenter.Unsubscribe<ViewDataContentViewModel>(this, "LoadViewData_Group");
            MessagingCenter.Unsubscribe<ViewDataContentViewModel>(this, "LoadViewData_EmployeeLockout");
            MessagingCenter.Unsubscribe<ViewDataContentViewModel>(this, "LoadViewData_GroupValue");
            MessagingCenter.Unsubscribe<ViewDataContentViewModel>(this, "LoadViewData_PayPolicy");
            MessagingCenter.Unsubscribe<ViewDataContentViewModel>(this, "LoadViewData_LockoutSchedule");
            MessagingCenter.Unsubscribe<ViewDataContentViewModel>(this, "LoadViewData_GlobalLockout");
        }
    }
}
