/*
 * Code-behind for a page that collects up to twenty group values plus a good quantity, a scrap
 * quantity and a reason code, and hands each value to GroupTransferViewModel. The constructor
 * gathers the XAML controls into index-aligned lists, wires the focus, text and completion events,
 * subscribes to MessagingCenter messages and starts the asynchronous LoadData. As the user moves
 * through the page, focus handlers highlight the current row, Entry_Completed walks forward
 * through the rows and asks the view model to validate each one, and scanned values arrive through
 * the "SCANGROUP" message. Appearing and Disappearing toggle the shared App flags, the view
 * model's timer and the message subscriptions, so the page keeps listening while a group search it
 * started is open.
 */
using FenteRio.Data.Models.FunctionKeyModel;
using Plugin.DeviceInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
namespace TalvaFen.Views
{
    public partial class GroupTransferView : ContentPage
    {
        /// <summary>
        /// View model created in the constructor and, once LoadData has initialised it, used as the
        /// page's BindingContext.
        /// </summary>
        public TalvaFen.ViewModels.GroupTransferViewModel viewModel;
        FunctionKey _functionKeyObj;
        int _empSeq;
        string _employeeID;
        /// <summary>
        /// Copied from the view model's MyPosition whenever the "MyPosition" message arrives,
        /// together with _ActiveGroup.
        /// </summary>
        public Xamarin.Forms.Maps.Position _MyPosition;
        /// <summary>
        /// Twenty-two entries in a fixed order: indices 0 to 19 are the group rows tbxGrp1 to
        /// tbxGrp20, 20 is tbxQTYGD and 21 is tbxQTYSCP. The handlers index LabelList with the same
        /// positions and pass index + 1 to the view model as the 1-based row number.
        /// </summary>
        public List<CommonUI.Controls.NOVAEntry> EntryList = new List<CommonUI.Controls.NOVAEntry>();
        public List<CommonUI.Controls.NOVALabel> LabelList = new List<CommonUI.Controls.NOVALabel>();
        /// <summary>
        /// Twenty description labels, one for each group row, indexed by the first element of a
        /// "GROUPDESCRIPTION" message.
        /// </summary>
        public List<CommonUI.Controls.NOVALabel> LabelGrpDescList = new List<CommonUI.Controls.NOVALabel>();
        public List<CommonUI.Controls.NOVAImage> SearchImageList = new List<CommonUI.Controls.NOVAImage>();
        /// <summary>
        /// Twenty containers, one for each group row; only the one belonging to the focused group
        /// entry is made visible.
        /// </summary>
        public List<CommonUI.Controls.NOVAContentView> SearchImageFieldList = new List<CommonUI.Controls.NOVAContentView>();
        public int _ActiveGroup;
        /// <summary>
        /// Set in the constructor and cleared at the end of the first Appearing, so the scan action
        /// is skipped the first time the page appears.
        /// </summary>
        bool isFirstLoad = false;
        /// <summary>
        /// Message kept between completions: CheckErrorMessage fills it with the rejected text, and
        /// CheckInput falls back to a generic message while it is still empty.
        /// </summary>
        private string errorMessage = "";

