/*
 * Backs the troubleshooting screen where the user types the front-panel device's IP address by
 * hand. Each text change goes through ValidateIPv4, which toggles the invalid-address hint and the
 * Continue button. The DeviceIPAddress setter copies its value into the shared
 * FrontPanelDeviceSetupUsingUSB instance fetched in OnActivate. Continue calls that model's
 * IsIPFound and moves to DeviceCommunication on success or to FrontPanelDeviceNotFound on failure.
 * The other commands go back to detection, to the wireless test report, or to wireless setup over
 * USB, all by publishing a ViewMessage.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Messages;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using System.Net;
using System;
using System.Windows.Input;
using Caliburn.Micro;
using BrivoDor.Messages;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;

namespace BrivoDor.ViewModels
{
    class FrontPanelDeviceTroubleshootingViewModel : Screen, IViewModel
    {
        #region Variables
        private readonly IEventAggregator _eventAggregator;
        private FrontPanelDeviceSetupUsingUSB _model;
        /// <summary>
        /// Kept equal to the model's IPAddress by the DeviceIPAddress setter, and reset to empty on
        /// each view load.
        /// </summary>
        private string _deviceIPAddress = string.Empty;
        private IHardwareDiagnosticCore _hardwareDiagnose;
        private bool _iPInvalidTxtVisibility;
        private IDeviceManager _deviceManager;
        private ISelectedDeviceManager _selDevMgr;
        private string _fpsowInstruction1_1 = string.Empty;
        private string _fpsowInstruction1_2 = string.Empty;
        /// <summary>
        /// Starts true, but OnViewLoaded sets it false, so Continue stays off until a valid address
        /// is typed.
        /// </summary>
        private bool _IsContinueButtonEnabled = true;
        #endregion

        #region Constrcutor
        public FrontPanelDeviceTroubleshootingViewModel(IDeviceManager deviceManager, IEventAggregator eventAggregator)
        {
            this._eventAggregator = eventAggregator;
            _deviceManager = deviceManager;
            BackActionCommand = new RelayCommand((param) => { this.Back(); });
            PrintWirelessTestPageCommand = new RelayCommand((param) => { this.PrintWirelessTestPage(); });
            SetUpWirelessOverUSBCommand = new RelayCommand((param) => { this.SetUpWirelessOverUSB(); });
            ContinueActionCommand = new RelayCommand((param) => { this.Continue(); });
        }

        public ICommand BackActionCommand
        {
            get;
            set;
        }

        public ICommand ShowNetworkSettingCommand
        {
            get;
            set;
        }

        public ICommand PrintWirelessTestPageCommand
        {
            get;
            set;
        }

        public ICommand ContinueActionCommand
        {
            get;
            set;
        }

        public ICommand SetUpWirelessOverUSBCommand
        {
            get;
            set;
        }


        public override string DisplayName
        {
            get
            {
                return "FrontPanelDeviceTroubleshooting";
            }
        }
        #endregion
        #region Properties

        public object Message
        {
            get;
            set;
        }

        public bool DefaultWirelessStatus
        {
            get
            {
                return _model.WirelessInterfaceStatus;
            }
            set
            {
                _model.WirelessInterfaceStatus = value;
                NotifyOfPropertyChange(() => DefaultWirelessStatus);
            }
        }
        public WirelessNetworkManager NetworkDetail
        {
            get
            {
                return _model.NetworkDetail;
            }
        }

        /// <summary>
        /// The setter writes both the local field and the shared model's IPAddress, so _model must
        /// already be set when this is assigned.
        /// </summary>
        public string DeviceIPAddress
        {
            get
            {
                return _deviceIPAddress;
            }
            set
            {
                _deviceIPAddress = value;
                _model.IPAddress = value;
                NotifyOfPropertyChange(() => DeviceIPAddress);
            }
        }
        #endregion

        #region Private

        private async Task SetNextView(string nextView, object context)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView, context = context });
        }
        private async void Back()
        {
            await SetNextView("FrontPanelDeviceDetection", null);
        }
        private async void PrintWirelessTestPage()
        {
            await SetNextView("WirelessTestReport", null);
        }

        /// <summary>
        /// Queries the OS version through a new SystemInfo, then navigates to the wireless-over-USB
        /// setup screen.
        /// </summary>
        private async void SetUpWirelessOverUSB()
        {
            SystemInfo sysInfo = new SystemInfo();
            sysInfo.GetOSVersion();
            await this.SetNextView("WirelessSetupUsingUsb", null);

        }
        private HPDevice selectedDevice => _model.SelectedDevice;

        /// <summary>
        /// Text before and after the %1 marker of a localized instruction, filled in OnViewLoaded.
        /// Both stay empty if that string does not split into exactly two parts.
        /// </summary>
        public string FPSOWInstruction1_1
        {
            get
            {
                return this._fpsowInstruction1_1;
            }
            set
            {
                _fpsowInstruction1_1 = value;
                NotifyOfPropertyChange(() => FPSOWInstruction1_1);
            }
        }

        public string FPSOWInstruction1_2
        {
            get
            {
                return this._fpsowInstruction1_2;
            }
            set
            {
                _fpsowInstruction1_2 = value;
                NotifyOfPropertyChange(() => FPSOWInstruction1_2);
            }
        }

        public bool IsContinueButtonEnabled
        {
            get
            {
                return this._IsContinueButtonEnabled;
            }
            set
            {
                _IsContinueButtonEnabled = value;
                NotifyOfPropertyChange(() => IsContinueButtonEnabled);
            }
        }
        #endregion
        /// <summary>
        /// When true, shows the invalid-address text. TextBox_TextChanged always sets this and
        /// IsContinueButtonEnabled to opposite values, while OnViewLoaded sets both false.
        /// </summary>
        public bool IPInvalidTxtVisibility
        {
            get
            {
                return _iPInvalidTxtVisibility;
            }
            set
            {
                _iPInvalidTxtVisibility = value;
                NotifyOfPropertyChange(() => IPInvalidTxtVisibility);
            }
        }
        /// <summary>
        /// Disables Continue so repeat clicks can't start a second lookup. It is not turned back on
        /// here because both outcomes leave this screen.
        /// </summary>
        private async void Continue()
        {
            IsContinueButtonEnabled = false;
            bool status = await _model.IsIPFound(_deviceManager);
            await Task.Run(() => FlowChangeStatusonIPfound(status));
        }
        /// <summary>
        /// Unlike the not-found screen, failure navigates to FrontPanelDeviceNotFound rather than
        /// staying put. Success passes the model's selected device as context.
        /// </summary>
        private async void FlowChangeStatusonIPfound(bool status)
        {
            if (status)
            {
                await SetNextView("DeviceCommunication", selectedDevice);
            }
            else
            {
                await SetNextView("FrontPanelDeviceNotFound", null);
            }
        }
        #region Protected Methods
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("FrontPanelDeviceTroubleshootingView", null);
            // Every visit starts blank, with no hint and Continue off. Assigning DeviceIPAddress
            // here also clears the model's IPAddress, which needs _model to be set by then.
            DeviceIPAddress = string.Empty;
            IPInvalidTxtVisibility = false;
            IsContinueButtonEnabled = false;
            // Example: "Type the address %1 then continue" splits into "Type the address " and "
            // then continue". With no %1 the length is 1, and with two markers it is 3, so both
            // halves keep their earlier values.
            var result = GlobalMethodHandler.GetStringFromID("HPDU_WIRELESS_MESSAGE_1_FOR_FRONTPANEL_DEVICE_TROUBLESHOOTING").Split(new string[] { "%1" }, StringSplitOptions.None);
            if (result.Length == 2)
            {
                this.FPSOWInstruction1_1 = result[0];
                this.FPSOWInstruction1_2 = result[1];
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            _model = FrontPanelDeviceSetupUsingUSB.GetInstance;
            _model.GetAllWifiNetworksInPC();
        }
        #endregion
        /// <summary>
        /// Checks the TextBox's own Text rather than DeviceIPAddress. Empty text splits into zero
        /// parts, so it counts as invalid and disables Continue.
        /// </summary>
        public void TextBox_TextChanged(TextBox textBox)
        {
            if (!ValidateIPv4(textBox.Text))
            {
                IPInvalidTxtVisibility = true;
                IsContinueButtonEnabled = false;
            }else
            {
                IPInvalidTxtVisibility = false;
                IsContinueButtonEnabled = true;
            }
        }


        public bool ValidateIPv4(string ipString)
        {
            if (ipString.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Length == 4)
            {
                IPAddress address;
                if (IPAddress.TryParse(ipString, out address))
                {
                    return true;
                }
                else
                    return false;
            }
            return false;
        }
    }
}
