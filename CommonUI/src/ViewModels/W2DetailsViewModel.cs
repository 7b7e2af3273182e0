/*
 * View model for one year's W2 details page. LoadData fetches the W2 for a given year through the
 * shared data context and then reshapes it for display. It pads box 12 to four entries and
 * flattens each state's local taxes into rows for boxes 15 to 20. It also numbers the "other"
 * entries. After that it publishes the result through W2Details. Three tap commands toggle whether
 * each section is expanded, and a fourth pops the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommonUI.Views;
using FenteRio.Data.Models.Base.W2Model;
using FenteRio.Data.Models.W2Model;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class W2DetailsViewModel : BaseViewModel
    {
        private string _MenuTitle;
        private bool _employerDetailsExpanded;
        private bool _employeeDetailsExpanded;
        private bool _wageAndTaxStatementExpanded;
        private W2Details _w2Details;

        public W2DetailsViewModel(INavigation navigation)
        {
            _navigation = navigation;
            DataContext = App.Context;

            // Returns to the previous page on the navigation stack.
            OnTapCommand = new Command(async () =>
            {
                await _navigation.PopAsync();
            });

            EmployerDetailsTapCommand = new Command
            (
                () =>
                {
                    IsEmployerDetailsExpanded = !IsEmployerDetailsExpanded;
                }
            );

            EmployeeDetailsTapCommand = new Command
            (
                () =>
                {
                    IsEmployeeDetailsExpanded = !IsEmployeeDetailsExpanded;
                }
            );

            WageAndTaxStatementTapCommand = new Command
            (
                () =>
                {
                    IsWageAndTaxStatementExpanded = !IsWageAndTaxStatementExpanded;
                }
            );
        }

        /// <summary>
        /// Does nothing once the page is marked as terminating. On a non-success result, W2Details
        /// stays as it was and no message is shown. Any exception, including a null stateTaxList or
        /// otherList reached in the loops, clears IsBusy and shows the generic error.
        /// </summary>
        public async Task LoadData(int w2Year)
        {
            try
            {
                if (_terminatePage)
                    return;

                IsBusy = true;
                var dataResult = await DataContext.GetW2Details(w2Year);

                if (dataResult._errorCode == FenteRio.Data.Enumerations.ErrorCodes.Success)
                {
                    var w2Fields = dataResult.Data;

                    // Ensures the padding loop below has a list to search and extend.
                    if(w2Fields.wageAndTaxStatement.w2Box12List == null)
                    {
                        w2Fields.wageAndTaxStatement.w2Box12List = new List<BoxDetails>();
                    }

                    // Box 12a - 12d
                    for (int j = 0; j <= 3; j++)
                    {
                        // Adds an empty entry for each sequence from 0 to 3 that is missing. New
                        // entries go at the end, so a list holding only sequence 1 becomes 1, 0,
                        // 2, 3. SingleOrDefault throws if two entries share a sequence.
                        if (w2Fields.wageAndTaxStatement.w2Box12List.SingleOrDefault(x => x.sequence == j) == null)
                        {
                            w2Fields.wageAndTaxStatement.w2Box12List.Add(new BoxDetails
                            {
                                sequence = j
                            });
                        }
                    }


                    // Box 15-20
                    // set standard fields
                    w2Fields.wageAndTaxStatement.box15To20DetailsList = new List<Box15To20Details>();
                    // Incremented before use, so the first state's row gets Id 1. Extra rows for
                    // additional local taxes keep the default Id.
                    int idCount = 0;

                    foreach (StateTaxDetails eachState in w2Fields.wageAndTaxStatement.stateTaxList)
                    {
                        idCount++;

                        var standardDetails = new Box15To20Details()
                        {
                            Id = idCount,
                            stateName = eachState.stateName,
                            employerStateId = eachState.employerStateId,
                            stateWagesTipsEtc = eachState.statesWagesTipsEtc?.ToString("N"),
                            stateIncomeTax = eachState.stateIncomeTax?.ToString("N")
                        };
                         
                        w2Fields.wageAndTaxStatement.box15To20DetailsList.Add(standardDetails);

                        // The null check in the loop condition lets a state with no local list
                        // produce just its single standard row.
                        for (int k = 0; eachState.w2LocalList != null && k < eachState.w2LocalList.Count; k++)
                        {
                            LocalTaxDetails localTaxDetails = eachState.w2LocalList[k];

                            // The first local tax shares the state's row. Each further local tax
                            // gets its own row, with "---" in the state amount columns. A state
                            // with three locals therefore produces three rows.
                            if (k == 0)
                            {
                                standardDetails.localDescription = localTaxDetails.description;
                                standardDetails.localWagesTipsEtc = localTaxDetails.localWagesTipsEtc;
                                standardDetails.localIncomeTax = localTaxDetails.localIncomeTax;
                            }
                            else
                            {
                                // add new one
                                w2Fields.wageAndTaxStatement.box15To20DetailsList.Add(
                                    new Box15To20Details
                                    {
                                        stateName = eachState.stateName,
                                        employerStateId = eachState.employerStateId,
                                        stateWagesTipsEtc = "---",
                                        stateIncomeTax = "---",
                                        localDescription = localTaxDetails.description,
                                        localWagesTipsEtc = localTaxDetails.localWagesTipsEtc,
                                        localIncomeTax = localTaxDetails.localIncomeTax
                                    }
                                );
                            }
                        }
                    }

                    // Other entries are numbered from 0, unlike the state rows, which start at 1.
                    int otherId = 0;

                    foreach (OtherDetails eachOther in w2Fields.wageAndTaxStatement.otherList)
                    {
                        eachOther.Id = otherId;
                        otherId++;
                    }

                    // Assigned only after every change above, so the view gets a single
                    // notification with the finished data.
                    W2Details = w2Fields;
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

        public string MenuTitle
        {
            get { return _MenuTitle; }
            set { _MenuTitle = value; OnPropertyChanged("MenuTitle"); }
        }

        /// <summary>
        /// Expansion flags default to false, so every section starts collapsed until it is tapped.
        /// </summary>
        public bool IsEmployerDetailsExpanded
        {
            get { return _employerDetailsExpanded; }
            set { _employerDetailsExpanded = value; OnPropertyChanged("IsEmployerDetailsExpanded"); }
        }

        public bool IsEmployeeDetailsExpanded
        {
            get { return _employeeDetailsExpanded; }
            set { _employeeDetailsExpanded = value; OnPropertyChanged("IsEmployeeDetailsExpanded"); }
        }

        public bool IsWageAndTaxStatementExpanded
        {
            get { return _wageAndTaxStatementExpanded; }
            set { _wageAndTaxStatementExpanded = value; OnPropertyChanged("IsWageAndTaxStatementExpanded"); }
        }

        public W2Details W2Details
        {
            get { return _w2Details; }
            set { _w2Details = value; OnPropertyChanged("W2Details"); }
        }

        public ICommand OnTapCommand { get; protected set; }
        public ICommand EmployerDetailsTapCommand { get; protected set; }
        public ICommand EmployeeDetailsTapCommand { get; protected set; }
        public ICommand WageAndTaxStatementTapCommand { get; protected set; }
    }
}
