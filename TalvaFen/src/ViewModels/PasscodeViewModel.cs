using CommonUI.ViewModels;
using TalvaFen.Interface;
using TalvaFen.Views;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.AuthenticationModel;
using FenteRio.Data.Models.SettingModel;
using FenteRio.Data.Models.WebApiModel;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using PortableResources.Resources;
using FenteRio.DataAccess;
using Xamarin.Forms;

namespace TalvaFen.ViewModels
{
	/// <summary>
	/// Passcode view model.
	/// </summary>
	public class PasscodeViewModel : BaseViewModel
	{
		#region Fields

		/// <summary>
		/// The type of the page.
		/// </summary>
		PageType _pageType;

		/// <summary>
		/// The passcode string.
		/// </summary>
		string _passcodeString = "";
		/// <summary>
		/// The previous passcode string.
		/// </summary>
		string _prevPasscodeString = "";
		/// <summary>
		/// The attempt count.
		/// </summary>
		int _attemptCount;
		/// <summary>
		/// The incorrent pin count.
		/// </summary>
		int _incorrentPinCount;

		/// <summary>
		/// The login manager.
		/// </summary>
		ILoginManager _ILM;

		/// <summary>
		/// The _description.
		/// </summary>
		string _description;
		/// <summary>
		/// The _first entered.
		/// </summary>
		bool _firstEntered;
		/// <summary>
		/// The _second entered.
		/// </summary>
		bool _secondEntered;
		/// <summary>
		/// The _third entered.
		/// </summary>
		bool _thirdEntered;
		/// <summary>
		/// The _fourth entered.
		/// </summary>
		bool _fourthEntered;
		/// <summary>
		/// The _show image.
		/// </summary>
		bool _showImage;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="PasscodeViewModel"/> class.
		/// </summary>
		/// <param name="ILM">I LM.</param>
		/// <param name="navigation">Navigation.</param>
		/// <param name="pPageType">P page type.</param>
		/// <param name="pFromLogout">If set to <c>true</c> p from logout.</param>
		public PasscodeViewModel(ILoginManager ILM, INavigation navigation, PageType pPageType, bool pFromLogout)
		{
			_navigation = navigation;
			_ILM = ILM;
			_pageType = pPageType;

			Description = AppResources.EnterPasscodeMsg;

			if (pPageType == PageType.SavePasscode || pPageType == PageType.CheckPasscode_Settings)
			{
				ShowImage = false;
			}
			else
			{
				ShowImage = true;

				if (_pageType == PageType.CheckPasscode_Login || _pageType == PageType.CheckPasscode_Resume)
				{
					if (App.Context.Settings.lUseTouchID && !pFromLogout)
					{
						AuthenticateUserTouchID();
					}
				}

			}

			OneButtonAction = new Command(() =>
			{
				KeyPressed(1);
			});

			TwoButtonAction = new Command(() =>
			{
				KeyPressed(2);
			});

			ThreeButtonAction = new Command(() =>
			{
				KeyPressed(3);
			});

			FourButtonAction = new Command(() =>
			{
				KeyPressed(4);
			});

			FiveButtonAction = new Command(() =>
			{
				KeyPressed(5);
			});

			SixButtonAction = new Command(() =>
			{
				KeyPressed(6);
			});

			SevenButtonAction = new Command(() =>
			{
				KeyPressed(7);
			});

			EightButtonAction = new Command(() =>
			{
				KeyPressed(8);
			});

			NineButtonAction = new Command(() =>
			{
				KeyPressed(9);
			});

			ZeroButtonAction = new Command(() =>
			{
				KeyPressed(0);
			});

			ClearButtonAction = new Command(() =>
			{
				ClearPin();
			});
		}
		#endregion
		/// <summary>
		/// Loads from logout.
		/// </summary>
		public void LoadFromLogout()
		{
			if (_pageType == PageType.CheckPasscode_Login || _pageType == PageType.CheckPasscode_Resume)
			{
				if (App.Context.Settings.lUseTouchID)
				{
					AuthenticateUserTouchID();
				}
			}
		}

		#region Methods

