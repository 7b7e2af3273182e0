/*
 * Searches organisational groups through a view model supplied by the caller. The constructor
 * starts LoadData without awaiting it. The search box stays disabled while InitData runs, then it
 * is enabled and focused after a half-second pause, and while isForceFocus is set any loss of
 * focus pulls focus back. App.IsClock, read on each Appearing, picks how typing drives the search:
 * in clock mode keystrokes go through the view model's timer, otherwise each change searches at
 * once unless a search is already running. Disappearing clears the box and stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.ViewModels;
using CommonUI.Controls;
using PortableResources.Resources;
using FenteRio.Data.Models.GroupModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace CommonUI.Views
{
    public partial class GroupSearchView : ContentPage
    {
        GroupSearchViewModel _viewModel;
        /// <summary>
        /// True only from the start of LoadData until the delayed focus has been applied, and read
        /// by Search_Unfocused.
        /// </summary>
        bool isForceFocus;

        public GroupSearchView(GroupSearchViewModel pViewModel,
                               int pGrpNum,
                               int pPrimaryGrpNum,
                               int pPrimaryGrpSeq,
                               ObservableCollection<GroupValue> GeoFencingGroupPicker = null,
                               int EmpSeq = 0,
                               List<GroupValue> SelectedGroupLists = null)
        {
            try
            {
                InitializeComponent();
                _viewModel = pViewModel;
                this.BindingContext = pViewModel;
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);

                // LoadData is async void and returns at its first await, so the rest of the
                // constructor and even the first Appearing can run before InitData finishes.
                LoadData(pGrpNum, pPrimaryGrpNum, pPrimaryGrpSeq, GeoFencingGroupPicker, EmpSeq, SelectedGroupLists);

                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }

                this.Appearing += delegate
                {
                    _viewModel.MenuTitle = this.Title;
                    App.LoadTitle(this.Title);
                    SubscribeMessages();

                    search.TextChanged -= Search_TextChanged;
                    search.TextChanged -= TextChanged;
                    search.Unfocused -= Search_Unfocused;

                    if (App.IsClock)
                    {
                        _viewModel.EnableTimer();
                        search.TextChanged += Search_TextChanged;
                    }
                    else
                    {
                        search.TextChanged += TextChanged;

                        // Search_Unfocused is attached only outside clock mode, so the forced
                        // refocus applies only there.
                        search.Unfocused += Search_Unfocused;
                    }

                };

                this.Disappearing += delegate
                {
                    try
                    {
                        UnsubscribeMessages();

                        //reset search box
                        if (search != null)
                        {
                            // Clearing the text while the TextChanged handlers are still attached
                            // raises one more TextChanged. In clock mode that enables the timer
                            // again, so DisableTimer has to come after the reset.
                            search.Text = "";
                        }

                        if (App.IsClock)
                        {
                            _viewModel.DisableTimer();
                        }
                    }
                    catch (Exception ex)
                    {
                        _viewModel.PostError(ex);
                    }
                };
            }
            catch (Exception ex)
            {
                pViewModel.PostError(ex);
                this.Appearing += delegate
                {
                    DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
        }

        void Search_Unfocused(object sender, FocusEventArgs e)
        {
            if (isForceFocus)
            {
                search.Focus();
            }
            
        }

        void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Each keystroke calls EnableTimer rather than SearchGroup, leaving the timing of
                // the search to the view model.
                _viewModel.EnableTimer();
            }
            catch (Exception ex)
            {
                _viewModel.PostError(ex);              
            }
        }

        void TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // A change made while a search is running starts no new search and is not
                // replayed. For example, if "ab" is typed quickly and "b" arrives while busy, the
                // change to "ab" starts no search of its own.
                if (!_viewModel.IsBusy)
                {
                    _viewModel.SearchGroup();
                }
            }
            catch (Exception ex)
            {
                _viewModel.PostError(ex);
            }
        }

        async Task PutTaskDelay()
        {
            
            search.IsEnabled = true;

            bool isFocus = search.IsFocused;

            // The 500 ms wait comes after the box is enabled and before Focus. If focus leaves
            // during this window, Search_Unfocused calls Focus again because isForceFocus is still
            // true.
            await Task.Delay(500);

            search.Focus();
           
        }

        void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });

            MessagingCenter.Subscribe<GroupSearchViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });
        }

        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<GroupSearchViewModel>(this, "Hamburger");
        }

        async void LoadData(int pGrpNum, int pPrimaryGrpNum, int pPrimaryGrpSeq, ObservableCollection<GroupValue> GeoFencingGroupPicker = null, int EmpSeq = 0, List<GroupValue> SelectedGroupLists = null)
        {
            search.IsEnabled = false;

            isForceFocus = true;

            await _viewModel.InitData(pGrpNum, pPrimaryGrpNum, pPrimaryGrpSeq, GeoFencingGroupPicker, EmpSeq, SelectedGroupLists);

            await PutTaskDelay();

            // From here on, a lost focus is no longer taken back.
            isForceFocus = false;


        }

    }



}
