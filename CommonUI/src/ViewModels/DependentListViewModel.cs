/*
 * Loads a list of dependents from App.Context and exposes it for binding, along with the command
 * handlers a list page needs. LoadData fetches the response, then InitializeListView builds
 * FieldList from the configured fields, then PopulateFields copies into DependentList only the
 * dependent values whose field names appear in FieldList. The Add, View and Change commands push a
 * DependentEditView. The inactivate command only stores the dependent's token and sends
 * "DeleteConfirm" through MessagingCenter. DeleteDependent then uses that stored token, so it does
 * nothing until the inactivate command has run. Failures are caught, shown with DisplayError and
 * reported with PostError.
 */
using FenteRio.Data;
using FenteRio.Data.Models.Base.DependentModel;
using FenteRio.Data.Models.WebApiModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using Xamarin.Forms;
using PortableResources;
using PortableResources.Resources;
using System.ComponentModel;
using CommonUI.Views;
using DataModels = FenteRio.Data.Models;
using System.Net.Http.Headers;
using System.Runtime.ConstrainedExecution;
using static CommonUI.Controls.RensaLio;
using System.Runtime.CompilerServices;


namespace CommonUI.ViewModels
{
    public class DependentListViewModel : BaseViewModel
    {
        ObservableCollection<DependentListItem> _fieldList;
        bool _isReadOnly;
        bool _allowEdit;
        bool _isSaveEnabled;
        /// <summary>
        /// Shared by InactivateOnTapCommand, which writes it, and DeleteDependent, which reads it.
        /// An empty string means no dependent is selected, so DeleteDependent skips the service
        /// call.
        /// </summary>
        private string _selectedIDToken = "";
        /// <summary>
        /// Backing field for ogDependentObj, which holds the last response data that loaded without
        /// error.
        /// </summary>
        DependentResponseList _ogDependentObj;
        string _MenuTitle;
        ObservableCollection<DataModels.DependentModel.DependentData> _dependentList;

        //FieldName, Text
        public class DependentListItem : INotifyPropertyChanged
        {
            /// <summary>
            /// One configured column of the dependent list. In this class only FieldName and
            /// FieldText are filled, from the server's field configuration. Every property except
            /// FieldName raises PropertyChanged with its own name through CallerMemberName.
            /// </summary>
            bool _isCustomField;
            bool _isTextControl;
            bool _isDateControl;
            bool _isOptionControl;
            ObservableCollection<PickerItem> _optionItemSource;
            PickerItem _selectedOption;
            ObservableCollection<PickerItem> _customFieldItemSource;
            PickerItem _selectedCustomField;
            DateTime? _selectedDate;
            string _fieldText;
            string _fieldValue;
            bool _isRequired;

            public bool IsCustomField
            {
                get => _isCustomField;
                set { _isCustomField = value; OnPropertyChanged(); }
            }

            public bool IsTextControl
            {
                get => _isTextControl;
                set { _isTextControl = value; OnPropertyChanged(); }
            }

            public bool IsDateControl
            {
                get => _isDateControl;
                set { _isDateControl = value; OnPropertyChanged(); }
            }

            public bool IsOptionControl
            {
                get => _isOptionControl;
                set { _isOptionControl = value; OnPropertyChanged(); }
            }

            public ObservableCollection<PickerItem> OptionItemSource
            {
                get => _optionItemSource;
                set { _optionItemSource = value; OnPropertyChanged(); }
            }

            public PickerItem SelectedOption
            {
                get => _selectedOption;
                set { _selectedOption = value; OnPropertyChanged(); }
            }

            public ObservableCollection<PickerItem> CustomFieldItemSource
            {
                get => _customFieldItemSource;
                set { _customFieldItemSource = value; OnPropertyChanged(); }
            }

            public PickerItem SelectedCustomField
            {
                get => _selectedCustomField;
                set { _selectedCustomField = value; OnPropertyChanged(); }
            }

            public DateTime? SelectedDate
            {
                get => _selectedDate;
                set { _selectedDate = value; OnPropertyChanged(); }
            }

