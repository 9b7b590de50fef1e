/*
 * Confirms the network chosen on the selection screen and collects its password before the
 * settings are saved. Everything shown comes from the shared WirelessSetupUsingUSB instance's
 * SelectedNetworkDetails. OnActivate fetches that instance and preloads a stored key. OnViewLoaded
 * sets up the password box, hint texts and warning from the security type. PasswordChanged writes
 * each edit back and checks it again. Continue moves to the saving screen; Back clears the stored
 * password and returns to network selection, which Edit also does without clearing it.
 */
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using BrivoDor.Model;
using System;
using System.Runtime.Remoting.Lifetime;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using System.Security;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;

namespace BrivoDor.ViewModels
{
    class WirelessSetupUsbVerifyNetworkViewModel : Screen, IViewModel
    {
        #region Private Section

        private readonly IEventAggregator _eventAggregator;
        private WirelessSetupUsingUSB _wirelessSetUpModel;
        private bool _printerSupportedSelectedWiFi = true;
        private WirelessNetworkManager _networkDetail;
        private Visibility _enterPasswordVisibility;
        private bool _differentnetworktextEnable;
        private string _passwordHeader;
        private string _passwordText1;
        private string _passwordText2;
        private bool _passwordBoxEnabled;
        private bool _ContinueButtonEnabled;
        private string _netWorkWarning;
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        #endregion

