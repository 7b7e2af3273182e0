using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using CommonUI.ControlBases;
using CommonUI.ViewModels;
using PortableResources.Resources;
using FenteRio.Data.Enumerations;
using TalvaFen.Interface;

namespace TalvaFen.ViewModels
{
	/// <summary>
	/// Registers the device: the client and user give the ways the server can reach the user (masked
	/// e-mail, phone); the user completes the hidden part of one, Next sends a code there, and the
	/// code registers the device, which then goes to the login page.
	/// </summary>
	public class RegisterProcessViewModel : BaseViewModel
	{
		#region Fields

		/// <summary>
		/// The login manager.
		/// </summary>
		ILoginManager _ILM;
		string _cEntered = "";
		string _txtSend;
		bool _btnNext;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RegisterProcessViewModel"/> class.
		/// </summary>
		/// <param name="ILM">The login manager.</param>
		public RegisterProcessViewModel(ILoginManager ILM)
		{
			_ILM = ILM;
			SubmitAction = new Command(async () => await GetTemplates());
			NextAction = new Command(async () => await SendCode());
			RegisterAction = new Command(async () => await Register());
		}
		#endregion

		#region Methods

		/// <summary>
		/// The client's contact templates of the user: labels for the radio buttons ("Picker").
		/// </summary>
		async Task GetTemplates()
		{
			if (string.IsNullOrWhiteSpace(ClientID) || string.IsNullOrWhiteSpace(UserID))
			{
				ShowError(AppResources.RequiredFieldsMsg);
				return;
			}
			IsBusy = true;
			var lResult = await App.Context.GetRegistrationTemplates(ClientID.Trim(), UserID.Trim());
			IsBusy = false;
			if (lResult._errorCode != ErrorCodes.OK || lResult.DataList.Count == 0)
			{
				ShowError(lResult._errorCode == ErrorCodes.OK ? AppResources.MissingUserErrorAlert : Describe(lResult._errorCode, lResult._errorDescription));
				return;
			}
			cTemplate = lResult.DataList.Select(t => t.cTemplate).ToArray();
			cTemplate1 = lResult.DataList.Select(t => t.cDescription + ": " + t.cTemplate).ToArray();
			nTemplate1 = lResult.DataList.Select(t => t.nTemplateType).ToArray();
			nTemplateCode = -1;
			cEntered = "";
			MessagingCenter.Send(this, "Picker");
		}

		/// <summary>
		/// Sends the code to the template picked, once the hidden part entered matches.
		/// </summary>
		async Task SendCode()
		{
			if (nTemplateCode < 0)
			{
				return;
			}
			IsBusy = true;
			var lResult = await App.Context.SendRegistrationCode(ClientID.Trim(), UserID.Trim(), nTemplateCode, cEntered.Trim());
			IsBusy = false;
			if (lResult._errorCode != ErrorCodes.OK)
			{
				ShowError(Describe(lResult._errorCode, lResult._errorDescription));
				return;
			}
			txtSend = $"A code was sent to {lResult.Data}. Enter it and click '{AppResources.Register}':";
		}

		/// <summary>
		/// Registers the device with the code; the registration is kept on the device and the
		/// user signs in next.
		/// </summary>
		async Task Register()
		{
			if (string.IsNullOrWhiteSpace(SecurityCode) || string.IsNullOrWhiteSpace(ClientID) || string.IsNullOrWhiteSpace(UserID))
			{
				ShowError(AppResources.RequiredFieldsMsg);
				return;
			}
			IsBusy = true;
			var lResult = await App.Context.RegisterDevice(ClientID.Trim(), UserID.Trim(), SecurityCode.Trim());
			IsBusy = false;
			if (lResult._errorCode != ErrorCodes.OK)
			{
				ShowError(Describe(lResult._errorCode, lResult._errorDescription));
				return;
			}
			await App.Context.InitSettingsContext();
			_ILM.ShowLoginPage(false);
		}

		/// <summary>
		/// The server's text of an error, else the app's.
		/// </summary>
		string Describe(ErrorCodes pCode, string pDescription)
		{
			return string.IsNullOrEmpty(pDescription) ? GetErrorMessage(pCode) : pDescription;
		}

		void ShowError(string pMessage)
		{
			errorMessage = pMessage;
			MessagingCenter.Send(this, "Error");
		}

		/// <summary>
		/// One radio option per label.
		/// </summary>
		public iOptionGroup GetOptionGroup(string[] sLabels)
		{
			var lGroup = new iOptionGroup();
			for (int i = 0; i < sLabels.Length; i++)
			{
				lGroup.Add(new iOption { Id = i + 1, Label = sLabels[i], IsSelected = false });
			}
			return lGroup;
		}
		#endregion

		#region Properties

		public string ClientID { get; set; }
		public string UserID { get; set; }
		public string SecurityCode { get; set; }
		public string errorMessage { get; set; }

		/// <summary>
		/// The masked templates (e.g. "an*****@demo.example").
		/// </summary>
		public string[] cTemplate { get; set; } = new string[0];
		/// <summary>
		/// The radio labels of the templates.
		/// </summary>
		public string[] cTemplate1 { get; set; } = new string[0];
		/// <summary>
		/// The type of each template: 0 e-mail, 1 text message, 2 voice call.
		/// </summary>
		public int[] nTemplate1 { get; set; } = new int[0];
		/// <summary>
		/// The template picked, -1 while none is.
		/// </summary>
		public int nTemplateCode { get; set; } = -1;
		/// <summary>
		/// 1 for an e-mail template, 2 for a phone one.
		/// </summary>
		public int nEmailOrPhone { get; set; }
		public string cTemplateSelected { get; set; }
		public bool EmailOnly { get; set; }
		public string cMaskValue { get; set; }
		public string cMaskValue1 { get; set; }
		/// <summary>
		/// The options of the NEWS group; none are offered, so the group stays empty.
		/// </summary>
		public string[] cTemplateNEWS { get; set; } = new string[0];
		public int nNEWSTemplateCode { get; set; } = -1;
		public string cNEWSTemplateSelected { get; set; }

		/// <summary>
		/// The hidden part entered; Next is enabled once nothing of it is masked.
		/// </summary>
		public string cEntered
		{
			get { return _cEntered; }
			set
			{
				_cEntered = value ?? "";
				OnPropertyChanged("cEntered");
				btnNext = nTemplateCode >= 0 && _cEntered.Trim() != "" && !_cEntered.Contains("*");
			}
		}

		public string txtSend
		{
			get { return _txtSend; }
			set
			{
				_txtSend = value;
				OnPropertyChanged("txtSend");
			}
		}

		public bool btnNext
		{
			get { return _btnNext; }
			set
			{
				_btnNext = value;
				OnPropertyChanged("btnNext");
			}
		}

		public ICommand SubmitAction { get; set; }
		public ICommand NextAction { get; set; }
		public ICommand RegisterAction { get; set; }
		#endregion
	}
}
