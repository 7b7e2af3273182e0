/*
 * Backs an editable personal-information screen. LoadData fetches the record and its field
 * configuration from App.Context. InitializeListView builds one list row per configured field,
 * with labels only, and PopulateFields then gives each row its value, control kind and picker
 * choices from the record. ChangeAction unlocks editing, CancelAction refills the rows from the
 * stored response, and SaveAction turns the rows back into a data object, posts it with the stored
 * data and any phone-type label changes, then reloads. The stored response and the three
 * ogCustomField texts are shared state: population writes them and cancel and save read them, so
 * both use what the last successful LoadData applied.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using FenteRio.Data.Models.PersonalInformationModel;
using PortableResources.Resources;
using static CommonUI.Controls.RensaLio;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// View model for the page. Each property setter stores the value and then calls the base
    /// class's OnPropertyChanged without comparing against the old value.
    /// </summary>
    public class PersonalInfoViewModel : BaseViewModel
    {
        /// <summary>
        /// Phone-type label texts for the PhoneNbr1, PhoneNbr2 and PhoneNbr3 rows, written by
        /// PopulateFields. SaveAction compares them with the picker's current description to decide
        /// which label changes to send. They start empty, so with no PhoneNbr rows both sides stay
        /// empty and no change is reported.
        /// </summary>
        private string _ogCustomField1Text = "";
        private string _ogCustomField2Text = "";
        private string _ogCustomField3Text = "";

        /// <summary>
        /// Rows shown in the list, in the order of the configuration's field list. This class
        /// assigns it only while it is still null, and later loads update the rows in place, so
        /// picker sources and selections on each item are kept across reloads.
        /// </summary>
        private ObservableCollection<PersonalInformationListItem> _fieldList;
        public ObservableCollection<PersonalInformationListItem> FieldList
        {
            get => _fieldList;
            set { _fieldList = value; OnPropertyChanged(); }
        }
        
        /// <summary>
        /// True while the page only shows data. LoadData and CancelAction set it and ChangeAction
        /// clears it.
        /// </summary>
        private bool _isReadOnly;
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set { _isReadOnly = value; OnPropertyChanged(); }
        }
        
        /// <summary>
        /// Copied from the configuration's AllowEdit flag on each load that returns data; nothing
        /// in this class reads it.
        /// </summary>
        private bool _allowEdit;
        public bool AllowEdit
        {
            get => _allowEdit;
            set { _allowEdit = value; OnPropertyChanged(); }
        }
        
        /// <summary>
        /// Set true by InitializeListView when no row is required, set false by ChangeAction, and
        /// otherwise recomputed by CheckIsSaveButtonEnabled.
        /// </summary>
        private bool _isSaveEnabled;
        public bool IsSaveEnabled
        {
            get => _isSaveEnabled;
            set { _isSaveEnabled = value; OnPropertyChanged(); }
        }
        
        /// <summary>
        /// The last response applied by LoadData. CancelAction repopulates the rows from it, and
        /// SaveAction sends its Data as OriginalData.
        /// </summary>
        private PersonalInformationResponse _ogPersonalInfo;
        public PersonalInformationResponse ogPersonalInfo
        {
            get => _ogPersonalInfo;
            set { _ogPersonalInfo = value;  OnPropertyChanged(); }
        }

        public string ogCustomField1Text
        {
            get => _ogCustomField1Text;
            set { _ogCustomField1Text = value; OnPropertyChanged(); }
        }

        public string ogCustomField2Text
        {
            get => _ogCustomField2Text;
            set { _ogCustomField2Text = value; OnPropertyChanged(); }
        }

        public string ogCustomField3Text
        {
            get => _ogCustomField3Text;
            set { _ogCustomField3Text = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Exposed for binding; nothing in this class sets it.
        /// </summary>
        string _MenuTitle;
        public string MenuTitle
        {
            get => _MenuTitle;
            set { _MenuTitle = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Assigned in the constructor, which defines what each command does.
        /// </summary>
        public Command ChangeAction { get; set; }
        public Command CancelAction { get; set; }
        public Command SaveAction { get; set; }

        /// <summary>
        /// One row of the list. FieldName is the configuration key that selects the switch cases in
        /// PopulateFields and SaveAction, and FieldText is the shown label. PopulateFields sets
        /// exactly one of IsTextControl, IsDateControl or IsOptionControl to choose the editor, and
        /// IsCustomField may be set alongside IsTextControl for phone rows.
        /// </summary>
        public class PersonalInformationListItem : INotifyPropertyChanged
        {
            /// <summary>
            /// True for rows whose FieldName starts with PhoneNbr; those rows also carry a
            /// phone-type picker in CustomFieldItemSource.
            /// </summary>
            private bool _isCustomField;
            public bool IsCustomField
            {
                get => _isCustomField;
                set { _isCustomField = value; OnPropertyChanged(); }
            }
            
            private bool _isTextControl;
            public bool IsTextControl
            {
                get => _isTextControl;
                set { _isTextControl = value; OnPropertyChanged(); }
            }
            
            private bool _isDateControl;
            public bool IsDateControl
            {
                get => _isDateControl;
                set { _isDateControl = value; OnPropertyChanged(); }
            }
            
            private bool _isOptionControl;
            public bool IsOptionControl
            {
                get => _isOptionControl;
                set { _isOptionControl = value; OnPropertyChanged(); }
            }
            
            /// <summary>
            /// Choices for option rows. PopulateFields builds it once with a blank item at index 0,
            /// and that item is the fallback selection when the stored text matches nothing.
            /// </summary>
            private ObservableCollection<PickerItem> _optionItemSource;
            public ObservableCollection<PickerItem> OptionItemSource
            {
                get => _optionItemSource;
                set { _optionItemSource = value; OnPropertyChanged(); }
            }
            
            /// <summary>
            /// For option rows SaveAction reads this instead of FieldValue. It sends the
            /// Description, or for SmokerFlag it maps the ID to Y or N.
            /// </summary>
            private PickerItem _selectedOption;
            public PickerItem SelectedOption
            {
                get => _selectedOption;
                set { _selectedOption = value; OnPropertyChanged(); }
            }

            /// <summary>
            /// Phone-type choices for PhoneNbr rows, with a blank item first.
            /// </summary>
            private ObservableCollection<PickerItem> _customFieldItemSource;
            public ObservableCollection<PickerItem> CustomFieldItemSource
            {
                get => _customFieldItemSource;
                set { _customFieldItemSource = value; OnPropertyChanged(); }
            }

            /// <summary>
            /// Its Description is the new label text that SaveAction compares with
            /// ogCustomField1Text, ogCustomField2Text or ogCustomField3Text.
            /// </summary>
            private PickerItem _selectedCustomField;
            public PickerItem SelectedCustomField
            {
                get => _selectedCustomField;
                set { _selectedCustomField = value; OnPropertyChanged(); }
            }
            
            /// <summary>
            /// Used by the BirthDate row instead of FieldValue. SaveAction sends it, and
            /// CheckIsSaveButtonEnabled treats null as missing.
            /// </summary>
            private DateTime? _selectedDate;
            public DateTime? SelectedDate
            {
                get => _selectedDate;
                set { _selectedDate = value; OnPropertyChanged(); }
            }

            /// <summary>
            /// Configuration key such as FirstName or PhoneNbr1. Every check in this file matches
            /// it with an exact, case-sensitive string comparison.
            /// </summary>
            private string _fieldName;
            public string FieldName
            {
                get => _fieldName;
                set { _fieldName = value; OnPropertyChanged(); }
            }
            
            /// <summary>
            /// Shown label. InitializeListView takes it from the configuration, and PopulateFields
            /// may replace known English labels with localized resources.
            /// </summary>
            private string _fieldText;
            public string FieldText
            {
                get => _fieldText;
                set { _fieldText = value; OnPropertyChanged(); }
            }
            
            /// <summary>
            /// Text value of the row. For BirthDate it holds the formatted date and for option rows
            /// the stored text used to pick SelectedOption, but SaveAction reads neither of those
            /// from here.
            /// </summary>
            private string _fieldValue;
            public string FieldValue
            {
                get => _fieldValue;
                set { _fieldValue = value; OnPropertyChanged(); }
            }
            
            /// <summary>
            /// Set for FirstName, LastName and BirthDate; InitializeListView uses it to decide the
            /// starting save state.
            /// </summary>
            private bool _isRequired;
            public bool IsRequired
            {
                get => _isRequired;
                set { _isRequired = value; OnPropertyChanged(); }
            }
            
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// CallerMemberName fills in the calling property's name, so the setters call this with
            /// no argument. The handler is copied to a local first, so a subscriber removed between
            /// the null check and the call cannot cause a null invocation.
            /// </summary>
            protected void OnPropertyChanged([CallerMemberName]string propertyName = null)
            {
                var handler = PropertyChanged;
                if (handler != null)
                    handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Stores the navigation object and wires the three commands. It loads nothing, so
        /// FieldList stays null until LoadData runs.
        /// </summary>
        public PersonalInfoViewModel(INavigation navigation)
        {
            _navigation = navigation;

            // Unlocks editing and disables saving until CheckIsSaveButtonEnabled next runs, so the
            // button stays off even when all required values are present.
            ChangeAction = new Command(() => {
                IsReadOnly = false;
                IsSaveEnabled = false;
            });
            
            // Throws away edits by refilling every row from the response stored by the last load,
            // then returns to read-only. Existing picker sources are reused because PopulateFields
            // only builds them while they are null.
            CancelAction = new Command(() => {
                PopulateFields(ogPersonalInfo);
                IsReadOnly = true;
            });
            
            // Builds a post from the rows, sends it, and on success reloads through LoadData,
            // which also clears IsBusy and sets read-only again. On a false result or an exception
            // from the call, IsBusy is cleared here and SaveError is sent.
            SaveAction = new Command(async () => {
                // Cleared by LoadData on success, or directly in the failure branches below.
                IsBusy = true;

                var request = new PersonalInformationPost();
                var newInfo = new PersonalInformationData();

                // Receive the phone-type descriptions picked for the three phone rows. They stay
                // empty when a row is absent, which then matches the empty starting label text.
                var ogCF1 = "";
                var ogCF2 = "";
                var ogCF3 = "";
                
                //prepare a new PersonalInformationData object with the data
                foreach (var field in FieldList)
                {
                    // Only text rows use this value. Date and option rows are read from
                    // SelectedDate and SelectedOption below.
                    var value = field.FieldValue;
                    
                    // Rows whose name matches no case are skipped, so no property of newInfo is
                    // set for them here.
                    switch(field.FieldName)
                    {
                        case "FirstName": 
                            newInfo.FirstName = value;
                            break;
                        
                        case "MiddleName": 
                            newInfo.MiddleName = value;
                            break;
                        
                        case "LastName": 
                            newInfo.LastName = value;
                            break;
                        
                        case "NickName": 
                            newInfo.NickName = value;
                            break;
                        
                        case "PreviousName": 
                            newInfo.PreviousName = value;
                            break;
                        
                        //for date fields, get the date from the "SelectedDate"
                        case "BirthDate": 
                            // Copies the nullable date, so a cleared picker sends no birth date.
                            if (field.SelectedDate == null)
                                newInfo.BirthDate = null;
                            else
                                newInfo.BirthDate = field.SelectedDate.Value;
                            break;
                        
                        //for the option fields, take the selected option's description 
                        case "Sex":
                            // Sends the selected item's Description: the localized Male or Female
                            // text, or an empty string for the blank item.
                            newInfo.Sex = field.SelectedOption.Description;
                            break;
                        
                        // Round trip example: a stored Smoker of Y becomes AppResources.Yes in
                        // PopulateFields, which selects item ID 1, and that ID is sent back here
                        // as Y. The blank item, ID 0, sends its empty Description.
                        case "SmokerFlag":
                            
                            //for Smoker Flag, the value must be "Y" or "N"
                            //also, in the picker, they are represented with 1 or 2. So that complicates this more
                            if (field.SelectedOption.ID == 1)
                                newInfo.Smoker = "Y";
                            else if (field.SelectedOption.ID == 2)
                                newInfo.Smoker = "N";
                            else
                                newInfo.Smoker = field.SelectedOption.Description;
                            break;
                        
                        // Marital status and country send the Description as shown. Marital-status
                        // descriptions are localized resources, while country descriptions are
                        // fixed English strings.
                        case "MarStatus": 
                            newInfo.MaritalStatus = field.SelectedOption.Description;
                            break;
                        
                        case "EmpCntry": 
                            newInfo.Country = field.SelectedOption.Description;
                            break;
                        
                        case "EmpAddr1": 
                            newInfo.StreetLine1 = value;
                            break;
                        
                        case "EmpAddr2": 
                            newInfo.StreetLine2 = value;
                            break;
                        
                        case "EmpCity": 
                            newInfo.City = value;
                            break;
                        
                        case "EmpState": 
                            newInfo.StateProvince = value;
                            break;
                        
                        case "EmpZipCode": 
                            newInfo.ZipPostalCode = value;
                            break;
                        
                        case "EmpHPhone": 
                            newInfo.HomePhone = value;
                            break;
                        
                        case "EmpWPhone": 
                            newInfo.WorkPhone = value;
                            break;
                        
                        case "Email": 
                            newInfo.Email1 = value;
                            break;
                        
                        case "Email2": 
                            newInfo.Email2 = value;
                            break;
                        
                        // For each phone row, the number goes to its custom field. The picked
                        // phone type is not stored in newInfo; it is kept aside for the label
                        // comparison below.
                        case "PhoneNbr1": 
                            newInfo.CustomField1 = value;
                            ogCF1 = field.SelectedCustomField.Description;
                            break;
                        
                        case "PhoneNbr2": 
                            newInfo.CustomField2 = value;
                            ogCF2 = field.SelectedCustomField.Description;
                            break;
                        
                        case "PhoneNbr3": 
                            newInfo.CustomField3 = value;
                            ogCF3 = field.SelectedCustomField.Description;
                            break;
                    }
                }

                // OriginalData is the Data of the response stored by the last successful LoadData,
                // so the post carries both the old and the new values.
                request.OriginalData = ogPersonalInfo.Data;
                request.NewData = newInfo;

                var customFieldTextChangedList = new List<FenteRio.Data.Models.Base.PersonalInformationModel.CustomFieldTextChanged>();
                
                // A label change is sent only when the picked type differs from the text
                // PopulateFields derived. Example: a row labelled Cell gets ogCustomField1Text =
                // AppResources.Cell. If the user then picks Fax, ogCF1 becomes AppResources.Fax
                // and one entry with that old and new text is added. The comparison is ordinal and
                // case-sensitive.
                if (ogCustomField1Text != ogCF1)
                {
                    var customField1Change = new CustomFieldTextChanged();
                    customField1Change.FieldName = "PhoneNbr1";
                    customField1Change.OriginalFieldText = ogCustomField1Text;
                    customField1Change.NewFieldText = ogCF1;
                    customFieldTextChangedList.Add(customField1Change);
                }

                // Same check for the second phone row.
                if (ogCustomField2Text != ogCF2)
                {
                    var customField2Change = new CustomFieldTextChanged();
                    customField2Change.FieldName = "PhoneNbr2";
                    customField2Change.OriginalFieldText = ogCustomField2Text;
                    customField2Change.NewFieldText = ogCF2;
                    customFieldTextChangedList.Add(customField2Change);
                }
                
                // Same check for the third phone row.
                if (ogCustomField3Text != ogCF3)
                {
                    var customField3Change = new CustomFieldTextChanged();
                    customField3Change.FieldName = "PhoneNbr3";
                    customField3Change.OriginalFieldText = ogCustomField3Text;
                    customField3Change.NewFieldText = ogCF3;
                    customFieldTextChangedList.Add(customField3Change);
                }

                // Always set, to an empty list when no phone type changed.
                request.CustomFieldTextChangedList = customFieldTextChangedList;
                
                try
                {
                // Awaited inside try, so an exception from the call is handled by the catch below.
                var response = await App.Context.SavePersonalInformation(request);

                // Data is a boolean result, and true means saved. LoadData then refreshes the rows
                // and ogPersonalInfo and resets IsBusy. Only after it finishes is SaveSuccess sent
                // through MessagingCenter with this view model as sender.
                if (response.Data)
                {
                    //it worked, reload the page
                    await LoadData();
                    
                    //send a message on completion
                    MessagingCenter.Send(this, "SaveSuccess");
                }
                else
                {
                    // Nothing reloads on this path, so the rows keep the user's edits and the page
                    // stays editable.
                    IsBusy = false;
                    MessagingCenter.Send(this, "SaveError");
                }
                }
                catch (Exception ex)
                {
                    // An exception from the save call or the reload ends here with the same
                    // SaveError message as a false result.
                    IsBusy = false;
                    PostError(ex);
                    MessagingCenter.Send(this, "SaveError");
                }
             });
        }

        /// <summary>
        /// Loads the data. public so the Page can call it
        /// </summary>
        /// <returns>The data.</returns>
        public async Task LoadData()
        {
            // Exceptions from the service call or from applying the response land in the catch. It
            // shows the generic error and passes the exception to PostError.
            try
            { 
                IsBusy = true;
                
                // A reload always returns to read-only mode, including after a save.
                IsReadOnly = true;
                
                //call the web service
                var response = await App.Context.GetPersonalInformation();

                //check for errors
                if (response._errorCode == FenteRio.Data.Enumerations.ErrorCodes.Success)
                {
                    //no errors, populate the data
                    var _personalInfo = new PersonalInformationResponse();
                    // If Data is null, or the error code is anything but Success, nothing changes
                    // apart from IsBusy and no message is shown.
                    _personalInfo = response.Data;

                    if (_personalInfo != null)
                    {
                        // Read from Config, so a response with Data must also carry Config.
                        AllowEdit = _personalInfo.Config.AllowEdit;
                        
                        // Order matters: InitializeListView must run first because PopulateFields
                        // iterates FieldList, which is null until the first initialization.
                        InitializeListView(_personalInfo);

                        PopulateFields(_personalInfo);
                        
                        // Stored only after population, so CancelAction and SaveAction use the
                        // response the rows now show.
                        ogPersonalInfo = _personalInfo;
                    }
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }
 
        /// <summary>
        /// Initializes the ListView and populates it with fields. If the list has already been populated,
        /// then it updates the labels of the fields
        /// </summary>
        /// <param name="personalInfo">Personal info.</param>
        private void InitializeListView(PersonalInformationResponse personalInfo)
        {
            // A failure here, such as duplicate names in the configuration making SingleOrDefault
            // throw, shows the generic error, and LoadData still goes on to PopulateFields.
            try
            {
            
                //if the FieldList is null, then initialize it
                if (FieldList == null)
                {
                    // First load: one row per configured field in configuration order, excluding
                    // SSN.
                    var list = new List<PersonalInformationListItem>();
                
                    foreach (var field in personalInfo.Config.FieldList)
                    {
                        //there will be a button at the end of the list instead
                        if (field.Name != "SSN")
                        {
                            // Only FieldName, FieldText and IsRequired are set here; values,
                            // control kinds and pickers are left to PopulateFields.
                            var listItem = new PersonalInformationListItem()
                            { 
                                FieldName = field.Name, 
                                FieldText = field.Text, 
                                IsRequired = field.Name == "FirstName" || field.Name == "LastName" || field.Name == "BirthDate" 
                            };

                            list.Add(listItem);
                        }
                    }

                    // Assigning a new collection raises one FieldList change; later loads never
                    // replace it.
                    FieldList = new ObservableCollection<PersonalInformationListItem>(list);

                    //if there are no required fields, the save button can be enabled
                    if (FieldList.Count(x => x.IsRequired) == 0)
                        IsSaveEnabled = true;
                }
            
                //if the list has already been populated, then use the existing list and update its labels
                //need to do this in case the user changes the display language after the app has
                //already been loaded.
                else
                {
                    // Later loads only refresh labels. Rows keep their order and state, fields
                    // added to the configuration afterwards get no row, and rows missing from it
                    // keep their old label.
                    foreach (var field in FieldList)
                    {
                        // SingleOrDefault throws if two configuration entries share a name, and
                        // the catch below turns that into the generic error.
                        var fieldObj = personalInfo.Config.FieldList.SingleOrDefault(x => x.Name == field.FieldName);
                        
                        if (fieldObj != null)
                        {
                            // Assigns only on a real change, so unchanged labels raise no
                            // notification.
                            if (fieldObj.Text != field.FieldText)
                                field.FieldText = fieldObj.Text;
                        }
                    } 
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Fills every row from personalInfo.Data, in this order per row: value, label translation,
        /// control kind, picker selection. FieldList must already be set. An exception stops the
        /// loop, leaves later rows with their previous content, and shows the generic error.
        /// </summary>
        private void PopulateFields(PersonalInformationResponse personalInfo)
        {
            try
            {
                //populate the fields with the data
                foreach (var field in FieldList)
                {
                    // Starts empty, so a name the switch does not handle gets an empty value.
                    var value = "";
                    // Each case takes the value from Data. When the label still equals a known
                    // English default, it swaps in the localized resource; labels the
                    // configuration gave in any other form are left alone.
                    switch(field.FieldName)
                    {
                        case "FirstName": 
                            value = personalInfo.Data.FirstName;
                            
                            //if user changed language, need to change the labels
                            if (field.FieldText == "First Name")
                                field.FieldText = AppResources.FirstName;
                            break;
                        
                        case "MiddleName": 
                            value = personalInfo.Data.MiddleName;
                            if (field.FieldText == "Middle Name")
                                field.FieldText = AppResources.MiddleName;
                            break;
                        
                        case "LastName": 
                            value = personalInfo.Data.LastName;
                            if (field.FieldText == "Last Name")
                                field.FieldText = AppResources.LastName;
                            break;
                        
                        case "NickName": 
                            value = personalInfo.Data.NickName;
                            if (field.FieldText == "Nickname")
                                field.FieldText = AppResources.Nickname;
                            break;
                        
                        case "PreviousName": 
                            value = personalInfo.Data.PreviousName;
                            if (field.FieldText == "Previous Name")
                                field.FieldText = AppResources.PreviousName;
                            break;
                        
                        case "BirthDate":
                            // Formats with MM/dd/yyyy, so month and day are zero-padded to two
                            // digits and the year to four. The slash is replaced by the current
                            // culture's date separator. A null date gives an empty string.
                            value = personalInfo.Data.BirthDate == null ? "" : personalInfo.Data.BirthDate.Value.ToString("MM/dd/yyyy");
                            if (field.FieldText == "Birth Date")
                                field.FieldText = AppResources.BirthDate;
                            break;
                        
                        case "Sex":
                            // Null becomes empty, so the ToLower match in the Sex picker block
                            // below never gets null. The same fallback is used for smoker, marital
                            // status and country.
                            value = personalInfo.Data.Sex ?? "";
                            // The English label Sex is replaced by the Gender resource.
                            if (field.FieldText == "Sex")
                                field.FieldText = AppResources.Gender;
                            break;
                        
                        case "SmokerFlag":
                            // Maps a stored Y or N to the localized Yes or No text so it matches
                            // the Smoker picker's items. Any other stored value is kept as it is;
                            // unless it equals a description, the blank item is selected.
                            if (personalInfo.Data.Smoker == "Y")
                                value = AppResources.Yes;
                            else if (personalInfo.Data.Smoker == "N")
                                value = AppResources.No;
                             else
                                 value = personalInfo.Data.Smoker ?? "";
                            if (field.FieldText == "Smoker")
                                field.FieldText = AppResources.Smoker;
                            break;
                        
                        case "MarStatus": 
                            value = personalInfo.Data.MaritalStatus ?? "";
                            if (field.FieldText == "Marital Status")
                                field.FieldText = AppResources.MaritalStatus;
                            break;
                        
                        case "EmpCntry": 
                            value = personalInfo.Data.Country ?? "";
                            if (field.FieldText == "Country")
                                field.FieldText = AppResources.Country;
                            break;
                        
                        case "EmpAddr1": 
                            // Text fields are copied without a null fallback; their values are
                            // never passed to ToLower.
                            value = personalInfo.Data.StreetLine1;
                            if (field.FieldText == "Street (Line 1)")
                                field.FieldText = AppResources.Street1;
                            break;
                        
                        case "EmpAddr2": 
                            value = personalInfo.Data.StreetLine2;
                            if (field.FieldText == "Street (Line 2)")
                                field.FieldText = AppResources.Street2;
                            break;
                        
                        case "EmpCity": 
                            value = personalInfo.Data.City;
                            if (field.FieldText == "City")
                                field.FieldText = AppResources.City;
                            break;
                        
                        case "EmpState": 
                            value = personalInfo.Data.StateProvince;
                            if (field.FieldText == "State/Province")
                                field.FieldText = AppResources.State_Province;
                            break;
                        
                        case "EmpZipCode": 
                            value = personalInfo.Data.ZipPostalCode;
                            if (field.FieldText == "Zip/Postal Code")
                                field.FieldText = AppResources.ZipPostalCode;
                            break;
                        
                        case "EmpHPhone": 
                            value = personalInfo.Data.HomePhone;
                            if (field.FieldText == "Home Phone")
                                field.FieldText = AppResources.HomePhone;
                            break;
                        
                        case "EmpWPhone": 
                            value = personalInfo.Data.WorkPhone;
                            if (field.FieldText == "Work Phone")
                                field.FieldText = AppResources.WorkPhone;
                            break;
                        
                        case "Email": 
                            value = personalInfo.Data.Email1;
                            if (field.FieldText == "Work Email")
                                field.FieldText = AppResources.WorkEmail;
                            break;
                        
                        case "Email2": 
                            value = personalInfo.Data.Email2;
                            if (field.FieldText == "Other Email")
                                field.FieldText = AppResources.OtherEmail;
                            break;
                        
                        case "PhoneNbr1":
                            // Phone rows keep their label. Instead, the label text becomes
                            // ogCustomField1Text: translated when it is one of five known English
                            // phone types and copied unchanged otherwise. That text later selects
                            // the phone-type picker item.
                            value = personalInfo.Data.CustomField1;

                            // Example: a label of Pager yields AppResources.Pager, which matches
                            // picker item ID 4. A label of Hotel is not listed here, so it is
                            // copied and matches item ID 2 only if it equals the localized Hotel
                            // text, ignoring case.
                            switch (field.FieldText)
                            {
                                case "Cell":
                                    ogCustomField1Text = AppResources.Cell;
                                    break;
                                case "Pager":
                                    ogCustomField1Text = AppResources.Pager;
                                    break;
                                case "Fax":
                                    ogCustomField1Text = AppResources.Fax;
                                    break;
                                case "Mobile":
                                    ogCustomField1Text = AppResources.Mobile;
                                    break;
                                case "2nd Home":
                                    ogCustomField1Text = AppResources.SecondHome;
                                    break;
                                default:
                                    ogCustomField1Text = field.FieldText;
                                    break;
                            }    
                            
                            break;
                        
                        case "PhoneNbr2": 
                            // Same mapping for the second phone row.
                            value = personalInfo.Data.CustomField2;
                            switch (field.FieldText)
                            {
                                case "Cell":
                                    ogCustomField2Text = AppResources.Cell;
                                    break;
                                case "Pager":
                                    ogCustomField2Text = AppResources.Pager;
                                    break;
                                case "Fax":
                                    ogCustomField2Text = AppResources.Fax;
                                    break;
                                case "Mobile":
                                    ogCustomField2Text = AppResources.Mobile;
                                    break;
                                case "2nd Home":
                                    ogCustomField2Text = AppResources.SecondHome;
                                    break;
                                default:
                                    ogCustomField2Text = field.FieldText;
                                    break;
                            }      
                            break;
                        
                        case "PhoneNbr3": 
                            // Same mapping for the third phone row.
                            value = personalInfo.Data.CustomField3;
                            switch (field.FieldText)
                            {
                                case "Cell":
                                    ogCustomField3Text = AppResources.Cell;
                                    break;
                                case "Pager":
                                    ogCustomField3Text = AppResources.Pager;
                                    break;
                                case "Fax":
                                    ogCustomField3Text = AppResources.Fax;
                                    break;
                                case "Mobile":
                                    ogCustomField3Text = AppResources.Mobile;
                                    break;
                                case "2nd Home":
                                    ogCustomField3Text = AppResources.SecondHome;
                                    break;
                                default:
                                    ogCustomField3Text = field.FieldText;
                                    break;
                            }      
                            break;
                    }
                    
                    // Assigned after the switch, so every row gets a value; a row no case handles
                    // gets an empty one.
                    field.FieldValue = value;
                    
                    // These flags are only ever set to true here, never cleared, so they depend on
                    // a row's FieldName not changing between calls.
                    if (field.FieldName.StartsWith("PhoneNbr"))
                        field.IsCustomField = true;

                    // One editor kind per row: BirthDate is a date, four names are option pickers,
                    // and all others, phone rows included, are text.
                    if (field.FieldName == "BirthDate")
                        field.IsDateControl = true;
                    else if (field.FieldName == "Sex" || 
                        field.FieldName == "SmokerFlag" || 
                        field.FieldName == "MarStatus" || 
                        field.FieldName == "EmpCntry")
                        field.IsOptionControl = true;
                    else
                        field.IsTextControl = true;

                    //populate the date picker
                    if (field.FieldName == "BirthDate")
                    {
                        // Taken from Data directly, not parsed from the formatted FieldValue.
                        field.SelectedDate = personalInfo.Data.BirthDate;
                    }
                    
                    //populate the option pickers
                    if (field.FieldName == "Sex")
                    {
                        // Built only on the first call, so later calls such as CancelAction
                        // reselect among the same item instances.
                        if (field.OptionItemSource == null)
                        {
                            var sexOptionList = new List<PickerItem>();
                            sexOptionList.Add(new PickerItem() { ID = 0, Description = "" });
                            sexOptionList.Add(new PickerItem() { ID = 1, Description = AppResources.Male });
                            sexOptionList.Add(new PickerItem() { ID = 2, Description = AppResources.Female });
                            field.OptionItemSource = new ObservableCollection<PickerItem>(sexOptionList);
                        }
                        
                        // Matches each Description against the stored value, ignoring case with
                        // the current culture's ToLower; FirstOrDefault returns the first match or
                        // null. Example: a stored male matches the Male description, and an empty
                        // value matches the blank item directly.
                        var selectedOption =
                            (from x in field.OptionItemSource let y = x.Description where y.ToLower() == field.FieldValue.ToLower() select x).FirstOrDefault();
                        
                        if (selectedOption != null)
                            field.SelectedOption = selectedOption;
                        else
                            field.SelectedOption = field.OptionItemSource[0];
                    }
                    
                    // SaveAction maps item IDs 1 and 2 to Y and N, so their order here must stay
                    // in step with that mapping.
                    if (field.FieldName == "SmokerFlag")
                    {
                        if (field.OptionItemSource == null)
                        {
                            var smokerOptionList = new List<PickerItem>();
                            smokerOptionList.Add(new PickerItem() { ID = 0, Description = "" });
                            smokerOptionList.Add(new PickerItem() { ID = 1, Description = AppResources.Yes });
                            smokerOptionList.Add(new PickerItem() { ID = 2, Description = AppResources.No });
                            field.OptionItemSource = new ObservableCollection<PickerItem>(smokerOptionList);
                        }

                        var selectedOption =
                            (from x in field.OptionItemSource let y = x.Description where y.ToLower() == field.FieldValue.ToLower() select x).FirstOrDefault();
                        
                        if (selectedOption != null)
                            field.SelectedOption = selectedOption;
                        else
                            field.SelectedOption = field.OptionItemSource[0];
                    }
                    
                    // Marital-status IDs are not read anywhere; only the Description is matched
                    // and sent.
                    if (field.FieldName == "MarStatus")
                    {
                        if (field.OptionItemSource == null)
                        {
                            var maritalStatusOptionList = new List<PickerItem>();
                            maritalStatusOptionList.Add(new PickerItem() { ID = 0, Description = "" });
                            maritalStatusOptionList.Add(new PickerItem() { ID = 1, Description = AppResources.Single });
                            maritalStatusOptionList.Add(new PickerItem() { ID = 2, Description = AppResources.SingleWithChildren });
                            maritalStatusOptionList.Add(new PickerItem() { ID = 3, Description = AppResources.Married });
                            maritalStatusOptionList.Add(new PickerItem() { ID = 4, Description = AppResources.MarriedWithChildren });
                            maritalStatusOptionList.Add(new PickerItem() { ID = 5, Description = AppResources.Divorced });
                            maritalStatusOptionList.Add(new PickerItem() { ID = 6, Description = AppResources.Separated });
                            maritalStatusOptionList.Add(new PickerItem() { ID = 7, Description = AppResources.DomesticPartner });
                            maritalStatusOptionList.Add(new PickerItem() { ID = 8, Description = AppResources.DomesticPartnerWithChildren });
                            maritalStatusOptionList.Add(new PickerItem() { ID = 9, Description = AppResources.Widower });
                            
                            field.OptionItemSource = new ObservableCollection<PickerItem>(maritalStatusOptionList);
                        }
                        
                        var selectedOption =
                            (from x in field.OptionItemSource let y = x.Description where y.ToLower() == field.FieldValue.ToLower() select x).FirstOrDefault();
                        
                        if (selectedOption != null)
                            field.SelectedOption = selectedOption;
                        else
                            field.SelectedOption = field.OptionItemSource[0];
                    }
                    
                    // Country descriptions are not localized, so the stored country must equal one
                    // of these English names, ignoring case, to be selected; otherwise the blank
                    // item is chosen. The IDs are not read anywhere.
                    if (field.FieldName == "EmpCntry")
                    {
                        if (field.OptionItemSource == null)
                        {
                            var countryOptionList = new List<PickerItem>();
                            countryOptionList.Add(new PickerItem() { ID = 0, Description = "" });
                            countryOptionList.Add(new PickerItem() { ID = 1, Description = "USA" });
                            countryOptionList.Add(new PickerItem() { ID = 2, Description = "Canada" });
                            countryOptionList.Add(new PickerItem() { ID = 3, Description = "United Kingdom" });
                            countryOptionList.Add(new PickerItem() { ID = 4, Description = "France" });
                            countryOptionList.Add(new PickerItem() { ID = 5, Description = "Afghanistan" });
                            countryOptionList.Add(new PickerItem() { ID = 6, Description = "Albania" });
                            countryOptionList.Add(new PickerItem() { ID = 7, Description = "Algeria" });
                            countryOptionList.Add(new PickerItem() { ID = 8, Description = "Andorra" });
                            countryOptionList.Add(new PickerItem() { ID = 9, Description = "Angola" });
                            countryOptionList.Add(new PickerItem() { ID = 10, Description = "Antigua and Barbuda" });
                            countryOptionList.Add(new PickerItem() { ID = 11, Description = "Argentina" });
                            countryOptionList.Add(new PickerItem() { ID = 12, Description = "Armenia" });
                            countryOptionList.Add(new PickerItem() { ID = 13, Description = "Australia" });
                            countryOptionList.Add(new PickerItem() { ID = 14, Description = "Austria" });
                            countryOptionList.Add(new PickerItem() { ID = 15, Description = "Azerbaijan" });
                            countryOptionList.Add(new PickerItem() { ID = 16, Description = "Bahamas" });
                            countryOptionList.Add(new PickerItem() { ID = 17, Description = "Bahrain" });
                            countryOptionList.Add(new PickerItem() { ID = 18, Description = "Bangladesh" });
                            countryOptionList.Add(new PickerItem() { ID = 19, Description = "Barbados" });
                            countryOptionList.Add(new PickerItem() { ID = 20, Description = "Belarus" });
                            countryOptionList.Add(new PickerItem() { ID = 21, Description = "Belgium" });
                            countryOptionList.Add(new PickerItem() { ID = 22, Description = "Belize" });
                            countryOptionList.Add(new PickerItem() { ID = 23, Description = "Benin" });
                            countryOptionList.Add(new PickerItem() { ID = 24, Description = "Bhutan" });
                            countryOptionList.Add(new PickerItem() { ID = 25, Description = "Bolivia" });
                            countryOptionList.Add(new PickerItem() { ID = 26, Description = "Bosnia and Herzegovina" });
                            countryOptionList.Add(new PickerItem() { ID = 27, Description = "Botswana" });
                            countryOptionList.Add(new PickerItem() { ID = 28, Description = "Brazil" });
                            countryOptionList.Add(new PickerItem() { ID = 29, Description = "Brunei" });
                            countryOptionList.Add(new PickerItem() { ID = 30, Description = "Bulgaria" });
                            countryOptionList.Add(new PickerItem() { ID = 31, Description = "Burkina Faso" });
                            countryOptionList.Add(new PickerItem() { ID = 32, Description = "Burundi" });
                            countryOptionList.Add(new PickerItem() { ID = 33, Description = "Cambodia" });
                            countryOptionList.Add(new PickerItem() { ID = 34, Description = "Cameroon" });
                            countryOptionList.Add(new PickerItem() { ID = 35, Description = "Cape Verde" });
                            countryOptionList.Add(new PickerItem() { ID = 36, Description = "Central African Republic" });
                            countryOptionList.Add(new PickerItem() { ID = 37, Description = "Chad" });
                            countryOptionList.Add(new PickerItem() { ID = 38, Description = "Chile" });
                            countryOptionList.Add(new PickerItem() { ID = 39, Description = "China" });
                            countryOptionList.Add(new PickerItem() { ID = 40, Description = "Colombia" });
                            countryOptionList.Add(new PickerItem() { ID = 41, Description = "Comoros" });
                            countryOptionList.Add(new PickerItem() { ID = 42, Description = "Congo (Brazzaville)" });
                            countryOptionList.Add(new PickerItem() { ID = 43, Description = "Congo, Democratic Republic of the" });
                            countryOptionList.Add(new PickerItem() { ID = 44, Description = "Costa Rica" });
                            countryOptionList.Add(new PickerItem() { ID = 45, Description = "Croatia" });
                            countryOptionList.Add(new PickerItem() { ID = 46, Description = "Cuba" });
                            countryOptionList.Add(new PickerItem() { ID = 47, Description = "Cyprus" });
                            countryOptionList.Add(new PickerItem() { ID = 48, Description = "Czech Republic" });
                            countryOptionList.Add(new PickerItem() { ID = 49, Description = "Côte d'Ivoire" });
                            countryOptionList.Add(new PickerItem() { ID = 50, Description = "Denmark" });
                            countryOptionList.Add(new PickerItem() { ID = 51, Description = "Djibouti" });
                            countryOptionList.Add(new PickerItem() { ID = 52, Description = "Dominica" });
                            countryOptionList.Add(new PickerItem() { ID = 53, Description = "Dominican Republic" });
                            countryOptionList.Add(new PickerItem() { ID = 54, Description = "East Timor (Timor Timur)" });
                            countryOptionList.Add(new PickerItem() { ID = 55, Description = "Ecuador" });
                            countryOptionList.Add(new PickerItem() { ID = 56, Description = "Egypt" });
                            countryOptionList.Add(new PickerItem() { ID = 57, Description = "El Salvador" });
                            countryOptionList.Add(new PickerItem() { ID = 58, Description = "Equatorial Guinea" });
                            countryOptionList.Add(new PickerItem() { ID = 59, Description = "Eritrea" });
                            countryOptionList.Add(new PickerItem() { ID = 60, Description = "Estonia" });
                            countryOptionList.Add(new PickerItem() { ID = 61, Description = "Ethiopia" });
                            countryOptionList.Add(new PickerItem() { ID = 62, Description = "Fiji" });
                            countryOptionList.Add(new PickerItem() { ID = 63, Description = "Finland" });
                            countryOptionList.Add(new PickerItem() { ID = 64, Description = "Gabon" });
                            countryOptionList.Add(new PickerItem() { ID = 65, Description = "Gambia, The" });
                            countryOptionList.Add(new PickerItem() { ID = 66, Description = "Georgia" });
                            countryOptionList.Add(new PickerItem() { ID = 67, Description = "Germany" });
                            countryOptionList.Add(new PickerItem() { ID = 68, Description = "Ghana" });
                            countryOptionList.Add(new PickerItem() { ID = 69, Description = "Greece" });
                            countryOptionList.Add(new PickerItem() { ID = 70, Description = "Grenada" });
                            countryOptionList.Add(new PickerItem() { ID = 71, Description = "Guatemala" });
                            countryOptionList.Add(new PickerItem() { ID = 72, Description = "Guinea" });
                            countryOptionList.Add(new PickerItem() { ID = 73, Description = "Guinea-Bissau" });
                            countryOptionList.Add(new PickerItem() { ID = 74, Description = "Guyana" });
                            countryOptionList.Add(new PickerItem() { ID = 75, Description = "Haiti" });
                            countryOptionList.Add(new PickerItem() { ID = 76, Description = "Honduras" });
                            countryOptionList.Add(new PickerItem() { ID = 77, Description = "Hungary" });
                            countryOptionList.Add(new PickerItem() { ID = 78, Description = "Iceland" });
                            countryOptionList.Add(new PickerItem() { ID = 79, Description = "India" });
                            countryOptionList.Add(new PickerItem() { ID = 80, Description = "Indonesia" });
                            countryOptionList.Add(new PickerItem() { ID = 81, Description = "Iran" });
                            countryOptionList.Add(new PickerItem() { ID = 82, Description = "Iraq" });
                            countryOptionList.Add(new PickerItem() { ID = 83, Description = "Ireland" });
                            countryOptionList.Add(new PickerItem() { ID = 84, Description = "Israel" });
                            countryOptionList.Add(new PickerItem() { ID = 85, Description = "Italy" });
                            countryOptionList.Add(new PickerItem() { ID = 86, Description = "Jamaica" });
                            countryOptionList.Add(new PickerItem() { ID = 87, Description = "Japan" });
                            countryOptionList.Add(new PickerItem() { ID = 88, Description = "Jordan" });
                            countryOptionList.Add(new PickerItem() { ID = 89, Description = "Kazakhstan" });
                            countryOptionList.Add(new PickerItem() { ID = 90, Description = "Kenya" });
                            countryOptionList.Add(new PickerItem() { ID = 91, Description = "Kiribati" });
                            countryOptionList.Add(new PickerItem() { ID = 92, Description = "Korea, North" });
                            countryOptionList.Add(new PickerItem() { ID = 93, Description = "Korea, South" });
                            countryOptionList.Add(new PickerItem() { ID = 94, Description = "Kuwait" });
                            countryOptionList.Add(new PickerItem() { ID = 95, Description = "Kyrgyzstan" });
                            countryOptionList.Add(new PickerItem() { ID = 96, Description = "Laos" });
                            countryOptionList.Add(new PickerItem() { ID = 97, Description = "Latvia" });
                            countryOptionList.Add(new PickerItem() { ID = 98, Description = "Lebanon" });
                            countryOptionList.Add(new PickerItem() { ID = 99, Description = "Lesotho" });
                            countryOptionList.Add(new PickerItem() { ID = 101, Description = "Liberia" });
                            countryOptionList.Add(new PickerItem() { ID = 102, Description = "Libya" });
                            countryOptionList.Add(new PickerItem() { ID = 103, Description = "Liechtenstein" });
                            countryOptionList.Add(new PickerItem() { ID = 104, Description = "Lithuania" });
                            countryOptionList.Add(new PickerItem() { ID = 105, Description = "Luxembourg" });
                            countryOptionList.Add(new PickerItem() { ID = 106, Description = "Macedonia, Former Yugoslav Republic of" });
                            countryOptionList.Add(new PickerItem() { ID = 107, Description = "Madagascar" });
                            countryOptionList.Add(new PickerItem() { ID = 108, Description = "Malawi" });
                            countryOptionList.Add(new PickerItem() { ID = 109, Description = "Malaysia" });
                            countryOptionList.Add(new PickerItem() { ID = 110, Description = "Maldives" });
                            countryOptionList.Add(new PickerItem() { ID = 111, Description = "Mali" });
                            countryOptionList.Add(new PickerItem() { ID = 112, Description = "Malta" });
                            countryOptionList.Add(new PickerItem() { ID = 113, Description = "Marshall Islands" });
                            countryOptionList.Add(new PickerItem() { ID = 114, Description = "Mauritania" });
                            countryOptionList.Add(new PickerItem() { ID = 115, Description = "Mauritius" });
                            countryOptionList.Add(new PickerItem() { ID = 116, Description = "Mexico" });
                            countryOptionList.Add(new PickerItem() { ID = 117, Description = "Micronesia, Federated States of" });
                            countryOptionList.Add(new PickerItem() { ID = 118, Description = "Moldova" });
                            countryOptionList.Add(new PickerItem() { ID = 119, Description = "Monaco" });
                            countryOptionList.Add(new PickerItem() { ID = 120, Description = "Mongolia" });
                            countryOptionList.Add(new PickerItem() { ID = 121, Description = "Morocco" });
                            countryOptionList.Add(new PickerItem() { ID = 122, Description = "Mozambique" });
                            countryOptionList.Add(new PickerItem() { ID = 123, Description = "Myanmar" });
                            countryOptionList.Add(new PickerItem() { ID = 124, Description = "Namibia" });
                            countryOptionList.Add(new PickerItem() { ID = 125, Description = "Nauru" });
                            countryOptionList.Add(new PickerItem() { ID = 126, Description = "Nepal" });
                            countryOptionList.Add(new PickerItem() { ID = 127, Description = "Netherlands" });
                            countryOptionList.Add(new PickerItem() { ID = 128, Description = "New Zealand" });
                            countryOptionList.Add(new PickerItem() { ID = 129, Description = "Nicaragua" });
                            countryOptionList.Add(new PickerItem() { ID = 130, Description = "Niger" });
                            countryOptionList.Add(new PickerItem() { ID = 131, Description = "Nigeria" });
                            countryOptionList.Add(new PickerItem() { ID = 132, Description = "Norway" });
                            countryOptionList.Add(new PickerItem() { ID = 133, Description = "Oman" });
                            countryOptionList.Add(new PickerItem() { ID = 134, Description = "Pakistan" });
                            countryOptionList.Add(new PickerItem() { ID = 135, Description = "Palau" });
                            countryOptionList.Add(new PickerItem() { ID = 136, Description = "Panama" });
                            countryOptionList.Add(new PickerItem() { ID = 137, Description = "Papua New Guinea" });
                            countryOptionList.Add(new PickerItem() { ID = 138, Description = "Paraguay" });
                            countryOptionList.Add(new PickerItem() { ID = 139, Description = "Peru" });
                            countryOptionList.Add(new PickerItem() { ID = 140, Description = "Philippines" });
                            countryOptionList.Add(new PickerItem() { ID = 141, Description = "Poland" });
                            countryOptionList.Add(new PickerItem() { ID = 142, Description = "Portugal" });
                            countryOptionList.Add(new PickerItem() { ID = 143, Description = "Qatar" });
                            countryOptionList.Add(new PickerItem() { ID = 144, Description = "Romania" });
                            countryOptionList.Add(new PickerItem() { ID = 145, Description = "Russia" });
                            countryOptionList.Add(new PickerItem() { ID = 146, Description = "Rwanda" });
                            countryOptionList.Add(new PickerItem() { ID = 147, Description = "Saint Kitts and Nevis" });
                            countryOptionList.Add(new PickerItem() { ID = 148, Description = "Saint Lucia" });
                            countryOptionList.Add(new PickerItem() { ID = 149, Description = "Saint Vincent and The Grenadines" });
                            countryOptionList.Add(new PickerItem() { ID = 150, Description = "Samoa" });
                            countryOptionList.Add(new PickerItem() { ID = 151, Description = "San Marino" });
                            countryOptionList.Add(new PickerItem() { ID = 152, Description = "Sao Tome and Principe" });
                            countryOptionList.Add(new PickerItem() { ID = 153, Description = "Saudi Arabia" });
                            countryOptionList.Add(new PickerItem() { ID = 154, Description = "Senegal" });
                            countryOptionList.Add(new PickerItem() { ID = 155, Description = "Seychelles" });
                            countryOptionList.Add(new PickerItem() { ID = 156, Description = "Sierra Leone" });
                            countryOptionList.Add(new PickerItem() { ID = 157, Description = "Singapore" });
                            countryOptionList.Add(new PickerItem() { ID = 158, Description = "Slovakia" });
                            countryOptionList.Add(new PickerItem() { ID = 159, Description = "Slovenia" });
                            countryOptionList.Add(new PickerItem() { ID = 160, Description = "Solomon Islands" });
                            countryOptionList.Add(new PickerItem() { ID = 161, Description = "Somalia" });
                            countryOptionList.Add(new PickerItem() { ID = 162, Description = "South Africa" });
                            countryOptionList.Add(new PickerItem() { ID = 163, Description = "Spain" });
                            countryOptionList.Add(new PickerItem() { ID = 164, Description = "Sri Lanka" });
                            countryOptionList.Add(new PickerItem() { ID = 165, Description = "Sudan" });
                            countryOptionList.Add(new PickerItem() { ID = 166, Description = "Suriname" });
                            countryOptionList.Add(new PickerItem() { ID = 167, Description = "Swaziland" });
                            countryOptionList.Add(new PickerItem() { ID = 168, Description = "Sweden" });
                            countryOptionList.Add(new PickerItem() { ID = 169, Description = "Switzerland" });
                            countryOptionList.Add(new PickerItem() { ID = 170, Description = "Syria" });
                            countryOptionList.Add(new PickerItem() { ID = 171, Description = "Taiwan" });
                            countryOptionList.Add(new PickerItem() { ID = 172, Description = "Tajikistan" });
                            countryOptionList.Add(new PickerItem() { ID = 173, Description = "Tanzania" });
                            countryOptionList.Add(new PickerItem() { ID = 174, Description = "Thailand" });
                            countryOptionList.Add(new PickerItem() { ID = 175, Description = "Togo" });
                            countryOptionList.Add(new PickerItem() { ID = 176, Description = "Tonga" });
                            countryOptionList.Add(new PickerItem() { ID = 177, Description = "Trinidad and Tobago" });
                            countryOptionList.Add(new PickerItem() { ID = 178, Description = "Tunisia" });
                            countryOptionList.Add(new PickerItem() { ID = 179, Description = "Turkey" });
                            countryOptionList.Add(new PickerItem() { ID = 180, Description = "Turkmenistan" });
                            countryOptionList.Add(new PickerItem() { ID = 181, Description = "Tuvalu" });
                            countryOptionList.Add(new PickerItem() { ID = 182, Description = "Uganda" });
                            countryOptionList.Add(new PickerItem() { ID = 183, Description = "Ukraine" });
                            countryOptionList.Add(new PickerItem() { ID = 184, Description = "United Arab Emirates" });
                            countryOptionList.Add(new PickerItem() { ID = 185, Description = "Uruguay" });
                            countryOptionList.Add(new PickerItem() { ID = 186, Description = "Uzbekistan" });
                            countryOptionList.Add(new PickerItem() { ID = 187, Description = "Vanuatu" });
                            countryOptionList.Add(new PickerItem() { ID = 188, Description = "Vatican City" });
                            countryOptionList.Add(new PickerItem() { ID = 189, Description = "Venezuela" });
                            countryOptionList.Add(new PickerItem() { ID = 190, Description = "Vietnam" });
                            countryOptionList.Add(new PickerItem() { ID = 191, Description = "Western Sahara" });
                            countryOptionList.Add(new PickerItem() { ID = 192, Description = "Yemen" });
                            countryOptionList.Add(new PickerItem() { ID = 193, Description = "Yugoslavia (Serbia and Montenegro)" });
                            countryOptionList.Add(new PickerItem() { ID = 194, Description = "Zambia" });
                            countryOptionList.Add(new PickerItem() { ID = 195, Description = "Zimbabwe" });
                            
                            field.OptionItemSource = new ObservableCollection<PickerItem>(countryOptionList);
                        }
                        
                        var selectedOption =
                            (from x in field.OptionItemSource let y = x.Description where y.ToLower() == field.FieldValue.ToLower() select x).FirstOrDefault();
                        
                        if (selectedOption != null)
                            field.SelectedOption = selectedOption;
                        else
                            field.SelectedOption = field.OptionItemSource[0];
                    }

                    // Phone rows also get a type picker. The text to match is the ogCustomField
                    // value set in the switch above, or the label for any other PhoneNbr name.
                    if (field.FieldName.StartsWith("PhoneNbr"))
                    {
                        var customFieldText = field.FieldName == "PhoneNbr1" ? ogCustomField1Text
                            : field.FieldName == "PhoneNbr2" ? ogCustomField2Text
                            : field.FieldName == "PhoneNbr3" ? ogCustomField3Text
                            : field.FieldText;

                        // Eight choices, blank first, built once per row like the option sources.
                        if (field.CustomFieldItemSource == null)
                        {
                            var phoneTypeOptionList = new List<PickerItem>();

                            phoneTypeOptionList.Add(new PickerItem() { ID = 0, Description = "" });
                            phoneTypeOptionList.Add(new PickerItem() { ID = 1, Description = AppResources.Fax });
                            phoneTypeOptionList.Add(new PickerItem() { ID = 2, Description = AppResources.Hotel });
                            phoneTypeOptionList.Add(new PickerItem() { ID = 3, Description = AppResources.AdditionalEmail });
                            phoneTypeOptionList.Add(new PickerItem() { ID = 4, Description = AppResources.Pager });
                            phoneTypeOptionList.Add(new PickerItem() { ID = 5, Description = AppResources.SecondHome });
                            phoneTypeOptionList.Add(new PickerItem() { ID = 6, Description = AppResources.Cell });
                            phoneTypeOptionList.Add(new PickerItem() { ID = 7, Description = AppResources.Mobile });

                            field.CustomFieldItemSource = new ObservableCollection<PickerItem>(phoneTypeOptionList);                                
                        }
                        
                        // customFieldText gets an empty-string fallback because the copied label
                        // may be null when the configured text was null.
                        var selectedOption =
                            (from x in field.CustomFieldItemSource let y = x.Description where y.ToLower() == (customFieldText ?? "").ToLower() select x).FirstOrDefault();
                        
                        // With no match the blank item is selected; SaveAction then sees an empty
                        // description, which differs from any non-empty ogCustomField text.
                        if (selectedOption != null)
                            field.SelectedCustomField = selectedOption;
                        else
                            field.SelectedCustomField = field.CustomFieldItemSource[0];
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported here and not rethrown, so LoadData still stores
                // ogPersonalInfo afterwards.
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }
        
        /// <summary>
        /// Checks the state of the IsSaveButtonEnabled variable and sets it appropriately
        /// </summary>
        public void CheckIsSaveButtonEnabled()
        {
            // Starts enabled and clears the flag on any failing required check, so all three
            // checks must pass; a row absent from the list counts as passing. Example: FirstName
            // filled, LastName empty and a date set gives false.
            var enabled = true;
            // SingleOrDefault throws if two rows share the name, and FieldList must already be
            // populated.
            var field = FieldList.SingleOrDefault(x => x.FieldName == "FirstName");

            if (field != null)
            {
                //if value is empty, then it needs to be disabled
                if (string.IsNullOrEmpty(field.FieldValue)) 
                    enabled = false;
            }
            
            field = FieldList.SingleOrDefault(x => x.FieldName == "LastName");

            if (field != null)
            {
                if (string.IsNullOrEmpty(field.FieldValue)) 
                    enabled = false;
            }

            field = FieldList.SingleOrDefault(x => x.FieldName == "BirthDate");

            // The birth date is checked through SelectedDate, not FieldValue, because the date
            // row's FieldValue is only the text formatted during population.
            if (field != null && field.SelectedDate == null)
                enabled = false;
            
            // Assigned once at the end, so the button changes at most once per check.
            IsSaveEnabled = enabled;
        }
    }
}