		/// <summary>
		/// Keys the pressed.
		/// </summary>
		/// <param name="pNumber">P number.</param>
		void KeyPressed(int pNumber)
		{
			_passcodeString = _passcodeString + pNumber.ToString();

			if (_passcodeString.Length == 1)
			{
				FirstEntered = true;
			}
			else if (_passcodeString.Length == 2)
			{
				SecondEntered = true;
			}
			else if (_passcodeString.Length == 3)
			{
				ThirdEntered = true;
			}
			else if (_passcodeString.Length == 4)
			{
				FourthEntered = true;
			}

			if (_passcodeString.Length == 4)
			{
				_attemptCount++;

				if (_pageType == PageType.SavePasscode)
				{
					if (_attemptCount == 1)
					{
						Description = AppResources.ConfirmPasscodeMsg;

						_prevPasscodeString = _passcodeString;
						ClearPin();
					}

					if (_attemptCount == 2)
					{
						if (_prevPasscodeString == _passcodeString)
						{
							IsBusy = true;
							SaveSettings(LoginMethod.Passcode);
						}
						else
						{
							Description = AppResources.PasscodeDoNotMatchMsg;
							_attemptCount = 0;
							ClearPin();

						}
					}
				}
				else
				{
					ValidateUser();
				}
			}
		}

		/// <summary>
		/// Saves the settings.
		/// </summary>
		/// <returns>The settings.</returns>
		/// <param name="pLoginMethod">P login method.</param>
		async Task SaveSettings(LoginMethod pLoginMethod)
		{
			IsBusy = true;

			Setting lMobileSetting = new Setting();
			lMobileSetting.nHomePageEnum = App.Context.Settings.nHomePageEnum;
			lMobileSetting.nPayPeriodEnum = App.Context.Settings.nPayPeriodEnum;
			lMobileSetting.lUseGPS = App.Context.Settings.lUseGPS;
			lMobileSetting.cPayCycleDescription = App.Context.Settings.cPayCycleDescription;
			lMobileSetting.nEmployeeDisplayEnum = App.Context.Settings.nEmployeeDisplayEnum;
			lMobileSetting.nGroupDisplayEnum = App.Context.Settings.nGroupDisplayEnum;
			lMobileSetting.lEnableNotification = App.Context.Settings.lEnableNotification;
			lMobileSetting.nGroupNumberToGroupBy = App.Context.Settings.nGroupNumberToGroupBy;
			lMobileSetting.cLanguage = App.Context.Settings.cLanguage;

			lMobileSetting.nLoginMethod = (int)pLoginMethod;

			if (pLoginMethod == LoginMethod.Passcode)
			{
				lMobileSetting.lUseTouchID = App.Context.Settings.lUseTouchID;
			}
			else
			{
				lMobileSetting.lUseTouchID = false;
			}

			await App.Context.SaveMobileSettings(lMobileSetting);

			bool lIsUser = App.Context.Registration.lIsUser.HasValue ? App.Context.Registration.lIsUser.Value : false;

			if (lIsUser)
			{
				App.Context.Profile.User.cPassword = App.Context.Password;
			}
			else
			{
				App.Context.Profile.Employee.cPassword = App.Context.Password;
			}

			if (pLoginMethod == LoginMethod.Passcode && lIsUser)
			{
				App.Context.Profile.User.cLocalPassPin = FenteRio.DataAccess.Tools.HashPassword(_passcodeString);
			}
			else if (pLoginMethod == LoginMethod.Passcode)
			{
				App.Context.Profile.Employee.cLocalPassPin = FenteRio.DataAccess.Tools.HashPassword(_passcodeString);
			}


			await App.Context.UpdateProfileInLocal();

			IsBusy = false;

			if (pLoginMethod == LoginMethod.Passcode)
			{
				CloseScreen();
				MessagingCenter.Send<PasscodeViewModel>(this, "SaveSuccess");
			}

		}


		/// <summary>
		/// Clears the pin.
		/// </summary>
		void ClearPin()
		{
			_passcodeString = "";
			FirstEntered = false;
			SecondEntered = false;
			ThirdEntered = false;
			FourthEntered = false;
		}

