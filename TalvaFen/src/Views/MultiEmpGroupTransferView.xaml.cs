/*
 * Code-behind for a page that collects employee IDs, typed or scanned, and a value for each of up
 * to 20 group rows plus good and scrap quantities and a reason code. At construction, the XAML
 * controls are gathered into index-aligned lists. Each control event is passed to the view model
 * with a 1-based group number (list index plus one). The view model answers through
 * MessagingCenter messages that move focus, fill fields or show alerts. Subscriptions are guarded
 * by the shared App.bSubscribeGTMessages flag, so they are made once and survive a Disappearing
 * while a group search started here is still running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using PortableResources;
using TalvaFen.ViewModels;
using FenteRio.Data;
using FenteRio.Data.Models.FunctionKeyModel;
using CommonUI.Controls;


namespace TalvaFen.Views
{
    public partial class MultiEmpGroupTransferView : ContentPage
    {
        /// <summary>
        /// Last accepted scan value; with PreviousScanningTime it drops a repeat of the same scan
        /// that arrives within two seconds.
        /// </summary>
        private string PreviousScanningData = "";
        private DateTime PreviousScanningTime = System.DateTime.Now;
        /// <summary>
        /// Copied from the view model, along with _ActiveGroup, whenever it sends "MyPosition".
        /// </summary>
        public Position _MyPosition;
        public int _ActiveGroup;
        public MultiEmpGroupTransferViewModel viewModel;
        private FunctionKey _functionKeyObj = null;
        /// <summary>
        /// Group entries tbxGrp1–20 sit at indexes 0–19, the good quantity at 20 and the scrap
        /// quantity at 21. LabelList uses the same layout, while the description label,
        /// search-image and search-field lists hold only the 20 group rows.
        /// </summary>
        public List<NOVAEntry> EntryList = new List<NOVAEntry>();
        public List<NOVAEntry> EntryDList = new List<NOVAEntry>();
        public List<NOVALabel> LabelList = new List<NOVALabel>();
        public List<NOVALabel> LabelGrpDescList = new List<NOVALabel>();
        public List<NOVAImage> SearchImageList = new List<NOVAImage>();
        public List<NOVAContentView> SearchImageFieldList = new List<NOVAContentView>();
        public MultiEmpGroupTransferView(string Title, FunctionKey pFunctionKeyObj)
        {
            try
            {
                // The controls must exist before InitialControlList reads them and before any
                // handler is attached.
                InitializeComponent();
                _functionKeyObj = pFunctionKeyObj;
                viewModel = new MultiEmpGroupTransferViewModel(this.Navigation, _functionKeyObj);

                // Runs before the loop below, which attaches handlers only to the entries this
                // call has put into EntryList.
                InitialControlList();

                for (int i = 0; i < EntryList.Count; i++)
                {
                    EntryList[i].Focused += this.GroupTransferView_Focused;
                    EntryList[i].Unfocused += this.GroupTransferView_Unfocused;
                    EntryList[i].Completed += this.Entry_Completed;
                    EntryList[i].TextChanged += this.GroupTransferView_TextChanged;
                }

                //Single Scan Input
                InputTxtBoxSingle.TextChanged += this.InputTxtBoxSingle_TextChanged;
                InputTxtBoxSingle.Completed += this.InputTxtBoxSingle_Completed;
                pkrReasonCode.Focused += ReasonCode_Focused;
                pkrReasonCode.Unfocused += PkrReasonCode_Unfocused;
                pkrReasonCode.SelectedIndexChanged += this.EntryReasonCode_SelectedIndexChanged;

                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

                SubscribeMessages();
                // LoadData is async void and is not awaited, so the constructor returns before
                // InitData finishes and the binding context is set.
                LoadData();
            }
            catch (Exception ex)
            {
                viewModel?.PostError(ex);
                // A failed construction only queues the alert, which then shows when the page
                // appears.
                this.Appearing += (sender, e) => { DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK); };
            }



            // Each return to this page resubscribes, which the flag check makes a no-op if
            // subscriptions were kept. It also clears the search flag set by a search-image tap
            // and reapplies the current mode: Page1 gets the input view, Page2 the scan view.
            this.Appearing += (sender, e) =>
            {
                SubscribeMessages();
                App.Context.lClockGroupSearchInProcessing = false;
                if (viewModel.Page1)
                {
                    viewModel.OnInputClicked(true);
                }
                else if (viewModel.Page2)
                {
                    viewModel.OnScanClicked(true);
                }
                viewModel.UpdateScanSetting();
                viewModel.EnableTimer();
            };

            this.Disappearing += (sender, e) =>
            {
                // While a group search started from a search image is running, the subscriptions
                // stay in place, so messages for this page still arrive while it is hidden.
                if (!App.Context.lClockGroupSearchInProcessing)
                {
                    UnsubscribeMessages();
                }

                App.Context.Active_MultiEmpGrpx = false;
                App.IsMEGTProcessing = false;

                if (viewModel != null)
                {
                    viewModel.vEmployeeMulti.Clear();
                }
                viewModel.DisableTimer();
            };
        }

        /// <summary>
        /// Maps the tapped image to its 1-based group by its position in SearchImageList; imgGrp7
        /// at index 6 gives GroupFocus(7). The flag blocks a second tap from starting another
        /// search until Appearing clears it.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (!App.Context.lClockGroupSearchInProcessing)
                {
                    App.Context.lClockGroupSearchInProcessing = true;
                    viewModel.EnableTimer();

                    NOVAImage img = (NOVAImage)sender;
                    for (int j = 0; j < SearchImageList.Count; j++)
                    {
                        if (img == SearchImageList[j])
                        {
                            viewModel.GroupFocus(j + 1);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        #region "Events"

        /// <summary>
        /// Sends the text to the view model on every change, using the entry's list index plus one.
        /// The quantity entries at indexes 20 and 21 therefore report as 21 and 22.
        /// </summary>
        private void GroupTransferView_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                viewModel.EnableTimer();
                NOVAEntry nventry = (NOVAEntry)sender;
                viewModel.UpdateGroupValue(GetEntryFieldIndex(nventry) + 1, nventry.Text);
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        private void InputTxtBoxSingle_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                viewModel.EnableTimer();
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        private void EntryReasonCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.EnableTimer();
            viewModel.CheckAllInputs();
        }

        private void EntryQTYSCP_TextChanged(object sender, TextChangedEventArgs e)
        {
            viewModel.CheckAllInputs();
        }

        private void EntryQTYGD_TextChanged(object sender, TextChangedEventArgs e)
        {
            viewModel.CheckAllInputs();
        }

        /// <summary>
        /// After the ID is submitted, focus goes back to the single input so the next ID can be
        /// entered at once.
        /// </summary>
        private async void InputTxtBoxSingle_Completed(object sender, EventArgs e)
        {
            await viewModel.SubmitInputWithID();
            InputTxtBoxSingle.Focus();
        }

        /// <summary>
        /// Returns at once if subscriptions already exist, since Subscribe would otherwise add a
        /// second handler and each message would run twice.
        /// </summary>
        private void SubscribeMessages()
        {
            if (App.bSubscribeGTMessages == true)
            {
                return;
            }
            else
            {
                App.bSubscribeGTMessages = true;
            }
            MessagingCenter.Subscribe<CommonUI.ViewModels.BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });

            // A scanned group value has its newline characters removed, then goes into the focused
            // row as if it had been typed and confirmed. An empty value is ignored.
            MessagingCenter.Subscribe<MultiEmpGroupTransferViewModel, string>(this, "SCANGROUP", (sender, arg) =>
            {
                if (arg != "")
                {
                    if (arg.Contains("\n"))
                    {
                        arg = arg.Replace("\n", "");
                    }

                    ChangeValueInFocusedField(arg);
                }
            });

            // The payload is [zero-based row, description, flag]. For example, ["2","Line B","1"]
            // puts "Line B" on lblDSCGrp3 and, because the flag is above zero, disables tbxGrp3. A
            // first item that does not parse leaves iIndex at 0.
            MessagingCenter.Subscribe<MultiEmpGroupTransferViewModel, List<string>>(this, "GROUPDESCRIPTION", (sender, arg) =>
            {
                if (arg != null)
                {
                    int iIndex = 0;
                    if (arg.Count > 1)
                    {
                        if (Int32.TryParse(arg[0], out iIndex))
                        {
                            LabelGrpDescList[iIndex].Text = arg[1];
                        }
                    }
                    if (arg.Count > 2)
                    {
                        int intValue = 0;
                        if (Int32.TryParse(arg[2], out intValue))
                        {
                            if (intValue > 0)
                            {
                                EntryList[iIndex].IsEnabled = false;
                            }
                        }
                    }
                }
            });

            // EntryNr is 1-based. Focus goes to the first entry at or after that row that is both
            // enabled and visible. An EntryNr of 0 or less does nothing.
            MessagingCenter.Subscribe<MultiEmpGroupTransferViewModel>(this, "Entry", (sender) =>
            {
                int idx = viewModel.EntryNr - 1;
                if (idx > -1)
                {
                    for (int i = idx; i < EntryList.Count; i++)
                    {
                        if (EntryList[i].IsEnabled && EntryList[i].IsVisible)
                        {
                            EntryList[i].Focus();
                            break;
                        }
                    }
                }
            });

            MessagingCenter.Subscribe<MultiEmpGroupTransferViewModel>(this, "FocusTextBox", (sender) =>
            {
                InputTxtBoxSingle.Focus();
            });


            MessagingCenter.Subscribe<MultiEmpGroupTransferViewModel>(this, "Message", async (sender) =>
            {
                await DisplayAlert(viewModel.cMessage1, viewModel.cMessage2, PortableResources.Resources.AppResources.OK);
            });

            // Yes makes the punch with an empty argument. No leaves the page.
            MessagingCenter.Subscribe<MultiEmpGroupTransferViewModel>(this, "Confirm", async (sender) =>
            {
                var result = await DisplayAlert(viewModel.cMessage1, viewModel.cMessage2, PortableResources.Resources.AppResources.Yes, PortableResources.Resources.AppResources.No);
                if (result)
                {
                    await viewModel.RealPunch("");
                }
                else
                {
                    await Navigation.PopAsync();
                }
            });

            MessagingCenter.Subscribe<MultiEmpGroupTransferViewModel>(this, "MyPosition", (sender) =>
            {
                _MyPosition = viewModel.MyPosition;
                _ActiveGroup = viewModel.ActiveGroup;
            });

            MessagingCenter.Subscribe<MultiEmpGroupTransferViewModel, string>(this, "Lockout", (sender, arg) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<MultiEmpGroupTransferViewModel>(this, "ErrorEmpID", (sender) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.msgInvalidemployeeID, PortableResources.Resources.AppResources.OK);
                InputTxtBoxSingle.Focus();
            });

            MessagingCenter.Subscribe<MultiEmpGroupTransferViewModel>(this, "ErrorInValidEmptyEmpID", (sender) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.PleaseEnterValidEmpId, PortableResources.Resources.AppResources.OK);
                InputTxtBoxSingle.Focus();
            });

            MessagingCenter.Subscribe<MultiEmpGroupTransferViewModel>(this, "ErrorDupEmpID", (sender) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.EmployeeExist, PortableResources.Resources.AppResources.OK);
                InputTxtBoxSingle.Focus();
            });


            // A newline anywhere means the last character is dropped, on the basis that the
            // newline ends the scan: "E123\n" becomes "E123". The same value again within 2000 ms
            // is ignored. At 2500 ms it is accepted, and the time is reset.
            MessagingCenter.Subscribe<MultiEmpGroupTransferViewModel>(this, "SCANNINGCAPTURE", async (sender) =>
            {
                string scanValue = App.Context.ScanningCapturedData;
                if (scanValue.IndexOf('\n') > -1)
                {
                    scanValue = scanValue.Substring(0, scanValue.Length - 1);
                }
                if (scanValue == PreviousScanningData)
                {
                    if ((DateTime.Now - PreviousScanningTime).TotalMilliseconds < 2000)
                    {
                        return;
                    }
                }
                PreviousScanningData = scanValue;
                PreviousScanningTime = DateTime.Now;

                // The scan takes the place of typed text, so scans and manual entry go through the
                // same SubmitInputWithID path.
                viewModel.TxtText = scanValue;

                await viewModel.SubmitInputWithID();

            });

            MessagingCenter.Subscribe<PunchPanelViewModel>(this, "Error", async (sender) =>
            {
                await DisplayAlert(viewModel.cMessage1, viewModel.cMessage2, PortableResources.Resources.AppResources.OK);
            });
        }

        /// <summary>
        /// Clearing the flag first lets the next SubscribeMessages call subscribe again.
        /// </summary>
        private void UnsubscribeMessages()
        {
            App.bSubscribeGTMessages = false;

            MessagingCenter.Unsubscribe<CommonUI.ViewModels.BaseViewModel, string>(this, "Error");
            MessagingCenter.Unsubscribe<PunchPanelViewModel>(this, "Error");
            MessagingCenter.Unsubscribe<CommonUI.ViewModels.BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<MultiEmpGroupTransferViewModel, string>(this, "SCANGROUP");
            MessagingCenter.Unsubscribe<MultiEmpGroupTransferViewModel, List<string>>(this, "GROUPDESCRIPTION");
            MessagingCenter.Unsubscribe<MultiEmpGroupTransferViewModel, string>(this, "Lockout");
            MessagingCenter.Unsubscribe<MultiEmpGroupTransferViewModel>(this, "Entry");
            MessagingCenter.Unsubscribe<MultiEmpGroupTransferViewModel>(this, "Confirm");
            MessagingCenter.Unsubscribe<MultiEmpGroupTransferViewModel>(this, "Message");
            MessagingCenter.Unsubscribe<MultiEmpGroupTransferViewModel>(this, "MyPosition");
            MessagingCenter.Unsubscribe<MultiEmpGroupTransferViewModel>(this, "FocusTextBox");
            MessagingCenter.Unsubscribe<MultiEmpGroupTransferViewModel>(this, "ErrorInValidEmptyEmpID");
            MessagingCenter.Unsubscribe<MultiEmpGroupTransferViewModel>(this, "ErrorEmpID");
            MessagingCenter.Unsubscribe<MultiEmpGroupTransferViewModel>(this, "ErrorDupEmpID");
            MessagingCenter.Unsubscribe<MultiEmpGroupTransferViewModel>(this, "SCANNINGCAPTURE");
        }
        #endregion


        #region "Methods"

        /// <summary>
        /// The binding context is set only after InitData has finished and entry edibility has been
        /// applied, so bindings first read loaded data. The page then starts in scan mode through
        /// OnScanClicked(false).
        /// </summary>
        private async void LoadData()
        {
            try
            {
                await viewModel.InitData(_functionKeyObj);
                viewModel.MenuTitle = this.Title;
                GroupEntryEdibility();
                this.BindingContext = viewModel;
                viewModel.OnScanClicked(false);
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
            }
        }

        /// <summary>
        /// Each list is cleared before it is filled, so a repeated call does not add duplicates.
        /// The order of the Add calls is the index contract the handlers rely on.
        /// </summary>
        private void InitialControlList()
        {
            try
            {
                if (LabelGrpDescList.Count > 0) LabelGrpDescList.Clear();
                LabelGrpDescList.Add(lblDSCGrp1);
                LabelGrpDescList.Add(lblDSCGrp2);
                LabelGrpDescList.Add(lblDSCGrp3);
                LabelGrpDescList.Add(lblDSCGrp4);
                LabelGrpDescList.Add(lblDSCGrp5);
                LabelGrpDescList.Add(lblDSCGrp6);
                LabelGrpDescList.Add(lblDSCGrp7);
                LabelGrpDescList.Add(lblDSCGrp8);
                LabelGrpDescList.Add(lblDSCGrp9);
                LabelGrpDescList.Add(lblDSCGrp10);
                LabelGrpDescList.Add(lblDSCGrp11);
                LabelGrpDescList.Add(lblDSCGrp12);
                LabelGrpDescList.Add(lblDSCGrp13);
                LabelGrpDescList.Add(lblDSCGrp14);
                LabelGrpDescList.Add(lblDSCGrp15);
                LabelGrpDescList.Add(lblDSCGrp16);
                LabelGrpDescList.Add(lblDSCGrp17);
                LabelGrpDescList.Add(lblDSCGrp18);
                LabelGrpDescList.Add(lblDSCGrp19);
                LabelGrpDescList.Add(lblDSCGrp20);
                // Group description labels are output only; the view model fills them through
                // "GROUPDESCRIPTION".
                for (int i = 0; i < LabelGrpDescList.Count; i++)
                {
                    LabelGrpDescList[i].IsEnabled = false;
                }

                if (EntryList.Count > 0) EntryList.Clear();
                EntryList.Add(tbxGrp1);
                EntryList.Add(tbxGrp2);
                EntryList.Add(tbxGrp3);
                EntryList.Add(tbxGrp4);
                EntryList.Add(tbxGrp5);
                EntryList.Add(tbxGrp6);
                EntryList.Add(tbxGrp7);
                EntryList.Add(tbxGrp8);
                EntryList.Add(tbxGrp9);
                EntryList.Add(tbxGrp10);
                EntryList.Add(tbxGrp11);
                EntryList.Add(tbxGrp12);
                EntryList.Add(tbxGrp13);
                EntryList.Add(tbxGrp14);
                EntryList.Add(tbxGrp15);
                EntryList.Add(tbxGrp16);
                EntryList.Add(tbxGrp17);
                EntryList.Add(tbxGrp18);
                EntryList.Add(tbxGrp19);
                EntryList.Add(tbxGrp20);
                EntryList.Add(tbxQTYGD);
                EntryList.Add(tbxQTYSCP);
                // Entries start with no keyboard. GroupTransferView_Focused sets a numeric or
                // default keyboard when a row gains focus.
                for (int i = 0; i < EntryList.Count; i++)
                {
                    EntryList[i].Keyboard = null;
                }

                if (LabelList.Count > 0) LabelList.Clear();
                LabelList.Add(lblGrp1);
                LabelList.Add(lblGrp2);
                LabelList.Add(lblGrp3);
                LabelList.Add(lblGrp4);
                LabelList.Add(lblGrp5);
                LabelList.Add(lblGrp6);
                LabelList.Add(lblGrp7);
                LabelList.Add(lblGrp8);
                LabelList.Add(lblGrp9);
                LabelList.Add(lblGrp10);
                LabelList.Add(lblGrp11);
                LabelList.Add(lblGrp12);
                LabelList.Add(lblGrp13);
                LabelList.Add(lblGrp14);
                LabelList.Add(lblGrp15);
                LabelList.Add(lblGrp16);
                LabelList.Add(lblGrp17);
                LabelList.Add(lblGrp18);
                LabelList.Add(lblGrp19);
                LabelList.Add(lblGrp20);
                LabelList.Add(lblQTYGD);
                LabelList.Add(lblQTYSCP);


                if (SearchImageFieldList.Count > 0) SearchImageFieldList.Clear();
                SearchImageFieldList.Add(imgField1);
                SearchImageFieldList.Add(imgField2);
                SearchImageFieldList.Add(imgField3);
                SearchImageFieldList.Add(imgField4);
                SearchImageFieldList.Add(imgField5);
                SearchImageFieldList.Add(imgField6);
                SearchImageFieldList.Add(imgField7);
                SearchImageFieldList.Add(imgField8);
                SearchImageFieldList.Add(imgField9);
                SearchImageFieldList.Add(imgField10);
                SearchImageFieldList.Add(imgField11);
                SearchImageFieldList.Add(imgField12);
                SearchImageFieldList.Add(imgField13);
                SearchImageFieldList.Add(imgField14);
                SearchImageFieldList.Add(imgField15);
                SearchImageFieldList.Add(imgField16);
                SearchImageFieldList.Add(imgField17);
                SearchImageFieldList.Add(imgField18);
                SearchImageFieldList.Add(imgField19);
                SearchImageFieldList.Add(imgField20);


                if (SearchImageList.Count > 0) SearchImageList.Clear();
                SearchImageList.Add(imgGrp1);
                SearchImageList.Add(imgGrp2);
                SearchImageList.Add(imgGrp3);
                SearchImageList.Add(imgGrp4);
                SearchImageList.Add(imgGrp5);
                SearchImageList.Add(imgGrp6);
                SearchImageList.Add(imgGrp7);
                SearchImageList.Add(imgGrp8);
                SearchImageList.Add(imgGrp9);
                SearchImageList.Add(imgGrp10);
                SearchImageList.Add(imgGrp11);
                SearchImageList.Add(imgGrp12);
                SearchImageList.Add(imgGrp13);
                SearchImageList.Add(imgGrp14);
                SearchImageList.Add(imgGrp15);
                SearchImageList.Add(imgGrp16);
                SearchImageList.Add(imgGrp17);
                SearchImageList.Add(imgGrp18);
                SearchImageList.Add(imgGrp19);
                SearchImageList.Add(imgGrp20);
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// Enables every entry first. Then, for the first min(TransferGrpList.Count,
        /// TransferGrpValueList.Count) rows whose transfer ID parses to a positive number, a row
        /// stays editable only while its value is empty. For example, IDs ["5","0"] with values
        /// ["A",""] disable row 0 and leave row 1 enabled. A null or empty value list leaves all
        /// rows enabled.
        /// </summary>
        private void GroupEntryEdibility()
        {
            int iEnableCount;
            for (int i = 0; i < EntryList.Count; i++)
            {
                EntryList[i].IsEnabled = true;
            }

            iEnableCount = viewModel.TransferGrpList.Count;
            if (viewModel.TransferGrpValueList != null && viewModel.TransferGrpValueList.Count > 0)
            {
                if (viewModel.TransferGrpValueList.Count < iEnableCount)
                {
                    iEnableCount = viewModel.TransferGrpValueList.Count;
                }
                for (int i = 0; i < iEnableCount; i++)
                {
                    int nTransferID = 0;
                    if (Int32.TryParse(viewModel.TransferGrpList[i], out nTransferID))
                    {
                        if (nTransferID > 0)
                        {
                            EntryList[i].IsEnabled = (viewModel.TransferGrpValueList[i] == "" ? true : false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets all 22 rows to font 15 with a transparent background and hides all 20 search
        /// fields. Then it highlights only the focused row: a larger label, its search field when
        /// it is a group row, and the focus color.
        /// </summary>
        private async void GroupTransferView_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                viewModel.EnableTimer();
                NOVAEntry nventry = (NOVAEntry)sender;
                int i;
                for (i = 0; i < LabelList.Count; i++)
                {
                    LabelList[i].FontSize = 15;
                    EntryList[i].FontSize = 15;
                    EntryList[i].BackgroundColor = Color.Transparent;
                }
                for (i = 0; i < SearchImageFieldList.Count; i++)
                {
                    SearchImageFieldList[i].BackgroundColor = Color.Transparent;
                    SearchImageFieldList[i].IsVisible = false;
                }
                if (nventry != null)
                {
                    nventry.FontSize = 15;
                    // Focusing a row clears its text, and the empty value is passed to the view
                    // model below, so re-entering a row always starts from blank.
                    nventry.Text = "";
                    // Only the two quantity entries get a numeric keyboard; group rows use the
                    // default one.
                    if (nventry == tbxQTYGD || nventry == tbxQTYSCP)
                    {
                        nventry.Keyboard = Keyboard.Numeric;
                    }
                    else
                    {
                        nventry.Keyboard = Keyboard.Default;
                    }

                    for (int j = 0; j < EntryList.Count; j++)
                    {
                        if (nventry == EntryList[j])
                        {
                            LabelList[j].FontSize = 20;
                            if (j < SearchImageFieldList.Count)
                            {
                                SearchImageFieldList[j].IsVisible = true;
                            }
                            viewModel.UpdateGroupValue(j + 1, nventry.Text);
                            break;
                        }
                    }
                    nventry.BackgroundColor = viewModel.FocusedBackGroundColor;
                    await ScrollEntry.ScrollToAsync(nventry, ScrollToPosition.Center, false);
                }
                else
                {
                    // If no entry was received as sender, the sender is taken as a RensaLio. It is
                    // scrolled into view and the reason-code label is highlighted.
                    RensaLio nvpick = (RensaLio)sender;
                    if (nvpick != null)
                    {
                        await ScrollEntry.ScrollToAsync(nvpick, ScrollToPosition.Center, false);
                        lblReasonCode.FontSize = 20;
                        lblReasonCode.BackgroundColor = viewModel.FocusedBackGroundColor;
                    }
                }
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
            viewModel.EnableTimer();
        }

        /// <summary>
        /// Sends the final text for the row when it loses focus. Only the label background is reset
        /// here; the entry background is reset on the next Focused.
        /// </summary>
        private void GroupTransferView_Unfocused(object sender, FocusEventArgs e)
        {
            NOVAEntry nventry = (NOVAEntry)sender;
            try
            {
                if (nventry != null)
                {
                    int idx = GetEntryFieldIndex(nventry);
                    LabelList[idx].FontSize = 15;
                    LabelList[idx].BackgroundColor = Color.Transparent;
                    EntryList[idx].FontSize = 15;
                    viewModel.UpdateGroupValue(idx + 1, nventry.Text);
                }
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        #region "Interaction with entries"
        /// <summary>
        /// Puts a scanned value into the row that has focus and runs Entry_Completed on it, so the
        /// value is validated and focus moves on just as after a manual Enter.
        /// </summary>
        private void ChangeValueInFocusedField(string newValue)
        {
            try
            {
                int GroupNumber = 0;
                int idx = 0;
                NOVAEntry nventry = GetFocusedField(ref GroupNumber, ref idx);
                nventry.Text = newValue;
                Entry_Completed(nventry, null);
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// Works only on Page2 and returns null otherwise. It finds the first visible, focused
        /// entry and sets idx to its list index. GroupNumber is set from TransferGrpList at that
        /// index when the list is long enough, and becomes 0 if that entry does not parse.
        /// </summary>
        private NOVAEntry GetFocusedField(ref int GroupNumber, ref int idx)
        {
            NOVAEntry NVEntry = null;
            try
            {
                if (this.viewModel.Page2 && this.EntryList != null && this.EntryList.Count > 0)
                {
                    for (int i = 0; i < this.EntryList.Count; i++)
                    {
                        if (this.EntryList[i].IsVisible && this.EntryList[i].IsFocused)
                        {
                            idx = i;
                            NVEntry = this.EntryList[i];
                            if (this.viewModel.TransferGrpList.Count > i)
                            {
                                Int32.TryParse(this.viewModel.TransferGrpList[i], out GroupNumber);
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
            return NVEntry;
        }

        /// <summary>
        /// On Page2, returns the first visible, enabled entry after idx, or null when there is none
        /// or the page is not in that mode.
        /// </summary>
        private NOVAEntry NextFocusField(int idx)
        {
            NOVAEntry NVEntry = null;
            try
            {
                if (this.viewModel.Page2 && this.EntryList != null)
                {
                    int i = idx + 1;
                    if (this.EntryList.Count > i)
                    {
                        for (int j = i; j < this.EntryList.Count; j++)
                        {
                            if (this.EntryList[j].IsVisible && this.EntryList[j].IsEnabled)
                            {
                                NVEntry = this.EntryList[j];
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }

            return NVEntry;
        }

        /// <summary>
        /// The quantity rows (indexes 20 and 21) must hold an integer, or an alert is shown and
        /// focus is kept without further processing. Group rows are then submitted one after
        /// another until one is rejected or a displayed next row takes focus. Past the last group,
        /// focus moves to the enabled quantity entries, and finally to the reason-code picker.
        /// </summary>
        private async void Entry_Completed(object sender, EventArgs e)
        {
            try
            {
                viewModel.EnableTimer();
                NOVAEntry NVEntry = (NOVAEntry)sender;
                if (NVEntry != null)
                {
                    bool found = false;
                    int idx = this.GetEntryFieldIndex(NVEntry);
                    if (idx == 20 || idx == 21)
                    {
                        int num = -1;
                        if (!Int32.TryParse(NVEntry.Text, out num))
                        {
                            string msg = PortableResources.Resources.AppResources.TheEnteredValue + " '" + NVEntry.Text + "' " + PortableResources.Resources.AppResources.IsInvalid + ". " + PortableResources.Resources.AppResources.PleaseReEnter;
                            await DisplayAlert(PortableResources.Resources.AppResources.Error, msg, PortableResources.Resources.AppResources.OK);
                            NVEntry.Focus();
                            return;
                        }
                    }

                    // Example: Enter on tbxGrp3 (idx 2) calls OnEnterGroupCompleted(3, text). If
                    // the value is accepted and lDisplayGroup[3] is true, focus goes to tbxGrp4.
                    // Otherwise the loop goes on with i = 3 and also submits tbxGrp4's current
                    // text as group 4.
                    if (idx > -1 && idx < this.EntryList.Count - 1)
                    {
                        for (int i = idx; i < this.EntryList.Count - 1; i++)
                        {
                            if (i + 1 < viewModel.lDisplayGroup.Count)
                            {
                                await this.viewModel.OnEnterGroupCompleted(i + 1, this.EntryList[i].Text);
                                // A value not accepted keeps the focus on its row, to be entered again.
                                if (!viewModel.IsSelectedGroup)
                                {
                                    found = true;
                                    break;
                                }
                                if (viewModel.lDisplayGroup[i + 1] == true)
                                {
                                    this.EntryList[i + 1].Focus();
                                    found = true;
                                    break;
                                }
                            }
                            else
                            {
                                // Rows beyond the count of lDisplayGroup fall here. After the last
                                // group entry (i == 19), focus moves to the good quantity if it is
                                // enabled, and from there (i == 20) to scrap.
                                if (i == 19 && viewModel.IsQuantityGoodEnabled)
                                {
                                    this.EntryList[i + 1].Focus();
                                    found = true;
                                    break;
                                }
                                else if (i == 20 && this.viewModel.IsQuantityScrapeEnabled)
                                {
                                    this.EntryList[i + 1].Focus();
                                    found = true;
                                    break;
                                }
                                else if (i == 21 && this.viewModel.IsReasonCodeEnabled)
                                {
                                    await ScrollEntry.ScrollToAsync(this.pkrReasonCode, ScrollToPosition.Center, false);
                                    NVEntry.Unfocus();
                                    // Focus on the picker is queued on the main thread after the
                                    // entry has been unfocused and the picker scrolled into view.
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        this.pkrReasonCode.Focus();
                                    });
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                    else if (idx == this.EntryList.Count - 1 && this.viewModel.IsReasonCodeEnabled)
                    {
                        await ScrollEntry.ScrollToAsync(this.pkrReasonCode, ScrollToPosition.Center, false);
                        NVEntry.Unfocus();
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.pkrReasonCode.Focus();
                        });
                        found = true;
                    }

                    // When nothing else took focus, the reason code is next if it is enabled.
                    // Otherwise focus stays where it is.
                    if (!found && this.viewModel.IsReasonCodeEnabled)
                    {
                        await ScrollEntry.ScrollToAsync(this.pkrReasonCode, ScrollToPosition.Center, false);
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.pkrReasonCode.Focus();
                        });
                        found = true;
                    }
                }
                // Runs after every completion that passes the quantity check, so the submit state
                // reflects the new values.
                viewModel.CheckAllInputs();
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// Returns the position in EntryList, which is the 0-based row index, or -1 for a control
        /// that is not in the list.
        /// </summary>
        private int GetEntryFieldIndex(NOVAEntry NVEntry)
        {
            int idx = -1;
            try
            {
                for (int i = 0; i < EntryList.Count; i++)
                {
                    if (NVEntry == EntryList[i])
                    {
                        idx = i;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
            return idx;
        }

        /// <summary>
        /// Clears the highlight from all 22 rows and hides the search fields, so only the
        /// reason-code picker appears focused.
        /// </summary>
        private async void ReasonCode_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                viewModel.EnableTimer();
                for (int i = 0; i < LabelList.Count; i++)
                {
                    LabelList[i].FontSize = 15;
                    EntryList[i].BackgroundColor = Color.Transparent;
                    LabelList[i].BackgroundColor = Color.Transparent;
                    EntryList[i].FontSize = 15;
                }
                for (int i = 0; i < SearchImageFieldList.Count; i++)
                {
                    SearchImageFieldList[i].BackgroundColor = Color.Transparent;
                    SearchImageFieldList[i].IsVisible = false;
                }
                pkrReasonCode.FontSize = 20;
                lblReasonCode.BackgroundColor = viewModel.FocusedBackGroundColor;
                await ScrollEntry.ScrollToAsync(pkrReasonCode, ScrollToPosition.Center, false);
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// Undoes the picker and label highlight set when the reason code gained focus.
        /// </summary>
        private void PkrReasonCode_Unfocused(object sender, FocusEventArgs e)
        {
            pkrReasonCode.FontSize = 15;
            lblReasonCode.FontSize = 15;
            lblReasonCode.BackgroundColor = Color.Transparent;
        }
        #endregion "End Interaction with entries"
        #endregion
    }
}
