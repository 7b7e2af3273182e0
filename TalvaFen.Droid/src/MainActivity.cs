/*
 * Hosts the Xamarin.Forms app on Android and connects it to device services: a Cipherlab barcode
 * reader whose broadcasts reach the shared App through the nested receiver, NFC tags delivered by
 * foreground dispatch, Play Services and Firebase checks, storage permissions, and AES-GCM
 * encryption with a key held in the Android keystore. OnCreate sets everything up in a fixed order
 * and publishes the reader, vibrator, sounds, connectivity manager and the activity itself in
 * static fields that other code reads. The ILoginManager methods switch pages on the App instance
 * created there. The keystore handlers attach to App.Context once it exists.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Runtime;
using Android.Net;
using Com.Cipherlab.Barcode;
using Com.Cipherlab.Barcode.Decoderparams;
using Xamarin.Forms;
using Zumero.DataGrid.Droid;
using ImageCircle.Forms.Plugin.Droid;
using Firebase.Iid;
using Android.Util;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps.Android;
using Android.Preferences;
using TalvaFen.Interface;
using Plugin.Permissions;
using Android.Media;
using Java.Security;
using Javax.Crypto;
using Javax.Crypto.Spec;
using Android.Security.Keystore;
using PCLCrypto;
using System.IO;
using SQLite;
using PortableResources;
using FenteRio.DataAccess;
using static FenteRio.DataAccess.DataContext;
using Android.Nfc;
using Android.Nfc.Tech;
using Poz1.NFCForms.Droid;
using Poz1.NFCForms.Abstract;
using TalvaFen.DataAccess;
using AndroidX.Core.App;
using AndroidX.Core.Content;

namespace TalvaFen.Droid
{
    [Activity(Theme = "@style/CustomActionBarTheme", Label = "TalvaFen", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait)]

    public class MainActivity : Xamarin.Forms.Platform.Android.FormsApplicationActivity, ILoginManager, INotification
    {
        const string TAG = "TalvaFen";
        /// <summary>
        /// Length in bytes of the GCM IV that EncryptData writes in front of every ciphertext and
        /// DecryptData reads back from there.
        /// </summary>
        const int IvLength = 12;
        /// <summary>
        /// GCM authentication tag length in bits (16 bytes), which the Java cipher appends to the
        /// ciphertext.
        /// </summary>
        const int TagLen = 128;
        bool registered;
        public string RegistrationId;
        /// <summary>
        /// Screen size in dp, set in OnCreate and static so code without an activity reference can
        /// read it.
        /// </summary>
        public static int ScreenHeight, ScreenWidth;
        /// <summary>
        /// Layout scale factors that OnCreate chooses by API level.
        /// </summary>
        public static double PanelScreenSizeFactor = 1.0;
        public static double PageScreenSizeFactor = 1.0;
        public static TextView BackTitle;
        public static TextView FunctionNameTitle;
        /// <summary>
        /// Registered in OnCreate and unregistered in OnDestroy; UnregisterReceiver only matches
        /// when it gets this same instance.
        /// </summary>
        private DataReceiver myDataReceiver = new DataReceiver();

        /// <summary>
        /// Set once in OnCreate and shared statically; any not yet assigned stay null if OnCreate
        /// fails partway.
        /// </summary>
        public static AlarmManager AlarmManager;
        public static Activity activity;
        public static ReaderManager mReaderManager;
        public static IntentFilter filter;
        public static MediaPlayer PlaySuccessSound;
        public static MediaPlayer PlayFailSound;
        public static Android.OS.Vibrator DroidVibrator;
        public static ConnectivityManager ActiveConnection;
        private App _app;

        /// <summary>
        /// Null on devices without NFC hardware, which is why OnPause and OnResume check it.
        /// </summary>
        public NfcAdapter NFCdevice;
        /// <summary>
        /// NfcForms instance from the dependency service; OnNewIntent forwards every intent to it.
        /// </summary>
        public NfcForms x;

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                Tools.ClockOSVersion = Build.Id;
                Tools.ClockFileStoragePath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
                Tools.logFolderName = "TalvaFenLogFile";
                base.OnCreate(bundle);

                // Called before the App is constructed; the method waits in the background until
                // App.Context is set before it attaches the handlers.
                SubscribeKeystoreEncryptDecryptEvent();

                // Dividing pixels by density gives dp, e.g. 1920 px at density 3.0 gives 640.
                App.ScreenHeight = ConvertPixelsToDp(Resources.DisplayMetrics.HeightPixels);
                App.ScreenWidth = ConvertPixelsToDp(Resources.DisplayMetrics.WidthPixels);
              

                Android.Util.Log.Info(TAG, "Hello World");
                ScreenHeight = (int)(Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density);
                ScreenWidth = (int)(Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density);
                // API 21 divides the two sets of factors: older devices keep pages at full size
                // and enlarge panels by 10%, while newer ones shrink pages by 3% and enlarge
                // panels by 5%.
                if (((int)Build.VERSION.SdkInt) < 21)
                {
                    PageScreenSizeFactor = 1.00;
                    PanelScreenSizeFactor = 1.10;
                }
                else
                {
                    PageScreenSizeFactor = 0.97;
                    PanelScreenSizeFactor = 1.05;
                }
                // AdjustResize shrinks the window when the soft keyboard opens.
                Window.SetSoftInputMode(SoftInput.AdjustResize);
                AndroidBug5497WorkaroundForXamarinAndroid.assistActivity(this);
                // The reader manager is created before the receiver is registered, because
                // DataReceiver calls ScannerSetting, which uses it, on the first broadcast.
                mReaderManager = ReaderManager.InitInstance(this);
                filter = new IntentFilter();
                // Two of these scanner service actions carry decoded data and one signals that the
                // service has connected.
                filter.AddAction("com.cipherlab.barcodebaseapi.SOFTTRIGGER_DATA");
                filter.AddAction("com.cipherlab.barcodebaseapi.PASS_DATA_2_APP");
                filter.AddAction("com.cipherlab.barcodebaseapi.SERVICE_CONNECTED");
                RegisterReceiver(myDataReceiver, filter);
                // Forms and its plugins are initialised here, ahead of LoadApplication, which
                // builds the App on top of them.
                Xamarin.Forms.Forms.Init(this, bundle);
                ImageCircle.Forms.Plugin.Droid.ImageCircleRenderer.Init();
                Xamarin.FormsMaps.Init(this, bundle);
                Zumero.DataGridComponent.Init();

                // Copies each Forms view's StyleId into the native ContentDescription so the
                // native view carries the same identifier.
                Xamarin.Forms.Forms.ViewInitialized += (object sender, ViewInitializedEventArgs e) =>
                {
                    if (!string.IsNullOrWhiteSpace(e.View.StyleId))
                    {
                        e.NativeView.ContentDescription = e.View.StyleId;
                    }
                };

                // Init Android-CoreNFC object
                NfcManager manager = (NfcManager)Android.App.Application.Context.GetSystemService(Context.NfcService);
                NFCdevice = manager.DefaultAdapter;

                // Initialisation NFC Forms
                DependencyService.Register<INfcForms, NfcForms>();
                x = DependencyService.Get<INfcForms>() as NfcForms;


                // The App is given this activity, which implements ILoginManager and
                // INotification.
                _app = new App(this);
                LoadApplication(_app);


                AlarmManager = (AlarmManager)GetSystemService(AlarmService);
                DroidVibrator = (Android.OS.Vibrator)this.ApplicationContext.GetSystemService(VibratorService);
                // The static activity has to be set before RequestActionManageSettings runs,
                // because that method checks and requests permissions through it.
                MainActivity.activity = this;
                ActiveConnection = (ConnectivityManager)GetSystemService(ConnectivityService);
                PlaySuccessSound = MediaPlayer.Create(MainActivity.activity, Resource.Raw.success);
                PlayFailSound = MediaPlayer.Create(MainActivity.activity, Resource.Raw.fail);
                // Starts the permission chain: read storage with request code 1, then write
                // storage with code 2.
                RequestActionManageSettings(Android.Manifest.Permission.ReadExternalStorage, 1);
            }
            catch (Exception e)
            {
                // A failure anywhere in setup is logged and the activity is closed.
                Tools.PostError(e, "");
                Finish();
            }
        }

        /// <summary>
        /// Unregisters the scanner receiver and releases the reader; any error is only logged.
        /// </summary>
        protected override void OnDestroy()
        {
            try
            {
                base.OnDestroy();
                UnregisterReceiver(myDataReceiver);

                if (mReaderManager != null)
                {
                    mReaderManager.Release();
                }
            }
            catch (Exception e)
            {
                Tool.PostError(e);
            }
        }
        /// <summary>
        /// Foreground dispatch is turned off while paused, and OnResume turns it on again.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            if (NFCdevice != null)
            {
                NFCdevice.DisableForegroundDispatch(this);
            }
        }

        /// <summary>
        /// Handles NFC tags from foreground dispatch. For a MIFARE Classic tag it connects,
        /// authenticates sector 1 with the library's default key first as key A and then as key B,
        /// reads the first block of that sector and stores it as ASCII text in App.MifareBlockData.
        /// Errors are swallowed, and the intent is then passed to NfcForms whatever happened.
        /// </summary>
        protected async override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            try
            {
                // A null tag throws on the next call and is caught below, so intents without a tag
                // still reach NfcForms.
                var tagFromIntent = intent.GetParcelableExtra(NfcAdapter.ExtraTag) as Android.Nfc.Tag;
                string t = "";
                var a = tagFromIntent.ToString();
                var ido = tagFromIntent.GetId();
                var nida = tagFromIntent.GetTechList();
                bool saveToFile = false;
                // Only tags that list the MifareClassic technology are read.
                foreach (var i in nida)
                {
                    if (i.CompareTo("android.nfc.tech.MifareClassic") == 0)
                    {
                        saveToFile = true;
                    }
                }
                if (saveToFile)
                {
                    MifareClassic mifareClassicTag = MifareClassic.Get(tagFromIntent);

                    MifareClassicType type = mifareClassicTag.Type;
                    int sectorCount = mifareClassicTag.SectorCount;
                    string typeS = "";
                    switch (type)
                    {
                        case MifareClassicType.Classic:
                            typeS = "TYPE_CLASSIC";
                            break;
                        case MifareClassicType.Plus:
                            typeS = "TYPE_PLUS";
                            break;
                        case MifareClassicType.Pro:
                            typeS = "TYPE_PRO";
                            break;
                        case MifareClassicType.Unknown:
                            typeS = "TYPE_UNKNOWN";
                            break;
                    }
                    t += "card type : " + typeS + ", sector : " + sectorCount + ", block : " + mifareClassicTag.BlockCount + ", size : " + mifareClassicTag.Size + "B";
                    try
                    {
                        // A failed connect is ignored here; the IsConnected check below decides
                        // whether reading goes ahead.
                        mifareClassicTag.Connect();
                    }
                    catch (Java.IO.IOException ie)
                    {
                        // nothing to do
                    }
                    catch (Exception e)
                    {
                        // nothing to do
                    }

                    if (mifareClassicTag.IsConnected)
                    {
                        try
                        {
                        // A fresh copy of the default key is made for each authentication call.
                        byte[] blargh = new byte[6];
                        MifareClassic.KeyDefault.CopyTo(blargh, 0);

                        // Each authentication runs on a task, but Result blocks until it finishes,
                        // so the steps still run in order.
                        var authA = Task.Factory.StartNew(() => mifareClassicTag.AuthenticateSectorWithKeyA(1, blargh));


                        // Key B is tried only after key A succeeds, and both must pass before any
                        // read.
                        if (authA.Result)
                        {
                            blargh = new byte[6];
                            MifareClassic.KeyDefault.CopyTo(blargh, 0);
                            var authB = Task.Factory.StartNew(() => mifareClassicTag.AuthenticateSectorWithKeyB(1, blargh));
                            if (authB.Result)
                            {
                                // SectorToBlock gives the first block of sector 1, e.g. 4 on a 1K
                                // card, and the range up to block1 + 1 reads that single block.
                                var block1 = mifareClassicTag.SectorToBlock(1);
                                var block2 = block1 + 1;
                                System.Collections.Generic.List<byte[]> data = new System.Collections.Generic.List<byte[]>();
                                for (int j = block1; j < block2; j++)
                                {
                                    byte[] payload = mifareClassicTag.ReadBlockAsync(j).Result;
                                    data.Add(payload);
                                }
                                // Cleared only after both keys pass, so a failed authentication
                                // leaves the earlier value in place.
                                App.MifareBlockData = string.Empty;
                                foreach (var buff in data)
                                {
                                    // The block's bytes become ASCII text with surrounding
                                    // whitespace trimmed; since one block is read, this is the
                                    // stored value.
                                    App.MifareBlockData = System.Text.Encoding.ASCII.GetString(buff).Trim();
                                }
                            }
                        }
                        }
                        finally
                        {
                            // Close runs even when authentication or reading throws.
                            mifareClassicTag.Close();
                        }
                    }
                }
            }
            catch (Java.IO.IOException)
            {
                // nothing to do
            }
            catch (Exception)
            {
                // nothing to do
            }

            // Kept outside the try so NfcForms receives every intent, even after a failed read.
            x.OnNewIntent(this, intent);
        }

        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                if (NFCdevice != null)
                {
                    // SingleTop sends dispatched tags back to this running activity through
                    // OnNewIntent instead of starting a new instance.
                    var intent = new Intent(this, GetType()).AddFlags(ActivityFlags.SingleTop);
                    // Dispatch covers only TechDiscovered intents for tags that list the
                    // MifareClassic technology.
                    NFCdevice.EnableForegroundDispatch(this, PendingIntent.GetActivity(this, 0, intent, 0),
                        new[] { new IntentFilter(NfcAdapter.ActionTechDiscovered) },
                        new[] { new[] { "android.nfc.tech.MifareClassic" } });
                }

                updateView();
            }
            catch (Exception)
            {
                // suppress
            }
        }

        /// <summary>
        /// Passes the results to the permissions plugin first, then continues the storage chain for
        /// request code 1. A granted read moves on to write with code 2, and a denial for which a
        /// rationale should still be shown asks for read again. A denial with no rationale ends the
        /// chain.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            try
            {
                PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                if (requestCode == 1)
                {
                    if ((grantResults.Length > 0) && grantResults[0] == Android.Content.PM.Permission.Granted)
                    {
                        RequestActionManageSettings(Android.Manifest.Permission.WriteExternalStorage, 2);
                    }
                    else if (ActivityCompat.ShouldShowRequestPermissionRationale(this, Android.Manifest.Permission.ReadExternalStorage))
                    {

                        RequestActionManageSettings(Android.Manifest.Permission.ReadExternalStorage, 1);
                    }
                }
            }
            catch (Exception e)
            {
                Tool.PostError(e);
            }
        }

        private void updateView()
        {

        }

        protected override void OnApplyThemeResource(Android.Content.Res.Resources.Theme theme, int resid, bool first)
        {
            try
            {
                // Ignores resid and always applies MainTheme.
                base.OnApplyThemeResource(theme, Resource.Style.MainTheme, first);
            }
            catch (Exception)
            {

                // supprss
            }
        }

        public void ShowRegisterPage()
        {
            try
            {
                // Deletes the Firebase instance id on a background task without waiting for it,
                // then shows the register page and clears the registered flag.
                Task.Run(() =>
               {
                   FirebaseInstanceId.Instance.DeleteInstanceId();
               });
                _app.SetRegisterPage(this);
                registered = false;
                Log.Info(TAG, "Hello World");
            }
            catch (Exception)
            {
                // suppress
            }
        }

        public void ShowLoginPage(bool pShowPasswordChangedMessage)
        {
            try
            {
                _app.SetNewLoginPage(this, pShowPasswordChangedMessage);
            }
            catch (Exception)
            {

                // suppress
            }
        }

        public void ShowPasscodePage()
        {
            try
            {
                _app.SetPasscodePage(this);
            }
            catch (Exception)
            {

                // suppress
            }
        }

        public void ShowMainPage()
        {
            try
            {
                // Checks Play Services before switching to the main page; that check may set
                // App.NotificationSupport.
                IsPlayServicesAvailable();
                _app.SetMainPage();
            }
            catch (Exception)
            {

                // suppress
            }
        }
        /// <summary>
        /// Sets App.NotificationSupport only when Play Services report Success; otherwise the flag
        /// keeps its previous value. The token is read only to be logged.
        /// </summary>
        public async void IsPlayServicesAvailable()
        {
            int resultCode = Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode == Android.Gms.Common.ConnectionResult.Success)
            {
                App.NotificationSupport = true;
                string ss = FirebaseInstanceId.Instance.Token;
                Log.Info(TAG, "Registering..." + ss);
            }
        }

        public void Logout()
        {
            _app.SetLogoutPage(this);
        }

        /// <summary>
        /// Returns the token NOVAFirebaseIIDService saved under PushDeviceToken, the text
        /// defaultValue if none was saved, or an empty string if reading fails.
        /// </summary>
        public string GetDeviceNotificationToken()
        {
            string refreshedToken = "";
            try
            {
                ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                refreshedToken = prefs.GetString("PushDeviceToken", "defaultValue");
            }
            catch (Exception)
            {
                // suppress
            }
            return refreshedToken;
        }

        public void ClearNotificationBadge()
        {

        }

        /// <summary>
        /// Replaces the action bar title with a custom view holding a centred TextView that fills
        /// the bar.
        /// </summary>
        public static void SetActionbarText(Activity activity, string text)
        {
            try
            {
                activity.ActionBar.SetHomeButtonEnabled(false);
                activity.ActionBar.SetIcon(Android.Resource.Color.Transparent);
                activity.ActionBar.SetDisplayShowCustomEnabled(true);
                activity.ActionBar.Title = "";
                LinearLayout linearLayout = new LinearLayout(activity);
                linearLayout.SetGravity(GravityFlags.CenterVertical);
                // -1 is MatchParent for both width and height.
                LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(-1, -1);
                // A 40 dp right margin converted to pixels, e.g. 80 px at density 2.0.
                lp.RightMargin = (int)(40 * activity.Resources.DisplayMetrics.Density);
                TextView titleText = new TextView(activity);

                titleText.Text = text;
                titleText.Gravity = GravityFlags.Center;

                linearLayout.AddView(titleText, lp);
                ActionBar.LayoutParams layout = new ActionBar.LayoutParams(ActionBar.LayoutParams.MatchParent, ActionBar.LayoutParams.MatchParent);
                activity.ActionBar.SetCustomView(linearLayout, layout);
            }
            catch (Exception)
            {
                // suppress
            }
        }

        /// <summary>
        /// Activates the reader if needed, turns off keyboard emulation output, and enables
        /// Codabar, Code 11, Code 39, Code 93 and Interleaved 2 of 5. DataReceiver calls this on
        /// every broadcast, so the settings are applied again each time. If mReaderManager is null
        /// the exception is logged.
        /// </summary>
        public static void ScannerSetting()
        {
            try
            {
                if (!mReaderManager.Active)
                {
                    mReaderManager.SetActive(true);
                }
                ReaderOutputConfiguration rOC = new ReaderOutputConfiguration();
                rOC.EnableKeyboardEmulation = Com.Cipherlab.Barcode.Decoder.KeyboardEmulationType.None;
                mReaderManager.Set_ReaderOutputConfiguration(rOC);
                mReaderManager.Set_ReaderOutputConfiguration(rOC);

                Codabar cb = new Codabar();
                cb.Enable = Com.Cipherlab.Barcode.Decoder.Enable_State.True;
                // Codabar data is sent without its check digit, and Code 39 check digits are not
                // verified.
                cb.TransmitCheckDigit = Com.Cipherlab.Barcode.Decoder.Enable_State.False;
                cb.Length1 = 0;
                mReaderManager.Set_Symbology(cb);

                Code11 c1 = new Code11();
                c1.Enable = Com.Cipherlab.Barcode.Decoder.Enable_State.True;
                c1.Length1 = 0;
                mReaderManager.Set_Symbology(c1);

                Code39 c9 = new Code39();
                c9.Enable = Com.Cipherlab.Barcode.Decoder.Enable_State.True;
                c9.CheckDigitVerification = Com.Cipherlab.Barcode.Decoder.Enable_State.False;
                c9.Length1 = 0;
                mReaderManager.Set_Symbology(c9);

                Code93 c93 = new Code93();
                c93.Enable = Com.Cipherlab.Barcode.Decoder.Enable_State.True;
                c93.Length1 = 0;
                mReaderManager.Set_Symbology(c93);

                Interleaved2Of5 i2of5 = new Interleaved2Of5();
                i2of5.Enable = Com.Cipherlab.Barcode.Decoder.Enable_State.True;
                i2of5.Length1 = 0;
                mReaderManager.Set_Symbology(i2of5);
            }

            catch (Exception e)
            {
                Tools.PostError(e, "");
            }
        }
        public override void OnBackPressed()
        {
            // Back is handled by the App alone; base is not called, so this key does not close the
            // activity on its own.
            _app.Actionbarclick();
            _app.OnBackPressed();
        }

        private int ConvertPixelsToDp(float pixelValue)
        {
            return (int)(pixelValue / Resources.DisplayMetrics.Density);
        }

        //Check For Permission and request for Permission if permission not there.
        public void RequestActionManageSettings(string permissionType, int requestCode)
        {
            try
            {
                // Requests permissionType when it is missing, and the answer arrives in
                // OnRequestPermissionsResult. When it is already granted, a read permission moves
                // straight on to write with code 2, so a device that has granted both passes two
                // checks and sees no dialog.
                if (ContextCompat.CheckSelfPermission(MainActivity.activity, permissionType) != Android.Content.PM.Permission.Granted)
                {
                    ActivityCompat.RequestPermissions(MainActivity.activity, new string[] { permissionType }, requestCode);
                }
                else
                {
                    if (permissionType != Android.Manifest.Permission.WriteExternalStorage)
                    {
                        RequestActionManageSettings(Android.Manifest.Permission.WriteExternalStorage, 2);
                    }
                }
            }
            catch (Exception e)
            {
                Tool.PostError(e);
            }
        }

        /// <summary>
        /// Storage Encryption
        /// Because the android keystore physical storage can't be directly access for security reasons, encryption & decryption will need to be done at the Android's layer in Xamarin
        /// </summary>
        private void SubscribeKeystoreEncryptDecryptEvent()
        {
            // Checks every 500 ms on a pool thread until App.Context exists, then attaches both
            // handlers a single time.
            Task.Run(async () =>
            {
                while (App.Context == null)
                {
                    await Task.Delay(500);
                }
                App.Context.KeystoreEncryptionEvent += HandleKeystoreEncryptionEvent;
                App.Context.KeystoreDecryptionEvent += HandleKeystoreDecryptionEvent;
            });
        }
        /// <summary>
        /// sender carries the plaintext; returns IV plus ciphertext, or null if encryption fails.
        /// </summary>
        private byte[] HandleKeystoreEncryptionEvent(object sender, EventArgs e)
        {
            byte[] encryptedBytes = null;
            try
            {
                encryptedBytes = EncryptData(System.Convert.ToString(sender));
            }
            catch (Exception ex)
            {
                Tools.PostError(ex, "");
            }
            return encryptedBytes;
        }
        /// <summary>
        /// sender must be a byte array in the layout EncryptData produces; returns the plaintext,
        /// or an empty string on failure.
        /// </summary>
        private string HandleKeystoreDecryptionEvent(object sender, EventArgs e)
        {
            string result = "";
            try
            {
                result = DecryptData((byte[])sender);
            }
            catch (Exception ex)
            {
                Tools.PostError(ex, "");
            }
            return result;
        }
        /// <summary>
        /// Loads the Android keystore and returns the AES key stored under alias, creating it on
        /// first use for GCM with no padding. Because randomized encryption is required, encryption
        /// has to let the cipher pick the IV; only decryption may supply one.
        /// </summary>
        public IKey GetKeyFromKeyStore(String aliasString)
        {
            var alias = aliasString;
            var keyStore = Java.Security.KeyStore.GetInstance("AndroidKeyStore");
            keyStore.Load(null);

            if (!keyStore.ContainsAlias(alias))
            {
                var spec = new KeyGenParameterSpec.Builder(
                    alias, KeyStorePurpose.Encrypt |
                            KeyStorePurpose.Decrypt)
                    .SetBlockModes(KeyProperties.BlockModeGcm)
                    .SetRandomizedEncryptionRequired(true)
                    .SetEncryptionPaddings(KeyProperties.EncryptionPaddingNone)
                    .Build();

                var keyGenerator = KeyGenerator.GetInstance(
                    KeyProperties.KeyAlgorithmAes, "AndroidKeyStore");
                keyGenerator.Init(spec);
                return keyGenerator.GenerateKey();
            }

            return keyStore.GetKey(alias, null);
        }
        public byte[] EncryptData(String strText)
        {

            // The key alias comes from ISerialNumGen, so stored data can be decrypted only while
            // that value stays the same.
            string DefaultRootPath = Xamarin.Forms.DependencyService.Get<ISerialNumGen>().SerialNumGen();
            var key = GetKeyFromKeyStore(DefaultRootPath);
            var cipher = Javax.Crypto.Cipher.GetInstance("AES/GCM/NoPadding");
            cipher.Init(Javax.Crypto.CipherMode.EncryptMode, key);

            // The cipher picked a fresh IV at Init; it is read back so it can be stored with the
            // data.
            byte[] iv = cipher.GetIV();
            byte[] encryptedBytes = cipher.DoFinal(Encoding.UTF8.GetBytes(strText));

            //combine IV and encrypted bytes
            byte[] combined = new byte[IvLength + encryptedBytes.Length];
            // The layout is IV, then ciphertext with its tag: e.g. 3 UTF-8 bytes encrypt to 3 + 16
            // = 19 bytes, so combined holds 12 + 19 = 31 bytes.
            Array.Copy(iv, 0, combined, 0, IvLength);
            Array.Copy(encryptedBytes, 0, combined, IvLength, encryptedBytes.Length);

            return combined;
        }

        public string DecryptData(byte[] encryptedData)
        {
            string DefaultRootPath = Xamarin.Forms.DependencyService.Get<ISerialNumGen>().SerialNumGen();
            var key = GetKeyFromKeyStore(DefaultRootPath);
            var cipher = Javax.Crypto.Cipher.GetInstance("AES/GCM/NoPadding");
            // Takes the first 12 bytes as the IV and uses a 128-bit tag, matching EncryptData.
            GCMParameterSpec spec = new GCMParameterSpec(TagLen, encryptedData, 0, IvLength);
            cipher.Init(Javax.Crypto.CipherMode.DecryptMode, key, spec);
            // Decrypts the remaining bytes, e.g. 19 of 31; a different key or altered bytes make
            // DoFinal throw because the tag check fails.
            byte[] decryptedBytes = cipher.DoFinal(encryptedData, IvLength, encryptedData.Length - IvLength);
            return Encoding.UTF8.GetString(decryptedBytes);
        }

        /// <summary>
        /// Receives the scanner broadcasts registered in OnCreate.
        /// </summary>
        public sealed class DataReceiver : BroadcastReceiver
        {
            /// <summary>
            /// Applies the scanner settings again, takes Decoder_Data from either data action and
            /// hands it to App.Context unless the admin console is active. For SERVICE_CONNECTED
            /// only ReaderType is read, so an empty string is passed on.
            /// </summary>
            public override void OnReceive(Context context, Intent intent)
            {
                string data = "";
                try
                {
                    MainActivity.ScannerSetting();
                    if (intent.Action == "com.cipherlab.barcodebaseapi.SOFTTRIGGER_DATA")
                    {
                        data = intent.GetStringExtra("Decoder_Data");
                    }
                    else if (intent.Action == "com.cipherlab.barcodebaseapi.PASS_DATA_2_APP")
                    {
                        data = intent.GetStringExtra("Decoder_Data");
                    }
                    else if (intent.Action == "com.cipherlab.barcodebaseapi.SERVICE_CONNECTED")
                    {
                        _ = MainActivity.mReaderManager.ReaderType;
                    }
                    if (!App.IsAdminConsoleActive)
                    {
                        App.Context.OnScannerReceivedData(data);
                    }
                }
                catch (Exception e)
                {
                    Tool.PostError(e);
                }
            }
        }
    }
}