		/// <summary>
		/// Validates the user.
		/// </summary>
		async void ValidateUser()
		{
			IsBusy = true;

			string lPassword = await App.Context.GetStoredPassword();

			if (_pageType == PageType.CheckPasscode_Login)
			{
				bool lPinValid = await AuthenticatePasscode();

				if (!lPinValid)
				{
					_incorrentPinCount++;

					if (_incorrentPinCount > 4)
					{
						await SaveSettings(LoginMethod.BiometricID);

						if (_ILM != null)
						{
							_ILM.ShowLoginPage(false);
						}
						else
						{
							App.Logout();
						}
					}
					else
					{
						Description = string.Format(AppResources.Culture, AppResources.InvalidPasscodeMsg, (5 - _incorrentPinCount).ToString());
						ClearPin();
						MessagingCenter.Send<PasscodeViewModel>(this, "IncorrectPinMsg");
					}

					IsBusy = false;
					return;
				}

				var lResult = await App.Context.GetClockAuthentication<ClockAuthentication>(App.Context.Registration.cRegisterUserID, lPassword, CheckNetworkConnection(), GetNotificationToken());

				if (lResult._errorCode == ErrorCodes.WebApiSuccess)
				{
					_ILM.ShowMainPage();
				}
				else if (lResult._errorCode == ErrorCodes.WebApiInvlaidAPIKey)
				{
					_ILM.ShowLoginPage(true);
				}
				else if (lResult._errorCode == ErrorCodes.WebApiInvalidPin)
				{
					_incorrentPinCount++;

					if (_incorrentPinCount > 4)
					{
						await SaveSettings(LoginMethod.BiometricID);
						
						if (_ILM != null)
						{
							_ILM.ShowLoginPage(false);
						}
						else
						{
							App.Logout();
						}
					}
					else
					{
						Description = string.Format(AppResources.Culture, AppResources.InvalidPasscodeMsg, (5 - _incorrentPinCount).ToString());
						ClearPin();
					}
				}
				else
				{
					DisplayError(lResult._errorCode);
					ClearPin();
				}

			}
			else
			{
				bool lResult = await AuthenticatePasscode();

				if (lResult)
				{
					if (_pageType == PageType.CheckPasscode_Settings)
					{
						await _navigation.PushAsync(new ManagePasscodeView());
						_navigation.RemovePage(_navigation.NavigationStack[_navigation.NavigationStack.Count - 2]);
					}
					else if (_pageType == PageType.CheckPasscode_Resume)
					{
						await _navigation.PopModalAsync();
					}
				}
				else
				{
					_incorrentPinCount++;

					if (_incorrentPinCount > 4)
					{
						await SaveSettings(LoginMethod.BiometricID);
						
						if (_ILM != null)
						{
							_ILM.ShowLoginPage(false);
						}
						else
						{
							App.Logout();
						}
					}
					else
					{
						Description = string.Format(AppResources.Culture, AppResources.InvalidPasscodeMsg, (5 - _incorrentPinCount).ToString());
						ClearPin();
					}
				}
			}
			IsBusy = false;
		}


		/// <summary>
		/// Authenticates the user touch ID.
		/// </summary>
		public async void AuthenticateUserTouchID()
		{
			ITouchID lAuthenticateOnTouchID = DependencyService.Get<ITouchID>();
			bool lIsAuthenticate = false;

			if (lAuthenticateOnTouchID != null)
			{
				lIsAuthenticate = await lAuthenticateOnTouchID.AuthenticateUser();
			}

			if (lIsAuthenticate)
			{
				if (_pageType == PageType.CheckPasscode_Login)
				{
					string lPassword = await App.Context.GetStoredPassword();

					if (lPassword != "" && lPassword != null)
					{
						IsBusy = true;
						var lResult = await App.Context.GetClockAuthentication<ClockAuthentication>(App.Context.Registration.cRegisterUserID, lPassword, CheckNetworkConnection(), GetNotificationToken());
						IsBusy = false;

						if (lResult._errorCode == ErrorCodes.WebApiSuccess)
						{
							_ILM.ShowMainPage();
						}
						else if (lResult._errorCode == ErrorCodes.WebApiInvlaidAPIKey)
						{
							_ILM.ShowLoginPage(true);
						}
						else
						{
							DisplayError(lResult._errorCode);
						}

					}
				}
				else
				{
					await _navigation.PopModalAsync();
				}
			}
		}

