using System;
using System.Windows.Input;
using Xamarin.Forms;
using CommonUI.ViewModels;
using PortableResources.Resources;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.AuthenticationModel;
using TalvaFen.Interface;

namespace TalvaFen.ViewModels
{
	/// <summary>
	/// Login view model: the clock signs in with a user and password.
	/// </summary>
	public class LoginRegViewModel : BaseViewModel
	{
		#region Fields

		/// <summary>
		/// The login manager.
		/// </summary>
		ILoginManager _ILM;
		string _userName;
		string _password;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LoginRegViewModel"/> class.
		/// </summary>
		/// <param name="ILM">The login manager.</param>
		/// <param name="pShowPasswordChangedMessage">If set to <c>true</c> the page says the password has changed.</param>
		public LoginRegViewModel(ILoginManager ILM, bool pShowPasswordChangedMessage)
		{
			_ILM = ILM;
			ShowPasswordChangedMessage = pShowPasswordChangedMessage;
			UserName = string.IsNullOrEmpty(App.Context.ClockProfile?.cUserName) ? App.Context.Registration?.cRegisterUserID : App.Context.ClockProfile.cUserName;
			LoginAction = new Command(async () => await Login());
		}
		#endregion

		#region Methods

		/// <summary>
		/// Signs the clock in (GetClockAuthentication keeps the clock credentials), then shows the
		/// main page; otherwise the error.
		/// </summary>
		async System.Threading.Tasks.Task Login()
		{
			try
			{
				if (string.IsNullOrWhiteSpace(UserName) || string.IsNullOrEmpty(Password))
				{
					DisplayError(AppResources.RequiredFieldsMsg);
					return;
				}
				IsBusy = true;
				var lResult = await App.Context.GetClockAuthentication<ClockAuthentication>(UserName.Trim(), Password, CheckNetworkConnection(), GetNotificationToken());
				IsBusy = false;
				Password = "";
				if (lResult._errorCode == ErrorCodes.WebApiSuccess)
				{
					_ILM.ShowMainPage();
				}
				else
				{
					DisplayError(lResult._errorCode == ErrorCodes.WebApiInvalidPin ? ErrorCodes.IncorrectPassword : lResult._errorCode);
				}
			}
			catch (Exception ex)
			{
				IsBusy = false;
				DisplayError(AppResources.UnexpectedErrorMsg);
				PostError(ex);
			}
		}
		#endregion

		#region Properties

		public bool ShowPasswordChangedMessage { get; set; }

		public string UserName
		{
			get { return _userName; }
			set
			{
				_userName = value;
				OnPropertyChanged("UserName");
			}
		}

		public string Password
		{
			get { return _password; }
			set
			{
				_password = value;
				OnPropertyChanged("Password");
			}
		}

		public ICommand LoginAction { get; set; }
		#endregion
	}
}
