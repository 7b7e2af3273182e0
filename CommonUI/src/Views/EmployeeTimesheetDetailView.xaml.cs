/*
 * Drives one employee's timesheet detail page: a scrollable row of day buttons for the pay period,
 * a map of the punch-in and punch-out GPS points, and alerts raised through MessagingCenter. The
 * constructor builds the view model, subscribes to messages and starts a data load that is not
 * awaited. The view model then sends messages such as PAYPERIODREADY, INITLOADINGTIMESHEET and
 * LOADGPSMAP, and the page answers by building the date grid, highlighting the work date or
 * drawing the map. A day button's click passes that button's date back to the view model and then
 * highlights it again. Subscriptions are made on Appearing and dropped on Disappearing, and in
 * clock mode the view model timer is enabled and disabled at the same two points.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.Controls;
using PortableResources.Resources;
using CommonUI.ViewModels;
using FenteRio.Data.Models.PayPeriodModel;
using FenteRio.Data.Models.FunctionKeyModel;
using Xamarin.Forms.Maps;
using System.Xml.Linq;
using System.Net.Http;

namespace CommonUI.Views
{
    public partial class EmployeeTimesheetDetailView : ContentPage
	{
		/// <summary>
		/// Set once in the constructor and used by every handler; most catch blocks report through
		/// it, so an exception thrown before it is assigned cannot be reported.
		/// </summary>
		EmployeeTimesheetDetailViewModel _viewModel;
		/// <summary>
		/// Sizes passed to Device.OnPlatform for each day button; the border radius is half the
		/// height, so a 48 by 48 button with radius 24 is drawn as a circle.
		/// </summary>
		const int BUTTON_HEIGHT = 48;
		const int BUTTON_HEIGHT_WP = 48;
		const int BUTTON_HALF_HEIGHT = 24;
		const int BUTTON_HALF_HEIGHT_WP = 24;

		const int BUTTON_WIDTH = 48;
		const int BUTTON_WIDTH_WP = 48;

		const int BUTTON_BORDER_WIDTH = 2;

		/// <summary>
		/// Becomes true once PostingPayperiodDate has added a day button, so Appearing builds the
		/// grid only if the PAYPERIODREADY message has not already done it.
		/// </summary>
		bool DateButtonLoaded = false;
		/// <summary>
		/// Number of days from the pay period start to its end, inclusive; it is also the number of
		/// grid columns.
		/// </summary>
		int DateGridColumnCount;
		/// <summary>
		/// Guard for SubscribeMessages: it is set after subscribing and cleared by
		/// UnsubscribeMessages, so subscribing from both the constructor and Appearing does not
		/// register the same handlers twice.
		/// </summary>
		bool bMessageCommandLoaded = false;
		public bool bAppearing = false;

		/// <summary>
		/// Starts at -1, so the first parsed time record ID differs from it (unless that ID is
		/// itself -1) and loads its timesheet.
		/// </summary>
		int iLastTimeRecordID = -1;
		public EmployeeTimesheetDetailView(int TimeSeq, int iEmpSeq, string cEmpId, DateTime StartDate, DateTime EndDate, FenteRio.Data.Enumerations.PayPeriod pSelectedPeriod,
			List<PayPeriod> pPayPeriodList, FunctionKey pFunctionKeyObj, DateTime? Workdate = null,int accessSeq=0)
		{
			try
			{
				InitializeComponent();

                // The literal "USER" is passed through as-is; the view model must exist before
                // SubscribeMessages and LoadData, which both use it.
                _viewModel = new EmployeeTimesheetDetailViewModel(Navigation, TimeSeq, iEmpSeq, cEmpId, pSelectedPeriod, pPayPeriodList,
                pFunctionKeyObj, "USER", Workdate, accessSeq);

				SubscribeMessages();
				// LoadData is async void, so the constructor goes on and sets the BindingContext
				// while InitLoadingData may still be running.
				LoadData();
                
				BindingContext = _viewModel;
				NavigationPage.SetHasNavigationBar(this, false);
				NavigationPage.SetBackButtonTitle(this, AppResources.Back);

                // These handlers are attached only in clock mode; each one calls EnableTimer.
                // TimeRecordPicker gets the same handler as PayPeriodPicker here.
                if (App.IsClock)
				{
                    PayPeriodPicker.SelectedIndexChanged += PayPeriodPicker_SelectedIndexChanged;
                    ScrollDate.Scrolled += ScrollDate_Scrolled;
                    TimeRecordPicker.SelectedIndexChanged += PayPeriodPicker_SelectedIndexChanged;
				}



                // Every time the page appears it publishes its title, subscribes again (a no-op
                // when still subscribed) and builds the date grid if no day button exists yet.
                this.Appearing += (sender, e) =>
				{
					App.Context.ToolbarRightItemText = "";
					_viewModel.MenuTitle = this.Title;
					App.LoadTitle(this.Title);
					bAppearing = true;
					SubscribeMessages();


                    
                    if (!DateButtonLoaded)
					{
						PostingPayperiodDate(_viewModel.PPStartDate, _viewModel.PPEndDate);
					}

					if (App.IsClock)
					{
						_viewModel.EnableTimer();
					}
				};


				// Leaving the page drops every subscription, which lets the next Appearing
				// subscribe again, and clears the page-active flag on App.
				this.Disappearing += (sender, e) =>
				{
					bAppearing = false;
					UnsubscribeMessages();
					App.PageActive_TimesheetDetail = false;
					if (App.IsClock)
					{
						_viewModel.DisableTimer();
					}
				};
			}
			catch (Exception objEx)
			{
				_viewModel?.PostError(objEx);
			}
		}

		private void ScrollDate_Scrolled(object sender, ScrolledEventArgs e)
		{
			_viewModel.EnableTimer();
		}

		private void PayPeriodPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
			_viewModel.EnableTimer();
		}

 
		/// <summary>
		/// Loads the timesheet for the chosen time record. A back-end selection is skipped once,
		/// and picking the same ID again is ignored.
		/// </summary>
		void TimeRecordPicker_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (_viewModel == null) { return; }
				// A one-shot flag: when the view model sets the picker itself, this event resets
				// the flag and returns without reloading.
				if (_viewModel.IsBackEndSelected)
				{
					_viewModel.IsBackEndSelected = false;
					return;
				}

				RensaLio dPicker = (RensaLio)sender;

				if (dPicker != null)
				{
					if (dPicker.SelectedItem != null)
					{
						int iSelectedTimeRecordIID = -1;
						// The ID is turned into a string before parsing, so any ID type whose text
						// is an integer works; anything else is ignored.
						if (Int32.TryParse(Convert.ToString(dPicker.SelectedItem.ID), out iSelectedTimeRecordIID))
						{
							if (iLastTimeRecordID != iSelectedTimeRecordIID)
							{
								iLastTimeRecordID = iSelectedTimeRecordIID;
								// The pay code list is cleared before the new record is shown;
								// Bttn_Clicked does the same before loading a date.
								_viewModel.PaycodePickerItemList = null;
								_viewModel.DisplayTimesheetByTimeIID(iSelectedTimeRecordIID);
							}
						}
					}
				}
			}
			catch (Exception objEx)
			{
				_viewModel?.PostError(objEx);
			}
		}

		private void PayCodeEntry_TextChanged(object sender, TextChangedEventArgs e)
		{
			ResetControlAppearance();
		}

		private void PayCodePicker_SelectedIndexChanged(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Registers the page for every message it handles; each handler shows an alert or calls
		/// back into the page or the view model. The set of messages here must match
		/// UnsubscribeMessages exactly, or handlers stay registered after the page disappears.
		/// </summary>
		private void SubscribeMessages()
		{
			if (bMessageCommandLoaded) { return; }
			try
			{
				MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
				{
					DisplayAlert(AppResources.Error, arg, AppResources.OK);
				});

				MessagingCenter.Subscribe<EmployeeTimesheetDetailViewModel>(this, "DeleteSuccess",
					(sender) =>
					{
						DisplayAlert(AppResources.Success, AppResources.TimesheetDeletedMsg, AppResources.OK);
					});

				MessagingCenter.Subscribe<EmployeeTimesheetDetailViewModel>(this, "DeleteError",
					(sender) =>
					{
						DisplayAlert(AppResources.Error, AppResources.TimesheetDeletedErrorAlert, AppResources.OK);
					});

				MessagingCenter.Subscribe<EmployeeTimesheetDetailViewModel>(this, "Hamburger",
					async (sender) =>
					{
						await Navigation.PopAsync();
					});

                // Sent when the view model knows the pay period; it rebuilds the grid for
                // PPStartDate through PPEndDate even if it was already built.
                MessagingCenter.Subscribe<EmployeeTimesheetDetailViewModel>(this, "PAYPERIODREADY",
                        (sender)=>{
						PostingPayperiodDate(_viewModel.PPStartDate, _viewModel.PPEndDate);

					}
				);

				MessagingCenter.Subscribe<EmployeeTimesheetDetailViewModel, DateTime?>(this, "INITLOADINGTIMESHEET",
						(sender, WorkDate) =>
                        {
							try
							{

								HighlightingWorkDate(WorkDate);
							}
							catch (Exception objEx)
							{
								_viewModel.PostError(objEx);
							}
						}
				);

				MessagingCenter.Subscribe<EmployeeTimesheetDetailViewModel>(this, "LOADGPSMAP",
						async sender =>
						{
							try
							{
								await DisplayMap();
							}
							catch (Exception ex)
							{
								_viewModel.PostError(ex);
							}
						});

				// Clears both busy and saving flags before the alert, so the user can edit and
				// save again after an overlap error.
				MessagingCenter.Subscribe<EmployeeTimesheetDetailViewModel, string>(this, "PunchOverlapped",
					(sender, arg) =>
					{
						_viewModel.IsBusy = false;
						_viewModel.bProcessingSave = false;
						DisplayAlert(AppResources.Error, arg + " " + AppResources.PunchOverlapped, AppResources.OK);
					});

				MessagingCenter.Subscribe<EmployeeTimesheetDetailViewModel, string>(this, "AccrualHoursMsg",
					(sender, arg) =>
					{
						_viewModel.IsBusy = false;
						DisplayAlert(AppResources.Error, arg, AppResources.OK);
					});

				MessagingCenter.Subscribe<EmployeeTimesheetDetailViewModel, string>(this, "CustomErrorMsg",
					(sender, arg) =>
					{
						_viewModel.IsBusy = false;
						DisplayAlert(AppResources.Error, arg, AppResources.OK);
					});

				MessagingCenter.Subscribe<CompAdjustmentViewModel>(this, "RefreshData",
					(sender) =>
					{
						_viewModel.RefreshData();
					});

			}
			catch (Exception objEx)
			{
				_viewModel.PostError(objEx);
			}

			// Set after the try block, so the flag is true even if a Subscribe call threw partway
			// through.
			bMessageCommandLoaded = true;
		}

		/// <summary>
		/// The flag is cleared first, so the next SubscribeMessages call registers every handler
		/// again.
		/// </summary>
		private void UnsubscribeMessages()
		{
			bMessageCommandLoaded = false;
			MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
			MessagingCenter.Unsubscribe<EmployeeTimesheetDetailViewModel>(this, "DeleteSuccess");
			MessagingCenter.Unsubscribe<EmployeeTimesheetDetailViewModel>(this, "DeleteError");
			MessagingCenter.Unsubscribe<EmployeeTimesheetDetailViewModel>(this, "Hamburger");

			MessagingCenter.Unsubscribe<EmployeeTimesheetDetailViewModel>(this, "PAYPERIODREADY");
			MessagingCenter.Unsubscribe<EmployeeTimesheetDetailViewModel, DateTime?>(this, "INITLOADINGTIMESHEET");
			MessagingCenter.Unsubscribe<EmployeeTimesheetDetailViewModel>(this, "LOADGPSMAP");
			MessagingCenter.Unsubscribe<EmployeeTimesheetDetailViewModel, string>(this, "PunchOverlapped");
			MessagingCenter.Unsubscribe<EmployeeTimesheetDetailViewModel, string>(this, "AccrualHoursMsg");
			MessagingCenter.Unsubscribe<EmployeeTimesheetDetailViewModel, string>(this, "CustomErrorMsg");
			MessagingCenter.Unsubscribe<CompAdjustmentViewModel>(this, "RefreshData");
		}
		/// <summary>
		/// 1.Variety the Workdate in the payperiod
		/// 2.Mark color on the button that which Workdate is selected
		/// </summary>
		/// <param name="WorkDate"></param>
		private async void HighlightingWorkDate(DateTime? WorkDate)
		{
			try
			{
				if (WorkDate != null)
				{
					// If no grid button matches the date, GetDayButtonControl returns a new Button
					// that is not in the grid, and the colouring and scrolling below act on that
					// button instead.
					Xamarin.Forms.Button bttn = GetDayButtonControl(WorkDate);
					if (bttn is Xamarin.Forms.Button)
					{
						// The reset loop runs only when the found button has text; grid buttons
						// always get a two-digit day as text.
						if (bttn.Text is string)
						{
							var gridChildren = this.GridPayPeriodDate.Children;
							if (gridChildren != null && gridChildren.Count > 0)
							{
								// Every button in the grid is first set back to the default
								// colours, so only one day stays highlighted.
								for (int i = 0; i < gridChildren.Count; i++)
								{
									if (gridChildren[i] is Xamarin.Forms.Button)
									{
										((Button)gridChildren[i]).BackgroundColor = Color.FromHex("#3A5394");
										((Button)gridChildren[i]).TextColor = Color.White;
									}
								}
							}
						}

						bttn.BackgroundColor = Color.FromHex("#5E115B");
						bttn.TextColor = Color.White;

						// Scrolls the date strip so the selected day is centred, without
						// animation; the view model is then told the current work date has been
						// marked.
						await this.ScrollDate.ScrollToAsync(bttn, ScrollToPosition.Center, false);

						bttn.Focus();
						_viewModel.bMarkedCurrentWorkDate = true;
					}
				}
			}
			catch (Exception ex)
			{
				_viewModel.PostError(ex);
			}
		}

		//Maps
		private async void gpsInTapGesture_Tapped(object sender, EventArgs e)
		{
			try
			{
				// GPSIn is a "latitude,longitude" string; if it does not parse, the tap does
				// nothing.
				Position? ppPoint = GetPosition(_viewModel.GPSIn);
				if (ppPoint != null)
				{
					await ScrollMainContext.ScrollToAsync(GPSMap, ScrollToPosition.Center, false);
					// Centres the map on the punch point with a half-mile radius, the same zoom
					// DisplayMap uses.
					GPSMap.MoveToRegion(MapSpan.FromCenterAndRadius(ppPoint.Value, Distance.FromMiles(0.5)));
				}
			}
			catch (Exception ex)
			{
				_viewModel.PostError(ex);
				DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
			}
		}

		private async void gpsOutTapGesture_Tapped(object sender, EventArgs e)
		{
			try
			{
				Position? ppPoint = GetPosition(_viewModel.GPSOut);
				if (ppPoint != null)
				{
					await ScrollMainContext.ScrollToAsync(GPSMap, ScrollToPosition.Center, false);
					GPSMap.MoveToRegion(MapSpan.FromCenterAndRadius(ppPoint.Value, Distance.FromMiles(0.5)));
				}
			}
			catch (Exception ex)
			{
				_viewModel.PostError(ex);
				DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
			}
		}
		/// <summary>
		/// Rebuilds the map pins from GPSIn and GPSOut; an empty string or "0" counts as no
		/// reading. When both addresses resolve to the same non-empty text, one pin with the label
		/// "In: 08:00AM Out: 05:00PM" is drawn. Otherwise the In and Out points each get their own
		/// pin. Without an Out reading only the In pin is added. The map is hidden when no pin
		/// could be placed.
		/// </summary>
		public async Task DisplayMap()
		{
			try
			{
				string AddressIn = "";
				string AddressOut = "";
				string punchInTime = "";
				string punchOutTime = "";
				GPSMap.Pins.Clear();
				GPSMap.NOVAPins = new List<NOVAMap.NOVAPin>();

                if (_viewModel.GPSIn != null && _viewModel.GPSIn != "" && _viewModel.GPSIn != "0")
                {
                    DateTime? dtIn = null;
                    if (_viewModel.In != null)
                    {
                        // The punch time is the punch date at midnight plus the In time span;
                        // "hh:mmtt" then formats 13:05 as "01:05PM".
                        dtIn = _viewModel.PunchDate.Date.Add((TimeSpan)_viewModel.In);
                    }

                    AddressIn = await GetAddress(_viewModel.GPSIn);
                    punchInTime = dtIn == null ? "" : dtIn.Value.ToString("hh:mmtt");
                    dtIn = null;
                }

                if (_viewModel.GPSOut != null && _viewModel.GPSOut != "" && _viewModel.GPSOut != "0")
                {
                    DateTime? dtIn = null;
                    if (_viewModel.Out != null)
                    {
                        dtIn = _viewModel.PunchDate.Date.Add((TimeSpan)_viewModel.Out);
                    }

                    AddressOut = await GetAddress(_viewModel.GPSOut);
                    punchOutTime = dtIn == null ? "" : dtIn.Value.ToString("hh:mmtt");
                    // CompareTo returns 0 only for equal text, so the two points share one pin
                    // only when geocoding gives the same address string for both.
                    if (AddressIn.Length > 0 && AddressIn.CompareTo(AddressOut) == 0) //IN and OUT GPS ARE THE SAME
                    {
                        MapGPSCoordinate(_viewModel.GPSOut, AppResources.In + ": " + punchInTime + " " + AppResources.Out + ": " + punchOutTime, AddressOut);
                    }
                    else
                    {
                        // When the pins are separate, ", " is appended to the In address.
                        MapGPSCoordinate(_viewModel.GPSIn, AppResources.In + ": " + punchInTime, AddressIn + " , ");
                        MapGPSCoordinate(_viewModel.GPSOut, AppResources.Out + ": " + punchOutTime, AddressOut);
                    }
                }
                else
                {
                    if (_viewModel.GPSIn != null && _viewModel.GPSIn != "" && _viewModel.GPSIn != "0")
                    {
                        MapGPSCoordinate(_viewModel.GPSIn, AppResources.In + ": " + punchInTime, AddressIn);
                    }
                }

				// MapGPSCoordinate adds a pin only when the coordinate parses, so a count of zero
				// means no usable GPS point; the map is collapsed to height 0 and hidden.
				if (GPSMap.Pins.Count == 0)
				{
                    this.GPSMap.HeightRequest = 0;
					this.GPSMap.IsVisible = false;
					GPSMapHolder.IsVisible = false;
					return;
				}
				else
				{
                    this.GPSMap.HeightRequest = 300;
					// Centres on the first pin added, which is the In pin when both points are
					// drawn separately.
					Position ppPoint = GPSMap.Pins[0].Position;
					GPSMap.MoveToRegion(MapSpan.FromCenterAndRadius(ppPoint, Distance.FromMiles(0.5)));
					this.GPSMap.IsVisible = true;
					GPSMapHolder.IsVisible = true;
				}

			}
			catch (Exception ex)
			{
				_viewModel.PostError(ex);
				DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
			}
		}

		/// <summary>
		/// Parses "latitude,longitude" with en-US number rules, so the decimal separator is always
		/// a dot. For example " 40.5 , -73.25 " gives (40.5, -73.25). A string with more or fewer
		/// than two comma-separated parts, or with a part that does not parse, gives null.
		/// </summary>
		private Position? GetPosition(string pPoint)
		{
			try
			{
				if (!string.IsNullOrEmpty(pPoint))
				{
					List<string> ls = pPoint.Split(",".ToCharArray()).ToList();
					if (ls.Count == 2)
					{
						bool bError = false;
						double latitude;
						double longitude;

						bool latc = Double.TryParse(ls[0].Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"), out latitude);
						bool lonc = Double.TryParse(ls[1].Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"), out longitude);
						if (!latc) { bError = true; }
						if (!lonc) { bError = true; }
						if (!bError)
						{
							Position ppPoint = new Position(latitude, longitude);
							return ppPoint;
						}
					}
				}
				return null;
			}
			catch (Exception ex)
			{
				_viewModel.PostError(ex);
				DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
				return null;
			}
		}
		/// <summary>
		/// Adds one pin both to GPSMap.Pins and to the NOVAPins list, using the label as its Id; an
		/// empty or unparseable point adds nothing.
		/// </summary>
		private void MapGPSCoordinate(string pPoint, string pLabel, string pAddress)
		{
			try
			{
				if (pPoint != "")
				{
					Position? ppPoint1 = GetPosition(pPoint);
					if (ppPoint1 != null)
					{
						Position ppPoint = (Position)ppPoint1;
						NOVAMap.NOVAPin pin = new NOVAMap.NOVAPin
						{
							Pin =
							new Pin
							{
								Type = PinType.Place,
								Position = ppPoint,

								Label = pLabel,
								Address = pAddress
							},
							Id = pLabel
						};
						GPSMap.NOVAPins.Add(pin);
						GPSMap.Pins.Add(pin.Pin);
					}
				}
			}
			catch (Exception ex)
			{
				_viewModel.PostError(ex);
				DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
			}
		}

		/// <summary>
		/// Turns a "lat,lon" string into readable text. It tries the platform Geocoder first, then
		/// the HTTP lookup, and if both fail it returns the translate-error text followed by the
		/// coordinates. Input that is not two parseable numbers returns Error_retrieving_location.
		/// No Trim is needed here because NumberStyles.Any allows leading and trailing white space.
		/// </summary>
		public async Task<string> GetAddress(string pPosition)
		{
			try
			{
				string Address = "";
				var ls = pPosition.Split(',').ToList();

				if (ls.Count == 2)
				{

					double latitude;
					bool latc = Double.TryParse(ls[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"), out latitude);
					double longitude;
					bool lonc = Double.TryParse(ls[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"), out longitude);

					if (latc && lonc)
					{
						Position ppPoint = new Position(latitude, longitude);
						Geocoder geoCoder = new Geocoder();
						string temp = "";
						try
						{
							// A Geocoder failure is only reported; temp stays empty, and the code
							// then falls back to the HTTP lookup.
							var possibleAddresses = await geoCoder.GetAddressesForPositionAsync(ppPoint);
							if (possibleAddresses.Count() > 0)
							{
								temp = possibleAddresses.FirstOrDefault();
							}
						}
						catch (Exception ex)
						{
							_viewModel.PostError(ex);
						}
						List<string> lt = new List<string>();
						if (temp != "")
						{
							// Geocoder results are split into lines; with two or three lines the
							// first two are joined, so "12 Main St\nSpringfield\nUS" becomes "12
							// Main St, Springfield".
							lt = temp.Split('\n').ToList();
						}

						if (lt.Count > 0)
						{
							if (lt.Count==3)
                            {
								Address += lt[0];
								Address+= ", ";
								Address += lt[1];
                            }
							else if (lt.Count == 2)
                            {
                                Address += lt[0];
                                Address += ", ";
                                Address += lt[1];
                            }
							else
                            {
								// With one line (or four or more), the first line is used as is;
								// if it is empty, the HTTP lookup is tried instead.
								if (lt[0].Length > 0)
								{
									Address = lt[0];
								}
								else
								{
									// Coordinates are formatted with the invariant culture so the
									// request always uses a dot decimal separator, whatever the
									// device culture.
									Address = await GetAddressesFromHttp(latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
									if (Address.Length <= 0)
                                    {
                                        Address = AppResources.TranslateGPSCoordinateError;
										Address = Address + " " + latitude.ToString() + " , " + longitude.ToString();
                                    }
                                    
								}
							}
						}
						else
						{
							Address = await GetAddressesFromHttp(latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
							if (Address.Length <= 0)
                            {
                                Address = AppResources.TranslateGPSCoordinateError;
								Address = Address + " " + latitude.ToString() + " , " + longitude.ToString();
                            }
						}
					}
					else
					{
						Address = AppResources.Error_retrieving_location;
					}

				}
				else
				{
					Address = AppResources.Error_retrieving_location;
				}
				return Address;
			}
			catch (Exception ex)
			{
				_viewModel.PostError(ex);
				return AppResources.Error_retrieving_location;
			}
		}

		/// <summary>
		/// Asks an HTTP geocoding service for XML and returns the formatted_address of the first
		/// result. It returns an empty string when the status element is missing or not "ok" (in
		/// any case), when no result exists, or when the request or parsing fails; callers treat
		/// empty as a lookup failure.
		/// </summary>
		private async Task<string> GetAddressesFromHttp(string lat, string lon)
		{
			string address = "";
			try
			{
				string requestUri = string.Format("https://maps.googleapis.com/maps/api/geocode/xml?latlng={0},{1}&sensor=false", lat, lon);
				var httpClient = new HttpClient();
				var data = await httpClient.GetStringAsync(requestUri);
				XElement searchResult = XElement.Parse(data);
				IEnumerable<XElement> xElementStatus = from st in searchResult.Elements("status")
													   select st;
				if (xElementStatus.FirstOrDefault() == null || xElementStatus.FirstOrDefault().Value.ToLower() != "ok")
				{
					return address;
				}
				IEnumerable<XElement> xElements = from rs in searchResult.Elements("result")
												  select rs;

				if (xElements.FirstOrDefault() != null)
				{
					IEnumerable<XElement> xAddresses = (from ad in (xElements.FirstOrDefault()).Elements("formatted_address")
														select ad);
					address = xAddresses.FirstOrDefault().Value;
					return address;
				}
			}
			catch (Exception ex)
			{
				await DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
				_viewModel.PostError(ex);
			}
			return address;
		}
		/// <summary>
		/// Marks the view model busy, awaits its initial load, and only then wires the delete
		/// button. Delete therefore has no effect until the load has finished, and it asks for
		/// confirmation first. IsBusy is cleared after the catch, so it is reset even when the load
		/// fails.
		/// </summary>
		private async void LoadData()
		{
			try
			{
				_viewModel.IsBusy = true;


				await _viewModel.InitLoadingData();

				DeleteButton.Clicked += async (sender, e) =>
				{
					if (await DisplayAlert(AppResources.DeleteConfirm, AppResources.DeleteConfirmMsg, AppResources.Yes, AppResources.No))
					{
						(_viewModel).DeleteClicked();
					}
				};
			}
			catch (Exception e)
			{
				_viewModel.PostError(e);
			}
			_viewModel.IsBusy = false;
		}

		/// <summary>
		/// Rebuilds the date grid from scratch: row 0 holds weekday initials and row 1 holds round
		/// day buttons, one column per day. Each button stores its date in CommandParameter, which
		/// Bttn_Clicked and GetDayButtonControl read back. After a 500 ms pause the view model's
		/// WorkDate is highlighted.
		/// </summary>
		private async void PostingPayperiodDate(DateTime StartDate, DateTime EndDate)
		{
			try
			{
				GridPayPeriodDate.Children.Clear();
				GridPayPeriodDate.RowDefinitions = new RowDefinitionCollection();
				GridPayPeriodDate.ColumnDefinitions = new ColumnDefinitionCollection();
				GridPayPeriodDate.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				GridPayPeriodDate.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				// TotalDays is truncated and then one is added, so a start and end 13 days apart
				// give 14 columns, and 13.5 days also gives 14.
				DateGridColumnCount = (int)(EndDate - StartDate).TotalDays + 1;

				for (int x = 0; x < DateGridColumnCount; x++)
				{
					GridPayPeriodDate.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				}

				for (int x = 0; x < DateGridColumnCount; x++)
				{
					// The initial comes from the English DayOfWeek name, so Tuesday and Thursday
					// both show "T".
					Label weekdayLabel = new Label
					{
						Text = StartDate.AddDays(x).DayOfWeek.ToString().Substring(0, 1),
						HorizontalTextAlignment = TextAlignment.Center,
						BackgroundColor = Color.FromHex("#F2FAFA"),
						TextColor = Color.Black,
					};
					Grid.SetColumn(weekdayLabel, x);
					Grid.SetRow(weekdayLabel, 0);
					GridPayPeriodDate.Children.Add(weekdayLabel);

					Button bttn = new Button
					{
						HorizontalOptions = LayoutOptions.Center,
						BackgroundColor = Color.FromHex("#3A5394"),
						BorderColor = Color.Black,
						TextColor = Color.White,
						BorderWidth = BUTTON_BORDER_WIDTH,

						BorderRadius = Device.OnPlatform(BUTTON_HALF_HEIGHT, BUTTON_HALF_HEIGHT_WP, BUTTON_HALF_HEIGHT),

						HeightRequest = Device.OnPlatform(BUTTON_HEIGHT, BUTTON_HEIGHT_WP, BUTTON_HEIGHT),
						MinimumHeightRequest = Device.OnPlatform(BUTTON_HEIGHT, BUTTON_HEIGHT_WP, BUTTON_HEIGHT),
						WidthRequest = Device.OnPlatform(BUTTON_WIDTH, BUTTON_WIDTH_WP, BUTTON_WIDTH),
						MinimumWidthRequest = Device.OnPlatform(BUTTON_WIDTH, BUTTON_WIDTH_WP, BUTTON_WIDTH),

						Text = StartDate.AddDays(x).ToString("dd"),
					};
					// The date kept here carries the start date's time of day, and
					// GetDayButtonControl matches on that full value.
					bttn.CommandParameter = (StartDate.AddDays(x));
					bttn.Clicked += Bttn_Clicked;
					Grid.SetColumn(bttn, x);
					Grid.SetRow(bttn, 1);
					GridPayPeriodDate.Children.Add(bttn);

					GridPayPeriodDate.BackgroundColor = Color.FromHex("#F2FAFA");

					DateButtonLoaded = true;
				}

				await Task.Delay(500);
				HighlightingWorkDate(_viewModel.WorkDate);

			}
			catch (Exception ex)
			{
				_viewModel.PostError(ex);
			}
		}

		/// <summary>
		/// Loads the timesheet for the clicked button's date and then highlights the view model's
		/// WorkDate. In clock mode it also calls EnableTimer.
		/// </summary>
		private void Bttn_Clicked(object sender, EventArgs e)
		{
			try
			{
				if (sender != null)
				{
					Button ovBttn = (Button)sender;
					if ((ovBttn) != null && ovBttn.CommandParameter != null)
					{
						if (ovBttn.CommandParameter is DateTime)
						{
							_viewModel.IsNew = false;
							_viewModel.PaycodePickerItemList = null;

							_viewModel.DisplayTimesheetByDate((Convert.ToDateTime(ovBttn.CommandParameter)));
							HighlightingWorkDate(_viewModel.WorkDate);
							if (App.IsClock)
							{
								_viewModel.EnableTimer();
							}
						}
					}
				}

			}
			catch (Exception ex)
			{
				_viewModel.PostError(ex);
			}

		}
		/// <summary>
		/// Finds the grid button whose stored date exactly equals bDate, time included. When bDate
		/// is null or nothing matches, a new detached Button is returned instead of null. Labels in
		/// the grid are skipped by the type check.
		/// </summary>
		private Button GetDayButtonControl(DateTime? bDate)
		{
			Button bttn = new Button();
			try
			{
				if (bDate != null)
				{
					var gridChildren = this.GridPayPeriodDate.Children;
					if (gridChildren != null && gridChildren.Count > 0)
					{
						int i = 0;
						for (i = 0; i < gridChildren.Count; i++)
						{
							if (gridChildren[i] is Xamarin.Forms.Button)
							{
								Xamarin.Forms.Button dayButton = (Xamarin.Forms.Button)gridChildren[i];
								DateTime bparam = (DateTime)dayButton.CommandParameter;
								DateTime? dParam = bparam;
								DateTime dDate = (DateTime)bDate;
								if ((dParam) == (dDate))
								{
									bttn = dayButton;
									break;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				_viewModel.PostError(ex);
			}
			return bttn;
		}

		/// <summary>
		/// Shows the Save button after any edit, except while the initial load is running or the
		/// view model is busy. This way values filled in by loading do not reveal it.
		/// </summary>
		private void ResetControlAppearance()
		{
			try
			{
				if (_viewModel != null && !_viewModel.InitialLoading && !_viewModel.IsBusy)
				{
					_viewModel.ShowSaveButton = true;
				}
			}
			catch (Exception ex)
			{
				_viewModel.PostError(ex);
			}
		}

		/// <summary>
		/// RegEntry, AmountEntry, PayCodeEntry and TimeInPicker1 changes all lead to the same
		/// Save-button check.
		/// </summary>
		private void RegEntry_TextChanged(object sender, TextChangedEventArgs e)
		{
			ResetControlAppearance();
		}

		private void AmountEntry_TextChanged(object sender, TextChangedEventArgs e)
		{
			ResetControlAppearance();
		}

		private void TimeInPicker1_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ResetControlAppearance();
		}




	}
}