		/// <summary>
		/// Authenticates the passcode.
		/// </summary>
		/// <returns>The passcode.</returns>
		public async Task<bool> AuthenticatePasscode()
		{
			string lLocalPin = "";

			if (App.Context.Registration.lIsUser == true)
			{
				if (App.Context.Profile.User != null)
					lLocalPin = App.Context.Profile.User.cLocalPassPin;
			}
			else
			{
				if (App.Context.Profile.Employee != null)
					lLocalPin = App.Context.Profile.Employee.cLocalPassPin;
			}

			return await Task.Run<bool>(() => FenteRio.DataAccess.Tools.ValidatePassword(_passcodeString, lLocalPin));
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get { return _description; }
			set
			{
				_description = value;
				OnPropertyChanged("Description");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this
		/// <see cref="PasscodeViewModel"/> first entered.
		/// </summary>
		/// <value><c>true</c> if first entered; otherwise, <c>false</c>.</value>
		public bool FirstEntered
		{
			get { return _firstEntered; }
			set
			{
				_firstEntered = value;
				OnPropertyChanged("FirstEntered");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this
		/// <see cref="PasscodeViewModel"/> second entered.
		/// </summary>
		/// <value><c>true</c> if second entered; otherwise, <c>false</c>.</value>
		public bool SecondEntered
		{
			get { return _secondEntered; }
			set
			{
				_secondEntered = value;
				OnPropertyChanged("SecondEntered");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this
		/// <see cref="PasscodeViewModel"/> third entered.
		/// </summary>
		/// <value><c>true</c> if third entered; otherwise, <c>false</c>.</value>
		public bool ThirdEntered
		{
			get { return _thirdEntered; }
			set
			{
				_thirdEntered = value;
				OnPropertyChanged("ThirdEntered");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this
		/// <see cref="PasscodeViewModel"/> fourth entered.
		/// </summary>
		/// <value><c>true</c> if fourth entered; otherwise, <c>false</c>.</value>
		public bool FourthEntered
		{
			get { return _fourthEntered; }
			set
			{
				_fourthEntered = value;
				OnPropertyChanged("FourthEntered");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this
		/// <see cref="PasscodeViewModel"/> show image.
		/// </summary>
		/// <value><c>true</c> if show image; otherwise, <c>false</c>.</value>
		public bool ShowImage
		{
			get { return _showImage; }
			set
			{
				_showImage = value;
				OnPropertyChanged("ShowImage");
			}
		}

		/// <summary>
		/// Gets or sets the one button action.
		/// </summary>
		/// <value>The one button action.</value>
		public ICommand OneButtonAction { get; set; }

		/// <summary>
		/// Gets or sets the two button action.
		/// </summary>
		/// <value>The two button action.</value>
		public ICommand TwoButtonAction { get; set; }

		/// <summary>
		/// Gets or sets the three button action.
		/// </summary>
		/// <value>The three button action.</value>
		public ICommand ThreeButtonAction { get; set; }

		/// <summary>
		/// Gets or sets the four button action.
		/// </summary>
		/// <value>The four button action.</value>
		public ICommand FourButtonAction { get; set; }

		/// <summary>
		/// Gets or sets the five button action.
		/// </summary>
		/// <value>The five button action.</value>
		public ICommand FiveButtonAction { get; set; }

		/// <summary>
		/// Gets or sets the six button action.
		/// </summary>
		/// <value>The six button action.</value>
		public ICommand SixButtonAction { get; set; }

		/// <summary>
		/// Gets or sets the seven button action.
		/// </summary>
		/// <value>The seven button action.</value>
		public ICommand SevenButtonAction { get; set; }

		/// <summary>
		/// Gets or sets the eight button action.
		/// </summary>
		/// <value>The eight button action.</value>
		public ICommand EightButtonAction { get; set; }

		/// <summary>
		/// Gets or sets the nine button action.
		/// </summary>
		/// <value>The nine button action.</value>
		public ICommand NineButtonAction { get; set; }

		/// <summary>
		/// Gets or sets the zero button action.
		/// </summary>
		/// <value>The zero button action.</value>
		public ICommand ZeroButtonAction { get; set; }

		/// <summary>
		/// Gets or sets the clear button action.
		/// </summary>
		/// <value>The clear button action.</value>
		public ICommand ClearButtonAction { get; set; }
		#endregion

		#region Enumerations

		/// <summary>
		/// Page type.
		/// </summary>
		public enum PageType
		{
			CheckPasscode_Login = 0,
			CheckPasscode_Settings = 1,
			CheckPasscode_Resume = 2,
			SavePasscode = 3,
		}
		#endregion
	}
}
