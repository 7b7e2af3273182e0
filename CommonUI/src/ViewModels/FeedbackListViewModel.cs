/*
 * Backs a feedback page showing two lists, feedback received and feedback given, and opens
 * FeedbackAddView to write new feedback. LoadData fills both lists from in-line Feedback entries
 * rather than a data call. A MessagingCenter subscription appends feedback that
 * FeedbackAddViewModel sends as "AddFeedback" to the given list, which LoadData must have created
 * first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using FenteRio.Data.Models.FeedbackModel;
using PortableResources.Resources;
using Xamarin.Forms;
using CommonUI.Views;

namespace CommonUI.ViewModels
{
    public class FeedbackListViewModel : BaseViewModel
    {
        private string _MenuTitle;
        private ObservableCollection<Feedback> _feedbackReceivedList;
        private ObservableCollection<Feedback> _feedbackGivenList;

        public FeedbackListViewModel(INavigation navigation)
        {
            _navigation = navigation;

            InitiateMenuCommands();
          
            IsMasterMode = false;

            // Pushes a fresh FeedbackAddView on each use, and the new entry comes back through the
            // "AddFeedback" message below.
            GiveFeedbackCommand = new Command(() =>
            {
                _navigation.PushAsync(new FeedbackAddView());
            });

            // Appends to FeedbackGivenList, which stays null until LoadData has run. The
            // ObservableCollection tells the page about the added item without the list being
            // replaced.
            MessagingCenter.Subscribe<FeedbackAddViewModel, Feedback>(this, "AddFeedback", (sender, feedback) =>
            {
                FeedbackGivenList.Add(feedback);
            });
        }

        /// <summary>
        /// Returns at once when _terminatePage is set. Each call rebuilds both collections, so
        /// items appended from "AddFeedback" messages are replaced by the fixed entries.
        /// </summary>
        public async Task LoadData(int pEmployeeSeq)
        {
            try
            {
                if (_terminatePage == true)
                    return;

                IsBusy = true;

                var receivedList = new List<Feedback>()
                {
                    new Feedback(){Content = "Awesome job on the webinar today! You presented the strategy very clearly and handled some challenging questions smoothly. Looking forward to the next one!", Author = "Jordan Blake", Date = new DateTime(2018, 12, 14)},
                    new Feedback(){Content = "Thanks for your help meeting that critical project deliverable. I realize it wasn't all your role but you stepped up to help us push across the finish line...", Author = "Riley Stone", Date = new DateTime(2019, 1, 25)}
                };

                // Assigning a new collection through the property raises a change notification, so
                // the bound list picks up the new instance.
                FeedbackReceivedList = new ObservableCollection<Feedback>(receivedList);

                var givenList = new List<Feedback>()
                {
                    new Feedback(){Content = "I just took the onboarding training from Sam and want share my excitement about joining this company.Thanks Sam for making me feel welcome.", For = "Sam Porter", Date = new DateTime(2019, 3, 1)},
                };

                FeedbackGivenList = new ObservableCollection<Feedback>(givenList);

                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Any exception shows the unexpected-error text and is passed on to PostError.
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }

        }

        public string MenuTitle
        {
            get { return _MenuTitle; }

            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }



        public ObservableCollection<Feedback> FeedbackReceivedList
        {
            get { return _feedbackReceivedList; }

            set
            {
                _feedbackReceivedList = value;
                OnPropertyChanged("FeedbackReceivedList");
            }
        }

        public ObservableCollection<Feedback> FeedbackGivenList
        {
            get { return _feedbackGivenList; }

            set
            {
                _feedbackGivenList = value;
                OnPropertyChanged("FeedbackGivenList");
            }
        }

        public ICommand GiveFeedbackCommand { get; set; }
    }
}