        /// <summary>
        /// EmployeeID defaults to an empty string and, like EmpSeq and the function key, is only
        /// stored here and passed to InitData later in LoadData.
        /// </summary>
        public GroupTransferView(string Title, int EmpSeq, FunctionKey pFunctionKeyObj, string EmployeeID = "")
        {
            try
            {
                // Everything below reads the controls that InitializeComponent creates, so it must
                // run first.
                InitializeComponent();
                isFirstLoad = true;
                _empSeq = EmpSeq;
                _employeeID = EmployeeID;
                _functionKeyObj = pFunctionKeyObj;
                // The view model gets this page's Navigation, so its own page pushes and pops act
                // on the same stack.
                viewModel = new TalvaFen.ViewModels.GroupTransferViewModel(this.Navigation, _functionKeyObj);

                // Must run before the event wiring below, which loops over the lists filled here.
                InitialControlList();

                // Every entry, including both quantity fields, shares the same focus, unfocus,
                // completion and text handlers; the handlers work out which row fired by looking
                // up the sender in EntryList.
                for (var i = 0; i < EntryList.Count; i++)
                {
                    EntryList[i].Focused += GroupTransferView_Focused;
                    EntryList[i].Unfocused += GroupTransferView_Unfocused;
                    EntryList[i].Completed += new System.EventHandler(this.Entry_Completed);
                    EntryList[i].TextChanged += GroupTransferView_TextChanged;
                }

                pkrReasonCode.Focused += ReasonCode_Focused;
                pkrReasonCode.Unfocused += PkrReasonCode_Unfocused;

                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

                // SubscribeMessages returns at once when the static App.bSubscribeGTMessages flag
                // is already set, so this call and the one on Appearing do not subscribe twice.
                SubscribeMessages();

                // LoadData is async void, so the constructor continues as soon as it reaches its
                // first await; its errors are caught inside LoadData itself.
                LoadData();
            }
            catch (Exception ex)
            {
                // The null-conditional call covers a failure before the view model was assigned,
                // for example inside InitializeComponent.
                viewModel?.PostError(ex);

                // An alert cannot be shown while the page is still being built, so the
                // unexpected-error alert is deferred to the page's first appearance.
                this.Appearing += (sender, e) =>
                {
                    this.DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                };

            }

            this.Appearing += (sender, e) =>
            {
                // Re-subscribes after a Disappearing that unsubscribed; if the subscriptions were
                // kept, the flag check makes this a no-op.
                SubscribeMessages();

                // Clears the search flag set by TapGestureRecognizer_Tapped, so a new search can
                // start once the page is back in view.
                App.Context.lClockGroupSearchInProcessing = false;
                App.IsGTProcessing = true;
                // On Page1 the input action is re-run on each appearance; on Page2 the scan action
                // is re-run, except on the first appearance while isFirstLoad is still true.
                if (viewModel.Page1)
                {
                    viewModel.OnInputClicked(true);
                }
                else if (viewModel.Page2 && isFirstLoad == false)
                {
                    viewModel.OnScanClicked(true);
                }
                isFirstLoad = false;
                viewModel.EnableTimer();
            };

            this.Disappearing += (sender, e) =>
            {
                // While a group search started from this page is open, the subscriptions stay in
                // place so the page still receives its "SCANGROUP" and "GROUPDESCRIPTION" results.
                if (App.Context.lClockGroupSearchInProcessing == false)
                {
                    UnsubscribeMessages();
                }

                // Together with the assignment on Appearing, this keeps App.IsGTProcessing true
                // only while the page is on screen.
                App.IsGTProcessing = false;
                viewModel.DisableTimer();
            };

            // Registered after the try block, outside the error handling used for the other
            // events.
            pkrReasonCode.SelectedIndexChanged += EntryReasonCode_SelectedIndexChanged;
        }

        /// <summary>
        /// The flag check ignores further taps until Appearing resets it, so only one group search
        /// runs at a time. The tapped image is found by reference in SearchImageList, and its
        /// position plus one is passed as the group number: tapping imgGrp3 (index 2) calls
        /// GroupFocus(3).
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

