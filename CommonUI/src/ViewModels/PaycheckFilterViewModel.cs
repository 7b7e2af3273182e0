/*
 * Holds the editable paycheck filter fields (check number, amount, date range) that a filter
 * screen binds to, plus the commands that apply, cancel or clear them. The list view model that
 * owns an instance subscribes to FilterClicked and reads CheckNum, Amount and the dates after it
 * fires. OGFilter holds a stored filter that OnTapCommand and CancelAction copy back into the
 * editable fields, so it must be set before either runs. Amount stays a string so any text can be
 * typed and is only validated when the filter is applied.
 */
using FenteRio.Data.Models;
using PaycheckModel = FenteRio.Data.Models.PaycheckModel;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class PaycheckFilterViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Backing fields for CheckNum and Amount. The constructor starts both as empty strings,
        /// which the list view model relies on when it trims them and compares them with "".
        /// </summary>
        public string _checkNum;
        public string _amount;
        private DateTime? _checkFromDate;
        private DateTime? _checkToDate;
        private PaycheckModel.PaycheckFilter _ogFilter;
        private string _errorMessage;
        private string _MenuTitle;

        #endregion Fields


        #region Constructors

        public PaycheckFilterViewModel(INavigation navigation)
        {
            _navigation = navigation;

            CheckNum = "";
            Amount = "";

            // Reverts unsaved edits to the values in OGFilter, then sends the "Hamburger" message
            // through MessagingCenter with this instance as sender.
            OnTapCommand = new Command(() =>
            {
                CheckNum = _ogFilter.cCheckNum;

                // A stored amount of zero or less is shown as an empty box, so 0 reads as no
                // amount filter.
                if (_ogFilter.nAmount > 0)
                    Amount = _ogFilter.nAmount.ToString();
                else
                    Amount = "";

                CheckFromDate = _ogFilter.dCheckFromDate;
                CheckToDate = _ogFilter.dCheckToDate;

                MessagingCenter.Send(this, "Hamburger");
            });

            FilterAction = new Command(() => {

                decimal amount;
                // Strips "$" and commas before parsing, so "$1,250.50" becomes "1250.50", parses,
                // and is written back into Amount in plain numeric form. An empty box fails
                // TryParse and falls through to the next branch.
                if (Decimal.TryParse(Amount.Replace("$", string.Empty).Replace(",", string.Empty), out amount))
                {
                    Amount = amount.ToString();
                    // Raised before CloseScreen, so the subscriber reads the normalized Amount
                    // while this screen is still open.
                    FilterClicked?.Invoke(this, null);
                    CloseScreen();
                }

                else if (Amount == "")
                {
                    FilterClicked?.Invoke(this, null);
                    CloseScreen();
                }
                else
                {
                    // On invalid amount text the screen stays open and only ErrorMessage changes.
                    // FilterClicked is not raised in this case.
                    ErrorMessage = "Amount must be numeric.";
                }
            });

            // Performs the same restore from OGFilter as OnTapCommand, but closes the screen
            // instead of sending a message.
            CancelAction = new Command(() => {

                CheckNum = _ogFilter.cCheckNum;

                if (_ogFilter.nAmount > 0)
                    Amount = _ogFilter.nAmount.ToString();
                else
                    Amount = "";

                CheckFromDate = _ogFilter.dCheckFromDate;
                CheckToDate = _ogFilter.dCheckToDate;
                CloseScreen();
            });

            // Each clear command empties one field without closing the screen or raising
            // FilterClicked.
            ClearCheckNum = new Command(() => {
                CheckNum = "";
            });

            ClearAmount = new Command(() => {
                Amount = "";
            });
        }

        #endregion Constructors


        #region Properties

        public String CheckNum
        {
            get { return _checkNum; }
            set
            {
                _checkNum = value;
                OnPropertyChanged("CheckNum");
            }
        }

        public String Amount
        {
            get { return _amount; }
            set
            {
                _amount = value;
                OnPropertyChanged("Amount");
            }
        }

        public DateTime? CheckFromDate
        {
            get { return _checkFromDate; }
            set
            {
                _checkFromDate = value;
                OnPropertyChanged("CheckFromDate");
            }
        }

        public DateTime? CheckToDate
        {
            get { return _checkToDate; }
            set
            {
                _checkToDate = value;
                OnPropertyChanged("CheckToDate");
            }
        }

        public PaycheckModel.PaycheckFilter OGFilter
        {
            get { return _ogFilter; }
            set { _ogFilter = value; OnPropertyChanged("OGFilter"); }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        public String MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }





        public ICommand OnTapCommand { get; protected set; }

        public ICommand CancelAction { get; protected set; }

        public ICommand FilterAction { get; protected set; }

        public ICommand ClearCheckNum { get; protected set; }

        public ICommand ClearAmount { get; protected set; }

        #endregion Properties


        #region Event Handlers

        /// <summary>
        /// Raised with null event args only when FilterAction accepts the input.
        /// </summary>
        public event EventHandler FilterClicked;

        #endregion Event Handlers
    }
}
