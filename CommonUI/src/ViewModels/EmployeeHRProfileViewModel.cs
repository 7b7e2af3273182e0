/*
 * Builds an employee HR profile screen: a header with the employee's name, picture, ID and contact
 * rows, plus five collapsible sections for personal, employment, compensation, emergency contact
 * and job details. LoadData must be called with the selected employee. It stores that employee,
 * whose iSeq every section request later uses, and fills the header from the company profile
 * configuration and a fresh server profile. Each section's expand command toggles its flag and
 * fetches data only on the first expand while the matching access flag is still true. Codes are
 * turned into captions and display lists before the data is published to bindings. Every failure
 * path clears IsBusy, shows a generic error and posts the exception.
 */
using CommonUI.Interface;
using PortableResources.Resources;
using FenteRio.DataAccess;
using FenteRio.Data.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.PersonalInformationModel;
using FenteRio.Data.Models.EmploymentInformationModel;
using FenteRio.Data.Models.CompensationInformationModel;
using FenteRio.Data.Models.EmergencyContactModel;
using FenteRio.Data.Models.JobInformationModel;
using FenteRio.Data.Models.FieldConfigurationModel;
using FenteRio.Data.Models.MyCompanyModel;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// View model bound by the HR profile page; every bindable property raises OnPropertyChanged
    /// with its literal name, so renaming a property means updating that string too.
    /// </summary>
    public class EmployeeHRProfileViewModel : BaseViewModel
    {
        /// <summary>
        /// The constructor only wires commands and platform state; no profile data is loaded until
        /// LoadData runs.
        /// </summary>
        public EmployeeHRProfileViewModel(INavigation navigation)
        {
            // Any exception while building the commands is shown as the generic error and posted,
            // leaving the view model partly initialized rather than crashing page creation.
            try
            {
                // The shared application data context serves every request in this class; the
                // network check runs only when it exists, but later code uses DataContext without
                // a null check.
                DataContext = App.Context;
                if (DataContext != null)
                    CheckNetworkStatus();
                                
                _navigation = navigation;
                // Set to the same value as the field initializer on _keyType.
                _keyType = EmployeeKeyType.EmployeeID;
                // Xamarin's OnPlatform returns its first argument on iOS, the second on Android
                // and the third on Windows Phone, so isIOS is true on iOS and Windows Phone and
                // false on Android.
                isIOS = Device.OnPlatform<bool>(true, false, true);

                // Publishes a "Hamburger" message with this view model as sender; whichever
                // subscriber listens for that sender type and name reacts.
                OnTapCommand = new Command(() => { MessagingCenter.Send(this, "Hamburger"); });
                // Handles taps on list rows: iType 1 places a call to cValue, iType 2 opens an
                // email draft addressed to cValue, and 0 or any other value does nothing.
                OnLinkTapCommand = new Command<HRProfileListItem>((param) =>
                {
                    if (param.iType > 0)
                    {
                        if (param.iType == 1)
                            DependencyService.Get<IPhoneCall>().MakeCall(param.cValue);
                        else if (param.iType == 2)
                            DependencyService.Get<IComposeEmail>().SendEmail(new List<string>() { param.cValue }, new List<string>(), "", "", "");
                    }
                });
                // Direct call and email commands take the number or address as the command
                // parameter from the binding instead of a list item.
                PhoneCallCommand = new Command<string>((param) => DependencyService.Get<IPhoneCall>().MakeCall(param));
                // Only the recipient list is filled; the other recipient list and the remaining
                // string arguments are passed empty.
                EmailCommand = new Command<string>((param) => DependencyService.Get<IComposeEmail>().SendEmail(new List<string>() { param }, new List<string>(), "", "", ""));

                // Personal information section: loads on first expand and builds
                // PersonalInformationList from the configured fields.
                PersonalInformationExpandCommand = new Command(async () =>
                {
                    try
                    {
                    // The flag is toggled before the load so the section opens at once while data
                    // is still fetched; collapsing toggles it back without a reload because the
                    // cached DTO is already set.
                    PersonalInformationExpanded = !PersonalInformationExpanded;
                    // The cached DTO, not the list, marks the section as loaded, so once a
                    // successful response arrives it is never requested again, even if the
                    // resulting list is empty.
                    if (_personalInformationDto == null && PersonalInformationAccess)
                    {
                        IsBusy = true;
                        // A 0 is sent when LoadData has not yet stored an employee.
                        var personalInformationResponse = await DataContext.GetPersonalInformationByEmpUID(_employee?.iSeq ?? 0);
                        // Any non-successful code is treated as "no access" in the else branch
                        // below.
                        if (personalInformationResponse._errorCode == ErrorCodes.Successful)
                        {
                            _personalInformationDto = personalInformationResponse.Data;
                            var personalInformationData = _personalInformationDto.Data;
                            // The server sends the address with HTML line breaks; they become
                            // platform newlines so a multi-line label shows it correctly, and a
                            // null address stays null.
                            personalInformationData.EmpAddress = personalInformationData.EmpAddress?.Replace("<br />", Environment.NewLine);

                            // The employee ID is taken from the profile loaded in InitData rather
                            // than from this response, so it is null if that load has not
                            // completed.
                            personalInformationData.EmployeeId = EmployeeProfile?.cID;

                            // The section's field configuration decides which fields appear and
                            // their captions.
                            var fieldList = _personalInformationDto.Config.FieldList;
                            // This list fixes the display order; a field appears only if the
                            // configuration contains an entry with the same Name, whatever order
                            // the configuration lists them in.
                            var fieldNames = new List<string>() { "FirstName", "MiddleName", "LastName", "NickName", "EmpID", "EmpAddress" };

                            var PersonalInformationList = new ObservableCollection<HRProfileListItem>();
                            foreach (var field in fieldNames)
                            {
                                // SingleOrDefault throws if the configuration has two entries with
                                // the same Name, which sends the command to its catch and shows
                                // the generic error.
                                var piField = fieldList.SingleOrDefault(x => x.Name == field);
                                if (piField != null)
                                {
                                    // Unlike the other sections, personal information uses the
                                    // entry's Text as caption with no resource fallback, so a null
                                    // Text gives a blank caption.
                                    var alternateName = piField?.Text;
                                    switch (field)
                                    {
                                        case "FirstName":
                                            PersonalInformationList.Add(new HRProfileListItem {
                                                cCaption = alternateName,
                                                cValue = personalInformationData.FirstName,
                                                cField = field
                                            });
                                            break;
                                        case "MiddleName":
                                            PersonalInformationList.Add(new HRProfileListItem {
                                                cCaption = alternateName,
                                                cValue = personalInformationData.MiddleName,
                                                cField = field
                                            });
                                            break;
                                        case "LastName":
                                            PersonalInformationList.Add(new HRProfileListItem {
                                                cCaption = alternateName,
                                                cValue = personalInformationData.LastName,
                                                cField = field
                                            });
                                            break;
                                        case "NickName":
                                            PersonalInformationList.Add(new HRProfileListItem {
                                                cCaption = alternateName,
                                                cValue = personalInformationData.NickName,
                                                cField = field
                                            });
                                            break;
                                        case "EmpID":
                                            PersonalInformationList.Add(new HRProfileListItem {
                                                cCaption = alternateName,
                                                cValue = personalInformationData.EmployeeId,
                                                cField = field
                                            });
                                            break;
                                        case "EmpAddress":
                                            PersonalInformationList.Add(new HRProfileListItem {
                                                cCaption = alternateName,
                                                cValue = personalInformationData.EmpAddress,
                                                cField = field
                                            });
                                            break;
                                    }
                                }
                            }
                            // The local collection shadows the property name; assigning the
                            // finished list once raises a single change notification instead of
                            // one per added row.
                            this.PersonalInformationList = PersonalInformationList;
                        }
                        else
                        {
                            // Clearing access stops any retry on later expands and lets the view
                            // react to the denied section.
                            PersonalInformationAccess = false;
                        }
                        // Reached only on the non-throwing path; the catch below resets IsBusy
                        // when the load fails midway.
                        IsBusy = false;
                    }
                    }
                    catch (Exception e)
                    {
                        // IsBusy must be cleared here or the busy indicator stays on after a
                        // failed request.
                        IsBusy = false;
                        DisplayError(AppResources.UnexpectedErrorMsg);
                        PostError(e);
                    }
                });

                // Employment information section: the data and the "EmploymentInformation" field
                // configuration are requested together.
                EmploymentInformationExpandCommand = new Command(async () =>
                {
                    try
                    {
                    EmploymentInformationExpanded = !EmploymentInformationExpanded;
                    // If a successful response carries null Data, EmploymentInformation stays null
                    // and the next expand requests it again.
                    if (EmploymentInformation == null && EmploymentAccess)
                    {
                        IsBusy = true;
                        var dataTask = DataContext.GetEmploymentInformation(_employee?.iSeq ?? 0);
                        var fieldTask = DataContext.GetMyTeamFieldConfiguration("EmploymentInformation");
                        // Both requests run concurrently; after the await, reading Result cannot
                        // block, and a fault in either task throws here and lands in the catch.
                        await Task.WhenAll(new List<Task>() { dataTask, fieldTask });
                        if (dataTask.Result._errorCode == ErrorCodes.Successful)
                        {
                            var employeeEmploymentInformation = dataTask.Result.Data;
                            if (employeeEmploymentInformation != null)
                            {
                                // Builds the "last changed" text from LastChangedMsg with the date
                                // as MM/dd/yyyy and the editor; a null date leaves that
                                // placeholder empty because string.Format writes nulls as empty
                                // text.
                                employeeEmploymentInformation.LastModifiedMessage = string.Format(AppResources.LastChangedMsg, employeeEmploymentInformation.LastModifiedDate?.ToString("MM/dd/yyyy"), employeeEmploymentInformation.LastModifiedBy);
                                // Published only after the message is set so bindings never see
                                // the object without it.
                                EmploymentInformation = employeeEmploymentInformation;
                            }

                            // Assigned without checking the configuration request's error code; a
                            // null DataList gives a null list.
                            EmploymentInformationFieldConfigList = fieldTask.Result.DataList?.ToList();
                        }
                        else
                        {
                            EmploymentAccess = false;
                        }
                        IsBusy = false;
                    }
                    }
                    catch (Exception e)
                    {
                        IsBusy = false;
                        DisplayError(AppResources.UnexpectedErrorMsg);
                        PostError(e);
                    }
                });
                // Compensation section: annotates each compensation record with display strings
                // derived from its codes before publishing the list.
                CompensationInformationExpandCommand = new Command(async () =>
                {
                    try
                    {
                    CompensationInformationExpanded = !CompensationInformationExpanded;
                    // A null list means not yet loaded; after a successful load the list is set,
                    // so later expands only toggle.
                    if (CompensationInformationList == null && CompensationAccess)
                    {
                        IsBusy = true;
                        var dataTask = DataContext.GetCompensationInformation(_employee?.iSeq ?? 0);
                        var fieldTask = DataContext.GetMyTeamFieldConfiguration("Compensation");
                        await Task.WhenAll(new List<Task>() { dataTask, fieldTask });
                        if (dataTask.Result._errorCode == ErrorCodes.Successful)
                        {
                            // The configuration result's error code is not checked; a null
                            // DataList leaves the list null and both lookups below return null,
                            // which ends in the branch that sets HasCompPlanPayGrade to false.
                            CompensationFieldConfigList = fieldTask.Result.DataList?.ToList();
                            // Reads the backing field the property setter has just filled; only
                            // enabled entries count, and duplicate enabled entries with the same
                            // name make SingleOrDefault throw into the catch.
                            var compPlanFieldConfiguration = _compensationFieldConfigList?.SingleOrDefault(x => x.Name == "CompPlanID" && x.Enabled);
                            var payGradeFieldConfiguration = _compensationFieldConfigList?.SingleOrDefault(x => x.Name == "PayGradeID" && x.Enabled);
                            // A successful response with a null DataList throws here and is
                            // reported through the catch.
                            foreach (var ci in dataTask.Result.DataList)
                            {
                                // Which of plan and grade are enabled picks the combined message
                                // and caption; HasCompPlanPayGrade and the caption are set on
                                // every pass, so the result of the last record stands, and with no
                                // records they keep their previous values.
                                if(compPlanFieldConfiguration != null && payGradeFieldConfiguration != null)
                                {
                                    // The separator is added unless both parts are empty: plan "A"
                                    // and grade "G1" give "A - G1", both empty give "", and plan
                                    // "A" with grade null gives "A - ".
                                    ci.CompPlanPayGradeMessage = ci.CompensationPlan + (string.IsNullOrEmpty(ci.CompensationPlan) && string.IsNullOrEmpty(ci.PayGrade) ? "" : " - ") + ci.PayGrade;
                                    HasCompPlanPayGrade = true;                                    
                                    // Each half of the caption uses the configured alternate name
                                    // when present and the built-in resource text otherwise, e.g.
                                    // no alternate names give CompensationPlan + " - " + PayGrade.
                                    CompPlanPayGradeCaption = (compPlanFieldConfiguration.AltName ?? AppResources.CompensationPlan) + " - " + (payGradeFieldConfiguration.AltName ?? AppResources.PayGrade);
                                }
                                else if(compPlanFieldConfiguration != null)
                                {
                                    ci.CompPlanPayGradeMessage = ci.CompensationPlan;
                                    HasCompPlanPayGrade = true;
                                    CompPlanPayGradeCaption = compPlanFieldConfiguration.AltName ?? AppResources.CompensationPlan;
                                }
                                else if (payGradeFieldConfiguration != null)
                                {
                                    ci.CompPlanPayGradeMessage = ci.PayGrade;
                                    HasCompPlanPayGrade = true;
                                    CompPlanPayGradeCaption = payGradeFieldConfiguration.AltName ?? AppResources.PayGrade;
                                }
                                else
                                {
                                    HasCompPlanPayGrade = false;
                                }

                                // The salary unit code picks which amount to show, formatted as
                                // currency for the current culture, followed by the unit; an
                                // unknown code leaves AmountWithSalaryUnit as received, and a null
                                // amount yields just " / " and the unit.
                                switch (ci.SalaryUnit)
                                {
                                    case "H": ci.AmountWithSalaryUnit = $"{ci.HourlyAmount?.ToString("C")} / {AppResources.hour}"; break;
                                    case "D": ci.AmountWithSalaryUnit = $"{ci.DailyAmount?.ToString("C")} / {AppResources.Day}"; break;
                                    case "W": ci.AmountWithSalaryUnit = $"{ci.WeeklyAmount?.ToString("C")} / {AppResources.Week}"; break;
                                    case "M": ci.AmountWithSalaryUnit = $"{ci.MonthlyAmount?.ToString("C")} / {AppResources.Month}"; break;
                                    case "Y": ci.AmountWithSalaryUnit = $"{ci.YearlyAmount?.ToString("C")} / {AppResources.Year}"; break;
                                }

                                // Pay period codes map to localized names; any other code leaves
                                // PayPeriodDescription unchanged.
                                switch (ci.PayPeriod)
                                {
                                    case "D": ci.PayPeriodDescription = AppResources.Daily; break;
                                    case "W": ci.PayPeriodDescription = AppResources.Weekly; break;
                                    case "B": ci.PayPeriodDescription = AppResources.BiWeekly; break;
                                    case "S": ci.PayPeriodDescription = AppResources.SemiMonthly; break;
                                    case "M": ci.PayPeriodDescription = AppResources.Monthly; break;
                                }

                                // Shift codes map to Day, Night or Swing; other codes leave
                                // ShiftDescription unchanged.
                                switch (ci.ShiftCode)
                                {
                                    case "D": ci.ShiftDescription = AppResources.Day; break;
                                    case "N": ci.ShiftDescription = AppResources.Night; break;
                                    case "S": ci.ShiftDescription = AppResources.Swing; break;
                                }

                                // Salary type codes combine salaried or hourly with exempt or
                                // non-exempt, e.g. "X" is hourly exempt; unknown codes leave the
                                // description unchanged.
                                switch (ci.SalaryType)
                                {
                                    case "E": ci.SalaryTypeDescription = AppResources.SalaryExempt; break;
                                    case "H": ci.SalaryTypeDescription = AppResources.HourlyNonExempt; break;
                                    case "N": ci.SalaryTypeDescription = AppResources.SalaryNonExempt; break;
                                    case "X": ci.SalaryTypeDescription = AppResources.HourlyExempt; break;
                                }
                                // Same "last changed" format as the other sections, built per
                                // record.
                                ci.LastModifiedMessage = string.Format(AppResources.LastChangedMsg, ci.LastModifiedDate?.ToString("MM/dd/yyyy"), ci.LastModifiedBy);
                            }
                            // The list is published only after every record has been annotated.
                            CompensationInformationList = dataTask.Result.DataList;
                        }
                        else
                        {
                            // A failed request marks compensation as inaccessible so it is not
                            // requested again.
                            CompensationAccess = false;
                        }
                        IsBusy = false;
                    }
                    }
                    catch (Exception e)
                    {
                        IsBusy = false;
                        DisplayError(AppResources.UnexpectedErrorMsg);
                        PostError(e);
                    }
                });

                // Emergency contacts section: builds a per-contact display list of relationship
                // and phone rows from the enabled field configuration.
                EmergencyContactsExpandCommand = new Command(async () =>
                {
                    try
                    {
                    EmergencyContactsExpanded = !EmergencyContactsExpanded;
                    if (EmergencyContactList == null && EmergencyContactAccess)
                    {
                        IsBusy = true;
                        var dataTask = DataContext.GetEmergencyContactListByEmpUID(_employee?.iSeq ?? 0);
                        var fieldTask = DataContext.GetMyTeamFieldConfiguration("EmergencyContact");
                        await Task.WhenAll(new List<Task>() { dataTask, fieldTask });
                        if (dataTask.Result._errorCode == ErrorCodes.Successful)
                        {
                            // Fixes the row order for every contact; only names that also have an
                            // enabled configuration entry are shown.
                            var fieldNames = new List<string>() { "EConRealtn", "EConWPhone", "EConHPhone", "OtherPhone" };
                            //Add list of enabled field configurations
                            var fieldConfigList = new List<FieldConfiguration>();
                            // When the configuration request fails, the list stays empty, so every
                            // contact gets an empty display list but the contacts are still shown.
                            if (fieldTask.Result._errorCode == ErrorCodes.Successful)
                            {
                                // A successful response with a null DataList leaves
                                // fieldConfigList null, and the lookup below then throws into the
                                // catch.
                                fieldConfigList = fieldTask.Result.DataList?.Where(x => x.Enabled)?.ToList();
                            }

                            var contactsList = dataTask.Result.DataList;
                            // A null DataList on a successful response throws here and is reported
                            // through the catch.
                            foreach (var contact in contactsList)
                            {
                                var displayList = new List<HRProfileListItem>();
                                foreach (var field in fieldNames)
                                {
                                    // Duplicate enabled entries with the same Name make
                                    // SingleOrDefault throw, which aborts the whole section load.
                                    var titleField = fieldConfigList.SingleOrDefault(x => x.Name == field);
                                    if (titleField != null)
                                    { 
                                        switch (field)
                                        {
                                            case "EConRealtn":
                                                // Rows are added even when the contact's value is
                                                // empty; only the configuration decides whether a
                                                // row exists.
                                                displayList.Add(
                                                    new HRProfileListItem
                                                    {
                                                        cCaption = titleField.AltName ?? AppResources.Relationship,
                                                        cValue =  contact.Relationship,
                                                        cField = field
                                                    });
                                                break;
                                            case "EConWPhone":
                                                // iType 1 with bShowLink makes the row tappable, and
                                                // OnLinkTapCommand then dials cValue.
                                                displayList.Add(
                                                    new HRProfileListItem
                                                    {
                                                        cCaption = titleField.AltName ?? AppResources.WorkPhone,
                                                        cValue = contact.WorkPhone,
                                                        bShowLink = true,
                                                        iType = 1,
                                                        cField = field
                                                    });
                                                break;
                                            case "EConHPhone":
                                                displayList.Add(
                                                    new HRProfileListItem
                                                    {
                                                        cCaption = titleField.AltName ?? AppResources.HomePhone,
                                                        cValue = contact.HomePhone,
                                                        bShowLink = true,
                                                        iType = 1,
                                                        cField = field
                                                    });
                                                break;
                                            case "OtherPhone":
                                                displayList.Add(
                                                    new HRProfileListItem
                                                    {
                                                        cCaption = titleField.AltName ?? AppResources.OtherPhone,
                                                        cValue = contact.OtherPhone,
                                                        bShowLink = true,
                                                        iType = 1,
                                                        cField = field
                                                    });
                                                break;
                                        }
                                    }
                                }
                                // Each contact carries its own display list, which the view binds
                                // per contact.
                                contact.displayList = displayList;
                            }
                            // Published after every contact has its display list.
                            EmergencyContactList = contactsList;
                            // HasEmergencyContacts follows whether the loaded list has any
                            // entries, so an empty result can be shown differently from a
                            // populated one.
                            if (contactsList.Count() > 0)
                            {
                                HasEmergencyContacts = true;
                            }
                            else
                            {
                                HasEmergencyContacts = false;
                            }
                        }
                        else
                        {
                            EmergencyContactAccess = false;
                            HasEmergencyContacts = true;
                        }
                        IsBusy = false;
                    }
                    }
                    catch (Exception e)
                    {
                        IsBusy = false;
                        DisplayError(AppResources.UnexpectedErrorMsg);
                        PostError(e);
                    }
                });

                // Job information section: annotates each job with a "last changed" message and a
                // display list built from the enabled field configuration.
                JobInformationExpandCommand = new Command(async () =>
                {
                    try
                    {
                    JobInformationExpanded = !JobInformationExpanded;
                    // A successful response with null Data leaves JobInformation null, so the next
                    // expand requests it again.
                    if (JobInformation == null && JobAccess)
                    {
                        IsBusy = true;
                        var dataTask = DataContext.GetJobInformation(_employee?.iSeq ?? 0);
                        var fieldTask = DataContext.GetMyTeamFieldConfiguration("JobInformation");
                        await Task.WhenAll(new List<Task>() { dataTask, fieldTask });
                        if (dataTask.Result._errorCode == ErrorCodes.Successful)
                        {
                            // Fixed display order for each job's rows; the configuration only
                            // decides which appear.
                            var fieldNames = new List<string>() { "StopDate", "LocationID", "DivisionID", "DeptID", "JobID", "JobClass" };
                            //Add list of enabled field configurations
                            var fieldConfigList = new List<FieldConfiguration>();
                            if (fieldTask.Result._errorCode == ErrorCodes.Successful)
                            {
                                // A null DataList leaves fieldConfigList null, and the lookup
                                // below then throws into the catch if any job is present.
                                fieldConfigList = fieldTask.Result.DataList?.Where(x => x.Enabled)?.ToList();
                                // JobFieldConfigList is only updated when the configuration
                                // request succeeds; otherwise it keeps its earlier value and
                                // fieldConfigList stays empty.
                                JobFieldConfigList = fieldConfigList;
                            }

                            var jobInformation = dataTask.Result.Data;
                            // The unbraced if guards only the foreach, so a missing Jobs list
                            // skips the annotation but the record is still published below.
                            if (jobInformation?.Jobs != null)
                            foreach (var job in jobInformation.Jobs)
                            {
                                // Each job gets its own "last changed" text using the same format
                                // as the other sections.
                                job.LastModifiedMessage = string.Format(AppResources.LastChangedMsg, job.LastModifiedDate?.ToString("MM/dd/yyyy"), job.LastModifiedBy);
                                var displayList = new List<HRProfileListItem>();
                                foreach (var field in fieldNames)
                                {
                                    // Duplicate enabled entries with the same Name throw here and
                                    // abort the section load.
                                    var titleField = fieldConfigList.SingleOrDefault(x => x.Name == field);
                                    if (titleField != null)
                                    {
                                        switch (field)
                                        {
                                            case "StopDate":
                                                displayList.Add(
                                                    new HRProfileListItem
                                                    {
                                                        cCaption = titleField.AltName ?? AppResources.EndDate,
                                                        cValue = job.StopDate?.ToString("MM/dd/yyyy"),
                                                        cField = field
                                                    });
                                                break;
                                            case "LocationID":
                                                displayList.Add(
                                                    new HRProfileListItem
                                                    {
                                                        cCaption = titleField.AltName ?? AppResources.Location,
                                                        cValue = job.Location,
                                                        cField = field
                                                    });
                                                break;
                                            case "DivisionID":
                                                displayList.Add(
                                                    new HRProfileListItem
                                                    {
                                                        cCaption = titleField.AltName ?? AppResources.Division,
                                                        cValue = job.Division,
                                                        cField = field
                                                    });
                                                break;
                                            case "DeptID":
                                                displayList.Add(
                                                    new HRProfileListItem
                                                    {
                                                        cCaption = titleField.AltName ?? AppResources.Department,
                                                        cValue = job.Department,
                                                        cField = field
                                                    });
                                                break;
                                            case "JobID":
                                                displayList.Add(
                                                    new HRProfileListItem
                                                    {
                                                        cCaption = titleField.AltName ?? AppResources.JobTitle,
                                                        cValue = job.JobTitle,
                                                        cField = field
                                                    });
                                                break;
                                            case "JobClass":
                                                displayList.Add(
                                                    new HRProfileListItem
                                                    {
                                                        cCaption = titleField.AltName ?? AppResources.ClassCode,
                                                        cValue = job.JobClass,
                                                        cField = field
                                                    });
                                                break;
                                        }
                                    }
                                }
                                // Each job carries its own display list for the view to bind.
                                job.displayList = displayList;
                            }

                            if (jobInformation != null)
                                jobInformation.Supervisor = jobInformation.currentSupervisor?.name;
                            // Published last so bindings see the annotated jobs and supervisor
                            // name together; null Data is published as null.
                            JobInformation = jobInformation;
                        }
                        else
                        {
                            // A failed request marks job information as inaccessible and stops
                            // later retries.
                            JobAccess = false;
                        }
                        IsBusy = false;
                    }
                    }
                    catch (Exception e)
                    {
                        IsBusy = false;
                        DisplayError(AppResources.UnexpectedErrorMsg);
                        PostError(e);
                    }
                });
            }
            catch (Exception e)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }

        /// <summary>
        /// Entry point for showing an employee; it is async void, so callers cannot await it and
        /// the method returns at its first await, while InitData's own catch keeps exceptions from
        /// escaping.
        /// </summary>
        public async void LoadData(EmployeeHRProfile pEmployee)
        {
            // if logged out, exit the process in HRProfile page 
            if (_terminatePage) return;

            IsBusy = true;
            // Stored before InitData so every section command uses this employee's iSeq.
            _employee = pEmployee;
            // Compares the shared context's current profile type with MyTeam; the result is
            // exposed for the view.
            IsMyTeam = DataContext.CurrentProfileType == ProfileType.MyTeam;
            await InitData(pEmployee);
            // Runs after InitData finishes, including when it caught an error, so the busy
            // indicator always clears.
            IsBusy = false;
        }

        /// <summary>
        /// Fills the header: company display settings, a preliminary name, ID and image from the
        /// passed employee, then the server profile and the ordered contact rows in HRProfileList.
        /// </summary>
        async Task InitData(EmployeeHRProfile pEmployee)
        {
            try
            {
                // The company configuration is cached on the shared context and fetched only when
                // its HR profile part is missing.
                if (DataContext.MyCompanyConfig.EmployeeHRProfile == null)
                {
                    var configResult = await DataContext.GetMyCompanyConfig();
                    // On failure or null data the visibility flags keep their current values; the
                    // later read of the order string then throws if the configuration is still
                    // missing, which lands in the catch.
                    if (configResult._errorCode == ErrorCodes.Successful && configResult.Data != null)
                    {
                        DataContext.MyCompanyConfig = configResult.Data;
                        ShowPicture = DataContext.MyCompanyConfig.EmployeeHRProfile.ShowPicture;
                        ShowEmployeeID = DataContext.MyCompanyConfig.EmployeeHRProfile.ShowEmployeeID;
                    }
                }
                else
                {
                    ShowPicture = DataContext.MyCompanyConfig.EmployeeHRProfile.ShowPicture;
                    ShowEmployeeID = DataContext.MyCompanyConfig.EmployeeHRProfile.ShowEmployeeID;
                }

                // Shows the name and ID from the passed employee at once, before the server
                // profile arrives; both are overwritten below on success.
                EmpFullName = pEmployee.cFullName?.Trim();
                EmpID = pEmployee.cID?.Trim();

                // Shows the passed employee's picture first; the server profile's image replaces
                // it below when present.
                if (pEmployee.ImageData != null)
                    EmpImage = DependencyService.Get<IImageProcess>().ConvertByteToImage(pEmployee.ImageData);

                // The profile is looked up by the employee's ID string, not by iSeq as the
                // sections are.
                var empHRProfileResult = await DataContext.GetEmployeeHRProfileByID(pEmployee.cID);
                if (empHRProfileResult._errorCode == ErrorCodes.Successful)
                {
                    // The company's comma-separated order string decides which header rows exist
                    // and their order; e.g. "WORKPHONE,ACI_CELL,DIVISION" sets ShowWorkPhone, then
                    // adds the cell row and the division row if each is non-empty and enabled.
                    var order = DataContext.MyCompanyConfig.EmployeeHRProfile.Order.Split(',');
                    // Stored before the section commands run so personal information can read its
                    // cID.
                    EmployeeProfile = empHRProfileResult.Data;
                    EmpFullName = EmployeeProfile.cFullName?.Trim();
                    EmpID = EmployeeProfile.cID?.Trim();
                    // The ID is hidden when the profile has none, overriding the company setting.
                    if (string.IsNullOrEmpty(EmpID))
                        ShowEmployeeID = false;
                    // All header values are trimmed, and a null value stays null.
                    WorkPhone = EmployeeProfile.cWorkPhone?.Trim();
                    WorkEmail = EmployeeProfile.cWorkEmail?.Trim();
                    CellPhone = EmployeeProfile.cCellPhone?.Trim();
                    JobTitle = EmployeeProfile.cJobTitle?.Trim();
                    Division = EmployeeProfile.cDivision?.Trim();
                    Department = EmployeeProfile.cDepartment?.Trim();
                    Location = EmployeeProfile.cLocation?.Trim();
                    Supervisor = EmployeeProfile.cSupervisorName?.Trim();

                    //Replace if HR profile image data is not null
                    if (empHRProfileResult.Data.ImageData != null)
                        EmpImage = DependencyService.Get<IImageProcess>().ConvertByteToImage(empHRProfileResult.Data.ImageData);
                    else
                        ShowPicture = false;
                    // Rebuilt on every load, so calling LoadData again replaces rather than
                    // appends the header rows.
                    HRProfileList = new ObservableCollection<HRProfileListItem>();
                    foreach (var htmlDivID in order)
                    {
                        var flag = false;
                        // A fresh item per id; cField keeps the id so the view can tell rows
                        // apart.
                        HRProfileListItem item = new HRProfileListItem();
                        item.cField = htmlDivID;
                        // Ids without the ACI_ prefix go to the switch of fixed rows; ACI_CELL is
                        // the one prefixed id also handled there, and any other ACI_ id is matched
                        // against the profile's phone descriptions in the else branch.
                        if (!htmlDivID.StartsWith("ACI_") || htmlDivID == "ACI_CELL")
                        {
                            // Ids not listed in the switch leave flag false and add nothing.
                            switch (htmlDivID)
                            {
                                // Work phone, email and job title are not list rows; these cases
                                // only set header visibility flags, requiring both a non-empty
                                // value and the company setting.
                                case "WORKPHONE":
                                    flag = false;
                                    ShowWorkPhone = !string.IsNullOrEmpty(WorkPhone) && DataContext.MyCompanyConfig.EmployeeHRProfile.ShowWorkPhone; ;
                                    break;
                                // The cell row is a tappable phone link shown only when a number
                                // exists and the company allows cell phones.
                                case "ACI_CELL":                                   
                                    item.cCaption = AppResources.Cell + ":";
                                    item.cValue = CellPhone;
                                    item.iType = 1;
                                    item.bShowLink = true;
                                    flag = (!string.IsNullOrEmpty(CellPhone) && DataContext.MyCompanyConfig.EmployeeHRProfile.ShowCellPhone);
                                    break;               
                                case "EMAILADDRESS":
                                    flag = false;
                                    ShowWorkEmail = (!string.IsNullOrEmpty(WorkEmail) && DataContext.MyCompanyConfig.EmployeeHRProfile.ShowWorkEmail);
                                    break;
                                case "JOBTITLE":
                                    flag = false;
                                    ShowJobTitle = (!string.IsNullOrEmpty(JobTitle) && DataContext.MyCompanyConfig.EmployeeHRProfile.ShowJobTitle);
                                    break;
                                case "DIVISION":
                                    // Division, department, location and supervisor rows are plain
                                    // text (iType 0) and need both a value and the matching
                                    // company setting.
                                    item.cCaption = AppResources.Division + ":";
                                    item.cValue = Division;
                                    item.iType = 0;
                                    item.bShowLink = false;
                                    flag = (!string.IsNullOrEmpty(Division) && DataContext.MyCompanyConfig.EmployeeHRProfile.ShowDivision);
                                    break;
                                case "DEPARTMENT":
                                    item.cCaption = AppResources.Department + ":";
                                    item.cValue = Department;
                                    item.iType = 0;
                                    item.bShowLink = false;
                                    flag = (!string.IsNullOrEmpty(Department) && DataContext.MyCompanyConfig.EmployeeHRProfile.ShowDepartment);
                                    break;
                                case "LOCATION":
                                    item.cCaption = AppResources.Location + ":";
                                    item.cValue = Location;
                                    item.iType = 0;
                                    item.bShowLink = false;
                                    flag = (!string.IsNullOrEmpty(Location) && DataContext.MyCompanyConfig.EmployeeHRProfile.ShowLocation);
                                    break;
                                case "SUPERVISOR":
                                    item.cCaption = AppResources.Supervisor + ":";
                                    item.cValue = Supervisor;
                                    item.iType = 0;
                                    item.bShowLink = false;
                                    flag = (!string.IsNullOrEmpty(Supervisor) && DataContext.MyCompanyConfig.EmployeeHRProfile.ShowSupervisor);
                                    break;
                            }
                        }
                        else
                        {
                            // Strips "aci_" and lowercases the id, then compares it with each
                            // phone description lowercased and with spaces removed, e.g.
                            // "ACI_HOMEPHONE" becomes "homephone" and matches a description "Home
                            // Phone", captioned "Home Phone:" with cPhoneNbr1.
                            var cSearchDesc = htmlDivID.ToLower().Replace("aci_", "");
                            if (!string.IsNullOrEmpty(EmployeeProfile.cPhoneDesc1) && cSearchDesc == EmployeeProfile.cPhoneDesc1.ToLower().Replace(" ", ""))
                            {
                                item.cCaption = EmployeeProfile.cPhoneDesc1 + ":";
                                item.cValue = EmployeeProfile.cPhoneNbr1;
                            }
                            // The checks are independent, so if several descriptions match, the
                            // last matching one supplies the caption and number.
                            if (!string.IsNullOrEmpty(EmployeeProfile.cPhoneDesc2) && cSearchDesc == EmployeeProfile.cPhoneDesc2.ToLower().Replace(" ", ""))
                            {
                                item.cCaption = EmployeeProfile.cPhoneDesc2 + ":";
                                item.cValue = EmployeeProfile.cPhoneNbr2;
                            }
                            if (!string.IsNullOrEmpty(EmployeeProfile.cPhoneDesc3) && cSearchDesc == EmployeeProfile.cPhoneDesc3.ToLower().Replace(" ", ""))
                            {
                                item.cCaption = EmployeeProfile.cPhoneDesc3 + ":";
                                item.cValue = EmployeeProfile.cPhoneNbr3;
                            }

                            // Every matched phone row is a tappable call link.
                            item.iType = 1;
                            item.bShowLink = true;

                            // These rows depend only on a matched non-empty number; no company
                            // setting is checked for them.
                            flag = !string.IsNullOrEmpty(item.cValue);
                        }

                        // Only rows whose flag is set reach the list, so the view shows nothing
                        // for empty or disabled entries.
                        if (flag)
                            HRProfileList.Add(item);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including a missing company configuration or order string, is
                // shown once and posted, and the header keeps whatever was set before the failure.
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }
        #region Properties

        /// <summary>
        /// Picture shown in the header, first from the passed employee and then from the server
        /// profile when it has image data.
        /// </summary>
        public ImageSource EmpImage
        {
            set
            {
                _EmpImage = value;
                OnPropertyChanged("EmpImage");
            }
            get
            {
                return _EmpImage;
            }
        }

        /// <summary>
        /// Header name, taken trimmed from the passed employee and then from the server profile.
        /// </summary>
        public string EmpFullName
        {
            set
            {
                _EmpFullName = value;
                OnPropertyChanged("EmpFullName");
            }
            get
            {
                return _EmpFullName;
            }
        }

        /// <summary>
        /// Header ID; when the server profile has an empty ID, ShowEmployeeID is turned off.
        /// </summary>
        public string EmpID
        {
            set
            {
                _EmpID = value;
                OnPropertyChanged("EmpID");
            }
            get
            {
                return _EmpID;
            }
        }

        public string WorkPhone
        {
            set
            {
                _WorkPhone = value;
                OnPropertyChanged("WorkPhone");
            }
            get
            {
                return _WorkPhone;
            }
        }

        public string WorkEmail
        {
            set
            {
                _WorkEmail = value;
                OnPropertyChanged("WorkEmail");
            }
            get
            {
                return _WorkEmail;
            }
        }

        public string CellPhone
        {
            set
            {
                _CellPhone = value;
                OnPropertyChanged("CellPhone");
            }
            get
            {
                return _CellPhone;
            }
        }

        public string JobTitle
        {
            set
            {
                _JobTitle = value;
                OnPropertyChanged("JobTitle");
            }
            get
            {
                return _JobTitle;
            }
        }

        public string Division
        {
            set
            {
                _Division = value;
                OnPropertyChanged("Division");
            }
            get
            {
                return _Division;
            }
        }

        public string Department
        {
            set
            {
                _Department = value;
                OnPropertyChanged("Department");
            }
            get
            {
                return _Department;
            }
        }

        public string Location
        {
            set
            {
                _Location = value;
                OnPropertyChanged("Location");
            }
            get
            {
                return _Location;
            }
        }

        public string Supervisor
        {
            set
            {
                _Supervisor = value;
                OnPropertyChanged("Supervisor");
            }
            get
            {
                return _Supervisor;
            }
        }

        /// <summary>
        /// Nothing in the shown class assigns Order; the header order is read from the company
        /// configuration instead.
        /// </summary>
        public string Order
        {
            set
            {
                _Order = value;
                OnPropertyChanged("Order");
            }
            get
            {
                return _Order;
            }
        }

        /// <summary>
        /// Filled by the personal information command once its data has loaded; null until then.
        /// </summary>
        public ObservableCollection<HRProfileListItem> PersonalInformationList
        {
            set
            {
                _personalInformationList = value;
                OnPropertyChanged("PersonalInformationList");
            }
            get
            {
                return _personalInformationList;
            }
        }

        /// <summary>
        /// Server profile loaded in InitData; the personal information section reads its cID.
        /// </summary>
        public EmployeeHRProfile EmployeeProfile
        {
            set
            {
                _EmployeeProfile = value;
                OnPropertyChanged("EmployeeProfile");
            }
            get
            {
                return _EmployeeProfile;
            }
        }

        public EmployeeEmploymentInformation EmploymentInformation
        {
            set
            {
                _employmentInformation = value;
                OnPropertyChanged("EmploymentInformation");
            }
            get
            {
                return _employmentInformation;
            }
        }

        public ObservableCollection<CompensationInformation> CompensationInformationList
        {
            set
            {
                _compensationInformationList = value;
                OnPropertyChanged("CompensationInformationList");
            }
            get
            {
                return _compensationInformationList;
            }
        }

        public ObservableCollection<EmergencyContact> EmergencyContactList
        {
            set
            {
                _emergencyContactList = value;
                OnPropertyChanged("EmergencyContactList");
            }
            get
            {
                return _emergencyContactList;
            }
        }

        /// <summary>
        /// Set by the emergency contacts load from whether the loaded list has entries.
        /// </summary>
        public bool HasEmergencyContacts
        {
            set
            {
                _hasEmergencyContacts = value;
                OnPropertyChanged("HasEmergencyContacts");
            }
            get
            {
                return _hasEmergencyContacts;
            }
        }

        public JobInformation JobInformation
        {
            set
            {
                _jobInformation = value;
                OnPropertyChanged("JobInformation");
            }
            get
            {
                return _jobInformation;
            }
        }

        /// <summary>
        /// Ordered header rows built by InitData from the company order string.
        /// </summary>
        public ObservableCollection<HRProfileListItem> HRProfileList
        {
            set
            {
                _HRProfileList = value;
                OnPropertyChanged("HRProfileList");
            }
            get
            {
                return _HRProfileList;
            }
        }

        /// <summary>
        /// True on iOS and Windows Phone per the Device.OnPlatform call in the constructor.
        /// </summary>
        public bool isIOS
        {
            set
            {
                _isIOS = value;
                OnPropertyChanged("isIOS");
            }
            get
            {
                return _isIOS;
            }
        }

        public string MenuTitle
        {
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
            get
            {
                return _MenuTitle;
            }
        }

        public bool ShowPicture
        {
            get { return _showPicture; }
            set
            {
                _showPicture = value;
                OnPropertyChanged("ShowPicture");
            }
        }

        public bool ShowEmployeeID
        {
            get { return _showEmployeeID; }
            set
            {
                _showEmployeeID = value;
                OnPropertyChanged("ShowEmployeeID");
            }
        }

        public bool ShowWorkPhone
        {
            get { return _showWorkPhone; }
            set
            {
                _showWorkPhone = value;
                OnPropertyChanged("ShowWorkPhone");
            }
        }

        public bool ShowWorkEmail
        {
            get { return _showWorkEmail; }
            set
            {
                _showWorkEmail = value;
                OnPropertyChanged("ShowWorkEmail");
            }
        }

        public bool ShowJobTitle
        {
            get { return _showJobTitle; }
            set
            {
                _showJobTitle = value;
                OnPropertyChanged("ShowJobTitle");
            }
        }

        public bool IsMyTeam
        {
            get { return _isMyTeam; }
            set
            {
                _isMyTeam = value;
                OnPropertyChanged("IsMyTeam");
            }
        }

        /// <summary>
        /// Expanded flags are toggled by their commands on every tap, whether or not data is
        /// loaded.
        /// </summary>
        public bool PersonalInformationExpanded
        {
            get { return _personalInformationExpanded; }
            set
            {
                _personalInformationExpanded = value;
                OnPropertyChanged("PersonalInformationExpanded");
            }
        }

        public bool EmploymentInformationExpanded
        {
            get { return _employmentInformationExpanded; }
            set
            {
                _employmentInformationExpanded = value;
                OnPropertyChanged("EmploymentInformationExpanded");
            }
        }

        public bool CompensationInformationExpanded
        {
            get { return _compensationInformationExpanded; }
            set
            {
                _compensationInformationExpanded = value;
                OnPropertyChanged("CompensationInformationExpanded");
            }
        }

        public bool EmergencyContactsExpanded
        {
            get { return _emergencyContactsExpanded; }
            set
            {
                _emergencyContactsExpanded = value;
                OnPropertyChanged("EmergencyContactsExpanded");
            }
        }

        public bool JobInformationExpanded
        {
            get { return _jobInformationExpanded; }
            set
            {
                _jobInformationExpanded = value;
                OnPropertyChanged("JobInformationExpanded");
            }
        }

        /// <summary>
        /// Access flags start true so the first expand tries to load; a non-successful data
        /// response sets them false and the section is never requested again for this view model.
        /// </summary>
        public bool PersonalInformationAccess
        {
            get { return _personalInformationAccess; }
            set
            {
                _personalInformationAccess = value;
                OnPropertyChanged("PersonalInformationAccess");
            }
        }

        public bool EmergencyContactAccess
        {
            get { return _emergencyContactAccess; }
            set
            {
                _emergencyContactAccess = value;
                OnPropertyChanged("EmergencyContactAccess");
            }
        }

        public bool EmploymentAccess
        {
            get { return _employmentAccess; }
            set
            {
                _employmentAccess = value;
                OnPropertyChanged("EmploymentAccess");
            }
        }

        public bool JobAccess
        {
            get { return _jobAccess; }
            set
            {
                _jobAccess = value;
                OnPropertyChanged("JobAccess");
            }
        }

        public bool CompensationAccess
        {
            get { return _compensationAccess; }
            set
            {
                _compensationAccess = value;
                OnPropertyChanged("CompensationAccess");
            }
        }

        /// <summary>
        /// Assigned from the employment configuration request even when that request returned an
        /// error code.
        /// </summary>
        public List<FieldConfiguration> EmploymentInformationFieldConfigList
        {
            get
            {
                return _employmentInformationFieldConfigList;
            }
            set
            {
                _employmentInformationFieldConfigList = value;
                OnPropertyChanged("EmploymentInformationFieldConfigList");
            }
        }

        /// <summary>
        /// Holds only enabled entries and is updated only when the job configuration request
        /// succeeds.
        /// </summary>
        public List<FieldConfiguration> JobFieldConfigList
        {
            get
            {
                return _jobFieldConfigList;
            }
            set
            {
                _jobFieldConfigList = value;
                OnPropertyChanged("JobFieldConfigList");
            }
        }

        /// <summary>
        /// The compensation command assigns this before reading the backing field to find the plan
        /// and grade entries.
        /// </summary>
        public List<FieldConfiguration> CompensationFieldConfigList
        {
            get
            {
                return _compensationFieldConfigList;
            }
            set
            {
                _compensationFieldConfigList = value;
                OnPropertyChanged("CompensationFieldConfigList");
            }
        }

        /// <summary>
        /// Built from the enabled plan and grade entries, each using its alternate name or the
        /// resource text.
        /// </summary>
        public string CompPlanPayGradeCaption
        {
            get
            {
                return _compPlanPayGradeCaption;
            }
            set
            {
                _compPlanPayGradeCaption = value;
                OnPropertyChanged("CompPlanPayGradeCaption");
            }
        }

        /// <summary>
        /// Set per compensation record in the loop; the last record processed decides the final
        /// value.
        /// </summary>
        public bool HasCompPlanPayGrade
        {
            get { return _hasCompPlanPayGrade; }
            set
            {
                _hasCompPlanPayGrade = value;
                OnPropertyChanged("HasCompPlanPayGrade");
            }
        }

        #endregion

        #region commands

        /// <summary>
        /// Commands expose a protected setter so derived view models can replace them; this class
        /// assigns them all in the constructor.
        /// </summary>
        public ICommand OnTapCommand
        {
            get;
            protected set;
        }

        /// <summary>
        /// Bound to list rows; behavior depends on the row's iType as handled in the constructor.
        /// </summary>
        public ICommand OnLinkTapCommand
        {
            get;
            protected set;
        }

        public ICommand PhoneCallCommand
        {
            get;
            protected set;
        }

        public ICommand EmailCommand
        {
            get;
            protected set;
        }

        /// <summary>
        /// Each expand command toggles its section and performs the one-time load for that section.
        /// </summary>
        public ICommand PersonalInformationExpandCommand
        {
            get;
            protected set;
        }

        public ICommand EmploymentInformationExpandCommand
        {
            get;
            protected set;
        }

        public ICommand CompensationInformationExpandCommand
        {
            get;
            protected set;
        }

        public ICommand EmergencyContactsExpandCommand
        {
            get;
            protected set;
        }

        public ICommand JobInformationExpandCommand
        {
            get;
            protected set;
        }
        #endregion

        #region Internal variables

        private EmployeeKeyType _keyType = EmployeeKeyType.EmployeeID;

        EmployeeHRProfile _employee;
        ImageSource _EmpImage;
        string _EmpFullName;
        string _EmpID;
        string _WorkPhone;
        string _WorkEmail;
        string _CellPhone;
        string _JobTitle;
        string _Division;
        string _Department;
        string _Location;
        string _Supervisor;
        string _Order;

        /// <summary>
        /// Holds the whole personal information response and doubles as the marker that the section
        /// has already loaded.
        /// </summary>
        PersonalInformationResponse _personalInformationDto;
        ObservableCollection<HRProfileListItem> _personalInformationList;
        EmployeeHRProfile _EmployeeProfile;
        EmployeeEmploymentInformation _employmentInformation;
        ObservableCollection<CompensationInformation> _compensationInformationList;
        ObservableCollection<EmergencyContact> _emergencyContactList;
        bool _hasEmergencyContacts;
        JobInformation _jobInformation;
        ObservableCollection<EmployeeImage> _EmployeeImage;
        ObservableCollection<HRProfileListItem> _HRProfileList;
        bool _isIOS;
        string _MenuTitle;
        bool _showPicture;
        bool _showEmployeeID;
        bool _showWorkPhone;
        bool _showWorkEmail;
        bool _showJobTitle;
        bool _isMyTeam;
        bool _personalInformationExpanded;
        bool _employmentInformationExpanded;
        bool _compensationInformationExpanded;
        bool _emergencyContactsExpanded;
        bool _jobInformationExpanded;
        /// <summary>
        /// Default true so each section's first expand attempts its request.
        /// </summary>
        bool _personalInformationAccess = true;
        bool _emergencyContactAccess = true;
        bool _employmentAccess = true;
        bool _jobAccess = true;
        bool _compensationAccess = true;
        List<FieldConfiguration> _employmentInformationFieldConfigList;
        List<FieldConfiguration> _jobFieldConfigList;
        /// <summary>
        /// Written through CompensationFieldConfigList and read directly by the compensation
        /// command for the plan and grade lookups.
        /// </summary>
        List<FieldConfiguration> _compensationFieldConfigList;
        string _compPlanPayGradeCaption;
        bool _hasCompPlanPayGrade;
        #endregion

        public event EventHandler ScanTabSelected;
    }
}
