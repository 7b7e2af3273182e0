/*
 * Backs the screen for adding or editing one emergency contact. LoadData must run first: it copies
 * the contact's values into the bindable properties, sets each label from the server field list
 * and decides which phone inputs appear. The view binds to these properties and commands.
 * SaveCommand copies the edited values back into a contact object and sends it with
 * App.Context.SaveMyEmergencyContact. It reports the outcome through MessagingCenter instead of
 * closing the page. Whether Save can be pressed is held in IsSaveEnabled, which only
 * CheckIsSaveButtonEnabled recomputes.
 */
using FenteRio.Data.Models.Base.EmergencyContactModel;
using FenteRio.Data.Models.EmergencyContactModel;
using PortableResources.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class EmergencyContactEditViewModel : BaseViewModel
    {
        /// <summary>
        /// These fields come in pairs: each ...Field holds the label shown for an input, and the
        /// plain one holds the value being edited. All start as empty strings, so a new contact
        /// begins blank and Save starts disabled.
        /// </summary>
        private string _nameField = "";
        private string _name = "";
        private string _relationshipField = "";
        private string _relationship = "";
        private string _homePhoneField = "";
        private string _homePhone = "";
        private string _workPhoneField = "";
        private string _workPhone = "";
        private string _otherPhoneField = "";
        private string _otherPhone = "";
        private bool _isSaveEnabled;

        /// <summary>
        /// These flags set the visibility of the three optional phone inputs; name and relationship
        /// have no such flag here.
        /// </summary>
        private bool _showHomePhone;
        private bool _showWorkPhone;
        private bool _showOtherPhone;

        private string _MenuTitle;
        /// <summary>
        /// Holds the contact being edited, or null when adding; Save creates a new EmergencyContact
        /// in that case.
        /// </summary>
        private EmergencyContact _emergencyContact;

        public EmergencyContactEditViewModel(INavigation navigation)
        {
            try
            {
                _navigation = navigation;

                // Both the tap command and Cancel just leave the page; nothing entered is kept.
                OnTapCommand = new Command(async () =>
                {
                    await _navigation.PopAsync();
                });

                CancelCommand = new Command(async () =>
                {
                    await _navigation.PopAsync();
                });

                // Save leaves the page open; whoever subscribes to the sent message decides what
                // follows.
                SaveCommand = new Command(async () =>
                {
                    IsBusy = true;

                    if (_emergencyContact == null)
                        _emergencyContact = new EmergencyContact();

                    // An existing contact is written in place, so any other holder of this same
                    // instance, such as the list that passed it in, sees the new values as soon as
                    // these lines run, before the server answers.
                    _emergencyContact.Name = Name;
                    _emergencyContact.Relationship = Relationship;
                    _emergencyContact.HomePhone = HomePhone;
                    _emergencyContact.WorkPhone = WorkPhone;
                    _emergencyContact.OtherPhone = OtherPhone;

                    var result = await App.Context.SaveMyEmergencyContact(_emergencyContact);

                    // Any error code other than None counts as failure. Subscribers must listen
                    // with EmergencyContactEditViewModel as sender for "SaveSuccess" or
                    // "SaveError".
                    string Message = result._errorCode == FenteRio.Data.Enumerations.ErrorCodes.None ? "SaveSuccess" : "SaveError";

                    MessagingCenter.Send(this, Message);
                    IsBusy = false;
                });
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Prepares the screen. Pass null as the contact to add a new one, along with the field
        /// list the server sent with the contact list.
        /// </summary>
        public void LoadData(EmergencyContact emergencyContact, List<EmergencyContactField> fieldList)
        {
            try
            {
                _emergencyContact = emergencyContact;

                // When adding, the values are left as they are, which on a fresh instance means
                // empty.
                if (emergencyContact != null)
                {
                    Name = emergencyContact.Name;
                    Relationship = emergencyContact.Relationship;
                    HomePhone = emergencyContact.HomePhone;
                    WorkPhone = emergencyContact.WorkPhone;
                    OtherPhone = emergencyContact.OtherPhone;
                }

                // Each input is looked up by its server key. SingleOrDefault returns null when a
                // key is missing and throws when a key appears twice or fieldList is null; a throw
                // lands in the catch below and leaves the later labels and flags unset.
                EmergencyContactField nameField = fieldList.SingleOrDefault(x => x.Name == "EConName");
                EmergencyContactField relationshipField = fieldList.SingleOrDefault(x => x.Name == "EConRealtn");
                EmergencyContactField homeponeField = fieldList.SingleOrDefault(x => x.Name == "EConHPhone");
                EmergencyContactField workphoneField = fieldList.SingleOrDefault(x => x.Name == "EConWPhone");
                EmergencyContactField otherphoneField = fieldList.SingleOrDefault(x => x.Name == "OtherPhone");

                // A label falls back to the app's localized text when the server sends none or
                // sends the plain English default; any other server text is shown as sent. For
                // example, "Home Phone" becomes AppResources.HomePhone, while "Mobile" stays
                // "Mobile".
                NameField = nameField?.Text;
                if (NameField == null || NameField == "Name")
                    NameField = AppResources.Name;

                RelationshipField = relationshipField?.Text;
                if (RelationshipField == null || RelationshipField == "Relationship")
                    RelationshipField = AppResources.Relationship;

                HomePhoneField = homeponeField?.Text;
                if (HomePhoneField == null || HomePhoneField == "Home Phone")
                    HomePhoneField = AppResources.HomePhone;

                WorkPhoneField = workphoneField?.Text;
                if (WorkPhoneField == null || WorkPhoneField == "Work Phone")
                    WorkPhoneField = AppResources.WorkPhone;

                OtherPhoneField = otherphoneField?.Text;
                if (OtherPhoneField == null || OtherPhoneField == "Other Phone")
                    OtherPhoneField = AppResources.OtherPhone;

                // A phone input is shown only when the server listed its field, using the same
                // keys the list screen checks.
                ShowHomePhone = homeponeField != null;
                ShowWorkPhone = workphoneField != null;
                ShowOtherPhone = otherphoneField != null;
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Save is enabled when both name and relationship differ from the empty string. The Name
        /// and Relationship setters don't call this method, so it has to be called after edits for
        /// the flag to follow them.
        /// </summary>
        public void CheckIsSaveButtonEnabled()
        {
            IsSaveEnabled = Name != "" && Relationship != "";
        }

        public string NameField
        {
            get
            {
                return _nameField;
            }
            set
            {
                _nameField = value;
                OnPropertyChanged("NameField");
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string RelationshipField
        {
            get
            {
                return _relationshipField;
            }
            set
            {
                _relationshipField = value;
                OnPropertyChanged("RelationshipField");
            }
        }

        public string Relationship
        {
            get
            {
                return _relationship;
            }
            set
            {
                _relationship = value;
                OnPropertyChanged("Relationship");
            }
        }

        public string HomePhoneField
        {
            get
            {
                return _homePhoneField;
            }
            set
            {
                _homePhoneField = value;
                OnPropertyChanged("HomePhoneField");
            }
        }

        public string HomePhone
        {
            get
            {
                return _homePhone;
            }
            set
            {
                _homePhone = value;
                OnPropertyChanged("HomePhone");
            }
        }

        public string WorkPhoneField
        {
            get
            {
                return _workPhoneField;
            }
            set
            {
                _workPhoneField = value;
                OnPropertyChanged("WorkPhoneField");
            }
        }

        public string WorkPhone
        {
            get
            {
                return _workPhone;
            }
            set
            {
                _workPhone = value;
                OnPropertyChanged("WorkPhone");
            }
        }

        public string OtherPhoneField
        {
            get
            {
                return _otherPhoneField;
            }
            set
            {
                _otherPhoneField = value;
                OnPropertyChanged("OtherPhoneField");
            }
        }

        public string OtherPhone
        {
            get
            {
                return _otherPhone;
            }
            set
            {
                _otherPhone = value;
                OnPropertyChanged("OtherPhone");
            }
        }

        public bool IsSaveEnabled
        {
            get
            {
                return _isSaveEnabled;
            }
            set
            {
                _isSaveEnabled = value;
                OnPropertyChanged("IsSaveEnabled");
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

        public ICommand OnTapCommand { get; protected set; }
        public ICommand SaveCommand { get; protected set; }
        public ICommand CancelCommand { get; protected set; }
    }
}
