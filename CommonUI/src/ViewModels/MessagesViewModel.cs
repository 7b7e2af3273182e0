/*
 * Backs the message list screen, which has a "Myself" tab for employee messages and a "MyTeam" tab
 * for user messages. The constructor loads tab colours from App.MergedDictionary, picks the
 * starting tab from the requested message type and the kinds of access that exist, and wires
 * commands that switch tab and reload. It does not load messages itself, so MessageList stays null
 * until LoadData runs. LoadData fetches the active tab's messages, optionally keeps only unread
 * ones and updates the count, and choosing a record pushes its detail page and then clears the
 * selection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.MessageModel;
using FenteRio.DataAccess;
using PortableResources;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    using Resources = PortableResources.Resources;

    public class MessagesViewModel : BaseViewModel
    {
        /// <summary>
        /// True by default; when false, LoadData keeps only unread messages.
        /// </summary>
        private bool _showAll = true;



        private ObservableCollection<Message> _messageList;
        /// <summary>
        /// Replaced as a whole by LoadData rather than edited in place, so each load or filter
        /// raises one property change.
        /// </summary>
        public ObservableCollection<Message> MessageList
        {
            get
            {
                return _messageList;
            }
            set
            {
                _messageList = value;
                OnPropertyChanged("MessageList");
            }
        }

        /// <summary>
        /// The hex value of _selectedColor is replaced in the constructor by the "TabSelected"
        /// resource, while _unSelectedColor keeps its hex value and colours the inactive tab's
        /// line.
        /// </summary>
        private Color _selectedColor = Color.FromHex("#FAAC02");
        private Color _unSelectedColor = Color.FromHex("#C3C3C3");

        /// <summary>
        /// Filled in the constructor before any SetTabSelected call, which reads them; calling it
        /// earlier would apply default Color values.
        /// </summary>
        private Color _selectedTabTextColor;
        private Color _unSelectedTabTextColor;
        private Color _selectedTabBackgroundColor;
        private Color _unSelectedTabBackgroundColor;

        private Color _myselfLineColor;
        public Color MyselfLineColor
        {
            get { return _myselfLineColor; }
            set
            {
                _myselfLineColor = value;
                OnPropertyChanged("MyselfLineColor");
            }
        }

        private Color _myselfTextColor;
        public Color MyselfTextColor
        {
            get { return _myselfTextColor; }
            set
            {
                _myselfTextColor = value;
                OnPropertyChanged("MyselfTextColor");
            }
        }

        private Color _myselfBackgroundColor;
        public Color MyselfBackgroundColor
        {
            get { return _myselfBackgroundColor; }
            set
            {
                _myselfBackgroundColor = value;
                OnPropertyChanged("MyselfBackgroundColor");
            }
        }

        private Color _myTeamLineColor;
        public Color MyTeamLineColor
        {
            get { return _myTeamLineColor; }
            set
            {
                _myTeamLineColor = value;
                OnPropertyChanged("MyTeamLineColor");
            }
        }

        private Color _myTeamTextColor;
        public Color MyTeamTextColor
        {
            get { return _myTeamTextColor; }
            set
            {
                _myTeamTextColor = value;
                OnPropertyChanged("MyTeamTextColor");
            }
        }

        private Color _myTeamBackgroundColor;
        public Color MyTeamBackgroundColor
        {
            get { return _myTeamBackgroundColor; }
            set
            {
                _myTeamBackgroundColor = value;
                OnPropertyChanged("MyTeamBackgroundColor");
            }
        }

        /// <summary>
        /// SetTabSelected keeps this and ShowTeamMessages opposite. ShowMyMessages chooses the user
        /// type that LoadData requests and the page title in NavigateToDetail; if no tab was
        /// selected, both are false and LoadData fetches team messages.
        /// </summary>
        private bool _showMyMessages;
        public bool ShowMyMessages
        {
            get { return _showMyMessages; }
            set
            {
                _showMyMessages = value;
                OnPropertyChanged("ShowMyMessages");
            }
        }

        private bool _showTeamMessages;
        public bool ShowTeamMessages
        {
            get { return _showTeamMessages; }
            set
            {
                _showTeamMessages = value;
                OnPropertyChanged("ShowTeamMessages");
            }
        }

        /// <summary>
        /// Set true in the constructor only when both employee and user access exist.
        /// </summary>
        private bool _showMenu;
        public bool ShowMenu
        {
            get { return _showMenu; }
            set
            {
                _showMenu = value;
                OnPropertyChanged("ShowMenu");
            }
        }

        private int _messagesCount;
        public int MessagesCount
        {
            get { return _messagesCount; }
            set
            {
                _messagesCount = value;
                OnPropertyChanged("MessagesCount");
            }
        }

        private Message _selectedRecord;
        /// <summary>
        /// Setting a new non-null record opens its detail page; the same record again or null is
        /// ignored, and no property change is raised. NavigateToDetail clears the backing field
        /// after the push, so tapping the same message later opens it again, while repeat taps
        /// during the push are ignored.
        /// </summary>
        public Message SelectedRecord
        {
            get
            {
                return _selectedRecord;
            }
            set
            {
                try
                {
                    if (_selectedRecord != value && value != null)
                    {
                        _selectedRecord = value;
                        NavigateToDetail(_selectedRecord);
                    }
                }
                catch (Exception ex)
                {
                    DisplayError(Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }

        public ICommand MyselfClickAction { protected set; get; }
        public ICommand MyTeamClickAction { protected set; get; }
        public ICommand TestSendAction { protected set; get; }

        public bool ShowAll
        {
            get { return _showAll; }
            set
            {
                _showAll = value;
                OnPropertyChanged("ShowAll");
            }
        }

        private bool _isIOS;
        public bool isIOS
        {
            get { return _isIOS; }
            set { _isIOS = value; OnPropertyChanged("isIOS"); }
        }

        private string _MenuTitle;
        public string MenuTitle
        {
            get { return _MenuTitle; }
            set { _MenuTitle = value; OnPropertyChanged("MenuTitle"); }
        }

        public ICommand OnTapCommand { protected set; get; }

        public MessagesViewModel(INavigation navigation, int MsgTypeSelected)
        {
            try
            {
                CheckNetworkStatus();

                isIOS = Device.OnPlatform<bool>(true, false, true);

                _navigation = navigation;
                // Clears the app's notification badge through the platform service every time this
                // view model is created.
                DependencyService.Get<INotification>().ClearNotificationBadge();

                // Each resource is cast to Color; a missing key or a non-Color value throws into
                // the catch, skipping the rest of the constructor.
                _selectedColor = (Color)App.MergedDictionary["TabSelected"];

                _selectedTabTextColor = (Color)App.MergedDictionary["Link"];
                _unSelectedTabTextColor = (Color)App.MergedDictionary["DefaultText"];
                _selectedTabBackgroundColor = (Color)App.MergedDictionary["TabSelectedBackground"];
                _unSelectedTabBackgroundColor = (Color)App.MergedDictionary["TabBackground"];

                // -1 means no preference: Myself if employee access exists, else MyTeam if user
                // access exists. 1 asks for Myself and 0 for MyTeam, each only with the matching
                // access. Example: 0 with only employee access selects nothing, so both visibility
                // flags stay false and the tab colours keep their defaults.
                if (MsgTypeSelected == -1)
                {
                    if (App.Context.Access.Employee != null)
                        SetTabSelected("Myself");
                    else if (App.Context.Access.User != null)
                        SetTabSelected("MyTeam");
                }
                else
                {
                    if (App.Context.Access.Employee != null && MsgTypeSelected == 1)
                        SetTabSelected("Myself");
                    else if (App.Context.Access.User != null && MsgTypeSelected == 0)
                        SetTabSelected("MyTeam");
                }

                if (App.Context.Access.Employee != null && App.Context.Access.User != null)
                    ShowMenu = true;
                else
                    ShowMenu = false;

                // Both tab commands restyle first and then reload, because LoadData reads
                // ShowMyMessages to pick which messages to fetch.
                MyselfClickAction = new Command(() =>
                    {
                        SetTabSelected("Myself");
                        LoadData();
                    });

                MyTeamClickAction = new Command(() =>
                    {
                        SetTabSelected("MyTeam");
                        LoadData();
                    });

                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");
                });

                TestSendAction = new Command(() => {
                    TestNotification();
                });
            }
            catch (Exception ex)
            {
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Any value other than "Myself" selects MyTeam. Sets the line, text and background colours
        /// of both tabs and the two visibility flags that LoadData and NavigateToDetail read.
        /// </summary>
        private void SetTabSelected(string selectedTab)
        {
            if (selectedTab == "Myself")
            {
                MyselfLineColor = _selectedColor;
                MyselfTextColor = _selectedTabTextColor;
                MyselfBackgroundColor = _selectedTabBackgroundColor;
                MyTeamLineColor = _unSelectedColor;
                MyTeamTextColor = _unSelectedTabTextColor;
                MyTeamBackgroundColor = _unSelectedTabBackgroundColor;
                ShowMyMessages = true;
                ShowTeamMessages = false;
            }
            else
            {
                MyselfLineColor = _unSelectedColor;
                MyselfTextColor = _unSelectedTabTextColor;
                MyselfBackgroundColor = _unSelectedTabBackgroundColor;
                MyTeamLineColor = _selectedColor;
                MyTeamTextColor = _selectedTabTextColor;
                MyTeamBackgroundColor = _selectedTabBackgroundColor;
                ShowMyMessages = false;
                ShowTeamMessages = true;
            }
        }

        /// <summary>
        /// Being async void, it cannot be awaited by callers, and errors surface through
        /// DisplayError and PostError. Offline punches are posted before the fetch.
        /// </summary>
        public async void LoadData()
        {
            try
            {
                IsBusy = true;
                //Need to post all the offline punches we have 
                AutoPostOfflinePunches();
                if (ShowMyMessages)
                {
                    var messageResult = await App.Context.GetMessages<Message>(FenteRio.Data.Enumerations.UserType.Employee);
                    // On a non-OK code, MessageList keeps its previous contents, so the count
                    // below is taken from the old list.
                    if (messageResult._errorCode == ErrorCodes.OK)
                    {
                        MessageList = messageResult.DataList;
                    }
                    else
                    {
                        DisplayError(messageResult._errorCode);
                    }
                }
                else
                {
                    var messageResult = await App.Context.GetMessages<Message>(FenteRio.Data.Enumerations.UserType.User);
                    if (messageResult._errorCode == ErrorCodes.OK)
                    {
                        MessageList = messageResult.DataList;
                    }
                    else
                    {
                        DisplayError(messageResult._errorCode);
                    }
                }

                if (MessageList != null)
                {
                    // MessageList is replaced by a filtered copy, so the count reflects only
                    // unread messages. Example: 5 fetched with 2 unread and ShowAll false gives
                    // MessagesCount 2.
                    if (!ShowAll)
                        MessageList = new ObservableCollection<Message>(MessageList.Where(m => !m.lRead));

                    MessagesCount = MessageList.Count;
                }
                else
                {
                    MessagesCount = 0;
                }

                IsBusy = false;
                // The page title is set only after a load that did not throw.
                App.LoadTitle(Resources.AppResources.Messages);
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Sends a fixed test title, body and numeric argument for the active tab's user type,
        /// ignores the result, then reloads. IsBusy is cleared before LoadData, which sets it
        /// again.
        /// </summary>
        private async void TestNotification()
        {
            try
            {
                IsBusy = true;
                if (ShowMyMessages)
                {
                    var testNotific = await App.Context.SendNotification("Employee Message Title", 
                        "Employee Message Body", 
                        701, 
                        UserType.Employee);
                }
                else
                {
                    var testNotific = await App.Context.SendNotification("User Message Title", 
                        "User Message Body", 
                        43, 
                        UserType.User);
                }

                IsBusy = false;
                LoadData();
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Builds the title from the Messages resource followed by the active tab's resource name
        /// in parentheses, and passes ShowMyMessages on to the detail view.
        /// </summary>
        private async void NavigateToDetail(Message pSelectedRecord)
        {
            try
            {
                var title = Resources.AppResources.Messages + " (";
                if (ShowMyMessages)
                    title = title + Resources.AppResources.Myself;
                else
                    title = title + Resources.AppResources.MyTeam;
                title = title + ")";

                await _navigation.PushAsync(new Views.MessageDetailsView(pSelectedRecord, ShowMyMessages)
                {
                    Title = title
                });
                // Cleared after the push so the same message can be selected again; an exception
                // during the push skips this and leaves the field set.
                _selectedRecord = null;
            }
            catch (Exception ex)
            {
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }
    }
}
