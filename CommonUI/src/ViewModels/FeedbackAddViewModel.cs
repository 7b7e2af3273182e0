/*
 * Backs a page for writing feedback about an employee: LoadDataAsync fills an employee picker from
 * the directory, FeedbackContent and SelectedEmployee drive EnableSubmit, and SubmitCommand closes
 * the page and broadcasts the new feedback. The feedback is not stored here; it reaches
 * subscribers of the "AddFeedback" message, with this view model as sender.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static CommonUI.Controls.RensaLio;
using FenteRio.Data.Models;
using PortableResources.Resources;
using FenteRio.Data.Models.EmployeeModel;
using FeedbackModel = FenteRio.Data.Models.FeedbackModel.Feedback;

namespace CommonUI.ViewModels
{
    public class FeedbackAddViewModel : BaseViewModel
    {
        private string _MenuTitle;

        public string MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }
        public ICommand OnTapCommand { get; protected set; }

        public ICommand SubmitCommand { get; protected set; }
        public ICommand CancelCommand { get; protected set; }

        public ObservableCollection<FeedbackModel> FeedbackGivenList { get; internal set; }

        private ObservableCollection<PickerItem> _employeeList;

        /// <summary>
        /// Size of the first directory request; LoadDataAsync widens it when more employees exist.
        /// </summary>
        int PageSize = 15;
        string _feedbackContent = "";
        bool _enableSubmit = false;
        PickerItem _selectedEmployee = null;

        public FeedbackAddViewModel(INavigation navigation)
        {
            try
            {
                _navigation = navigation;

                OnTapCommand = new Command(async () =>
                {
                    await _navigation.PopAsync();
                });

                SubmitCommand = new Command(async () =>
                {
                    // For takes the selected employee's display name and Date today's date with no
                    // time part.
                    var newFeedback = new FenteRio.Data.Models.FeedbackModel.Feedback()
                    {
                        For = SelectedEmployee.Description ?? "",
                        Date = DateTime.Today,
                        Content = FeedbackContent
                    };

                    // The page is popped before the message is sent, so subscribers receive the
                    // feedback after this page has left the stack.
                    await _navigation.PopAsync();
                    MessagingCenter.Send<FeedbackAddViewModel, FenteRio.Data.Models.FeedbackModel.Feedback>(this, "AddFeedback", newFeedback);
                });

                CancelCommand = new Command(async () =>
                {
                    await _navigation.PopAsync();
                });
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public async Task LoadDataAsync()
        {
            try
            {
                if (_terminatePage == true)
                {
                    return;
                }

                IsBusy = true;

                // Example: with 40 employees the first call returns 15 items and ItemTotal 40, so
                // a second call asks for page 1 sized 40 and gets everyone at once; with 15 or
                // fewer, the first result is used.
                var res = await App.Context.GetEmployeeDirectory(1, PageSize, "");
                if (res._errorCode == FenteRio.Data.Enumerations.ErrorCodes.NoError && res.Data.ItemTotal > PageSize)
                    res = await App.Context.GetEmployeeDirectory(1, res.Data.ItemTotal, "");
                var tempList = new List<PickerItem>();
                // A blank first entry with ID 0 lets the picker show no one; choosing it gives an
                // empty description, which CheckFormValid treats as no employee.
                tempList.Add(new PickerItem() { ID = 0, Description = "" });

                if (res._errorCode == FenteRio.Data.Enumerations.ErrorCodes.NoError)
                {
                    foreach (EmployeeHRProfile profile in res.Data.PagedList)
                    {
                        tempList.Add(new PickerItem()
                        {
                            ID = profile.iSeq,
                            Description = profile.cFullName
                        });
                    }

                    EmployeeList = new ObservableCollection<PickerItem>(tempList);

                    
                }
                else
                {
                    // On failure EmployeeList keeps its previous value, which is null if no load
                    // has succeeded.
                    DisplayError(res._errorCode);
                }

                IsBusy = false;
            }
            catch(Exception ex)
            {
                IsBusy = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Submit is enabled only when an employee with a non-empty name is chosen and the content
        /// is non-empty; the null-conditional covers having no selection.
        /// </summary>
        private void CheckFormValid()
        {
            try
            {
                EnableSubmit = !String.IsNullOrEmpty(SelectedEmployee?.Description)
                                    && !String.IsNullOrEmpty(FeedbackContent);
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public ObservableCollection<PickerItem> EmployeeList
        {
            get => _employeeList;
            set
            {
                _employeeList = value;
                OnPropertyChanged("EmployeeList");
            }
        }

        public string FeedbackContent
        {
            get => _feedbackContent;
            set
            {
                _feedbackContent = value;
                CheckFormValid();
                OnPropertyChanged("FeedbackContent");
            }
        }

        public bool EnableSubmit
        {
            get => _enableSubmit;
            set
            {
                _enableSubmit = value;
                OnPropertyChanged("EnableSubmit");
            }
        }

        public PickerItem SelectedEmployee
        {
            get => _selectedEmployee;
            set
            {
                // Equal selections are ignored, so validation and notification run only on a real
                // change.
                if (_selectedEmployee != value)
                {
                    _selectedEmployee = value;
                    CheckFormValid();
                    OnPropertyChanged("SelectedEmployee");
                }
            }
        }
    }
}
