/*
 * A view model for a profile screen. LoadData copies the current employee's name, ID, job title
 * and optional photo from the shared App.Context into bindable properties. It then builds the list
 * of navigation entries, which depends on online state, HR and payroll settings, and a function
 * key taken from the auth data. NavigationItemTapCommand turns a tapped entry's Index into a page
 * pushed on the INavigation given to the constructor. LoadData must run before entry 3 can be
 * tapped, because that case reads the function key LoadData stores.
 */
using CommonUI.Interface;
using CommonUI.Models;
using CommonUI.Views;
using FenteRio.Data.Models.FunctionKeyModel;
using PortableResources.Resources;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using System.Linq;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// Defines the <see cref="ProfileViewModel" />.
    /// </summary>
    public class ProfileViewModel : BaseViewModel
    {
        /// <summary>
        /// Defines the _wfmProfileFunctionKey.
        /// </summary>
        FenteRio.Data.Models.Base.FunctionKeyModel.FunctionKey _wfmProfileFunctionKey;

        /// <summary>
        /// Defines the _empImage.
        /// </summary>
        ImageSource _empImage;

        /// <summary>
        /// Defines the _empFullName.
        /// </summary>
        string _empFullName;

        /// <summary>
        /// Defines the _empID.
        /// </summary>
        string _empID;

        /// <summary>
        /// Defines the _jobTitle.
        /// </summary>
        string _jobTitle;

        /// <summary>
        /// Defines the _navigationList.
        /// </summary>
        ObservableCollection<NavigationItem> _navigationList;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileViewModel" /> class.
        /// </summary>
        /// <param name="navigation">The navigation<see cref="INavigation"/>.</param>
        public ProfileViewModel(INavigation navigation)
        {
            // Kept for the tap command, which pushes every page through it.
            _navigation = navigation;

            NavigationItemTapCommand = new Command<NavigationItem>((param) =>
            {
                // Taps are dropped while another is being handled, and entries whose IsEnabled is
                // false are ignored.
                if (IsBusy || !param.IsEnabled)
                    return;

                IsBusy = true;

                // These Index values match the ones LoadData assigns, and an index outside 0 to 4
                // pushes nothing.
                switch (param.Index)
                {
                    case 0://Personal Information
                        _navigation.PushAsync(new PersonalInfoView());
                        break;
                    case 1://Dependents
                        _navigation.PushAsync(new DependentListView());
                        break;
                    case 2://Emergency Contacts
                        _navigation.PushAsync(new EmergencyContactListView());
                        break;
                    case 3:
                        // Entry 3 is added only when LoadData found a non-null key, so the field
                        // is set whenever this case can be reached. Only nCode and cDescription
                        // are copied into the new FunctionKey.
                        _navigation.PushAsync(App.loginManager.GetFenteRioPage(new FunctionKey() { nCode = _wfmProfileFunctionKey.nCode, cDescription = _wfmProfileFunctionKey.cDescription }));
                        break;
                    case 4:
                        _navigation.PushAsync(new PayInformationView());
                        break;
                }
                // PushAsync is not awaited, so IsBusy covers only the synchronous start of each
                // push.
                IsBusy = false;
            });
        }

        /// <summary>
        /// The LoadData.
        /// </summary>
        public void LoadData()
        {
            // When Employee is null, the name, ID, title and image keep their previous values.
            if (App.Context.Profile.Employee != null)
            {
                EmpFullName = $"{App.Context.Profile.Employee.cFirstName} {App.Context.Profile.Employee.cLastName}";
                EmpID = App.Context.Profile.Employee.EmpID;
                JobTitle = App.Context.Profile.Employee.EmpJobTitle;
                // The photo is converted only when bytes exist; otherwise EmpImage keeps its
                // earlier value.
                if (App.Context.Profile.Employee.EmpImgBtye != null)
                {
                    EmpImage = DependencyService.Get<IImageProcess>().ConvertByteToImage(App.Context.Profile.Employee.EmpImgBtye);
                }
            }

            // A single online check is shared by every entry built below.
            bool isOnline = Tools.IsOnline();

            var navigationItems = new List<NavigationItem>();
            // Entries 0 to 2 are left out entirely when offline, so their IsEnabled is always true
            // when they appear.
            if (isOnline && App.Context.HRConfig.personalInformationEnabled)
            {
                navigationItems.Add(new NavigationItem { Index = 0, Text = AppResources.PersonalInformation, IsEnabled = isOnline, AutomationId = "aid_personalInformation_layout" });
            }
            if (isOnline && App.Context.HRConfig.dependentsEnabled)
            {
                navigationItems.Add(new NavigationItem { Index = 1, Text = AppResources.FamilyMembers, IsEnabled = isOnline, AutomationId = "aid_familyMembers_layout" });
            }
            if (isOnline && App.Context.HRConfig.emergencyContactsEnabled)
            {
                navigationItems.Add(new NavigationItem { Index = 2, Text = AppResources.EmergencyContacts, IsEnabled = isOnline, AutomationId = "aid_emergencyContacts_layout" });
            }
            // Looks for the MyInfo code in the employee function keys. The null-conditional chain
            // gives null if the auth data, key set or list is missing.
            _wfmProfileFunctionKey = App.Context.Auth?.MobileFunctionKey?.Employee?.FirstOrDefault(x => x.nCode == (int)FenteRio.Data.Enumerations.FunctionKeyCode.MyInfo);
            // Comparing with true treats a missing profile or employee as having no access.
            if (_wfmProfileFunctionKey != null && App.Context.Profile?.Employee?.lAccessProfile == true)
            {
                navigationItems.Add(new NavigationItem { Index = 3, Text = AppResources.TimeProfile, IsEnabled = isOnline, AutomationId = "aid_timeProfile_layout" });
            }
            // The pay entry is added even when offline. There IsEnabled is false, so the tap
            // command ignores it.
            if (App.Context.PayrollConfig.payInfoEnabled)
            {
                navigationItems.Add(new NavigationItem { Index = 4, Text = AppResources.PayInformation, IsEnabled = isOnline, AutomationId = "aid_payInfo_layout" });
            }

            // A new collection replaces the old one, so the setter raises the change. For example,
            // online with only dependents and pay enabled, it gives indices 1 and 4 in that order.
            NavigationList = new ObservableCollection<NavigationItem>(navigationItems);
        }

        /// <summary>
        /// Gets or sets the EmpImage.
        /// </summary>
        public ImageSource EmpImage
        {
            get { return _empImage; }
            set
            {
                _empImage = value;
                // Raised on every set, even when the value is unchanged, so bound views refresh.
                OnPropertyChanged(nameof(EmpImage));
            }
        }

        /// <summary>
        /// Gets or sets the EmpFullName.
        /// </summary>
        public String EmpFullName
        {
            get { return _empFullName; }
            set
            {
                _empFullName = value;
                OnPropertyChanged(nameof(EmpFullName));
            }
        }

        /// <summary>
        /// Gets or sets the EmpID.
        /// </summary>
        public string EmpID
        {
            get { return _empID; }
            set
            {
                _empID = value;
                OnPropertyChanged(nameof(EmpID));
            }
        }

        /// <summary>
        /// Gets or sets the JobTitle.
        /// </summary>
        public string JobTitle
        {
            get { return _jobTitle; }
            set
            {
                _jobTitle = value;
                OnPropertyChanged(nameof(JobTitle));
            }
        }

        /// <summary>
        /// Gets or sets the NavigationList.
        /// </summary>
        public ObservableCollection<NavigationItem> NavigationList
        {
            get { return _navigationList; }
            set
            {
                _navigationList = value;
                // Views bound to the list rebind when LoadData assigns a new collection.
                OnPropertyChanged(nameof(NavigationList));
            }
        }

        /// <summary>
        /// Gets the NavigationItemTapCommand.
        /// </summary>
        public ICommand NavigationItemTapCommand { protected set; get; }
    }
}
