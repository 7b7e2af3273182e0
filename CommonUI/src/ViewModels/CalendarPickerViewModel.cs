/*
 * Holds the state behind a calendar picker screen: a nullable selected date, the first day of its
 * month, and minimum and maximum dates bound to the view. Assigning SelectedDate always raises
 * SelectedDateClicked, and it closes the screen only when an earlier date was already set and the
 * new value differs. The constructor checks network status before it stores the navigation object.
 */
using System;

using PortableResources;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class CalendarPickerViewModel : BaseViewModel
    {
        #region Public Events

        /// <summary>
        /// SelectedDate's setter invokes this directly with null event args on every assignment, so
        /// a handler must be attached before any date is set.
        /// </summary>
        public event EventHandler SelectedDateClicked;

        #endregion

        #region Public Properties

        private DateTime? _selectedDate;
        public DateTime? SelectedDate
        {
            get
            {
                return _selectedDate;
            }
            set
            {
                // Going from null to a date never counts as a change: for example, null to the 5th
                // keeps the screen open, the 5th to the 9th closes it, and the 5th to the 5th does
                // not close it.
                var isDifferentDate = false;

                if (_selectedDate != null)
                {
                    if (_selectedDate != value)
                        isDifferentDate = true;
                }

                _selectedDate = value;

                //Raise Selected Date Clicked
                SelectedDateClicked(this, null);

                //If Selected Date is changed, close screen
                if (isDifferentDate)
                    CloseScreen();

            }
        }

        public DateTime? SelectedMonth
        {
            get
            {
                if (_selectedDate == null)
                    return null;
                else
                {
                    // Moves the date back to the first day of the same month, so the 17th of March
                    // becomes the 1st of March.
                    return new DateTime(_selectedDate.Value.Year, _selectedDate.Value.Month, 1);
                }
            }
        }

        //Min and Max Date Binding properties
        private DateTime _minDate;
        public DateTime MinDate {
            get 
            {
                return _minDate;
            }
            set
            {
                _minDate = value;
                OnPropertyChanged("MinDate");
            }
        }

        private DateTime _maxDate;
        public DateTime MaxDate {
            get
            {
                return _maxDate;
            }
            set
            {
                _maxDate = value;
                OnPropertyChanged("MaxDate");
            }
        }
        #endregion

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="navigation"></param>
        public CalendarPickerViewModel(INavigation navigation)
        {
            //Check Network Status
            CheckNetworkStatus();

            _navigation = navigation;
        }
    }
}
