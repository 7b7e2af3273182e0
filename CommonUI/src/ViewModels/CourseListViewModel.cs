/*
 * Backs a course list screen with a bindable course collection, a menu title and display flags.
 * LoadData fills CourseList with four courses defined in code and fetches nothing, setting IsBusy
 * while it builds them. IsListEmpty, MessageText, IsPending and AllowEdit are only stored and
 * announced here, and LoadData never sets them. The constructor stores the navigation object, sets
 * up the side-menu commands, and turns IsMasterMode off.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PortableResources.Resources;
using FenteRio.Data;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using FenteRio.Data.Models.WebApiModel;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class CourseListViewModel : BaseViewModel
    {
        #region Private Properties

        /// <summary>
        /// Backing field for MenuTitle, declared apart from the public property further down.
        /// </summary>
        private string _MenuTitle;

        #endregion

        #region Public Properties
        //Property for Course.
        private ObservableCollection<CourseModel> _courseList;
        /// <summary>
        /// LoadData assigns a new collection on each call instead of changing the existing one, so
        /// the setter's change notice is what makes bindings pick up the new list.
        /// </summary>
        public ObservableCollection<CourseModel> CourseList
        {
            get
            {
                return _courseList;
            }
            set
            {
                _courseList = value;
                OnPropertyChanged("CourseList");
            }
        }

        //Property for indicate if Course list is empty
        private bool _isListEmpty;
        /// <summary>
        /// Nothing in this class sets this flag, so it stays false unless a caller sets it; the
        /// same holds for MessageText, IsPending and AllowEdit.
        /// </summary>
        public bool IsListEmpty
        {
            get
            {
                return _isListEmpty;
            }
            set
            {
                _isListEmpty = value;
                OnPropertyChanged("IsListEmpty");
            }
        }

        //Property for show a message
        private string _messageText;
        public string MessageText
        {
            get
            {
                return _messageText;
            }
            set
            {
                _messageText = value;
                OnPropertyChanged("MessageText");
            }
        }

        //Property for show a pending indicator
        private bool _isPending;
        public bool IsPending
        {
            get
            {
                return _isPending;
            }
            set
            {
                _isPending = value;
                OnPropertyChanged("IsPending");
            }
        }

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

        #endregion

        /// <summary>
        /// Class constructor
        /// </summary>
        public CourseListViewModel(INavigation navigation)
        {
            _navigation = navigation;

            //Init commands for side menu
            InitiateMenuCommands();
            IsMasterMode = false;
        }

        #region Private/Public Methods

        /// <summary>
        /// Method to load the Course List
        /// </summary>
        public void LoadData(int pEmployeeSeq)
        {
            try
            {
                // Returns at once when the page is marked for termination, leaving IsBusy and
                // CourseList as they were.
                if (_terminatePage)
                    return;

                //We're starting the data loading
                IsBusy = true;

                // Builds four fixed entries in this order; each CourseModel gets only a Title and
                // a Description.
                var tempList = new List<CourseModel>
                {
                    new CourseModel
                    {
                        Title = "A-Z's of Managing People",
                        Description = "Intended for first-time supervisors, learn about the fundamentals of leading a team...employment law, team development, goal setting, and more."
                    },
                    new CourseModel
                    {
                        Title = "FMLA Policy",
                        Description = "The Family and Medical Leave Act is a federal law which guarantees unpaid leave for certain causes with no threat of job loss. Review our policy to understand the specifics and how to request FMLA leave if needed."
                    },
                    new CourseModel
                    {
                        Title = "Listening Skills",
                        Description = "You're hearing, but are you listening? Learn how to be a better listener to improve the value of your interactions at work. And home."
                    },
                    new CourseModel
                    {
                        Title = "Resolving Conflict",
                        Description = "Conflict happens in every work environment. Rather than avoiding it, learn our P.E.A.C.E. method for addressing it head on in a way to encourage optimal outcomes."
                    },
                };

                // Copies the entries into a new ObservableCollection, so the view shows them in
                // the order they were listed.
                CourseList = new ObservableCollection<CourseModel>(tempList);
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // On an exception the generic error message is shown and the exception is posted,
                // and CourseList keeps its previous value.
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }
        #endregion
    }
}