            /// <summary>
            /// Has no change notification. It is the key matched against config names in
            /// InitializeListView and against the switch cases in PopulateFields, so it should be
            /// set once when the item is created.
            /// </summary>
            public string FieldName { get; set; }
            public string FieldText { get => _fieldText; set { _fieldText = value; OnPropertyChanged(); } }
            public string FieldValue { get => _fieldValue; set { _fieldValue = value; OnPropertyChanged(); } }
            public bool IsRequired
            {
                get => _isRequired;
                set { _isRequired = value; OnPropertyChanged(); }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                // Copying the handler to a local means a subscriber removed between the null check
                // and the call cannot leave a null delegate to invoke.
                var handler = PropertyChanged;
                handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public DependentListViewModel(INavigation navigation)
        {
            // This try covers only building the commands. Exceptions thrown later, when a command
            // runs, are not caught here.
            try
            {
                this._navigation = navigation;
                // Opens the editor with an empty token, which ChangeOnTapCommand never passes
                // because it skips empty tokens. The second argument is false here and in
                // ChangeOnTapCommand, and true in ViewOnTapCommand.
                AddCommand = new Command(() => _navigation.PushAsync(new DependentEditView("", false)));
                ViewOnTapCommand = new Command<DataModels.DependentModel.DependentData>((param) =>
                {
                    // A tapped item with an empty IdToken opens no editor.
                    if (param.IdToken != "")
                    {
                        _navigation.PushAsync(new DependentEditView(param.IdToken, true));
                    }
                });
                ChangeOnTapCommand = new Command<DataModels.DependentModel.DependentData>((param) =>
                {
                    if (param.IdToken != "")
                    {
                        _navigation.PushAsync(new DependentEditView(param.IdToken, false));
                    }
                });
                // Nothing is deleted here. The token is stored and "DeleteConfirm" is sent, and
                // the removal happens only when DeleteDependent is called afterwards.
                InactivateOnTapCommand = new Command<DataModels.DependentModel.DependentData>(async (param) =>
                {
                    _selectedIDToken = param.IdToken;
                    MessagingCenter.Send(this, "DeleteConfirm");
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
                // Returns before IsBusy is touched when _terminatePage is set.
                if (_terminatePage) return;

                IsBusy = true;
                // Nothing in this class sets IsReadOnly back to false.
                IsReadOnly = true;

                var dependentObj = await App.Context.GetDependentList();

                // Only an Ok error code updates the lists. Any other code leaves the previous
                // FieldList and DependentList in place and only clears IsBusy.
                if (dependentObj._errorCode == FenteRio.Data.Enumerations.ErrorCodes.Ok)
                {
                    var data = new DataModels.DependentModel.DependentResponseList();
                    data = dependentObj.Data;

                    if (data != null)
                    {
                        // InitializeListView must run before PopulateFields, because
                        // PopulateFields iterates FieldList. ogDependentObj is assigned only after
                        // both have run.
                        AllowEdit = data.Config.AllowEdit;
                        InitializeListView(data);
                        PopulateFields(data);
                        ogDependentObj = data;
                    }
                }

                // Also reached when the error code is not Ok or the data is null, so the busy flag
                // is cleared on those paths too.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        void InitializeListView(DependentResponseList dependentObj)
        {
            try
            {
                // The first load builds FieldList. Later loads only refresh the text of entries
                // that already exist. A config field added after the first load is ignored, and a
                // removed one stays in the list.
                if (FieldList == null)
                {
                    var tempList = new List<DependentListItem>();
                    foreach (var field in dependentObj.Config.FieldList)
                    {
                        tempList.Add(new DependentListItem()
                        {
                            FieldName = field.Name,
                            FieldText = field.Text
                        });
                    }
                    FieldList = new ObservableCollection<DependentListItem>(tempList);
                }
                else
                {
                    foreach (var field in FieldList)
                    {
                        // SingleOrDefault throws if the config holds two fields with the same
                        // name. The catch below then shows the generic error and the remaining
                        // texts are not updated.
                        var data = dependentObj.Config.FieldList.SingleOrDefault(x => x.Name == field.FieldName);
                        if (data != null)
                        {
                            // Assigns only on a real change, so an unchanged text raises no
                            // PropertyChanged.
                            if (data.Text != field.FieldText)
                            {
                                field.FieldText = data.Text;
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
        void PopulateFields(DependentResponseList dependentObj)
        {
            try
            {
                // Builds a new DependentData for each dependent, copying only the values whose
                // field names are in FieldList. For example, if FieldList holds "Name" and "Sex",
                // FirstName and Sex are copied and BirthDate keeps its default. Names without a
                // matching case are ignored.
                ObservableCollection<DataModels.DependentModel.DependentData> depObservList = new ObservableCollection<DataModels.DependentModel.DependentData>();
                int i = 0;
                foreach (var dependent in dependentObj.Data)
                {
                    var newdependent = new DataModels.DependentModel.DependentData();
                    foreach (var field in FieldList)
                    {
                        switch (field.FieldName)
                        {
                            case "Name":
                                newdependent.FirstName = dependent.FirstName;
                                break;
                            case "DepndType":
                                newdependent.Relationship = dependent.Relationship;
                                break;
                            case "BirthDate":
                                newdependent.BirthDate = dependent.BirthDate;
                                break;
                            case "Sex":
                                newdependent.Sex = dependent.Sex;
                                break;
                            case "StudentFlg":
                                newdependent.Student = dependent.Student;
                                break;
                        }
                    }
                    // IdToken and IsActive are copied whatever the configuration, so the commands
                    // can still identify each row.
                    newdependent.IdToken = dependent.IdToken;
                    newdependent.IsActive = dependent.IsActive;
                    // Index is the zero-based position in response order. The first dependent gets
                    // 0, the next 1, and so on.
                    newdependent.Index = i;
                    depObservList.Add(newdependent);
                    i++;
                }
                // Replaces the whole collection, so bindings see a single DependentList property
                // change instead of one change per item.
                DependentList = depObservList;
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public async Task DeleteDependent()
        {
            try
            {
                IsBusy = true;

                // With no selected token, no call is made and no message is sent. IsBusy is still
                // cleared below.
                if (_selectedIDToken != "") 
                {
                    var response = await App.Context.DeleteDependent(_selectedIDToken);
                    // Only the boolean Data decides the outcome. On true the list is reloaded
                    // before "DeleteSuccess" is sent, so listeners see the updated list. LoadData
                    // also sets IsBusy to true and then back to false.
                    if (response.Data)
                    {
                        await LoadData();
                        MessagingCenter.Send(this, "DeleteSuccess");
                    }
                    else
                    {
                        MessagingCenter.Send(this, "DeleteError");
                    }
                }

                // Not reached when LoadData or the delete call throws. The catch clears IsBusy on
                // that path.
                IsBusy = false;

            }
            catch (Exception ex)
            {
                // Clears the busy flag before showing the error, matching the order in LoadData's
                // catch.
                IsBusy = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }

        }


        /// <summary>
        /// Setting this to null makes the next LoadData rebuild the fields from scratch instead of
        /// only refreshing their texts.
        /// </summary>
        public ObservableCollection<DependentListItem> FieldList
        {
            get => _fieldList;
            set { _fieldList = value; OnPropertyChanged("FieldList"); }
        }

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set { _isReadOnly = value; OnPropertyChanged("IsReadOnly"); }
        }

        public bool AllowEdit
        {
            get => _allowEdit;
            set { _allowEdit = value; OnPropertyChanged("AllowEdit"); }
        }

        public bool IsSaveEnabled
        {
            get => _isSaveEnabled;
            set { _isSaveEnabled = value; OnPropertyChanged("IsSaveEnabled"); }
        }

        /// <summary>
        /// Holds the last successfully loaded response. It is assigned only after both
        /// InitializeListView and PopulateFields have run.
        /// </summary>
        public DependentResponseList ogDependentObj
        {
            get => _ogDependentObj;
            set { _ogDependentObj = value; OnPropertyChanged("ogDependentObj"); }
        }
        /// <summary>
        /// Writes the same field the inactivate command sets, so assigning it also chooses which
        /// dependent DeleteDependent removes.
        /// </summary>
        public string SelectedIDToken
        {
            get => _selectedIDToken;
            set { _selectedIDToken = value; OnPropertyChanged("SelectedIDToken"); }
        }
        public string MenuTitle
        {
            get => _MenuTitle;
            set { _MenuTitle = value; OnPropertyChanged(); }
        }

        public ObservableCollection<DataModels.DependentModel.DependentData> DependentList
        {
            get => _dependentList;
            set { _dependentList = value; OnPropertyChanged(); }
        }
        #region ICommands

        /// <summary>
        /// All four commands are created in the constructor. The protected setters let derived view
        /// models replace them.
        /// </summary>
        public ICommand AddCommand { get; protected set; }
        public ICommand ViewOnTapCommand { get; protected set; }
        public ICommand ChangeOnTapCommand { get; protected set; }
        public ICommand InactivateOnTapCommand { get; protected set; }


        #endregion
    }
}
