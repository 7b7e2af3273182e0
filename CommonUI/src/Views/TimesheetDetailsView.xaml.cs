/*
 * Shows one timesheet punch in read-only form, with a map that pins the clock-in and clock-out GPS
 * coordinates. The constructor builds a TimesheetDetailsViewModel, starts LoadData, and wires page
 * events. Each time the page appears it subscribes to MessagingCenter alerts, redraws the map and,
 * when App.IsClock is set, starts the view model timer. Disappearing undoes the subscriptions and
 * the timer. Coordinates are "latitude,longitude" strings: GetPosition turns them into map
 * positions, and GetAddress turns them into address text through the platform geocoder, falling
 * back to Google's geocoding service.
 */
using System.Linq;
using CommonUI.Controls;
using CommonUI.ViewModels;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Models.TimesheetModel;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class TimesheetDetailsView : ContentPage
    {
        /// <summary>
        /// Created in the constructor and used as the BindingContext. It is the source of every
        /// GPS, punch time and error-posting call below.
        /// </summary>
        private TimesheetDetailsViewModel _viewModel;
        /// <summary>
        /// Held only so LoadData can read its pending-calculation flag; may be null.
        /// </summary>
        private TimesheetDetail _timesheetDetailObj;

        /// <summary>
        /// Builds the page without a parent timesheet view model. On appearing it also clears the
        /// shared toolbar right-item text, which the other constructor does not do.
        /// </summary>
        public TimesheetDetailsView(TimesheetDetail pTimesheetDetailObj, FunctionKey pFunctionKeyObj, System.DateTime pPayPeriodStart, System.DateTime pPayPeriodEnd)
        {
            try
            {
                // Must run before anything touches GPSMap or DeleteButton, which the XAML creates.
                InitializeComponent();
                _timesheetDetailObj = pTimesheetDetailObj;
                _viewModel = new TimesheetDetailsViewModel(Navigation, pTimesheetDetailObj, pFunctionKeyObj, pPayPeriodStart, pPayPeriodEnd, true);
                // LoadData is async void and is not awaited, so the constructor goes on and sets
                // BindingContext while the read-only data may still be loading.
                LoadData();
                BindingContext = _viewModel;

                // On iOS the page hides the NavigationPage bar.
                if (_viewModel.isIOS)
                    NavigationPage.SetHasNavigationBar(this, false);

                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

                // Appearing can fire many times for one page instance, so per-visit work (title,
                // message subscriptions, map redraw, timer) lives here rather than in the
                // constructor.
                Appearing += (sender, e) =>
                {
                    App.Context.ToolbarRightItemText = "";
                    _viewModel.MenuTitle = Title;
                    App.LoadTitle(Title);
                    SubscribeMessages();
                    DisplayMap();

                    if (App.IsClock)
                    {
                        _viewModel.EnableTimer();
                    }

                };

                // Mirrors Appearing: dropping the subscriptions here keeps the Subscribe calls
                // from piling up a second handler on the next visit.
                Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                    App.PageActive_TimesheetDetail = false;
                    if (App.IsClock)
                    {
                        _viewModel.DisableTimer();
                    }
                };
            }
            catch (System.Exception ex)
            {
                // _viewModel is still null if InitializeComponent or the view model constructor
                // threw, hence the null-conditional call.
                _viewModel?.PostError(ex);
                // The page is not yet on screen during construction, so the error alert is
                // deferred until the page first appears.
                Appearing += (sender, e) =>
                {
                    DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                };
            }

        }

        /// <summary>
        /// Same as the first constructor, but passes the parent TimesheetViewModel to the details
        /// view model and also calls the view model's own LoadTitle on each appearance.
        /// </summary>
        public TimesheetDetailsView(TimesheetDetail pTimesheetDetailObj, FunctionKey pFunctionKeyObj, System.DateTime pPayPeriodStart, System.DateTime pPayPeriodEnd, TimesheetViewModel pTimesheetViewModel)
        {
            try
            {
                InitializeComponent();
                _timesheetDetailObj = pTimesheetDetailObj;
                _viewModel = new TimesheetDetailsViewModel(Navigation, pTimesheetDetailObj, pFunctionKeyObj, pPayPeriodStart, pPayPeriodEnd, true, pTimesheetViewModel);
                LoadData();
                BindingContext = _viewModel;

                if (_viewModel.isIOS)
                    NavigationPage.SetHasNavigationBar(this, false);

                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);

                Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = Title;
                    _viewModel.LoadTitle(Title);
                    App.LoadTitle(Title);
                    SubscribeMessages();
                    DisplayMap();

                    if (App.IsClock)
                    {
                        _viewModel.EnableTimer();
                    }

                };

                Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                    App.PageActive_TimesheetDetail = false;
                    if (App.IsClock)
                    {
                        _viewModel.DisableTimer();
                    }
                };
            }
            catch (System.Exception ex)
            {
                _viewModel?.PostError(ex);
                Appearing += (sender, e) =>
                {
                    DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                };
            }

        }
        /// <summary>
        /// Each handler is keyed by this page as subscriber. UnsubscribeMessages must remove the
        /// same sender type and message name pairs, or the handler stays registered.
        /// </summary>
        private void SubscribeMessages()
        {
            // Any BaseViewModel, not only this page's view model, can send an ErrorMessage with a
            // string payload, and it is shown as an alert while this page is visible.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetDetailsViewModel>(this, "DeleteSuccess", (sender) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Success, PortableResources.Resources.AppResources.TimesheetDeletedMsg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<TimesheetDetailsViewModel>(this, "DeleteError", (sender) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.TimesheetDeletedErrorAlert, PortableResources.Resources.AppResources.OK);
            });

            // A Hamburger message from the details view model pops this page off the navigation
            // stack.
            MessagingCenter.Subscribe<TimesheetDetailsViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });

        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<TimesheetDetailsViewModel>(this, "DeleteSuccess");
            MessagingCenter.Unsubscribe<TimesheetDetailsViewModel>(this, "DeleteError");
            MessagingCenter.Unsubscribe<TimesheetDetailsViewModel>(this, "Hamburger");
        }

        /// <summary>
        /// Re-centres the map on the clock-in coordinate with a half-mile radius. An unparsable or
        /// empty coordinate gives null and leaves the map where it is.
        /// </summary>
        private void gpsInTapGesture_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                Position? pos = GetPosition(_viewModel.GPSIn);
                if (pos != null)
                {
                    GPSMap.MoveToRegion(MapSpan.FromCenterAndRadius((Position)pos, Distance.FromMiles(.5)));
                }
            }
            catch (System.Exception ex)
            {
               _viewModel.PostError(ex);
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
            }
        }

        /// <summary>
        /// Same as the clock-in tap, but for the clock-out coordinate.
        /// </summary>
        private void gpsOutTapGesture_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                Position? pos = GetPosition(_viewModel.GPSOut);
                if (pos != null)
                {
                    GPSMap.MoveToRegion(MapSpan.FromCenterAndRadius((Position)pos, Distance.FromMiles(.5)));
                }
            }
            catch (System.Exception ex)
            {
                _viewModel.PostError(ex);
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
            }
        }

        /// <summary>
        /// Rebuilds the pins from scratch on every call, so repeated Appearing events do not stack
        /// duplicate pins. A coordinate of null, "" or "0" counts as absent. Addresses are looked
        /// up before any pin is added. When both punches resolve to the same non-empty address, a
        /// single pin at the out coordinate carries both times. Otherwise, each punch gets its own
        /// pin. The method is async void, so the caller does not wait for geocoding, and its own
        /// catch handles failures.
        /// </summary>
        public async void DisplayMap()
        {
            try
            {
                string AddressIn = "";
                string AddressOut = "";
                string punchInTime = "";
                string punchOutTime = "";

                GPSMap.Pins.Clear();
                // Replaced rather than cleared, so it holds the NOVAPin wrappers for exactly the
                // pins added below.
                GPSMap.NOVAPins = new System.Collections.Generic.List<NOVAMap.NOVAPin>();

                //Pin
                if (_viewModel.GPSIn != null && _viewModel.GPSIn != "" && _viewModel.GPSIn != "0")
                {
                    System.DateTime? dIn = null;
                    if (_viewModel.In != null)
                    {
                        // Punch times are TimeSpans of day, so they are added to the punch date to
                        // get a formattable DateTime. For example, 14:05 on the punch date formats
                        // with "hh:mmtt" as "02:05PM".
                        dIn = _viewModel.PunchDate.Date.Add((System.TimeSpan)_viewModel.In);
                    }

                    AddressIn = await GetAddress(_viewModel.GPSIn);
                    punchInTime = dIn == null ? "" : ((System.DateTime)dIn).ToString("hh:mmtt");
                    dIn = null;
                }

                if (_viewModel.GPSOut != null && _viewModel.GPSOut != "" && _viewModel.GPSOut != "0")
                {
                    // The variable is reused here for the clock-out time.
                    System.DateTime? dIn = null;
                    if (_viewModel.Out != null)
                    {
                        dIn = _viewModel.PunchDate.Date.Add((System.TimeSpan)_viewModel.Out);
                    }
                    AddressOut = await GetAddress(_viewModel.GPSOut);
                    punchOutTime = dIn == null ? "" : ((System.DateTime)dIn).ToString("hh:mmtt");

                    if (AddressIn.Length > 0 && AddressIn.CompareTo(AddressOut) == 0)
                        MapGPSCoordinate(_viewModel.GPSOut, PortableResources.Resources.AppResources.In + ": " + punchInTime + " " + PortableResources.Resources.AppResources.Out + ": " + punchOutTime, AddressOut);
                    else
                    {
                        MapGPSCoordinate(_viewModel.GPSIn, PortableResources.Resources.AppResources.In + ": " + punchInTime, AddressIn + " , ");
                        MapGPSCoordinate(_viewModel.GPSOut, PortableResources.Resources.AppResources.Out + ": " + punchOutTime, AddressOut);
                    }
                }
                else if (_viewModel.GPSIn != null && _viewModel.GPSIn != "" && _viewModel.GPSIn != "0")
                    MapGPSCoordinate(_viewModel.GPSIn, PortableResources.Resources.AppResources.In + ": " + punchInTime, AddressIn);

                // Pins stay empty when neither coordinate parses, for example "abc" or a value
                // with three comma-separated parts. The map is then hidden instead of centred.
                if (GPSMap.Pins.Count == 0)
                {
                    GPSMap.IsVisible = false;
                    return;
                }

                // The first added pin is the in pin, or the combined pin when both addresses
                // match.
                GPSMap.MoveToRegion(MapSpan.FromCenterAndRadius(GPSMap.Pins[0].Position, Distance.FromMiles(.5)));

                GPSMap.IsVisible = true;
            }
            catch (System.Exception ex)
            {
                _viewModel.PostError(ex);
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
            }
        }

        /// <summary>
        /// Expects exactly two comma-separated numbers, parsed with invariant culture so "." is
        /// always the decimal point. For example, " 40.71 , -74.00 " trims to Position(40.71,
        /// -74.00), while "40,71,-74" splits into three parts and returns null. Parse failures
        /// return null rather than throwing.
        /// </summary>
        private Position? GetPosition(string pPoint)
        {
            try
            {
                if (pPoint != "")
                {
                    System.Collections.Generic.List<string> lPoints = pPoint.Split(",".ToCharArray()).ToList();
                    if (lPoints.Count == 2)
                    {
                        bool lOk = true;
                        double lLatitude;
                        double lLongitude;

                        if (!double.TryParse(lPoints[0].Trim(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out lLatitude))
                            lOk = false;
                        if (!double.TryParse(lPoints[1].Trim(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out lLongitude))
                            lOk = false;

                        if (lOk)
                            return new Position(lLatitude, lLongitude);
                        else
                            return null;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (System.Exception ex)
            {
                _viewModel.PostError(ex);
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                return null;
            }
        }

        /// <summary>
        /// Silently skips empty or unparsable coordinates, so callers can pass either punch without
        /// checking it first.
        /// </summary>
        private void MapGPSCoordinate(string pPoint, string pLabel, string pAddress)
        {
            try
            {
                if (pPoint != "")
                {
                    Position? lPos = GetPosition(pPoint);

                    if (lPos != null)
                    {
                        Position lPin = (Position)lPos;
                        // The label doubles as the pin's Id, and the same Pin object goes into
                        // both NOVAPins and the map's Pins, which keeps the two lists in step.
                        NOVAMap.NOVAPin lPinMap = new NOVAMap.NOVAPin() { Pin = new Pin { Type = PinType.Place, Position = lPin, Label = pLabel, Address = pAddress }, Id=pLabel };
                        GPSMap.NOVAPins.Add(lPinMap);
                        GPSMap.Pins.Add(lPinMap.Pin);
                    }
                }
            }
            catch (System.Exception ex)
            {
                _viewModel.PostError(ex);
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
            }
        }

        /// <summary>
        /// Reverse-geocodes a "latitude,longitude" string into display text. It never returns null:
        /// a malformed input gives the Error_retrieving_location text, a failed lookup gives the
        /// TranslateGPSCoordinateError text followed by the coordinates, and an exception gives ""
        /// after showing an alert.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetAddress(string pPosition)
        {
            try
            {
                string Address = "";
                System.Collections.Generic.List<string> lCoords = pPosition.Split(',').ToList();
                if (lCoords.Count == 2)
                {
                    double latitude;
                    double longitude;
                    if (double.TryParse(lCoords[0], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out latitude) && double.TryParse(lCoords[1], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out longitude))
                    {
                        Position position = new Position(latitude, longitude);
                        var possibleAddresses = await new Geocoder().GetAddressesForPositionAsync(position);
                        string firstAddress = "";
                        // With no geocoder results, firstAddress stays "", so the split below
                        // yields one empty line and the code takes the HTTP fallback.
                        if (possibleAddresses.Count() > 0)
                        {
                            firstAddress = possibleAddresses.FirstOrDefault();
                        }
                        // Platform geocoder results are multi-line. Two or three lines are reduced
                        // to the first two, joined with a comma. For example, "12 Main
                        // St\nSpringfield\nUSA" becomes "12 Main St, Springfield". Four or more
                        // lines keep only the first line.
                        System.Collections.Generic.List<string> addressLines = firstAddress.Split('\n').ToList();
                        if (addressLines.Count > 0)
                        {
                            if (addressLines.Count == 3)
                            {
                                Address += addressLines[0];
                                Address += ", ";
                                Address += addressLines[1];
                            }
                            else if (addressLines.Count == 2)
                            {
                                Address += addressLines[0];
                                Address += ", ";
                                Address += addressLines[1];
                            }
                            else if (addressLines[0].Length > 0)
                                Address = addressLines[0];
                            else
                            {
                                // Reached when the geocoder gave nothing usable. The
                                // invariant-culture strings keep the request's decimal separator
                                // as ".".
                                Address = await GetAddressesFromHttp(latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                if (Address.Length <= 0)
                                {
                                    Address = PortableResources.Resources.AppResources.TranslateGPSCoordinateError;
                                    Address = Address + " " + latitude.ToString() + " , " + longitude.ToString();
                                }
                            }
                        }
                        else
                        {
                            Address = await GetAddressesFromHttp(latitude.ToString(), longitude.ToString());
                            if (Address.Length <= 0)
                            {
                                Address = PortableResources.Resources.AppResources.TranslateGPSCoordinateError;
                                Address = Address + " " + latitude.ToString() + " , " + longitude.ToString();
                            }
                        }
                    }
                    else
                    {
                        Address = PortableResources.Resources.AppResources.Error_retrieving_location;
                    }
                }
                else
                {
                    Address = PortableResources.Resources.AppResources.Error_retrieving_location;
                }
                return Address;
            }
            catch (System.Exception ex)
            {
                _viewModel.PostError(ex);
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                return "";
            }

        }

        /// <summary>
        /// Queries Google's XML geocoding endpoint and returns the first result's
        /// formatted_address. It returns "" when the status element is missing or not "ok"
        /// (compared case-insensitively), when there is no result element, or when the request or
        /// parsing throws. In the last case an alert is shown first.
        /// </summary>
        private async System.Threading.Tasks.Task<string> GetAddressesFromHttp(string lat, string lon)
        {
            string address = "";
            try
            {
                string requestUriBase = string.Format("https://maps.googleapis.com/maps/api/geocode/xml?latlng={0},{1}&sensor=false", lat, lon);
                System.Net.Http.HttpClient http = new System.Net.Http.HttpClient();
                System.Xml.Linq.XElement xmlElm = System.Xml.Linq.XElement.Parse(await http.GetStringAsync(requestUriBase));
                var data_From_Xml_Status = from add in xmlElm.Elements("status")
                                           select add;
                // FirstOrDefault is null-checked before its Value is read, so a response without a
                // status element falls through to the empty return.
                if (data_From_Xml_Status.FirstOrDefault() != null && data_From_Xml_Status.FirstOrDefault().Value.ToLower() == "ok")
                {
                    var data_From_Xml_Address = from add in xmlElm.Elements("result")
                                                select add;
                    if (data_From_Xml_Address.FirstOrDefault() != null)
                    {
                        var data_From_Xml_formatted_Address = from ad in data_From_Xml_Address.FirstOrDefault().Elements("formatted_address")
                                                              select ad;
                        address = data_From_Xml_formatted_Address.FirstOrDefault().Value;
                        return address;
                    }
                }
            }
            catch(System.Exception ex)
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                _viewModel.PostError(ex);
            }
            return address;
        }

        /// <summary>
        /// Loads the read-only pay code data, passing the detail's pending-calculation flag, or
        /// false when no detail object was given.
        /// </summary>
        private async void LoadData()
        {
            //Pay code read-only view
            bool lPendingCalc = false;
            if (_timesheetDetailObj != null)
                lPendingCalc = _timesheetDetailObj.lPendingCalc;

            await _viewModel.InitReadOnlyViewData(lPendingCalc);

            // The delete handler is attached only after InitReadOnlyViewData completes, so a tap
            // before then does nothing. Deletion needs a Yes on the confirm dialog, and its
            // outcome comes back through the DeleteSuccess and DeleteError messages subscribed
            // above.
            DeleteButton.Clicked += async (s, e) =>
            {
                if (await DisplayAlert(PortableResources.Resources.AppResources.DeleteConfirm, PortableResources.Resources.AppResources.DeleteConfirmMsg, PortableResources.Resources.AppResources.Yes, PortableResources.Resources.AppResources.No))
                {
                    _viewModel.DeleteClicked();
                }
            };
        }

    }
}