            try
            {
                if (App.Context.lClockGroupSearchInProcessing == false)
                {
                    App.Context.lClockGroupSearchInProcessing = true;
                    viewModel.EnableTimer();

                    CommonUI.Controls.NOVAImage NVImage = (CommonUI.Controls.NOVAImage)sender;
                    for (int i = 0; i < SearchImageList.Count; i++)
                    {
                        if (NVImage == SearchImageList[i])
                        {
                            viewModel.GroupFocus(i + 1);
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

        /// <summary>
        /// Restores the reason-code picker and its label to the normal size and clears the
        /// highlight set by ReasonCode_Focused.
        /// </summary>
        private void PkrReasonCode_Unfocused(object sender, FocusEventArgs e)
        {
            pkrReasonCode.FontSize = 15;
            lblReasonCode.FontSize = 15;
            lblReasonCode.BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// Runs on every keystroke, so the view model always holds the current text of the row; the
        /// row number is the EntryList index plus one, for example tbxQTYGD at index 20 is sent as
        /// 21.
        /// </summary>
        private void GroupTransferView_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                viewModel.EnableTimer();
                CommonUI.Controls.NOVAEntry NVEntryField = (CommonUI.Controls.NOVAEntry)sender;
                viewModel.UpdateGroupValue(GetEntryFieldIndex(NVEntryField) + 1, NVEntryField.Text);
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// A new reason-code choice can change whether all required inputs are complete, so the
        /// inputs are checked again.
        /// </summary>
        private void EntryReasonCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.EnableTimer();
            viewModel.CheckAllInputs();
        }

        /// <summary>
        /// Only text that float.TryParse accepts restarts the timer and rechecks the inputs; empty
        /// or non-numeric text is ignored here and rejected later by Entry_Completed.
        /// </summary>
        private void EntryQTYSCP_TextChanged(object sender, TextChangedEventArgs e)
        {
            CommonUI.Controls.NOVAEntry NVEntryField = (CommonUI.Controls.NOVAEntry)sender;

            if (NVEntryField != null)
            {
                //Check to make sure the input is numeric
                float result = (float)-1.00;
                if (float.TryParse(NVEntryField.Text, out result))
                {
                    viewModel.EnableTimer();
                    viewModel.CheckAllInputs();
                }
            }
        }

        /// <summary>
        /// Same rule as for the scrap quantity: the inputs are rechecked only when the text parses
        /// as a float.
        /// </summary>
        private void EntryQTYGD_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CommonUI.Controls.NOVAEntry NVEntryField = (CommonUI.Controls.NOVAEntry)sender;

                if (NVEntryField != null)
                {
                    //Check to make sure the input is correct
                    float result = (float)-1.00;
                    if (float.TryParse(NVEntryField.Text, out result))
                    {
                        viewModel.EnableTimer();
                        viewModel.CheckAllInputs();
                    }
                }
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }

        }

        /// <summary>
        /// The static App.bSubscribeGTMessages flag is set before subscribing and cleared only by
        /// UnsubscribeMessages, so the subscriptions are added once per subscribe/unsubscribe
        /// cycle.
        /// </summary>
        private void SubscribeMessages()
        {
            if (App.bSubscribeGTMessages)
                return;

            App.bSubscribeGTMessages = true;

            // This is the only subscription whose sender type is the base view model, so error
            // messages from any view model derived from it are shown on this page.
            MessagingCenter.Subscribe<CommonUI.ViewModels.BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                this.DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<TalvaFen.ViewModels.GroupTransferViewModel, string>(this, "SCANGROUP", (sender, arg) =>
            {

                // An empty scan result is ignored. Newline characters are removed before the value
                // is written, so a scanner's line terminator does not end up in the field.
                if (arg != "")
                {
                    if (arg.Contains("\n"))
                    {
                        arg = arg.Replace("\n", "");
                    }

                    // Writes the value into the focused entry and then runs Entry_Completed, so a
                    // scanned value goes through the same validation and focus move as a typed
                    // one.
                    ChangeValueInFocusedField(arg);
                }

            });

            // The payload is read by position: [0] is a 0-based row index, [1] the description
            // text and [2] a number that disables the row's entry when it is greater than zero.
            // For example ["2", "Line B", "1"] sets lblDSCGrp3 to "Line B" and disables tbxGrp3.
            MessagingCenter.Subscribe<TalvaFen.ViewModels.GroupTransferViewModel, List<string>>(this, "GROUPDESCRIPTION", (sender, arg) =>
            {
                if (arg != null)
                {
                    int iIndex = 0;
                    if (arg.Count > 1)
                    {
                        // If arg[0] does not parse, TryParse leaves iIndex at 0, and that value is
                        // used by the disable step below.
                        if (int.TryParse(arg[0], out iIndex))
                        {
                            LabelGrpDescList[iIndex].Text = arg[1];
                        }
                    }

                    if (arg.Count > 2)
                    {
                        int intValue = 0;

                        if (int.TryParse(arg[2], out intValue))
                        {
                            if (intValue > 0)
                            {
                                EntryList[iIndex].IsEnabled = false;
                            }
                        }
                    }
                }
            });

            MessagingCenter.Subscribe<TalvaFen.ViewModels.GroupTransferViewModel>(this, "Entry", (sender) =>
            {
                // Lets the view model ask the page to move focus to the next open row.
                ProcessFocusOnEntry();
            });

            // The view model fills cMessage1 and cMessage2 before sending, and they are used as
            // the alert's title and text.
            MessagingCenter.Subscribe<TalvaFen.ViewModels.GroupTransferViewModel>(this, "Message", async (sender) =>
            {
                await DisplayAlert(viewModel.cMessage1, viewModel.cMessage2, PortableResources.Resources.AppResources.OK);
            });

            // Answering Yes calls RealPunch with an empty string; answering No pops this page off
            // the navigation stack.
            MessagingCenter.Subscribe<TalvaFen.ViewModels.GroupTransferViewModel>(this, "Confirm", async (sender) =>
            {
                bool answer = await DisplayAlert(viewModel.cMessage1, viewModel.cMessage2, PortableResources.Resources.AppResources.Yes, PortableResources.Resources.AppResources.No);

                if (answer == true)
                {
                    await viewModel.RealPunch("");
                }
                else
                {
                    await Navigation.PopAsync();
                }
            });

            // Keeps a page-level copy of the view model's position and active group.
            MessagingCenter.Subscribe<TalvaFen.ViewModels.GroupTransferViewModel>(this, "MyPosition", (sender) =>
            {
                _MyPosition = viewModel.MyPosition;
                _ActiveGroup = viewModel.ActiveGroup;
            });

            MessagingCenter.Subscribe<TalvaFen.ViewModels.GroupTransferViewModel>(this, "Error", async (sender) =>
            {
                await DisplayAlert(viewModel.cMessage1, viewModel.cMessage2, PortableResources.Resources.AppResources.OK);
            });
        }

        /// <summary>
        /// Clears the flag first, so the next SubscribeMessages call subscribes again. The message
        /// names and type arguments match those used in SubscribeMessages, including the
        /// BaseViewModel sender type for "ErrorMessage".
        /// </summary>
        private void UnsubscribeMessages()
        {
            App.bSubscribeGTMessages = false;

            MessagingCenter.Unsubscribe<CommonUI.ViewModels.BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<TalvaFen.ViewModels.GroupTransferViewModel, string>(this, "SCANGROUP");
            MessagingCenter.Unsubscribe<TalvaFen.ViewModels.GroupTransferViewModel, List<string>>(this, "GROUPDESCRIPTION");
            MessagingCenter.Unsubscribe<TalvaFen.ViewModels.GroupTransferViewModel>(this, "Entry");
            MessagingCenter.Unsubscribe<TalvaFen.ViewModels.GroupTransferViewModel>(this, "Confirm");
            MessagingCenter.Unsubscribe<TalvaFen.ViewModels.GroupTransferViewModel>(this, "Message");
            MessagingCenter.Unsubscribe<TalvaFen.ViewModels.GroupTransferViewModel>(this, "Error");
            MessagingCenter.Unsubscribe<TalvaFen.ViewModels.GroupTransferViewModel>(this, "MyPosition");
        }

        /// <summary>
        /// Moves focus to the first visible, enabled entry whose text is empty. When the view
        /// model's EntryNr is 1, the first entry is focused directly. Otherwise, outside initial
        /// loading, the entry at index EntryNr - 2 is skipped: with EntryNr 4 the search skips
        /// tbxGrp3 (index 2).
        /// </summary>
        private void ProcessFocusOnEntry(bool InitLoading = false)
        {
            try
            {
                var EntryNr = viewModel.EntryNr - 1;

                if (EntryNr == 0)
                {
                    EntryList[0].Focus();
                }
                else
                {
                    for (int i = 0; i < EntryList.Count; i++)
                    {
                        // Each entry is tried separately, so an error on one row is posted and the
                        // search moves on to the next row.
                        try
                        {
                            if (!InitLoading)
                            {
                                if (i == EntryNr - 1)
                                    continue;
                            }

                            if (EntryList[i].IsEnabled && EntryList[i].IsVisible)
                            {
                                if (EntryList[i].Text == null || EntryList[i].Text == "")
                                {
                                    EntryList[i].Focus();
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            viewModel.PostError(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// The order matters: InitData must finish before the title, the editability pass and the
        /// binding read the view model. BindingContext is assigned only after the entries have been
        /// enabled or disabled.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                await viewModel.InitData(_empSeq, _functionKeyObj, _employeeID);

                viewModel.MenuTitle = Title;

                GroupEntryEdibility();

                this.BindingContext = viewModel;

                // Waits one second before placing the initial focus. ProcessFocusOnEntry(true) can
                // then land on the row the view model reports, because the skip rule only applies
                // outside initial loading.
                await Task.Delay(1000);
                ProcessFocusOnEntry(true);
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
                this.DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
            }
        }

        /// <summary>
        /// Builds the index-aligned control lists from the XAML fields. Each list is cleared first,
        /// so a repeated call does not append duplicates.
        /// </summary>
        private void InitialControlList()
        {
            try
            {
                #region Control Description
                if (LabelGrpDescList.Count > 0)
                    LabelGrpDescList.Clear();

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

                // The twenty description labels are display only, so all of them are disabled.
                for (int i = 0; i < 20; i++)
                {
                    LabelGrpDescList[i].IsEnabled = false;
                }
                #endregion

                #region Control Entry
                if (EntryList.Count > 0)
                    EntryList.Clear();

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
                // The two quantity entries go after the twenty group rows, at indices 20 and 21;
                // Entry_Completed and the focus handlers depend on these positions.
                EntryList.Add(tbxQTYGD);
                EntryList.Add(tbxQTYSCP);
                #endregion

                #region Control Label
                if (LabelList.Count > 0)
                    LabelList.Clear();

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
                // LabelList follows EntryList one-for-one, so a label and its entry share the same
                // index.
                LabelList.Add(lblQTYGD);
                LabelList.Add(lblQTYSCP);
                #endregion

                #region Control Search Field
                if (SearchImageFieldList.Count > 0)
                    SearchImageFieldList.Clear();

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
                #endregion

                #region Control Search Image
                if (SearchImageList.Count > 0)
                    SearchImageList.Clear();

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
                #endregion
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }

        }

        /// <summary>
        /// Re-enables all twenty-two entries, then disables each group row that already has a
        /// transfer value. TransferGrpList holds 1-based group numbers as strings, paired by
        /// position with TransferGrpValueList, and only the shorter length of the two is walked.
        /// For example, with groups ["3"] and values ["A1"], tbxGrp3 at index 2 is disabled.
        /// </summary>
        private void GroupEntryEdibility()
        {
            for (int i = 0; i < EntryList.Count; i++)
            {
                EntryList[i].IsEnabled = true;
            }

            int iEnableCount = viewModel.TransferGrpList.Count;
            // When the value list is null or empty, no row is disabled and every entry stays
            // enabled.
            if ((viewModel.TransferGrpValueList != null) && (viewModel.TransferGrpValueList.Count > 0))
            {
                if (viewModel.TransferGrpValueList.Count < iEnableCount)
                    iEnableCount = viewModel.TransferGrpValueList.Count;

                for (int i = 0; i < iEnableCount; i++)
                {
                    int iGroupNr = 0;

                    if (int.TryParse(viewModel.TransferGrpList[i], out iGroupNr))
                    {
                        // Group numbers that do not parse, or that are zero or less, leave their
                        // row enabled.
                        if (iGroupNr > 0)
                        {
                            if ((viewModel.TransferGrpValueList[i] != null) && (viewModel.TransferGrpValueList[i] != ""))
                                EntryList[iGroupNr - 1].IsEnabled = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the highlight and large font from every row, hides all search buttons, then
        /// enlarges and highlights the reason-code picker and scrolls it to the centre of the view.
        /// </summary>
        private async void ReasonCode_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                viewModel.EnableTimer();

                #region Reset background colors & the font size
                // Loops over LabelList.Count but also indexes EntryList, which relies on both
                // lists having the same twenty-two items.
                for (var i = 0; i < LabelList.Count; i++)
                {
                    LabelList[i].FontSize = 15;
                    EntryList[i].BackgroundColor = Color.Transparent;
                    LabelList[i].BackgroundColor = Color.Transparent;
                    EntryList[i].FontSize = 15;
                }

                //Reset background colors for the fields on the search tab
                for (var i = 0; i < SearchImageFieldList.Count; i++)
                {
                    SearchImageFieldList[i].BackgroundColor = Color.Transparent;
                    SearchImageFieldList[i].IsVisible = false;
                }
                #endregion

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
        /// Highlights the focused row: it resets every row's font and background, hides all search
        /// buttons, clears the entry's text, picks a numeric keyboard for the two quantity fields,
        /// enlarges the row's label and shows that row's search button. The cleared text is then
        /// sent to the view model, so focusing a row also resets its stored value.
        /// </summary>
        private async void GroupTransferView_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                viewModel.EnableTimer();

                CommonUI.Controls.NOVAEntry NVEntryField = (CommonUI.Controls.NOVAEntry)sender;

                #region Reset background colors & the font size
                // Unlike ReasonCode_Focused, this reset does not clear label backgrounds.
                for (var i = 0; i < LabelList.Count; i++)
                {
                    LabelList[i].FontSize = 15;
                    EntryList[i].FontSize = 15;
                    EntryList[i].BackgroundColor = Color.Transparent;
                }

                //Reset background colors for the fields on the search tab
                for (var i = 0; i < SearchImageFieldList.Count; i++)
                {
                    SearchImageFieldList[i].BackgroundColor = Color.Transparent;
                    SearchImageFieldList[i].IsVisible = false;
                }
                #endregion

                if (NVEntryField != null)
                {
                    NVEntryField.FontSize = 15;
                    NVEntryField.Text = "";
                    if (NVEntryField == tbxQTYGD || NVEntryField == tbxQTYSCP)
                        NVEntryField.Keyboard = Keyboard.Numeric;
                    else
                        NVEntryField.Keyboard = Keyboard.Default;

                    for (int i = 0; i < EntryList.Count; i++)
                    {
                        if (NVEntryField == EntryList[i])
                        {
                            this.LabelList[i].FontSize = 20;
                            // Only the twenty group rows have search buttons, so none is shown for
                            // the quantity entries at indices 20 and 21.
                            if (i < SearchImageFieldList.Count)
                                this.SearchImageFieldList[i].IsVisible = true;
                            viewModel.UpdateGroupValue(i + 1, NVEntryField.Text);
                            break;
                        }
                    }

                    NVEntryField.BackgroundColor = viewModel.FocusedBackGroundColor;

                    await ScrollEntry.ScrollToAsync(NVEntryField, ScrollToPosition.Center, false);
                }
                else
                {
                    CommonUI.Controls.RensaLio NVReasonCode = (CommonUI.Controls.RensaLio)sender;

                    if (NVReasonCode != null)
                    {
                        await ScrollEntry.ScrollToAsync(NVReasonCode, ScrollToPosition.Center, false);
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
        /// Restores the row's normal size and sends the final text to the view model as the 1-based
        /// row number.
        /// </summary>
        private void GroupTransferView_Unfocused(object sender, FocusEventArgs e)
        {
            CommonUI.Controls.NOVAEntry NVEntryField = (CommonUI.Controls.NOVAEntry)sender;

            try
            {
                if (NVEntryField != null)
                {
                    int CurrentIndex = GetEntryFieldIndex(NVEntryField);

                    LabelList[CurrentIndex].FontSize = 15;
                    LabelList[CurrentIndex].BackgroundColor = Color.Transparent;
                    EntryList[CurrentIndex].FontSize = 15;

                    viewModel.UpdateGroupValue(CurrentIndex + 1, NVEntryField.Text);
                }
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
                return;
            }
        }

        /// <summary>
        /// Used by the "SCANGROUP" message. If GetFocusedField finds no focused entry it returns
        /// null, the Text assignment throws, and the exception is posted instead of a value being
        /// written.
        /// </summary>
        private void ChangeValueInFocusedField(string newValue)
        {
            try
            {
                int FocusedGroupNumber = 0;
                int idx = 0;

                var FocusedField = GetFocusedField(ref FocusedGroupNumber, ref idx);

                FocusedField.Text = newValue;
                Entry_Completed(FocusedField, null);
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);

            }
        }

        /// <summary>
        /// Looks for a focused entry only while the view model is on Page2. It returns the first
        /// visible, focused entry and sets idx to its list position. GroupNumber is parsed from
        /// TransferGrpList at that position when the list is long enough, and becomes 0 if the text
        /// does not parse.
        /// </summary>
        private CommonUI.Controls.NOVAEntry GetFocusedField(ref int GroupNumber, ref int idx)
        {
            CommonUI.Controls.NOVAEntry FocusedField = null;
            try
            {
                if (viewModel.Page2 && EntryList != null && EntryList.Count > 0)
                {
                    for (var i = 0; i < EntryList.Count; i++)
                    {
                        if (EntryList[i].IsVisible && EntryList[i].IsFocused)
                        {
                            idx = i;
                            FocusedField = EntryList[i];

                            if (viewModel.TransferGrpList.Count > i)
                            {
                                int.TryParse(viewModel.TransferGrpList[i], out GroupNumber);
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
            return FocusedField;
        }

        /// <summary>
        /// Returns the first visible, enabled entry after position idx, or null when none is left
        /// or the view model is not on Page2. For example, with idx 18 and tbxGrp20 disabled, the
        /// result is tbxQTYGD.
        /// </summary>
        private CommonUI.Controls.NOVAEntry NextFocusField(int idx)
        {
            CommonUI.Controls.NOVAEntry NextField = null;
            try
            {
                if (viewModel.Page2 && EntryList != null)
                {
                    int TempIdx = idx + 1;
                    if (EntryList.Count > TempIdx)
                    {
                        for (var i = TempIdx; i < EntryList.Count; i++)
                        {
                            if (EntryList[i].IsVisible && EntryList[i].IsEnabled)
                            {
                                NextField = EntryList[i];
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
            return NextField;
        }

        /// <summary>
        /// Enlarges the sender's font to 20.
        /// </summary>
        private void GroupTransfer_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                CommonUI.Controls.NOVAEntry NVEntryField = (CommonUI.Controls.NOVAEntry)sender;

                if (NVEntryField != null)
                {
                    NVEntryField.FontSize = 20;
                }
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// Handles Enter on any entry and on scanned values. Quantity fields must parse as numbers.
        /// Otherwise each row from the current one onward is submitted to the view model in turn,
        /// and focus moves to the next displayed row, then to the quantity fields, then to the
        /// reason code. The_Focus_Already_Moved records whether focus was placed somewhere; if not,
        /// CheckInput treats this as the last input.
        /// </summary>
        private async void Entry_Completed(object sender, EventArgs e)
        {
            try
            {
                viewModel.EnableTimer();
                CommonUI.Controls.NOVAEntry NVEntryField = (CommonUI.Controls.NOVAEntry)sender;

                bool The_Focus_Already_Moved = false;

                if (NVEntryField != null)
                {
                    int iIndex = GetEntryFieldIndex(NVEntryField);

                    //if Qty Good and Scrap then check if the entry is a number.  Else the entry is not valid and stay on the Entry.
                    if (iIndex == 20 || iIndex == 21)
                    {
                        float result = (float)-1.00;
                        // A non-numeric quantity shows an alert containing the rejected text and
                        // returns focus to the same field, without submitting anything or moving
                        // on.
                        if (!float.TryParse(NVEntryField.Text, out result))
                        {
                            var messagetemp = PortableResources.Resources.AppResources.TheEnteredValue + " '" + NVEntryField.Text + "' " + PortableResources.Resources.AppResources.IsInvalid + ". " + PortableResources.Resources.AppResources.PleaseReEnter;

                            await DisplayAlert(PortableResources.Resources.AppResources.Error, messagetemp, PortableResources.Resources.AppResources.OK);
                            NVEntryField.Focus();
                            return;
                        }
                    }

                    if (iIndex > -1 && iIndex < EntryList.Count - 1)
                    {
                        // Stops one short of the last entry, so i ranges from iIndex to 20. A row
                        // whose next lDisplayGroup flag is false is not focused; the loop moves on
                        // and also submits that row's current text. For example, completing
                        // tbxGrp4 (index 3) submits group 4 and, if lDisplayGroup[4] is true,
                        // focuses tbxGrp5.
                        for (var i = iIndex; i < EntryList.Count - 1; i++)
                        {
                            // While i + 1 is within lDisplayGroup, the row is treated as a group
                            // row; past that, the quantity and reason-code steps in the else
                            // branch apply.
                            if (i + 1 < viewModel.lDisplayGroup.Count)
                            {
                                await viewModel.OnEnterGroupCompleted(i + 1, EntryList[i].Text);

                                // A value not accepted keeps the focus on its row, to be entered again.
                                if (!viewModel.IsSelectedGroup)
                                {
                                    The_Focus_Already_Moved = true;
                                    break;
                                }
                                // OnEnterGroupCompleted has been awaited, so IsSelectedGroup and
                                // lDisplayGroup reflect the row just submitted.
                                if (viewModel.lDisplayGroup[i + 1] == true)
                                {
                                    EntryList[i + 1].Focus();
                                    The_Focus_Already_Moved = true;
                                    break;
                                }
                            }
                            else
                            {
                                // then go to Quantity Good or Quantity Scrap
                                if ((i == 19 && viewModel.IsQuantityGoodEnabled) || (i == 20 && viewModel.IsQuantityScrapeEnabled))
                                {
                                    EntryList[i + 1].Focus();
                                    The_Focus_Already_Moved = true;
                                    break;
                                }

                                if (i == 21 && viewModel.IsReasonCodeEnabled)
                                {
                                    // The focused entry is scrolled away and unfocused first. The
                                    // picker focus is queued with BeginInvokeOnMainThread, so it
                                    // runs on the main thread after this handler rather than
                                    // inside it.
                                    await ScrollEntry.ScrollToAsync(pkrReasonCode, ScrollToPosition.Center, false);
                                    NVEntryField.Unfocus();

                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        pkrReasonCode.Focus();
                                    });
                                    The_Focus_Already_Moved = true;
                                    break;
                                }
                            }
                        }
                    }
                    else if (iIndex == EntryList.Count - 1 && viewModel.IsReasonCodeEnabled)
                    {
                        await ScrollEntry.ScrollToAsync(pkrReasonCode, ScrollToPosition.Center, false);
                        NVEntryField.Unfocus();

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            pkrReasonCode.Focus();
                        });
                        The_Focus_Already_Moved = true;
                    }

                    // If the loop found no next row to focus, the reason-code picker is the
                    // fallback when it is enabled.
                    if (!The_Focus_Already_Moved)
                    {
                        if (viewModel.IsReasonCodeEnabled)
                        {
                            await ScrollEntry.ScrollToAsync(pkrReasonCode, ScrollToPosition.Center, false);
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                pkrReasonCode.Focus();
                            });
                            The_Focus_Already_Moved = true;
                        }
                    }

                    // Records the rejected text in errorMessage so that CheckInput can show it.
                    CheckErrorMessage(NVEntryField);
                }

                // isLastInput is true only when focus was not moved anywhere, which is the only
                // case where a rejection produces an alert here.
                await CheckInput(!The_Focus_Already_Moved);
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// Shows an error alert when this was the last input and the view model rejected the group
        /// value; in every other case it asks the view model to check all inputs again. The stored
        /// errorMessage is used if present, and a generic message is built when it is empty.
        /// </summary>
        private async System.Threading.Tasks.Task CheckInput(bool isLastInput)
        {
            if (isLastInput && !viewModel.IsSelectedGroup)
            {
                if (errorMessage == "")
                {
                    errorMessage = PortableResources.Resources.AppResources.TheEnteredValue + " " + PortableResources.Resources.AppResources.IsInvalid + ". " + PortableResources.Resources.AppResources.PleaseReEnter + ".";
                }

                await DisplayAlert(PortableResources.Resources.AppResources.Error, errorMessage, PortableResources.Resources.AppResources.OK);
            }
            else
            {
                viewModel.CheckAllInputs();
            }
        }

        /// <summary>
        /// Overwrites errorMessage only when the view model rejected the value, so a message from
        /// an earlier rejection stays until it is replaced.
        /// </summary>
        private void CheckErrorMessage(CommonUI.Controls.NOVAEntry NVEntry)
        {
            if (NVEntry != null)
            {
                if (!viewModel.IsSelectedGroup)
                {
                    errorMessage = PortableResources.Resources.AppResources.TheEnteredValue + " '" + NVEntry.Text + "' " + PortableResources.Resources.AppResources.IsInvalid + ". " + PortableResources.Resources.AppResources.PleaseReEnter + ".";
                }
            }
        }

        /// <summary>
        /// Finds the entry's position in EntryList by reference and returns -1 when the entry is
        /// not in the list. Callers add one to get the row number, for example tbxGrp1 gives 0 and
        /// is reported as group 1.
        /// </summary>
        private int GetEntryFieldIndex(CommonUI.Controls.NOVAEntry NVEntry)
        {
            int iIndex = -1;

            try
            {
                for (int i = 0; i < EntryList.Count; i++)
                {
                    if (NVEntry == EntryList[i])
                    {
                        iIndex = i;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                viewModel.PostError(ex);
            }

            return iIndex;
        }
    }

}
