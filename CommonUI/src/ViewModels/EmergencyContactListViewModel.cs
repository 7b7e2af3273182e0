/*
 * Backs the emergency contact list screen. LoadData fetches the contacts and their configuration
 * through App.Context and rebuilds the bound collection. It also sets whether editing is allowed
 * and which phone columns appear, and keeps the server's field list for the edit screen. Add and
 * Edit push an EmergencyContactEditView with that field list. Delete only sends a confirmation
 * message; actual removal happens in DeleteContact, which deletes on the server and reloads on
 * success.
 */
using CommonUI.Views;
using FenteRio.Data.Models.Base.EmergencyContactModel;
using FenteRio.Data.Models.EmergencyContactModel;
using PortableResources.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class EmergencyContactListViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the field list from the last successful load. It is null until a load succeeds,
        /// and Add and Edit hand it to the edit screen as it stands.
        /// </summary>
        private List<EmergencyContactField> _fieldList;

        private string _MenuTitle;

        private ObservableCollection<EmergencyContact> _emergencyContactList;

        private bool _allowEdit;

        private bool _showHomePhone;
        private bool _showWorkPhone;
        private bool _showOtherPhone;

        public EmergencyContactListViewModel(INavigation navigation)
        {
            try
            {
                _navigation = navigation;

                // Sends "ConfirmDelete" with the tapped contact as its argument. Nothing is
                // deleted here; deletion happens only when DeleteContact is called.
                DeleteCommand = new Command<EmergencyContact>((EmergencyContact contact) =>
                {
                    MessagingCenter.Send(this, "ConfirmDelete", contact);
                });

                // A null contact tells the edit screen to add a new one.
                AddCommand = new Command(() =>
                {
                    _navigation.PushAsync(new EmergencyContactEditView(null, _fieldList));
                });

                EditCommand = new Command<EmergencyContact>((EmergencyContact contact) =>
                {
                    _navigation.PushAsync(new EmergencyContactEditView(contact, _fieldList));
                });
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public async Task LoadData()
        {
            try
            {
                // _terminatePage comes from the base view model; when it is set, no request is
                // made.
                if (_terminatePage)
                    return;

                IsBusy = true;

                var response = await App.Context.GetEmergencyContactList();

                // On any other error code, the current list, flags and field list are left as they
                // were.
                if (response._errorCode == FenteRio.Data.Enumerations.ErrorCodes.None)
                {
                    EmergencyContactListDto dto = response.Data;
                    List<EmergencyContact> contactList = new List<EmergencyContact>();
                    // Id is the contact's position in this response, not a server key; the
                    // server's identity travels in IdToken. Three contacts get Ids 0, 1 and 2, and
                    // a reload after a delete numbers them afresh.
                    int i = 0;

                    foreach (var contact in dto.Data)
                    {
                        contactList.Add(new EmergencyContact()
                        {
                            Name = contact.Name,
                            Relationship = contact.Relationship,
                            HomePhone = contact.HomePhone,
                            WorkPhone = contact.WorkPhone,
                            OtherPhone = contact.OtherPhone,
                            Id = i,
                            IdToken = contact.IdToken,
                        });

                        i++;
                    }

                    // A new collection replaces the old one instead of being edited in place, so
                    // the setter raises the change and the view rebinds.
                    EmergencyContactList = new ObservableCollection<EmergencyContact>(contactList);
                    AllowEdit = dto.Config.AllowEdit;

                    List<EmergencyContactField> fieldList = dto.Config.FieldList;

                    // This follows the same rule as the edit screen: a phone column shows only
                    // when its key is in the field list. A duplicate key makes SingleOrDefault
                    // throw into the catch below.
                    ShowHomePhone = fieldList.SingleOrDefault(x => x.Name == "EConHPhone") != null;
                    ShowWorkPhone = fieldList.SingleOrDefault(x => x.Name == "EConWPhone") != null;
                    ShowOtherPhone = fieldList.SingleOrDefault(x => x.Name == "OtherPhone") != null;

                    _fieldList = fieldList;
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// This method is async void, so callers can't await it. The list reloads only if the
        /// server reports no error, and LoadData sets IsBusy to false before this method does.
        /// </summary>
        public async void DeleteContact(EmergencyContact emergencyContact)
        {
            IsBusy = true;

            var deleteResponse = await App.Context.DeleteMyEmergencyContact(emergencyContact);

            if (deleteResponse._errorCode == FenteRio.Data.Enumerations.ErrorCodes.None)
            {
                await LoadData();
            }

            IsBusy = false;
        }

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

        public ObservableCollection<EmergencyContact> EmergencyContactList
        {
            get
            {
                return _emergencyContactList;
            }
            set
            {
                _emergencyContactList = value;
                OnPropertyChanged("EmergencyContactList");
            }
        }

        public bool AllowEdit
        {
            get
            {
                return _allowEdit;
            }
            set
            {
                _allowEdit = value;
                OnPropertyChanged("AllowEdit");
            }
        }

        public bool ShowHomePhone
        {
            get
            {
                return _showHomePhone;
            }
            set
            {
                _showHomePhone = value;
                OnPropertyChanged("ShowHomePhone");
            }
        }

        public bool ShowWorkPhone
        {
            get
            {
                return _showWorkPhone;
            }
            set
            {
                _showWorkPhone = value;
                OnPropertyChanged("ShowWorkPhone");
            }
        }

        public bool ShowOtherPhone
        {
            get
            {
                return _showOtherPhone;
            }
            set
            {
                _showOtherPhone = value;
                OnPropertyChanged("ShowOtherPhone");
            }
        }

        public ICommand AddCommand { get; protected set; }
        public ICommand EditCommand { get; protected set; }
        public ICommand DeleteCommand { get; protected set; }
    }
}