        #region Constructor
        public WirelessSetupUsbVerifyNetworkViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            
            BackCommand = new RelayCommand(param => Back());
            ContinueCommand = new RelayCommand(param => Continue());
            EditNetworkSettingCommand = new RelayCommand(param => EditNetworkSetting());

           
        }
        #endregion
        private async void EditNetworkSetting()
        {
            await SetNextView("WirelessSetupUsbSelectNetwork");
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Must run before NetworkDetail is read, since that property reads through this field;
            // OnViewLoaded depends on it too.
            _wirelessSetUpModel = WirelessSetupUsingUSB.GetInstance;

            // A key the model already holds is handed to PasswordHelper; a null or empty key
            // leaves the helper unchanged.
            if (!string.IsNullOrEmpty(NetworkDetail.NetworkKey))
            {
                PasswordHelper.Password = NetworkDetail.NetworkKey;
            }
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("WirelessSetupUsbVerifyNetworkView");

            DifferentNetworkTextEnable = true;
            PasswordBoxEnabled = true;
            // Continue starts disabled and is turned on only for a network matching "none" below,
            // or by a valid password in PasswordChanged.
            ContinueButtonEnabled = false;
            
                // Both sides are lower-cased, so the match with the localized "none" string
                // ignores case. A match disables the password box and enables Continue at once.
                string securitytype = _wirelessSetUpModel.SelectedNetworkDetails.SecurityType.ToLower();
                logger.Log(NLog.LogLevel.Info, "SecurityType: {0}", securitytype);
                if (securitytype == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_NONE").ToLower())
                {
                    PasswordBoxEnabled = false;
                    
                    ContinueButtonEnabled = true;
                }
                else 
                {
                    PasswordBoxEnabled = true;
                }


                DisplayPasswordFormat();


                // The warning text depends on whether the model reports the PC itself on an active
                // Wi-Fi connection.
                if (_wirelessSetUpModel.IsPCConnectedToActiveWifi)
                {

                    NetWorkWarning = GlobalMethodHandler.GetStringFromID("HPDU_WIRELESS_SETUP_VERIFY_NETWORK_WARNING");
                }
                else
                {
                    NetWorkWarning = GlobalMethodHandler.GetStringFromID("HPDU_WIRELESS_SETUP_VERIFY_NETWORK_TEXT_1");

                }

        }

       
        #region Public Properties

        public override string DisplayName
        {
           get { return "WirelessSetupUsbVerifyNetwork"; }
        }

        /// <summary>
        /// Has no backing field and reads the model's SelectedNetworkDetails on each call, so it
        /// shows what the selection screen copied in and can only be read once OnActivate has set
        /// the model.
        /// </summary>
        public USBSOWNetworkDetails NetworkDetail
        {
            get { return _wirelessSetUpModel.SelectedNetworkDetails; }
        }

        public string NetWorkWarning
        {
            get { return _netWorkWarning; }
            set
            {
                _netWorkWarning = value;
                NotifyOfPropertyChange(() => NetWorkWarning);
            }
        }

        public string passwordHeader
        {
            get { return _passwordHeader; }
            set
            {
                _passwordHeader = value;
                NotifyOfPropertyChange(() => passwordHeader);
            }
        }

        public bool PasswordBoxEnabled
        {
            get { return _passwordBoxEnabled; }
            set
            {
                _passwordBoxEnabled = value;
                NotifyOfPropertyChange(() => PasswordBoxEnabled);
            }
        }

        public bool ContinueButtonEnabled
        {
            get { return _ContinueButtonEnabled; }
            set
            {
                _ContinueButtonEnabled = value;
                NotifyOfPropertyChange(() => ContinueButtonEnabled);
            }
        }

        public bool DifferentNetworkTextEnable
        {
            get { return _differentnetworktextEnable; }
            set
            {
                _differentnetworktextEnable = value;
                NotifyOfPropertyChange(() => DifferentNetworkTextEnable);
            }
        }

        #endregion

        public object Message { get; set; }

        
        public ICommand ContinueCommand { get; set; }
        public ICommand BackCommand { get; set; }
        public ICommand EditNetworkSettingCommand { get; set; }

        public string PasswordText1
        {
            get { return _passwordText1; }
            set
            {
                _passwordText1 = value;
                NotifyOfPropertyChange(() => PasswordText1);
            }
        }

        public string PasswordText2
        {
            get { return _passwordText2; }
            set
            {
                _passwordText2 = value;
                NotifyOfPropertyChange(() => PasswordText2);
            }
        }

        private async void Continue()
        {
                // Publishes the saving screen name; the network and key are already in the model's
                // SelectedNetworkDetails.
                await SetNextView("WirelessSetupSavingWifiSettings");
        }

        /// <summary>
        /// Chooses the password hint texts from the lower-cased security type. "open" and "none"
        /// clear all three texts. "wep", "wep shared" and "wep open" get the WEP header and both
        /// WEP lines. Anything else, for example "wpa2", gets the WPA header with empty lines.
        /// Where the default label sits among the cases does not affect matching.
        /// </summary>
        private void DisplayPasswordFormat()
        {


            var securityType = NetworkDetail.SecurityType.ToLower();

            switch (securityType)
            {
                case "open":
                case "none":
                    passwordHeader = "";
                    PasswordText1 = "";
                    PasswordText2 = "";
                    break;
                default:
                    passwordHeader = GlobalMethodHandler.GetStringFromID("HPDU_WPA_PASSPHRASE_INFO_HEADER");
                    PasswordText1 = "";
                    PasswordText2 = "";
                    break;
                case "wep":
                case "wep shared":
                case "wep open":
                    passwordHeader = GlobalMethodHandler.GetStringFromID("HPDU_WEP_PASSPHRASE_INFO_HEADER");
                    PasswordText1 = GlobalMethodHandler.GetStringFromID("HPDU_WEP_PASSPHRASE_INFO_TEXT_1");
                    PasswordText2 =  GlobalMethodHandler.GetStringFromID("HPDU_WEP_PASSPHRASE_INFO_TEXT_2");
                    break;
            }
        }

        /// <summary>
        /// Called by the view when the password box changes: the typed password becomes the
        /// selected network's key, and Continue is enabled only while it fits the security type.
        /// </summary>
        public void PasswordChanged(PasswordBox passwordBox)
        {
            // The key is stored in the model before ValidatePassword is called, so that check,
            // which takes no arguments, runs after the model holds the latest entry.
            PasswordHelper.Password = passwordBox.Password;
            _wirelessSetUpModel.SelectedNetworkDetails.NetworkKey = passwordBox.Password;
            ContinueButtonEnabled = _wirelessSetUpModel.ValidatePassword();
        }

        private async void Back()
        {
            // Clears the shared password before going back; EditNetworkSetting reaches the same
            // screen without clearing it.
            PasswordHelper.Password = "";
            await SetNextView("WirelessSetupUsbSelectNetwork");
        }


        private async Task SetNextView(string nextView)
        {
            await
                _eventAggregator.PublishOnUIThreadAsync(new ViewMessage()
                {
                    NextView = nextView
                });
            
        }




    }
}
