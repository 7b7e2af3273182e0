/*
 * View model for a page where the user asks for time off: LoadData resets the form, then fills the
 * leave-type picker, unit label and calculate switch from App.Context.GetRequestHRTimeOff through
 * PopulateFields. The bound properties hold the user's choices, and RequestTimeOffCommand copies
 * them into a LeaveRequestHR for App.Context.SaveLeaveRequest. CalculateCommand sends only the two
 * dates to App.Context.CalculateLeaveAmount and writes the returned amount back into Amount.
 * Results are reported to the page through MessagingCenter messages, or through ErrorMessage when
 * the server answers with an error. LoadData has to run before a submit can pass, since only
 * PopulateFields ever sets SelectedOption.
 */
using System;
using System.Windows.Input;
using static CommonUI.Controls.RensaLio;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.TimeOffHRModel;
using FenteRio.Data.Models.WebApiModel;
using PortableResources.Resources;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class RequestHRTimeOffViewModel : BaseViewModel
    {
        private string _errorMessage = "";

        #region Binding Properties

        private string _MenuTitle;
        public string MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                this._MenuTitle = value;
                this.OnPropertyChanged("MenuTitle");
            }
        }

        /// <summary>
        /// Set from the server's CalculateLeave flag in PopulateFields, and reset to false by each
        /// LoadData.
        /// </summary>
        private bool _showCalculate;
        public bool ShowCalculate
        {
            get { return _showCalculate; }
            set
            {
                this._showCalculate = value;
                this.OnPropertyChanged("ShowCalculate");
            }
        }

        private ObservableCollection<PickerItem> _optionItemSource;
        public ObservableCollection<PickerItem> OptionItemSource
        {
            get { return _optionItemSource; }
            set
            {
                _optionItemSource = value;
                OnPropertyChanged("OptionItemSource");
            }
        }

        /// <summary>
        /// Its Code becomes LeaveType on submit; it stays null when the server sends no leave
        /// types, so every submit then fails with "RequiredError".
        /// </summary>
        private PickerItem _selectedOption;
        public PickerItem SelectedOption
        {
            get { return _selectedOption; }
            set
            {
                _selectedOption = value;
                OnPropertyChanged("SelectedOption");
            }
        }

        private DateTime? _selectedStartDate;
        public DateTime? SelectedStartDate
        {
            get { return _selectedStartDate; }
            set
            {
                _selectedStartDate = value;
                OnPropertyChanged("SelectedStartDate");
            }
        }

        private DateTime? _selectedEndDate;
        public DateTime? SelectedEndDate
        {
            get { return _selectedEndDate; }
            set
            {
                _selectedEndDate = value;
                OnPropertyChanged("SelectedEndDate");
            }
        }

        /// <summary>
        /// Free text that the user types or CalculateCommand fills; it is sent unparsed as
        /// LeaveAmount, and the only check is that it is not null or empty.
        /// </summary>
        private string _amount;
        public string Amount
        {
            get { return _amount; }
            set
            {
                _amount = value;
                OnPropertyChanged("Amount");
            }
        }

        /// <summary>
        /// Filled from the server's LeaveUnits in PopulateFields.
        /// </summary>
        private string _unit;
        public string Unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                OnPropertyChanged("Unit");
            }
        }

        private string _comments;
        public string Comments
        {
            get { return _comments; }
            set
            {
                _comments = value;
                OnPropertyChanged("Comments");
            }
        }

        private string _commentsPlaceholder;
        public string CommentsPlaceholder
        {
            get { return _commentsPlaceholder; }
            set
            {
                _commentsPlaceholder = value;
                OnPropertyChanged("CommentsPlaceholder");
            }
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

        /// <summary>
        /// Set to true after the server answers a save with ErrorCodes.Error, so the next submit
        /// sends WasWarned = true; LoadData clears it again.
        /// </summary>
        private bool _wasWarned;
        public bool WasWarned
        {
            get { return _wasWarned; }
            set
            {
                _wasWarned = value;
                OnPropertyChanged("WasWarned");
            }
        }

        #endregion

        #region Command Declaration

        public ICommand OnTapCommand { get; protected set; }// Main Menu NavBar Tap
        public ICommand RequestTimeOffCommand { get; protected set; }
        public ICommand CancelCommand { get; protected set; }
        public ICommand CalculateCommand { get; protected set; }

        #endregion

        /// <summary>
        /// Both navigation commands only pop the page; if building any command throws, the user
        /// sees the generic error and the exception is posted.
        /// </summary>
        public RequestHRTimeOffViewModel(INavigation navigation)
        {
            try
            {
                this._navigation = navigation;

                OnTapCommand = new Command(async () =>
                {
                    await _navigation.PopAsync();
                });

                CancelCommand = new Command(async () =>
                {
                    await _navigation.PopAsync();
                });

                RequestTimeOffCommand = new Command(async () =>
                {
                    IsBusy = true;

                    // All four fields are required, and the end date is not compared with the
                    // start date here. Comments may be null.
                    if (SelectedOption != null && !String.IsNullOrEmpty(Amount) && SelectedStartDate.HasValue && SelectedEndDate.HasValue)
                    {
                        var leaveRequest = new LeaveRequestHR
                        {
                            LeaveType = SelectedOption.Code,
                            StartDate = SelectedStartDate.Value,
                            EndDate = SelectedEndDate.Value,
                            LeaveAmount = Amount,
                            Comment = Comments,
                            WasWarned = WasWarned
                        };

                        var response = await App.Context.SaveLeaveRequest(leaveRequest);

                        // Three outcomes: Ok with data pops the page and then sends "SaveSuccess";
                        // Error with data shows the server's message and marks the user as warned;
                        // any other result, including null data, sends "SaveError".
                        if (response._errorCode == ErrorCodes.Ok && response.Data != null)
                        {
                            await _navigation.PopAsync();
                            MessagingCenter.Send(this, "SaveSuccess");
                        }
                        else if (response._errorCode == ErrorCodes.Error && response.Data != null)
                        {
                            ErrorMessage = response.Data.ErrorMessage;
                            // A second tap on the same command resends the request with WasWarned
                            // set, so the server can tell the warning was seen.
                            WasWarned = true;
                        }
                        else
                        {
                            MessagingCenter.Send(this, "SaveError");
                        }

                    }
                    else
                    {
                        MessagingCenter.Send(this, "RequiredError");
                    }

                    IsBusy = false;
                });

                // Needs only the two dates, not a leave type; if either date is missing nothing is
                // sent and Amount keeps its value.
                CalculateCommand = new Command(async () =>
                {
                    IsBusy = true;

                    if (SelectedStartDate.HasValue && SelectedEndDate.HasValue)
                    {
                        var leaveRequest = new LeaveRequestHR
                        {
                            StartDate = SelectedStartDate.Value,
                            EndDate = SelectedEndDate.Value,
                        };

                        var response = await App.Context.CalculateLeaveAmount(leaveRequest);

                        if (response._errorCode == ErrorCodes.Ok && response.Data != null)
                        {
                            Amount = response.Data.LeaveAmount;
                        }
                        else
                        {
                            // A failed calculation clears Amount, so a following submit is stopped
                            // with "RequiredError" until the user types an amount.
                            Amount = "";
                        }
                    }

                    IsBusy = false;
                });
                
            }
            catch (Exception ex)
            {
                //Error Message
                DisplayError(AppResources.UnexpectedErrorMsg);
                //ERROR LOG SUBMIT
                PostError(ex);
            }
        }

        #region Load Data

        /// <summary>
        /// Fills the form for a new request; each call first returns every field it sets to its
        /// starting state, so a reload drops earlier input.
        /// </summary>
        public async Task LoadData()
        {
            try
            {
                // This early return comes before IsBusy is set and leaves the method, so the
                // IsBusy reset at the end does not run either.
                if (_terminatePage)
                {
                    return;
                }

                IsBusy = true;

                // Both dates start at today, giving a one-day range until the user changes them.
                SelectedStartDate = DateTime.Today;
                SelectedEndDate = DateTime.Today;
                Unit = "";
                WasWarned = false;
                ShowCalculate = false;

                var response = await App.Context.GetRequestHRTimeOff();

                // A failed fetch or null data leaves the reset defaults in place: dates at today,
                // no leave types, empty unit and calculate hidden.
                if (response._errorCode == ErrorCodes.Ok)
                {
                    LeaveRequestHR request = new LeaveRequestHR();
                    request = response.Data;
                    if (request != null)
                    {
                        PopulateFields(request);
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }

            IsBusy = false;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Turns the server's leave types into picker items and copies the unit and calculate flag;
        /// exceptions are shown and posted, not rethrown.
        /// </summary>
        private void PopulateFields(FenteRio.Data.Models.Base.TimeOffHRModel.LeaveRequestHR request)
        {
            try
            {
                if (request != null)
                {
                    if (request.LeaveTypes != null)
                    {
                        // Each item's ID is its zero-based place in LeaveTypes; for example, three
                        // types get IDs 0, 1 and 2, and the one with ID 0 is selected.
                        var i = 0;

                        List<PickerItem> itemSourceList = new List<PickerItem>();
                        foreach (var item in request.LeaveTypes)
                        {
                            itemSourceList.Add(new PickerItem
                            {
                                ID = i,
                                Code = item.TypeToken,
                                Description = item.LeaveTypeName
                            });

                            i++;
                        }

                        // The collection is replaced as a whole rather than changed in place, so
                        // the OptionItemSource setter raises one change notice for the picker.
                        OptionItemSource = new ObservableCollection<PickerItem>(itemSourceList);
                        // An empty LeaveTypes list leaves nothing selected, which blocks
                        // submitting.
                        SelectedOption = OptionItemSource.Count > 0 ? OptionItemSource[0] : null;
                    }

                    // These two lines run even when LeaveTypes is null, so the unit and calculate
                    // switch still follow the server's response.
                    Unit = request.LeaveUnits;
                    ShowCalculate = request.CalculateLeave;
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        #endregion
    }
}
