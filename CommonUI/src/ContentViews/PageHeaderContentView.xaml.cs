/*
 * Builds a page header whose title, back button, banner, employee image, notification bell and
 * optional custom button are set through bindable properties. The constructor makes a
 * PageHeaderViewModel from the view's Navigation and binds only EmployeeImage and NotificationIcon
 * to it. Tap commands forward to caller-supplied ICommand values through the shared Execute
 * helper, or pop the page when no back command is set. The employee image is converted from bytes
 * once and cached in EmpImage, loaded when ShowEmployeeImage reads as true.
 */
using CommonUI.ContentViews;
using CommonUI.Interface;
using CommonUI.ViewModels;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageHeaderContentView : ContentView
    {
        private PageHeaderViewModel _viewModel;

        public PageHeaderContentView()
        {
            // Must run first because it creates the named XAML elements EmployeeImage and
            // NotificationIcon that the next lines use.
            InitializeComponent();

            _viewModel = new PageHeaderViewModel(Navigation);
            EmployeeImage.BindingContext = _viewModel;
            NotificationIcon.BindingContext = _viewModel;
        }

        /// <summary>
        /// PageTitleProperty: The title of the page being displayed
        /// ShowBackButton: Should we display the back button?
        /// ShowBanner: show the banner?
        /// ShowEmployeeImage: show the employee profile image?
        /// ShowNotificationButton: show the notification bell?
        /// CustomButtonText: text to display
        /// CustomButtonCommand: What command should we execute should the custom button be clicked
        /// BackButtonCommand: Command to execute if back button is clicked. If null , we merely navigate back
        /// </summary>
        
        public static readonly BindableProperty PageTitleProperty = BindableProperty.Create(
            propertyName: "PageTitle",
            returnType: typeof(string),
            declaringType: typeof(PageHeaderContentView),
            defaultValue: default(string));

        public string PageTitle
        {
            get { return (string)GetValue(PageTitleProperty); }
            set { SetValue(PageTitleProperty, value); }
        }

        public static readonly BindableProperty ShowBackButtonProperty =
            BindableProperty.Create(
                propertyName: "ShowBackButton",
                returnType: typeof(bool),
                declaringType: typeof(PageHeaderContentView),
                defaultValue: false);

        public bool ShowBackButton
        {
            get { return (bool)GetValue(ShowBackButtonProperty); }
            set { SetValue(ShowBackButtonProperty, value); }
        }

        public static readonly BindableProperty ShowBannerProperty =
          BindableProperty.Create(
              propertyName: "ShowBanner",
              returnType: typeof(bool),
              declaringType: typeof(PageHeaderContentView),
              defaultValue: false);

        public bool ShowBanner
        {
            get { return (bool)GetValue(ShowBannerProperty); }
            set { SetValue(ShowBannerProperty, value); }
        }

        public static readonly BindableProperty ShowEmployeeImageProperty =
        BindableProperty.Create(
            propertyName: "ShowEmployeeImage",
            returnType: typeof(bool),
            declaringType: typeof(PageHeaderContentView),
            defaultValue: false);

        public bool ShowEmployeeImage
        {
            get
            {
                // All three must hold: the stored flag is true, an employee exists and
                // Tools.IsOnline() returns true, so a stored true while offline reads false. These
                // checks run only through this CLR getter, because GetValue on the property
                // returns the stored flag alone.
                var show = ((bool)GetValue(ShowEmployeeImageProperty)
                && App.Context.Profile.Employee != null && Tools.IsOnline());

                if (show)
                {
                    // Reading the property as true is what fills the EmpImage cache.
                    LoadEmployeeImage();
                }

                return show;
            }
            set
            {
                SetValue(ShowEmployeeImageProperty, value);
            }
        }

        public static readonly BindableProperty ShowNotificationButtonProperty =
        BindableProperty.Create(
            propertyName: "ShowNotificationButton",
            returnType: typeof(bool),
            declaringType: typeof(PageHeaderContentView),
            defaultValue: false);

        public bool ShowNotificationButton
        {
            get
            {
                // The stored flag is combined with Tools.IsOnline() only here, so a true setting
                // reads back as false while offline.
                return ((bool)GetValue(ShowNotificationButtonProperty) && Tools.IsOnline());
            }
            set { SetValue(ShowNotificationButtonProperty, value); }
        }

        /// <summary>
        /// The change callback keeps HasCustomButton in step whenever the text is set: null or
        /// empty gives false, and "Save" gives true.
        /// </summary>
        public static readonly BindableProperty CustomButtonTextProperty =
        BindableProperty.Create(
            propertyName: "CustomButtonText",
            returnType: typeof(string),
            declaringType: typeof(PageHeaderContentView),
            defaultValue: default(string),
            propertyChanged: (bindable, oldValue, newValue) =>
                ((PageHeaderContentView)bindable).HasCustomButton = !string.IsNullOrEmpty((string)newValue));

        public string CustomButtonText
        {
            get {
                    var value = (string)GetValue(CustomButtonTextProperty);
                    // Repeats the callback's rule on every read, so HasCustomButton's change
                    // notification is raised even when nothing changed.
                    if (string.IsNullOrEmpty(value))
                    {
                        HasCustomButton = false;
                    }
                    else
                    {
                        HasCustomButton = true;
                    }

                    return value;

                    }
            set { SetValue(CustomButtonTextProperty, value); }
        }

        private bool _hasCustomButton;
        /// <summary>
        /// This is a plain CLR property, not a bindable one, and it raises PropertyChanged on every
        /// assignment without an equality check.
        /// </summary>
        public bool HasCustomButton 
        {
            get
            {
                return _hasCustomButton;
            }
            set
            {
                _hasCustomButton = value;
                OnPropertyChanged(nameof(HasCustomButton));
            }
        }

        public static readonly BindableProperty CustomButtonCommandProperty =
        BindableProperty.Create(
            propertyName: "CustomButtonCommand",
            returnType: typeof(ICommand),
            declaringType: typeof(PageHeaderContentView),
            defaultValue: default(ICommand));

        public ICommand CustomButtonCommand
        {
            get { return (ICommand)GetValue(CustomButtonCommandProperty); }
            set { SetValue(CustomButtonCommandProperty, value); }
        }

        //OnTap events
        public static void Execute(ICommand command)
        {
            // A null command is ignored, a command whose CanExecute(null) is false is skipped
            // silently, and the parameter is always null.
            if (command == null) return;
            if (command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        public Command CustomButtonOnTapCommand
        {
            get
            {
                // A new Command is made on each read, and CustomButtonCommand is looked up only at
                // tap time, so a command bound later is still used.
                return new Command(() =>
                {
                    Execute(CustomButtonCommand);
                });
            }
        }

        public static readonly BindableProperty BackButtonCommandProperty =
        BindableProperty.Create(
            propertyName: "BackButtonCommand",
            returnType: typeof(ICommand),
            declaringType: typeof(PageHeaderContentView),
            defaultValue: default(ICommand));

        public ICommand BackButtonCommand
        {
            get { return (ICommand)GetValue(BackButtonCommandProperty); }
            set { SetValue(BackButtonCommandProperty, value); }
        }

        public Command BackButtonOnTapCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Runs before either branch, whether the header pops the page or runs the
                    // caller's command.
                    DependencyService.Get<IKeyboardInteractions>().HideKeyboard();
                    if (BackButtonCommand == null)
                    {
                        // The PopAsync task is not awaited, so the lambda returns before the pop
                        // finishes.
                        Navigation.PopAsync();
                        return;
                    }
                    // A supplied command replaces the pop entirely, so back does nothing if its
                    // CanExecute returns false.
                    Execute(BackButtonCommand);
                });
            }
        }

        private ImageSource _empImage;
        public ImageSource EmpImage
        {
            get
            {
                return _empImage;
            }
            set
            {
                _empImage = value;
                OnPropertyChanged(nameof(EmpImage));
            }
        }

        void LoadEmployeeImage()
        {
            // Converts only while the cache is empty, so later byte changes are not picked up. If
            // the employee or its bytes are null, EmpImage stays null and the next load tries
            // again.
            if (EmpImage == null)
            {
                if (App.Context.Profile.Employee?.EmpImgBtye != null)
                {
                    this.EmpImage = DependencyService.Get<IImageProcess>().ConvertByteToImage(App.Context.Profile.Employee.EmpImgBtye);
                }
            }

        }

    }
}
