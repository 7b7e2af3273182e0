/*
 * Shows and edits one dependent's record as a bindable list of field rows. LoadData fetches the
 * record by its ID token and keeps the response in ogDependentObj. It then calls
 * InitializeListView, which builds the rows or refreshes their labels, and then PopulateFields,
 * which fills each row's value, control kind and picker choices; the rows must exist before they
 * can be filled. SaveCommand reads the rows back into a new data object, sends it together with
 * the original data, and on success reloads or closes the page and broadcasts the result through
 * MessagingCenter. ToggleAddressFields removes the address rows, or rebuilds them from
 * ogDependentObj, depending on the same-residence answer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using FenteRio.Data.Enumerations;
using static CommonUI.Controls.RensaLio;
using PortableResources.Resources;
using System.Collections.ObjectModel;
using DependentModel = FenteRio.Data.Models.DependentModel;
using FenteRio.Data.Models.Base.DependentModel;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class DependentEditViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing list of field rows. On the first load InitializeListView replaces it with a new
        /// collection, and later loads change the existing rows in place. ToggleAddressFields adds
        /// and removes rows directly, so the view sees those changes through the collection's own
        /// notifications rather than through this setter.
        /// </summary>
        private ObservableCollection<DependentListItem> _fieldList;
        public ObservableCollection<DependentListItem> FieldList
        {
            get { return _fieldList; }
            set
            {
                _fieldList = value;
                OnPropertyChanged("FieldList");
            }
        }

        /// <summary>
        /// Within this class it is only read, by PopulateFields, to decide whether the SSN is shown
        /// masked. It must therefore be set before LoadData runs for the mask to take effect on
        /// that load.
        /// </summary>
        private bool _isReadOnly;
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                _isReadOnly = value;
                OnPropertyChanged("IsReadOnly");
            }
        }

        /// <summary>
        /// Copied from the response's Config on every successful load, so it reflects the last
        /// record fetched rather than any value a caller set earlier.
        /// </summary>
        private bool _allowEdit;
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

        /// <summary>
        /// Recomputed only by CheckIsSaveButtonEnabled. Nothing in this class calls that method, so
        /// this value changes only when a caller asks for the check.
        /// </summary>
        private bool _isSaveEnabled;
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

        /// <summary>
        /// Last successful detail response. SaveCommand reads its Data for the original values, the
        /// IdToken and the address revert, and ResetAddressField reads both its Config and its
        /// Data. Both of those dereference it, so a successful LoadData has to come first.
        /// </summary>
        private DependentResponse _ogDependentObj;
        public DependentResponse ogDependentObj
        {
            get
            {
                return _ogDependentObj;
            }
            set
            {
                _ogDependentObj = value;
                OnPropertyChanged("ogDependentObj");
            }
        }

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

        /// <summary>
        /// All three commands are created in the constructor. The protected setters let a derived
        /// view model replace them.
        /// </summary>
        public ICommand OnTapCommand { get; protected set; }
        public ICommand SaveCommand { get; protected set; }
        public ICommand CancelCommand { get; protected set; }

        /// <summary>
        /// One editable row of the form, keyed by FieldName. It raises its own PropertyChanged, so
        /// bound controls update when PopulateFields or InitializeListView change its values in
        /// place without replacing the row. The Is...Control flags tell the view which editor to
        /// show. PopulateFields sets one of them to true on each pass and never sets any of them
        /// back to false.
        /// </summary>
        public class DependentListItem : INotifyPropertyChanged
        {
            private bool _isCustomField;
            public bool IsCustomField
            {
                get
                {
                    return _isCustomField;
                }
                set
                {
                    _isCustomField = value;
                    OnPropertyChanged("IsCustomField");
                }
            }

            private bool _isTextControl;
            public bool IsTextControl
            {
                get
                {
                    return _isTextControl;
                }
                set
                {
                    _isTextControl = value;
                    OnPropertyChanged("IsTextControl");
                }
            }

            private bool _isDateControl;
            public bool IsDateControl
            {
                get
                {
                    return _isDateControl;
                }
                set
                {
                    _isDateControl = value;
                    OnPropertyChanged("IsDateControl");
                }
            }

            private bool _isOptionControl;
            public bool IsOptionControl
            {
                get
                {
                    return _isOptionControl;
                }
                set
                {
                    _isOptionControl = value;
                    OnPropertyChanged("IsOptionControl");
                }
            }

            /// <summary>
            /// Picker choices for option rows. PopulateFields builds them only while this is still
            /// null. On later reloads the same items stay in place, so SelectedOption keeps
            /// pointing to an element of this collection.
            /// </summary>
            private ObservableCollection<PickerItem> _optionItemSource;
            public ObservableCollection<PickerItem> OptionItemSource
            {
                get
                {
                    return _optionItemSource;
                }
                set
                {
                    _optionItemSource = value;
                    OnPropertyChanged("OptionItemSource");
                }
            }

            /// <summary>
            /// The chosen picker item. For the yes/no rows, SaveCommand reads its ID, where 1 means
            /// "Y" and 2 means "N". For Sex, Relationship and Country it sends the item's
            /// Description text instead.
            /// </summary>
            private PickerItem _selectedOption;
            public PickerItem SelectedOption
            {
                get
                {
                    return _selectedOption;
                }
                set
                {
                    _selectedOption = value;
                    OnPropertyChanged("SelectedOption");
                }
            }

            private ObservableCollection<PickerItem> _customFieldItemSource;
            public ObservableCollection<PickerItem> CustomFieldItemSource
            {
                get
                {
                    return _customFieldItemSource;
                }
                set
                {
                    _customFieldItemSource = value;
                    OnPropertyChanged("CustomFieldItemSource");
                }
            }

            private PickerItem _selectedCustomField;
            public PickerItem SelectedCustomField
            {
                get
                {
                    return _selectedCustomField;
                }
                set
                {
                    _selectedCustomField = value;
                    OnPropertyChanged("SelectedCustomField");
                }
            }

            /// <summary>
            /// Birth date as edited. SaveCommand uses this rather than FieldValue, and it falls
            /// back to DateTime.Today when this is null.
            /// </summary>
            private DateTime? _selectedDate;
            public DateTime? SelectedDate
            {
                get
                {
                    return _selectedDate;
                }
                set
                {
                    _selectedDate = value;
                    OnPropertyChanged("SelectedDate");
                }
            }

            /// <summary>
            /// Key that ties the row to a config entry, to the switch cases in PopulateFields and
            /// SaveCommand, and to the lookups in RemoveField and ResetAddressField. Those lookups
            /// use SingleOrDefault, so the names are expected to be unique within FieldList.
            /// </summary>
            private string _fieldName;
            public string FieldName
            {
                get
                {
                    return _fieldName;
                }
                set
                {
                    _fieldName = value;
                    OnPropertyChanged("FieldName");
                }
            }

            /// <summary>
            /// Display label. It starts as the config text and is swapped for a localized resource
            /// only when it equals the built-in English default.
            /// </summary>
            private string _fieldText;
            public string FieldText
            {
                get
                {
                    return _fieldText;
                }
                set
                {
                    _fieldText = value;
                    OnPropertyChanged("FieldText");
                }
            }

            /// <summary>
            /// Text value of the row. For text rows SaveCommand reads it back directly. For option
            /// rows it holds the display text that PopulateFields matches against the picker
            /// descriptions, ignoring case, to choose SelectedOption.
            /// </summary>
            private string _fieldValue;
            public string FieldValue
            {
                get
                {
                    return _fieldValue;
                }
                set
                {
                    _fieldValue = value;
                    OnPropertyChanged("FieldValue");
                }
            }

            /// <summary>
            /// Set to true at creation for FirstName, LastName, BirthDate and DepndType.
            /// CheckIsSaveButtonEnabled checks only the two name rows, and it does so by name, not
            /// through this flag.
            /// </summary>
            private bool _isRequired;
            public bool IsRequired
            {
                get
                {
                    return _isRequired;
                }
                set
                {
                    _isRequired = value;
                    OnPropertyChanged("IsRequired");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Copies the delegate into a local before invoking it, so a handler that unsubscribes
            /// between the null check and the call cannot leave a null reference. The setters pass
            /// explicit names, so the CallerMemberName default is not relied on.
            /// </summary>
            protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Stores the navigation used to pop this page and creates the commands. The try block
        /// covers only the creation of the commands. The bodies of the async lambdas run later,
        /// when a command executes, and so they run outside this handler.
        /// </summary>
        public DependentEditViewModel(INavigation navigation) : base()
        {
            try
            {
                _navigation = navigation;

                // A tap and Cancel both just leave the page. Neither one saves the edits or puts
                // the rows back to their loaded values.
                OnTapCommand = new Command(async () =>
                {
                    await _navigation.PopAsync();
                });

                CancelCommand = new Command(async () => {
                    await _navigation.PopAsync();
                });

                // Builds the payload for the save from the current rows. IsBusy is raised first so
                // the view can show progress while the request is pending.
                SaveCommand = new Command(async () =>
                {
                    IsBusy = true;

                    DependentModel.DependentPost saveData = new DependentModel.DependentPost();
                    DependentModel.DependentData newData = new DependentModel.DependentData();
                    // Has three states. It stays null when there is no SameResdnc row or when that
                    // row's value is neither "Y" nor "N". It becomes true for "Y" and false for
                    // "N". Only the true case changes the address handling below.
                    bool? resdncyChanged = null;
                    // Each row is copied into one DependentData property according to its
                    // FieldName. Rows whose names match no case are skipped. Rows that
                    // ToggleAddressFields removed take no part, so their properties stay unset
                    // unless the residence revert below fills them.
                    foreach (var field in FieldList)
                    {
                        string tempValue = field.FieldValue;

                        switch (field.FieldName)
                        {
                            case "FirstName":
                                newData.FirstName = tempValue;
                                break;
                            case "MiddleName":
                                newData.MiddleName = tempValue;
                                break;
                            case "LastName":
                                newData.LastName = tempValue;
                                break;
                            // Reads the row's SelectedDate, not its formatted FieldValue. When no
                            // date is chosen, today's date is sent in its place.
                            case "BirthDate":
                                if (field.SelectedDate.HasValue)
                                {
                                    newData.BirthDate = field.SelectedDate.Value;
                                }
                                else
                                {
                                    newData.BirthDate = DateTime.Today;
                                }
                                break;
                            // Sends the localized description of the chosen item. For example,
                            // with an English resource set, choosing the first item sends that
                            // resource's Male text rather than an ID.
                            case "Sex":
                                newData.Sex = field.SelectedOption.Description;
                                break;
                            // The pickers built in PopulateFields give ID 1 to Yes and ID 2 to No,
                            // so choosing No stores "N". The else branch covers items from any
                            // other source, which have no ID of 1 or 2; for those the description
                            // text is sent unchanged.
                            case "SmokerFlag":
                                if (field.SelectedOption.ID == 1)
                                {
                                    newData.Smoker = "Y";
                                }
                                else if (field.SelectedOption.ID == 2)
                                {
                                    newData.Smoker = "N";
                                }
                                else
                                {
                                    newData.Smoker = field.SelectedOption.Description;
                                }
                                break;
                            case "StudentFlg":
                                if (field.SelectedOption.ID == 1)
                                {
                                    newData.Student = "Y";
                                }
                                else if (field.SelectedOption.ID == 2)
                                {
                                    newData.Student = "N";
                                }
                                else
                                {
                                    newData.Student = field.SelectedOption.Description;
                                }
                                break;
                            case "Disabled":
                                if (field.SelectedOption.ID == 1)
                                {
                                    newData.Disabled = "Y";
                                }
                                else if (field.SelectedOption.ID == 2)
                                {
                                    newData.Disabled = "N";
                                }
                                else
                                {
                                    newData.Disabled = field.SelectedOption.Description;
                                }
                                break;
                            // Maps the same-residence answer to "Y" or "N" in the same way as the
                            // other yes/no rows, and also records the answer in resdncyChanged for
                            // the step that follows the loop.
                            case "SameResdnc":
                                if (field.SelectedOption.ID == 1)
                                {
                                    newData.SameResidence = "Y";
                                }
                                else if (field.SelectedOption.ID == 2)
                                {
                                    newData.SameResidence = "N";
                                }
                                else
                                {
                                    newData.SameResidence = field.SelectedOption.Description;
                                }

                                if (newData.SameResidence == "Y")
                                {
                                    resdncyChanged = true;
                                }
                                else if (newData.SameResidence == "N")
                                {
                                    resdncyChanged = false;
                                }
                                break;
                            // Only the Description goes out here. The picker IDs for relationship
                            // do not follow the list order (Child is first but has ID 2), and that
                            // does not matter on this path.
                            case "DepndType":
                                newData.Relationship = field.SelectedOption.Description;
                                break;
                            case "Country":
                                newData.Country = field.SelectedOption.Description;
                                break;
                            case "Address1":
                                newData.StreetLine1 = tempValue;
                                break;
                            case "Address2":
                                newData.StreetLine2 = tempValue;
                                break;
                            case "City":
                                newData.City = tempValue;
                                break;
                            case "State":
                                newData.StateProvince = tempValue;
                                break;
                            case "ZipCode":
                                newData.ZipPostalCode = tempValue;
                                break;
                            case "PhoneNbr":
                                newData.Phone = tempValue;
                                break;
                            case "DepndSSN":
                                newData.SSN = tempValue;
                                break;
                        }
                    }

                    // When the dependent shares the residence, the address and phone values are
                    // copied from the loaded record. Those rows may have been removed from the
                    // form, or left holding stale edits, and without this copy the save would send
                    // blanks or those edits instead of the stored values.
                    if (resdncyChanged == true)
                    {
                        // revert to original values
                        newData.Country = ogDependentObj.Data.Country;
                        newData.StreetLine1 = ogDependentObj.Data.StreetLine1;
                        newData.StreetLine2 = ogDependentObj.Data.StreetLine2;
                        newData.City = ogDependentObj.Data.City;
                        newData.StateProvince = ogDependentObj.Data.StateProvince;
                        newData.ZipPostalCode = ogDependentObj.Data.ZipPostalCode;
                        newData.Phone = ogDependentObj.Data.Phone;
                    }

                    // An existing record, one that has an IdToken, sends its loaded data as
                    // OriginalData beside the new data. With an empty IdToken only NewData is
                    // sent.
                    if (!String.IsNullOrEmpty(ogDependentObj.Data.IdToken))
                    {
                        saveData.OriginalData = ogDependentObj.Data;
                    }
                    saveData.NewData = newData;

                    // The save counts as successful only when the result's Data is true. Any other
                    // result takes the error branch and sends "SaveError".
                    var saveResult = await App.Context.SaveDependentDetail(saveData);
                    if (saveResult.Data == true)
                    {
                        // After saving a record that has a token, the same page reloads it, which
                        // refreshes the rows in place. A record with no token closes the page
                        // instead.
                        if (!String.IsNullOrEmpty(ogDependentObj.Data.IdToken))
                        {
                            await LoadData(ogDependentObj.Data.IdToken);
                        }
                        else
                        {
                            await _navigation.PopAsync();
                        }
                        // Sent after the reload or the page pop has finished. Subscribers listen
                        // for this sender type and the "SaveSuccess" message name.
                        MessagingCenter.Send(this, "SaveSuccess");
                    }
                    else
                    {
                        MessagingCenter.Send(this, "SaveError");
                    }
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
        /// Fetches one dependent by token and refreshes the form. A page marked for termination
        /// returns before IsBusy is raised. A non-success error code, or a null Data, leaves every
        /// property as it was and shows no message. InitializeListView has to run before
        /// PopulateFields, because the second one only fills rows that the first one created.
        /// </summary>
        public async Task LoadData(string pIDToken)
        {
            try
            {
                if (_terminatePage) { return; }

                IsBusy = true;
                var response = await App.Context.GetDependentDetail(pIDToken);
                if (response._errorCode == ErrorCodes.Success)
                {
                    DependentModel.DependentResponse responseDependent = new DependentModel.DependentResponse();
                    responseDependent = response.Data;

                    if (responseDependent != null)
                    {
                        // The response is stored before the rows are built, because SaveCommand
                        // and ResetAddressField later read both its Config and its Data from here.
                        ogDependentObj = responseDependent;
                        AllowEdit = responseDependent.Config.AllowEdit;
                        InitializeListView(responseDependent);
                        PopulateFields(responseDependent);
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
            // Placed after the try/catch, so the busy flag is cleared both when the load succeeds
            // and when an exception has been reported.
            IsBusy = false;
        }

        /// <summary>
        /// Builds the rows on the first call, in the order of the config's field list, with only
        /// the name, label and required flag set. On later calls it keeps the existing rows and
        /// only copies over labels that have changed. Rows removed earlier are not added back here,
        /// and config entries with no matching row are ignored. A duplicate name in the config
        /// makes SingleOrDefault throw, which the catch reports.
        /// </summary>
        void InitializeListView(DependentResponse dependent)
        {
            try
            {
                if (FieldList == null)
                {
                    List<DependentListItem> listOfItems = new List<DependentListItem>();
                    foreach (DependentField field in dependent.Config.FieldList)
                    {
                        listOfItems.Add(new DependentListItem
                        {
                            FieldName = field.Name,
                            FieldText = field.Text,
                            IsRequired = ((field.Name == "FirstName" || field.Name == "LastName" || field.Name == "BirthDate" || field.Name == "DepndType") ? true : false),
                        });
                    }

                    FieldList = new ObservableCollection<DependentListItem>(listOfItems);
                }
                else
                {
                    foreach (DependentListItem field in FieldList)
                    {
                        DependentField dependentField = dependent.Config.FieldList.SingleOrDefault(x => x.Name == field.FieldName);
                        if (dependentField != null)
                        {
                            if (dependentField.Text != field.FieldText)
                            {
                                field.FieldText = dependentField.Text;
                            }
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

        void PopulateFields(DependentResponse dependent)
        {
            try
            {
                // Loops over a snapshot made by ToList, so a change to FieldList while the loop
                // runs cannot invalidate the enumeration. Each pass sets the row's value, its
                // label, its control kind and, for picker rows, its choices and current selection.
                foreach (DependentListItem field in FieldList.ToList())
                {
                    // Names that match no case keep this empty string as their value but still get
                    // a control kind below, which is the text control.
                    string tempValue = "";
                    switch (field.FieldName)
                    {
                        case "FirstName":
                            tempValue = dependent.Data.FirstName;
                            // The label is localized only when the config still uses the built-in
                            // English text. Custom config labels are left as they are. For
                            // example, "First Name" becomes AppResources.FirstName, while "Given
                            // Name" stays unchanged.
                            if (field.FieldText == "First Name")
                            {
                                field.FieldText = AppResources.FirstName;
                            }
                            break;
                        case "MiddleName":
                            tempValue = dependent.Data.MiddleName;
                            if (field.FieldText == "Middle Name")
                            {
                                field.FieldText = AppResources.MiddleName;
                            }
                            break;
                        case "LastName":
                            tempValue = dependent.Data.LastName;
                            if (field.FieldText == "Last Name")
                            {
                                field.FieldText = AppResources.LastName;
                            }
                            break;
                        case "DepndType":
                            tempValue = dependent.Data.Relationship;
                            if (field.FieldText == "Relationship")
                            {
                                field.FieldText = AppResources.Relationship;
                            }
                            break;
                        case "BirthDate":
                            // A null birth date produces an empty string. With the custom format
                            // "MM/dd/yyyy", the "/" is replaced by the current culture's date
                            // separator, so the text can differ between devices. The picker itself
                            // uses SelectedDate, which is set further down.
                            tempValue = dependent.Data.BirthDate.HasValue ? dependent.Data.BirthDate.Value.ToString("MM/dd/yyyy") : "";
                            if (field.FieldText == "Birth Date")
                            {
                                field.FieldText = AppResources.BirthDate;
                            }
                            break;
                        case "Sex":
                            tempValue = dependent.Data.Sex;
                            if (field.FieldText == "Sex")
                            {
                                field.FieldText = AppResources.Gender;
                            }
                            break;
                        case "SmokerFlag":
                            // Stored "Y" and "N" are turned into the localized Yes and No so that
                            // the picker lookup below can match them against the picker
                            // descriptions. Any other stored value is passed through unchanged and
                            // falls to the default selection.
                            if (dependent.Data.Smoker == "Y")
                            {
                                tempValue = AppResources.Yes;
                            }
                            else if (dependent.Data.Smoker == "N")
                            {
                                tempValue = AppResources.No;
                            }
                            else
                            {
                                tempValue = dependent.Data.Smoker;
                            }

                            if (field.FieldText == "Smoker")
                            {
                                field.FieldText = AppResources.Smoker;
                            }
                            break;
                        case "StudentFlg":
                            if (dependent.Data.Student == "Y")
                            {
                                tempValue = AppResources.Yes;
                            }
                            else if (dependent.Data.Student == "N")
                            {
                                tempValue = AppResources.No;
                            }
                            else
                            {
                                tempValue = dependent.Data.Student;
                            }

                            if (field.FieldText == "Student")
                            {
                                field.FieldText = AppResources.Student;
                            }
                            break;
                        case "Disabled":
                            if (dependent.Data.Disabled == "Y")
                            {
                                tempValue = AppResources.Yes;
                            }
                            else if (dependent.Data.Disabled == "N")
                            {
                                tempValue = AppResources.No;
                            }
                            else
                            {
                                tempValue = dependent.Data.Disabled;
                            }

                            if (field.FieldText == "Disabled")
                            {
                                field.FieldText = AppResources.Disabled;
                            }
                            break;
                        case "SameResdnc":
                            if (dependent.Data.SameResidence == "Y")
                            {
                                tempValue = AppResources.Yes;
                            }
                            else if (dependent.Data.SameResidence == "N")
                            {
                                tempValue = AppResources.No;
                            }
                            else
                            {
                                tempValue = dependent.Data.SameResidence;
                            }

                            // Unlike the other rows, this label is always replaced with the
                            // localized same-residence text, whatever the config supplied.
                            field.FieldText = AppResources.SameResidence;
                            break;
                        case "Country":
                            tempValue = dependent.Data.Country;
                            if (field.FieldText == "Country")
                            {
                                field.FieldText = AppResources.Country;
                            }
                            break;
                        case "Address1":
                            tempValue = dependent.Data.StreetLine1;
                            if (field.FieldText == "Street (Line 1)")
                            {
                                field.FieldText = AppResources.Street1;
                            }
                            break;
                        case "Address2":
                            tempValue = dependent.Data.StreetLine2;
                            if (field.FieldText == "Street (Line 2)")
                            {
                                field.FieldText = AppResources.Street2;
                            }
                            break;
                        case "City":
                            tempValue = dependent.Data.City;
                            if (field.FieldText == "City")
                            {
                                field.FieldText = AppResources.City;
                            }
                            break;
                        case "State":
                            tempValue = dependent.Data.StateProvince;
                            if (field.FieldText == "State/Province")
                            {
                                field.FieldText = AppResources.State_Province;
                            }
                            break;
                        case "ZipCode":
                            tempValue = dependent.Data.ZipPostalCode;
                            if (field.FieldText == "Zip/Postal Code")
                            {
                                field.FieldText = AppResources.ZipPostalCode;
                            }
                            break;
                        case "PhoneNbr":
                            tempValue = dependent.Data.Phone;
                            if (field.FieldText == "Phone")
                            {
                                field.FieldText = AppResources.PhoneNumber;
                            }
                            break;
                        case "DepndSSN":
                            if (field.FieldText == "Social Security")
                            {
                                field.FieldText = AppResources.SocialSecurity;
                            }

                            // alter value for readonly for SSN 
                            int ssnLength = 0;
                            // An SSN that is null, empty or only whitespace is treated as having
                            // length zero, so it is never masked and goes straight through
                            // unchanged.
                            if (!string.IsNullOrWhiteSpace(dependent.Data.SSN))
                            {
                                ssnLength = dependent.Data.SSN.Length;
                            }

                            // Masks only when the page is read-only and there are at least four
                            // characters. For example, "123456789" is shown as "*****6789". In
                            // edit mode the full value is shown, so that SaveCommand sends it back
                            // unchanged.
                            if (IsReadOnly && ssnLength >= 4)
                            {
                                tempValue = "*****" + dependent.Data.SSN.Substring(ssnLength - 4); // show last 4 SSN digits
                            }
                            else
                            {
                                tempValue = dependent.Data.SSN;
                            }
                            break;
                    }
                    // Set once after the switch, so every case only has to choose tempValue.
                    field.FieldValue = tempValue;

                    // Picks the editor for the row. BirthDate gets the date control, the seven
                    // listed names get the picker, and every other name gets the text control.
                    if (field.FieldName == "BirthDate")
                    {
                        field.IsDateControl = true;
                    }
                    else if (field.FieldName == "Sex" || field.FieldName == "SmokerFlag" || field.FieldName == "DepndType"
                        || field.FieldName == "Country" || field.FieldName == "Disabled" || field.FieldName == "StudentFlg"
                        || field.FieldName == "SameResdnc")
                    {
                        field.IsOptionControl = true;
                    }
                    else
                    {
                        field.IsTextControl = true;
                    }

                    // May be null when the record has no birth date. In that case SaveCommand
                    // would later send today's date unless the user picks one.
                    if (field.FieldName == "BirthDate")
                    {
                        field.SelectedDate = dependent.Data.BirthDate;
                    }

                    // Sex choices are built once. The stored text is compared with each localized
                    // description, ignoring case. When nothing matches, the first choice is
                    // selected.
                    if (field.FieldName == "Sex")
                    {
                        if (field.OptionItemSource == null)
                        {
                            List<PickerItem> listOfOptions = new List<PickerItem>();
                            listOfOptions.Add(new PickerItem { ID = 1, Description = AppResources.Male });
                            listOfOptions.Add(new PickerItem { ID = 2, Description = AppResources.Female });
                            field.OptionItemSource = new ObservableCollection<PickerItem>(listOfOptions);
                        }

                        var selectedOption = field.OptionItemSource.Where(x => x.Description.ToLower() == field.FieldValue?.ToLower()).FirstOrDefault();
                        if (selectedOption != null)
                        {
                            field.SelectedOption = selectedOption;
                        }
                        else
                        {
                            field.SelectedOption = field.OptionItemSource[0];
                        }
                    }
                    // The choices are Yes with ID 1 and No with ID 2. When the value matches
                    // neither, index 1 is selected, so an unknown stored value shows and saves as
                    // No.
                    if (field.FieldName == "SmokerFlag")
                    {
                        if (field.OptionItemSource == null)
                        {
                            List<PickerItem> listOfOptions = new List<PickerItem>();
                            listOfOptions.Add(new PickerItem { ID = 1, Description = AppResources.Yes });
                            listOfOptions.Add(new PickerItem { ID = 2, Description = AppResources.No });
                            field.OptionItemSource = new ObservableCollection<PickerItem>(listOfOptions);
                        }

                        var selectedOption = field.OptionItemSource.Where(x => x.Description.ToLower() == field.FieldValue.ToLower()).FirstOrDefault();
                        if (selectedOption != null)
                        {
                            field.SelectedOption = selectedOption;
                        }
                        else
                        {
                            field.SelectedOption = field.OptionItemSource[1];
                        }
                    }
                    // Child is listed first even though its ID is 2, so it is the fallback
                    // selection when the stored relationship matches no description.
                    if (field.FieldName == "DepndType")
                    {
                        if (field.OptionItemSource == null)
                        {
                            List<PickerItem> listOfOptions = new List<PickerItem>();
                            listOfOptions.Add(new PickerItem { ID = 2, Description = AppResources.Child });
                            listOfOptions.Add(new PickerItem { ID = 1, Description = AppResources.Spouse });
                            listOfOptions.Add(new PickerItem { ID = 3, Description = AppResources.DomesticPartner });
                            listOfOptions.Add(new PickerItem { ID = 4, Description = AppResources.ExSpouse });
                            listOfOptions.Add(new PickerItem { ID = 5, Description = AppResources.Other });
                            field.OptionItemSource = new ObservableCollection<PickerItem>(listOfOptions);
                        }

                        var selectedOption = field.OptionItemSource.Where(x => x.Description.ToLower() == field.FieldValue?.ToLower()).FirstOrDefault();
                        if (selectedOption != null)
                        {
                            field.SelectedOption = selectedOption;
                        }
                        else
                        {
                            field.SelectedOption = field.OptionItemSource[0];
                        }
                    }

                    // When the stored country is empty or not in the list, the selection falls
                    // back to index 0, which is the blank entry from GetCountryPickerItemList.
                    if (field.FieldName == "Country")
                    {
                        if (field.OptionItemSource == null)
                        {
                            field.OptionItemSource = new ObservableCollection<PickerItem>(GetCountryPickerItemList());
                        }

                        var selectedOption = field.OptionItemSource.Where(x => x.Description.ToLower() == field.FieldValue?.ToLower()).FirstOrDefault();
                        if (selectedOption != null)
                        {
                            field.SelectedOption = selectedOption;
                        }
                        else
                        {
                            field.SelectedOption = field.OptionItemSource[0];
                        }
                    }

                    // As with Smoker, an unmatched value falls back to index 1, which is No.
                    if (field.FieldName == "Disabled")
                    {
                        if (field.OptionItemSource == null)
                        {
                            List<PickerItem> listOfOptions = new List<PickerItem>();
                            listOfOptions.Add(new PickerItem { ID = 1, Description = AppResources.Yes });
                            listOfOptions.Add(new PickerItem { ID = 2, Description = AppResources.No });
                            field.OptionItemSource = new ObservableCollection<PickerItem>(listOfOptions);
                        }

                        var selectedOption = field.OptionItemSource.Where(x => x.Description.ToLower() == field.FieldValue.ToLower()).FirstOrDefault();
                        if (selectedOption != null)
                        {
                            field.SelectedOption = selectedOption;
                        }
                        else
                        {
                            field.SelectedOption = field.OptionItemSource[1];
                        }
                    }

                    // An unmatched student value also falls back to index 1, which is No.
                    if (field.FieldName == "StudentFlg")
                    {
                        if (field.OptionItemSource == null)
                        {
                            List<PickerItem> listOfOptions = new List<PickerItem>();
                            listOfOptions.Add(new PickerItem { ID = 1, Description = AppResources.Yes });
                            listOfOptions.Add(new PickerItem { ID = 2, Description = AppResources.No });
                            field.OptionItemSource = new ObservableCollection<PickerItem>(listOfOptions);
                        }

                        var selectedOption = field.OptionItemSource.Where(x => x.Description.ToLower() == field.FieldValue.ToLower()).FirstOrDefault();
                        if (selectedOption != null)
                        {
                            field.SelectedOption = selectedOption;
                        }
                        else
                        {
                            field.SelectedOption = field.OptionItemSource[1];
                        }
                    }

                    // Unlike the other yes/no rows, an unmatched same-residence value falls back
                    // to index 0. That is Yes, and SaveCommand would then send "Y" and revert the
                    // address fields.
                    if (field.FieldName == "SameResdnc")
                    {
                        if (field.OptionItemSource == null)
                        {
                            List<PickerItem> listOfOptions = new List<PickerItem>();
                            listOfOptions.Add(new PickerItem { ID = 1, Description = AppResources.Yes });
                            listOfOptions.Add(new PickerItem { ID = 2, Description = AppResources.No });
                            field.OptionItemSource = new ObservableCollection<PickerItem>(listOfOptions);
                        }

                        var selectedOption = field.OptionItemSource.Where(x => x.Description.ToLower() == field.FieldValue.ToLower()).FirstOrDefault();
                        if (selectedOption != null)
                        {
                            field.SelectedOption = selectedOption;
                        }
                        else
                        {
                            field.SelectedOption = field.OptionItemSource[0];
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
        /// Allows saving unless a FirstName or LastName row exists and has a null or empty value. A
        /// missing row does not block the save. A value of only spaces passes, because the check
        /// uses IsNullOrEmpty. Birth date and relationship are not checked here. If a name appears
        /// on two rows, SingleOrDefault throws and the catch reports it.
        /// </summary>
        public void CheckIsSaveButtonEnabled()
        {
            try
            {
                bool isSaveAvailable = true;
                var _firstName = FieldList.SingleOrDefault(x => x.FieldName == "FirstName");
                if (_firstName != null)
                {
                    if (string.IsNullOrEmpty(_firstName.FieldValue))
                    {
                        isSaveAvailable = false;
                    }
                }

                var _lastName = FieldList.SingleOrDefault(x => x.FieldName == "LastName");
                if (_lastName != null)
                {
                    if (string.IsNullOrEmpty(_lastName.FieldValue))
                    {
                        isSaveAvailable = false;
                    }
                }
                IsSaveEnabled = isSaveAvailable;
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Only the exact string "No" counts as a separate residence, so it is best to pass that
        /// text here. Any other input, including null, counts as the same residence and removes the
        /// seven address and phone rows. "No" instead adds back any of those rows that are missing,
        /// in the order of the calls, at the end of the list.
        /// </summary>
        public void ToggleAddressFields(string pSameResidence)
        {
            try
            {
                bool isSameResidence = true;
                if (pSameResidence == "No")
                {
                    isSameResidence = false;
                }

                if (isSameResidence == false)
                {
                    ResetAddressField("Country");
                    ResetAddressField("Address1");
                    ResetAddressField("Address2");
                    ResetAddressField("City");
                    ResetAddressField("State");
                    ResetAddressField("ZipCode");
                    ResetAddressField("PhoneNbr");
                }
                else
                {
                    RemoveField("Country");
                    RemoveField("Address1");
                    RemoveField("Address2");
                    RemoveField("City");
                    RemoveField("State");
                    RemoveField("ZipCode");
                    RemoveField("PhoneNbr");
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Does nothing when no row has this name. If two rows share the name, SingleOrDefault
        /// throws, and this method has no catch of its own, so the exception reaches the caller.
        /// </summary>
        public void RemoveField(string pFieldName)
        {
            var _field = FieldList.SingleOrDefault(x => x.FieldName == pFieldName);
            if (_field != null)
            {
                FieldList.Remove(_field);
            }
        }

        /// <summary>
        /// Adds an address row back only when none with that name exists and the loaded config
        /// still defines it. The value comes from the loaded record, not from earlier edits. The
        /// label rules match PopulateFields, except that the State row is checked against "State"
        /// and takes AppResources.State. The new row goes to the end of FieldList.
        /// </summary>
        public void ResetAddressField(string pFieldName)
        {
            var _field = FieldList.SingleOrDefault(x => x.FieldName == pFieldName);
            if (_field == null)
            {
                // Remains null when the config has no entry for this name, and in that case
                // nothing is added to the list.
                DependentListItem dependent = null;
                var configField = ogDependentObj.Config.FieldList.Where(x => x.Name == pFieldName).FirstOrDefault();
                if (configField != null)
                {
                    dependent = new DependentListItem();
                    dependent.FieldName = pFieldName;
                    dependent.FieldText = configField.Text;
                    switch (pFieldName)
                    {
                        case "Country":
                            if (dependent.FieldText == "Country")
                            {
                                dependent.FieldText = AppResources.Country;
                            }
                            dependent.FieldValue = ogDependentObj.Data.Country;
                            dependent.IsOptionControl = true;
                            break;
                        case "Address1":
                            if (dependent.FieldText == "Street (Line 1)")
                            {
                                dependent.FieldText = AppResources.Street1;
                            }
                            dependent.FieldValue = ogDependentObj.Data.StreetLine1;
                            dependent.IsTextControl = true;
                            break;
                        case "Address2":
                            if (dependent.FieldText == "Street (Line 2)")
                            {
                                dependent.FieldText = AppResources.Street2;
                            }
                            dependent.FieldValue = ogDependentObj.Data.StreetLine2;
                            dependent.IsTextControl = true;
                            break;
                        case "City":
                            if (dependent.FieldText == "City")
                            {
                                dependent.FieldText = AppResources.City;
                            }
                            dependent.FieldValue = ogDependentObj.Data.City;
                            dependent.IsTextControl = true;
                            break;
                        case "State":
                            if (dependent.FieldText == "State")
                            {
                                dependent.FieldText = AppResources.State;
                            }
                            dependent.FieldValue = ogDependentObj.Data.StateProvince;
                            dependent.IsTextControl = true;
                            break;
                        case "ZipCode":
                            if (dependent.FieldText == "Zip/Postal Code")
                            {
                                dependent.FieldText = AppResources.ZipPostalCode;
                            }
                            dependent.FieldValue = ogDependentObj.Data.ZipPostalCode;
                            dependent.IsTextControl = true;
                            break;
                        case "PhoneNbr":
                            if (dependent.FieldText == "Phone")
                            {
                                dependent.FieldText = AppResources.PhoneNumber;
                            }
                            dependent.FieldValue = ogDependentObj.Data.Phone;
                            dependent.IsTextControl = true;
                            break;
                    }
                }

                if (dependent != null && pFieldName == "Country")
                {
                    // The Country row always gets a fresh picker list. The stored country is
                    // matched to a description ignoring case, and when nothing matches the blank
                    // first entry is selected.
                    dependent.OptionItemSource = new ObservableCollection<PickerItem>(GetCountryPickerItemList());

                    var selectedOption = dependent.OptionItemSource.Where(x => x.Description.ToLower() == dependent.FieldValue?.ToLower()).FirstOrDefault();
                    if (selectedOption != null)
                    {
                        dependent.SelectedOption = selectedOption;
                    }
                    else
                    {
                        dependent.SelectedOption = dependent.OptionItemSource[0];
                    }
                }

                if (dependent != null)
                {
                    FieldList.Add(dependent);
                }
            }
        }

        /// <summary>
        /// Returns a new list on each call, so rows never share picker items. The first entry has
        /// ID 0 and a blank description, and it is the fallback selection for unknown countries.
        /// Matching and saving use only Description, so the IDs never reach the save payload. A
        /// stored country shows as selected only if it matches one of these names, ignoring case.
        /// </summary>
        public List<PickerItem> GetCountryPickerItemList()
        {
            List<PickerItem> countryList = new List<PickerItem>();
            countryList.Add(new PickerItem { ID = 0, Description = "" }); //blank
            countryList.Add(new PickerItem { ID = 1, Description = "USA" });
            countryList.Add(new PickerItem { ID = 2, Description = "Canada" });
            countryList.Add(new PickerItem { ID = 3, Description = "United Kingdom" });
            countryList.Add(new PickerItem { ID = 4, Description = "France" });
            countryList.Add(new PickerItem { ID = 5, Description = "Afghanistan" });
            countryList.Add(new PickerItem { ID = 6, Description = "Albania" });
            countryList.Add(new PickerItem { ID = 7, Description = "Algeria" });
            countryList.Add(new PickerItem { ID = 8, Description = "Andorra" });
            countryList.Add(new PickerItem { ID = 9, Description = "Angola" });
            countryList.Add(new PickerItem { ID = 10, Description = "Antigua and Barbuda" });
            countryList.Add(new PickerItem { ID = 11, Description = "Argentina" });
            countryList.Add(new PickerItem { ID = 12, Description = "Armenia" });
            countryList.Add(new PickerItem { ID = 13, Description = "Australia" });
            countryList.Add(new PickerItem { ID = 14, Description = "Austria" });
            countryList.Add(new PickerItem { ID = 15, Description = "Azerbaijan" });
            countryList.Add(new PickerItem { ID = 16, Description = "Bahamas" });
            countryList.Add(new PickerItem { ID = 17, Description = "Bahrain" });
            countryList.Add(new PickerItem { ID = 18, Description = "Bangladesh" });
            countryList.Add(new PickerItem { ID = 19, Description = "Barbados" });
            countryList.Add(new PickerItem { ID = 20, Description = "Belarus" });
            countryList.Add(new PickerItem { ID = 21, Description = "Belgium" });
            countryList.Add(new PickerItem { ID = 22, Description = "Belize" });
            countryList.Add(new PickerItem { ID = 23, Description = "Benin" });
            countryList.Add(new PickerItem { ID = 24, Description = "Bhutan" });
            countryList.Add(new PickerItem { ID = 25, Description = "Bolivia" });
            countryList.Add(new PickerItem { ID = 26, Description = "Bosnia and Herzegovina" });
            countryList.Add(new PickerItem { ID = 27, Description = "Botswana" });
            countryList.Add(new PickerItem { ID = 28, Description = "Brazil" });
            countryList.Add(new PickerItem { ID = 29, Description = "Brunei" });
            countryList.Add(new PickerItem { ID = 30, Description = "Bulgaria" });
            countryList.Add(new PickerItem { ID = 31, Description = "Burkina Faso" });
            countryList.Add(new PickerItem { ID = 32, Description = "Burundi" });
            countryList.Add(new PickerItem { ID = 33, Description = "Cambodia" });
            countryList.Add(new PickerItem { ID = 34, Description = "Cameroon" });
            countryList.Add(new PickerItem { ID = 35, Description = "Cape Verde" });
            countryList.Add(new PickerItem { ID = 36, Description = "Central African Republic" });
            countryList.Add(new PickerItem { ID = 37, Description = "Chad" });
            countryList.Add(new PickerItem { ID = 38, Description = "Chile" });
            countryList.Add(new PickerItem { ID = 39, Description = "China" });
            countryList.Add(new PickerItem { ID = 40, Description = "Colombia" });
            countryList.Add(new PickerItem { ID = 41, Description = "Comoros" });
            countryList.Add(new PickerItem { ID = 42, Description = "Congo (Brazzaville)" });
            countryList.Add(new PickerItem { ID = 43, Description = "Congo, Democratic Republic of the" });
            countryList.Add(new PickerItem { ID = 44, Description = "Costa Rica" });
            countryList.Add(new PickerItem { ID = 45, Description = "Croatia" });
            countryList.Add(new PickerItem { ID = 46, Description = "Cuba" });
            countryList.Add(new PickerItem { ID = 47, Description = "Cyprus" });
            countryList.Add(new PickerItem { ID = 48, Description = "Czech Republic" });
            countryList.Add(new PickerItem { ID = 49, Description = "Cte d'Ivoire" });
            countryList.Add(new PickerItem { ID = 50, Description = "Denmark" });
            countryList.Add(new PickerItem { ID = 51, Description = "Djibouti" });
            countryList.Add(new PickerItem { ID = 52, Description = "Dominica" });
            countryList.Add(new PickerItem { ID = 53, Description = "Dominican Republic" });
            countryList.Add(new PickerItem { ID = 54, Description = "East Timor (Timor Timur)" });
            countryList.Add(new PickerItem { ID = 55, Description = "Ecuador" });
            countryList.Add(new PickerItem { ID = 56, Description = "Egypt" });
            countryList.Add(new PickerItem { ID = 57, Description = "El Salvador" });
            countryList.Add(new PickerItem { ID = 58, Description = "Equatorial Guinea" });
            countryList.Add(new PickerItem { ID = 59, Description = "Eritrea" });
            countryList.Add(new PickerItem { ID = 60, Description = "Estonia" });
            countryList.Add(new PickerItem { ID = 61, Description = "Ethiopia" });
            countryList.Add(new PickerItem { ID = 62, Description = "Fiji" });
            countryList.Add(new PickerItem { ID = 63, Description = "Finland" });
            countryList.Add(new PickerItem { ID = 64, Description = "Gabon" });
            countryList.Add(new PickerItem { ID = 65, Description = "Gambia, The" });
            countryList.Add(new PickerItem { ID = 66, Description = "Georgia" });
            countryList.Add(new PickerItem { ID = 67, Description = "Germany" });
            countryList.Add(new PickerItem { ID = 68, Description = "Ghana" });
            countryList.Add(new PickerItem { ID = 69, Description = "Greece" });
            countryList.Add(new PickerItem { ID = 70, Description = "Grenada" });
            countryList.Add(new PickerItem { ID = 71, Description = "Guatemala" });
            countryList.Add(new PickerItem { ID = 72, Description = "Guinea" });
            countryList.Add(new PickerItem { ID = 73, Description = "Guinea-Bissau" });
            countryList.Add(new PickerItem { ID = 74, Description = "Guyana" });
            countryList.Add(new PickerItem { ID = 75, Description = "Haiti" });
            countryList.Add(new PickerItem { ID = 76, Description = "Honduras" });
            countryList.Add(new PickerItem { ID = 77, Description = "Hungary" });
            countryList.Add(new PickerItem { ID = 78, Description = "Iceland" });
            countryList.Add(new PickerItem { ID = 79, Description = "India" });
            countryList.Add(new PickerItem { ID = 80, Description = "Indonesia" });
            countryList.Add(new PickerItem { ID = 81, Description = "Iran" });
            countryList.Add(new PickerItem { ID = 82, Description = "Iraq" });
            countryList.Add(new PickerItem { ID = 83, Description = "Ireland" });
            countryList.Add(new PickerItem { ID = 84, Description = "Israel" });
            countryList.Add(new PickerItem { ID = 85, Description = "Italy" });
            countryList.Add(new PickerItem { ID = 86, Description = "Jamaica" });
            countryList.Add(new PickerItem { ID = 87, Description = "Japan" });
            countryList.Add(new PickerItem { ID = 88, Description = "Jordan" });
            countryList.Add(new PickerItem { ID = 89, Description = "Kazakhstan" });
            countryList.Add(new PickerItem { ID = 90, Description = "Kenya" });
            countryList.Add(new PickerItem { ID = 91, Description = "Kiribati" });
            countryList.Add(new PickerItem { ID = 92, Description = "Korea, North" });
            countryList.Add(new PickerItem { ID = 93, Description = "Korea, South" });
            countryList.Add(new PickerItem { ID = 94, Description = "Kuwait" });
            countryList.Add(new PickerItem { ID = 95, Description = "Kyrgyzstan" });
            countryList.Add(new PickerItem { ID = 96, Description = "Laos" });
            countryList.Add(new PickerItem { ID = 97, Description = "Latvia" });
            countryList.Add(new PickerItem { ID = 98, Description = "Lebanon" });
            countryList.Add(new PickerItem { ID = 99, Description = "Lesotho" });
            countryList.Add(new PickerItem { ID = 101, Description = "Liberia" });
            countryList.Add(new PickerItem { ID = 102, Description = "Libya" });
            countryList.Add(new PickerItem { ID = 103, Description = "Liechtenstein" });
            countryList.Add(new PickerItem { ID = 104, Description = "Lithuania" });
            countryList.Add(new PickerItem { ID = 105, Description = "Luxembourg" });
            countryList.Add(new PickerItem { ID = 106, Description = "Macedonia, Former Yugoslav Republic of" });
            countryList.Add(new PickerItem { ID = 107, Description = "Madagascar" });
            countryList.Add(new PickerItem { ID = 108, Description = "Malawi" });
            countryList.Add(new PickerItem { ID = 109, Description = "Malaysia" });
            countryList.Add(new PickerItem { ID = 110, Description = "Maldives" });
            countryList.Add(new PickerItem { ID = 111, Description = "Mali" });
            countryList.Add(new PickerItem { ID = 112, Description = "Malta" });
            countryList.Add(new PickerItem { ID = 113, Description = "Marshall Islands" });
            countryList.Add(new PickerItem { ID = 114, Description = "Mauritania" });
            countryList.Add(new PickerItem { ID = 115, Description = "Mauritius" });
            countryList.Add(new PickerItem { ID = 116, Description = "Mexico" });
            countryList.Add(new PickerItem { ID = 117, Description = "Micronesia, Federated States of" });
            countryList.Add(new PickerItem { ID = 118, Description = "Moldova" });
            countryList.Add(new PickerItem { ID = 119, Description = "Monaco" });
            countryList.Add(new PickerItem { ID = 120, Description = "Mongolia" });
            countryList.Add(new PickerItem { ID = 121, Description = "Morocco" });
            countryList.Add(new PickerItem { ID = 122, Description = "Mozambique" });
            countryList.Add(new PickerItem { ID = 123, Description = "Myanmar" });
            countryList.Add(new PickerItem { ID = 124, Description = "Namibia" });
            countryList.Add(new PickerItem { ID = 125, Description = "Nauru" });
            countryList.Add(new PickerItem { ID = 126, Description = "Nepal" });
            countryList.Add(new PickerItem { ID = 127, Description = "Netherlands" });
            countryList.Add(new PickerItem { ID = 128, Description = "New Zealand" });
            countryList.Add(new PickerItem { ID = 129, Description = "Nicaragua" });
            countryList.Add(new PickerItem { ID = 130, Description = "Niger" });
            countryList.Add(new PickerItem { ID = 131, Description = "Nigeria" });
            countryList.Add(new PickerItem { ID = 132, Description = "Norway" });
            countryList.Add(new PickerItem { ID = 133, Description = "Oman" });
            countryList.Add(new PickerItem { ID = 134, Description = "Pakistan" });
            countryList.Add(new PickerItem { ID = 135, Description = "Palau" });
            countryList.Add(new PickerItem { ID = 136, Description = "Panama" });
            countryList.Add(new PickerItem { ID = 137, Description = "Papua New Guinea" });
            countryList.Add(new PickerItem { ID = 138, Description = "Paraguay" });
            countryList.Add(new PickerItem { ID = 139, Description = "Peru" });
            countryList.Add(new PickerItem { ID = 140, Description = "Philippines" });
            countryList.Add(new PickerItem { ID = 141, Description = "Poland" });
            countryList.Add(new PickerItem { ID = 142, Description = "Portugal" });
            countryList.Add(new PickerItem { ID = 143, Description = "Qatar" });
            countryList.Add(new PickerItem { ID = 144, Description = "Romania" });
            countryList.Add(new PickerItem { ID = 145, Description = "Russia" });
            countryList.Add(new PickerItem { ID = 146, Description = "Rwanda" });
            countryList.Add(new PickerItem { ID = 147, Description = "Saint Kitts and Nevis" });
            countryList.Add(new PickerItem { ID = 148, Description = "Saint Lucia" });
            countryList.Add(new PickerItem { ID = 149, Description = "Saint Vincent and The Grenadines" });
            countryList.Add(new PickerItem { ID = 150, Description = "Samoa" });
            countryList.Add(new PickerItem { ID = 151, Description = "San Marino" });
            countryList.Add(new PickerItem { ID = 152, Description = "Sao Tome and Principe" });
            countryList.Add(new PickerItem { ID = 153, Description = "Saudi Arabia" });
            countryList.Add(new PickerItem { ID = 154, Description = "Senegal" });
            countryList.Add(new PickerItem { ID = 155, Description = "Seychelles" });
            countryList.Add(new PickerItem { ID = 156, Description = "Sierra Leone" });
            countryList.Add(new PickerItem { ID = 157, Description = "Singapore" });
            countryList.Add(new PickerItem { ID = 158, Description = "Slovakia" });
            countryList.Add(new PickerItem { ID = 159, Description = "Slovenia" });
            countryList.Add(new PickerItem { ID = 160, Description = "Solomon Islands" });
            countryList.Add(new PickerItem { ID = 161, Description = "Somalia" });
            countryList.Add(new PickerItem { ID = 162, Description = "South Africa" });
            countryList.Add(new PickerItem { ID = 163, Description = "Spain" });
            countryList.Add(new PickerItem { ID = 164, Description = "Sri Lanka" });
            countryList.Add(new PickerItem { ID = 165, Description = "Sudan" });
            countryList.Add(new PickerItem { ID = 166, Description = "Suriname" });
            countryList.Add(new PickerItem { ID = 167, Description = "Swaziland" });
            countryList.Add(new PickerItem { ID = 168, Description = "Sweden" });
            countryList.Add(new PickerItem { ID = 169, Description = "Switzerland" });
            countryList.Add(new PickerItem { ID = 170, Description = "Syria" });
            countryList.Add(new PickerItem { ID = 171, Description = "Taiwan" });
            countryList.Add(new PickerItem { ID = 172, Description = "Tajikistan" });
            countryList.Add(new PickerItem { ID = 173, Description = "Tanzania" });
            countryList.Add(new PickerItem { ID = 174, Description = "Thailand" });
            countryList.Add(new PickerItem { ID = 175, Description = "Togo" });
            countryList.Add(new PickerItem { ID = 176, Description = "Tonga" });
            countryList.Add(new PickerItem { ID = 177, Description = "Trinidad and Tobago" });
            countryList.Add(new PickerItem { ID = 178, Description = "Tunisia" });
            countryList.Add(new PickerItem { ID = 179, Description = "Turkey" });
            countryList.Add(new PickerItem { ID = 180, Description = "Turkmenistan" });
            countryList.Add(new PickerItem { ID = 181, Description = "Tuvalu" });
            countryList.Add(new PickerItem { ID = 182, Description = "Uganda" });
            countryList.Add(new PickerItem { ID = 183, Description = "Ukraine" });
            countryList.Add(new PickerItem { ID = 184, Description = "United Arab Emirates" });
            countryList.Add(new PickerItem { ID = 185, Description = "Uruguay" });
            countryList.Add(new PickerItem { ID = 186, Description = "Uzbekistan" });
            countryList.Add(new PickerItem { ID = 187, Description = "Vanuatu" });
            countryList.Add(new PickerItem { ID = 188, Description = "Vatican City" });
            countryList.Add(new PickerItem { ID = 189, Description = "Venezuela" });
            countryList.Add(new PickerItem { ID = 190, Description = "Vietnam" });
            countryList.Add(new PickerItem { ID = 191, Description = "Western Sahara" });
            countryList.Add(new PickerItem { ID = 192, Description = "Yemen" });
            countryList.Add(new PickerItem { ID = 193, Description = "Yugoslavia (Serbia and Montenegro)" });
            countryList.Add(new PickerItem { ID = 194, Description = "Zambia" });
            countryList.Add(new PickerItem { ID = 195, Description = "Zimbabwe" });

            return countryList;
        }
    }
}
