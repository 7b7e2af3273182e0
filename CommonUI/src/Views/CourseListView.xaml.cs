/*
 * Sets up a master-detail page whose title comes from the FindACourse resource and whose binding
 * context is a CourseListViewModel built with the page's Navigation. Each appearance copies the
 * title to the view model, loads data for the profile's employee when one exists, and updates the
 * app title; disappearing unsubscribes messages.
 */
using System;
using Xamarin.Forms;

using CommonUI.ContentViews;
using CommonUI.ViewModels;

using FenteRio.Data;
using FenteRio.Data.Enumerations;

using FenteRio.DataAccess;

namespace CommonUI.Views
{
    public partial class CourseListView : MasterDetailPage
    {
        private CourseListViewModel _viewModel;
        /// <summary>
        /// Set true at the end of each Appearing handler and false on Disappearing, so it reflects
        /// whether the page is currently shown.
        /// </summary>
        public bool PageShownUp;
        public CourseListView()
        {
            InitializeComponent();

            _viewModel = new CourseListViewModel(Navigation);

            if (_viewModel.GetDeviceOSType() == DeviceOSType.iOS)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            this.Title = PortableResources.Resources.AppResources.FindACourse;

            BindingContext = _viewModel;

            this.Appearing += async (object sender, EventArgs e) => {

                this._viewModel.MenuTitle = this.Title;

                // With no employee on the profile, LoadData is not called and the view model keeps
                // whatever it already holds.
                if (App.Context.Profile.Employee != null)
                {
                    this._viewModel.LoadData(App.Context.Profile.Employee.iSeq);
                }

                // EntryFromMenu acts as a one-shot flag: when set, the title update is skipped and
                // the flag is cleared so the next appearance updates the title.
                if (!App.EntryFromMenu)
                {
                    App.LoadTitle(this.Title);
                }
                else
                {
                    App.EntryFromMenu = false;
                }
                SubscribeMessages();
                PageShownUp = true;
            };

            this.Disappearing += (sender, e) => {
                UnsubscribeMessages();
                PageShownUp = false;
            };
        }

        private void SubscribeMessages()
        {
        }

        private void UnsubscribeMessages()
        {
        }
    }
}
