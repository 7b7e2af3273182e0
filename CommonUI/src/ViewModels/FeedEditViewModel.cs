/*
 * Backs a page for creating or editing a feed post with at most one attached image. LoadData
 * decides between a new empty FeedPost and one fetched by id, and loads the first attachment's
 * image for display. ImageCommand only records the user's image choice in fields and on screen.
 * Nothing is sent until SaveFeedCommand deletes the old file, uploads the picked one, checks for
 * another pinned post, then saves and reports the outcome through MessagingCenter messages. Bound
 * properties raise change notifications, and CheckIsSaveButtonEnabled gates saving on a non-blank
 * title and content.
 */
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.DocLibraryFileModel;
using FenteRio.Data.Models.FeedPostModel;
using FenteRio.Data.Models.WebApiModel;
using PortableResources.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using PostAttachment = FenteRio.Data.Models.Base.FeedPostModel.PostAttachment;

namespace CommonUI.ViewModels
{
    public class FeedEditViewModel : BaseViewModel
    {
        private FeedPost _feedPost;
        private DateTime? _endDate;
        private DateTime _currentDate;
        /// <summary>
        /// Starts true, so the view model counts as new until LoadData runs with a non-zero id.
        /// </summary>
        private Boolean _isNew = true;
        private Boolean _isSaveEnabled;
        private ImageSource _feedImage;
        private string _feedImageName;
        private string _feedImagePath;
        /// <summary>
        /// ImageCommand sets these to record pending image changes. SaveFeedCommand reads both to
        /// decide whether to delete the current attachment and whether to upload the picked file.
        /// </summary>
        private Boolean _removeImage;
        private Boolean _addImage;
        private string _imageButtonText;
        private string _menuTitle;
        /// <summary>
        /// The decimal(lo, mid, hi, negative, scale) constructor with 50 and scale 1 gives 5.0, the
        /// megabyte limit that ImageCommand compares against.
        /// </summary>
        private static readonly decimal _maxImageSizeInMb = new decimal(50, 0, 0, false, 1);

        /// <summary>
        /// An id of 0 means a new post and any other id is fetched. If the fetch fails, FeedPost
        /// keeps its previous value.
        /// </summary>
        public async void LoadData(int feedId)
        {
            IsNew = feedId == 0;

            if (IsNew)
            {
                IsSaveEnabled = false;
                FeedPost = new FeedPost();
            }
            else
            {
                var response = await DataContext.GetFeed(feedId);

                if (response._errorCode == ErrorCodes.Success)
                {
                    FeedPost = response.Data;
                    // EndDate is assigned after FeedPost because its setter writes into
                    // FeedPost.EndDate.
                    EndDate = FeedPost.EndDate;
                    // Save starts disabled after a load and is re-evaluated only when the end date
                    // or the image changes, or when CheckIsSaveButtonEnabled is called directly.
                    IsSaveEnabled = false;

                    if (FeedPost.PostAttachments?.Any() == true)
                    {
                        // Only the first attachment is fetched and shown, matching the single
                        // image this page manages.
                        var imageResponse = await DataContext.GetFile(FeedPost.PostAttachments[0].FileId);

                        if (imageResponse._errorCode == ErrorCodes.Success)
                        {
                            this.FeedImage = ImageSource.FromStream(() => imageResponse.Data);
                        }
                    }
                }
            }

            // FeedPost can still be null here after a failed fetch, so the null-conditional chain
            // falls through and the button offers to add an image.
            if (FeedPost?.PostAttachments?.Any() == true)
            {
                ImageButtonText = AppResources.RemoveImage;
            }
            else
            {
                ImageButtonText = AppResources.AddImage;
            }
        }

        public void CheckIsSaveButtonEnabled()
        {
            // Enabled only when both title and content contain non-whitespace text. For example, a
            // title of "   " trims to "" and disables saving, and so does a null FeedPost.
            IsSaveEnabled = !(String.IsNullOrEmpty(FeedPost?.Title?.Trim()) || String.IsNullOrEmpty(FeedPost?.Content?.Trim()));
        }

        public async Task<DataResponse<FeedPost>> SavePost()
        {
            return await DataContext.SaveFeedPost(FeedPost);
        }

