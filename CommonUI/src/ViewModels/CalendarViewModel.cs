/*
 * Holds calendar selection state for the view: a list of dates, a count, a selection prompt, a
 * selected date and a calendar-driven flag. Setting SelectedDate1 notifies bindings and then
 * raises SelectedGroupClicked with the new date as the sender. InitData sets the platform flag and
 * copies lCalendarDriven from the current profile, using Employee first and User only when
 * Employee is null. The tap command broadcasts a "Hamburger" message through MessagingCenter.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenteRio.Data;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using FenteRio.Data.Models.WebApiModel;
using PortableResources.Resources;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class CalendarViewModel : BaseViewModel
    {
        private int _nTotal;
        public int nTotal { get { return _nTotal; } set { _nTotal = value; OnPropertyChanged("nTotal"); } }

        /// <summary>
        /// The starting prompt is "0 " followed by the Day and SelectDate resource strings, joined
        /// with no separator; the resources are read once, when the object is built.
        /// </summary>
        private string _SelectDate = "0 " + AppResources.Day + AppResources.SelectDate;
        public string SelectDate { get { return _SelectDate; } set { _SelectDate = value; OnPropertyChanged("SelectDate"); } }

        private bool _IsDone;
        public bool IsDone { get { return _IsDone; } set { _IsDone = value; OnPropertyChanged("IsDone"); } }

        private List<DateTime> _DateArray = new List<DateTime>();
        public List<DateTime> DateArray { get { return _DateArray; } set { _DateArray = value; OnPropertyChanged("DateArray"); } }

        private DateTime _selectedDate1 = new DateTime();
        public DateTime SelectedDate1
        {
            get { return _selectedDate1; }
            set
            {
                _selectedDate1 = value;
                OnPropertyChanged("SelectedDate1");
                // Subscribers receive the boxed DateTime as the sender, not this view model, and
                // null args; a handler must be attached before the first assignment.
                SelectedGroupClicked(_selectedDate1, null);
            }
        }
        private bool _IsCalendarDriven;
        public bool IsCalendarDriven
        {
            get { return _IsCalendarDriven; }
            set
            {
                _IsCalendarDriven = value;
                OnPropertyChanged("IsCalendarDriven");
            }
        }

        public CalendarViewModel(INavigation navigation)
        {
            List<DateTime> iSelectedDates = new List<DateTime>();

            _navigation = navigation;
            OnTapCommand = new Command(() =>
            {
                // Subscribers registered for "Hamburger" with sender type CalendarViewModel
                // receive this instance.
                MessagingCenter.Send<CalendarViewModel>(this, "Hamburger");
            });
        }

        public async Task InitData(bool ThiisMultipleDay)
        {
            // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order, so
            // isIOS is true on iOS and Windows Phone and false on Android.
            isIOS = Device.OnPlatform(true,false, true);
            
            // When Profile is null, or both Employee and User are null, IsCalendarDriven keeps its
            // previous value, which is false by default.
            if(App.Context.Profile != null)
            {
                if(App.Context.Profile.Employee != null)
                {
                    IsCalendarDriven = App.Context.Profile.Employee.lCalendarDriven;
                }
                else if(App.Context.Profile.User != null)
                {
                    IsCalendarDriven = App.Context.Profile.User.lCalendarDriven;
                }
            }
            
        }

        private bool _isIOS;
        public bool isIOS
        {
            get { return _isIOS; }
            set
            {
                _isIOS = value;
                OnPropertyChanged("isIOS");
            }
        }

        public event EventHandler SelectedGroupClicked;

        // Title for navigation SideMenu.
        private string _MenuTitle;
        public string MenuTitle
        {
            get
            {
                return _MenuTitle;
            }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }

        public System.Windows.Input.ICommand OnTapCommand { protected set; get; }
    }
}