        /// <summary>
        /// The navigation is kept so CancelCommand can close the page, and DataContext is taken
        /// from App.Context.
        /// </summary>
        public FeedEditViewModel(INavigation navigation)
        {
            if (DataContext != null)
            {
                CheckNetworkStatusWithTemplateTypeOffLine();
            }

            _navigation = navigation;

            DataContext = App.Context;

            CurrentDate = DateTime.Today;

            // Removal runs before upload. If the user removed an image and then picked another,
            // the old file is deleted and the list cleared before the new attachment replaces it.
            // The reverse order would clear the fresh attachment.
            SaveFeedCommand = new Command(async () =>
            {
                IsBusy = true;

                // If the user wants to remove the image near attachments table.
                if (_removeImage)
                {
                    // Deletes the attachment's file through DataContext and empties the list so
                    // the post is saved without it.
                    if (FeedPost.PostAttachments?.Any() == true)
                    {
                        await DataContext.DeleteFile(FeedPost.PostAttachments[0].FileId);
                        FeedPost.PostAttachments.Clear();
                    }
                }

                // If a new image is added via image picker.
                if (_addImage && !String.IsNullOrEmpty(_feedImagePath))
                {
                    // The picked file is reopened from its stored path at save time, and the using
                    // block closes it after the upload.
                    using (var feedImageStream = new FileStream(_feedImagePath, FileMode.Open, FileAccess.Read))
                    {
                    var fileResponse = await DataContext.UploadFile(feedImageStream, _feedImageName);

                    if (fileResponse._errorCode == ErrorCodes.Success)
                    {
                        // The uploaded file's LinkId becomes the sole attachment, replacing any
                        // earlier list.
                        FeedPost.PostAttachments = new List<PostAttachment>() { new PostAttachment() { FileId = fileResponse.Data.LinkId.Value } };
                    }
                    else
                    {
                        // A failed upload ends the command here and clears IsBusy, so neither the
                        // pinned check nor the save runs.
                        MessagingCenter.Send(this, "SaveError");
                        IsBusy = false;
                        return;
                    }
                    }
                }

                var pinnedPostExists = false;

                if (FeedPost.Pinned)
                {
                    // Looks through the posts returned by GetFeedList(1, 1) for one that is pinned
                    // and has a different Id. The post being edited never conflicts with itself.
                    var posts = await DataContext.GetFeedList(1, 1);

                    if (posts.Data?.PagedList != null)
                    {
                        pinnedPostExists = posts.Data.PagedList.Any(x => x.Pinned && !(FeedPost.Id == x.Id));
                    }
                }

                if (FeedPost.Pinned && pinnedPostExists)
                {
                    // On a conflict this command does not save; it only sends the
                    // "ReplacePinnedPost" message.
                    MessagingCenter.Send(this, "ReplacePinnedPost");
                }
                else
                {
                    var response = await SavePost();

                    // The page learns the outcome only through the "SaveSuccess" or "SaveError"
                    // message.
                    MessagingCenter.Send(this, response._errorCode == ErrorCodes.Success ? "SaveSuccess" : "SaveError");
                }

                IsBusy = false;
            });

            CancelCommand = new Command(() =>
            {
                // Leaves the page without saving any pending text or image change.
                _navigation.PopAsync();
            });

            // Open or remove an image in new post screen via image picker.
            ImageCommand = new Command(async () =>
            {
                // If we dont have a picture we add one.
                if (FeedImage == null)
                {
                    // FeedImage decides the action: when it is null a photo is picked, otherwise
                    // the shown image is removed.
                    var photo = await MediaPicker.PickPhotoAsync();

                    if (photo != null)
                    {
                        // This is the file size check for picked photo, the allowed size is 5MB.
                        if ((decimal)new FileInfo(photo.FullPath).Length / 1048576 > _maxImageSizeInMb)
                        {
                            // Example: a 6,291,456-byte file gives 6,291,456 / 1,048,576 = 6 MB,
                            // which is above 5.0, so this message is sent and no image state
                            // changes.
                            MessagingCenter.Send(this, "ImageTooLarge");
                            return;
                        }

                        var imageStream = await photo.OpenReadAsync();

                        // The preview uses the opened stream, while the full path is kept so the
                        // save can reopen the file for upload.
                        FeedImage = ImageSource.FromStream(() => imageStream);
                        ImageButtonText = AppResources.RemoveImage;
                        _addImage = true;
                        _feedImageName = photo.FileName;
                        _feedImagePath = photo.FullPath;

                        CheckIsSaveButtonEnabled();
                    }
                }
                // If we have one to remove, we will.
                else
                {
                    FeedImage = null;
                    ImageButtonText = AppResources.AddImage;
                    // Removal is only recorded here, and the file is deleted when the post is
                    // saved. Clearing the path also stops a previously picked photo from being
                    // uploaded, because the save requires a non-empty path.
                    _removeImage = true;
                    _feedImageName = "";
                    _feedImagePath = "";

                    CheckIsSaveButtonEnabled();
                }
            });
        }

        public FeedPost FeedPost
        {
            get { return _feedPost; }

            set
            {
                _feedPost = value;
                OnPropertyChanged("FeedPost");
            }
        }

        public DateTime? EndDate
        {
            get { return _endDate; }

            set
            {
                // The save button is rechecked only when a non-null end date changes. The first
                // assignment from null, as in LoadData, leaves it untouched.
                if (_endDate != null)
                {
                    if (_endDate != value)
                    {
                        CheckIsSaveButtonEnabled();
                    }
                }

                _endDate = value;
                OnPropertyChanged("EndDate");
                // Writes through to FeedPost, so FeedPost must be set before this setter runs.
                FeedPost.EndDate = value;
            }
        }

        public DateTime CurrentDate
        {
            get { return _currentDate; }

            set
            {
                _currentDate = value;
                OnPropertyChanged("CurrentDate");
            }
        }

        public Boolean IsSaveEnabled
        {
            get { return _isSaveEnabled; }

            set
            {
                _isSaveEnabled = value;
                OnPropertyChanged("IsSaveEnabled");
            }
        }


        public Boolean IsNew
        {
            get { return _isNew; }

            set
            {
                _isNew = value;
                OnPropertyChanged("IsNew");
            }
        }

        public ImageSource FeedImage
        {
            get { return _feedImage; }

            set
            {
                _feedImage = value;
                OnPropertyChanged("FeedImage");
            }
        }

        public string ImageButtonText
        {
            get { return _imageButtonText; }

            set
            {
                _imageButtonText = value;
                OnPropertyChanged("ImageButtonText");
            }
        }

        public string MenuTitle
        {
            get { return _menuTitle; }

            set
            {
                _menuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }

        public System.Windows.Input.ICommand SaveFeedCommand { get; protected set; }
        public System.Windows.Input.ICommand CancelCommand { get; protected set; }
        public System.Windows.Input.ICommand ImageCommand { get; protected set; }
    }
}
