/*
 * Presents the PC's currently connected wireless profile and the friendly name of the device
 * already chosen elsewhere in the app. The constructor does all the loading. It gets the profile
 * list from WirelessNetworkManager.PopulateWirelessNetworks and keeps, as NetworkDetail, the
 * profile whose IsConnected text equals the localized yes string. It then copies the device from
 * the SelectedDeviceManager singleton. Each property setter raises PropertyChanged through
 * NotifyPropertyChanged so bindings refresh, and CloseCommand shuts the window by searching the
 * application's open windows.
 */
using BrivoDor.Common;
using BrivoDor.Messages;
using BrivoDor.Model;
using System.ComponentModel;
using System.Composition;
using System.Linq;
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using System.Windows.Input;
using System.Windows;
using BrivoDor.Views;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using BrivoDor.Model.Contracts;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// Registers this view model with the System.Composition container under its own concrete type,
    /// so importers ask for WirelessInfoViewModel itself rather than an interface.
    /// </summary>
    [Export(typeof(WirelessInfoViewModel))]
    internal class WirelessInfoViewModel : Screen, INotifyPropertyChanged
    {
        #region Private Fields

        ICommand _submitclosecommand;
        private bool _isShowPasswordchecked;
        private bool _showPwdInNwSettings;
        private string _networkPassword;

        /// <summary>
        /// Backing field for wirelessnetworkCollection; it is public, so writing it directly skips
        /// the change notification that the property setter raises.
        /// </summary>
        public ObservableCollection<WirelessNetworkManager> _wirelessnetworkCollection;
        public ObservableCollection<WirelessNetworkManager> _wirelesssettingCollection;
        private ObservableCollection<WirelessNetworkManager> _wirelessnetworkSettingOriginalList;
        private WirelessNetworkManager _NetworkDetail;
        private IDevice _device;
        private string _friendlyname;
        #endregion Private Fields


        #region Constructor
        /// <summary>
        /// The data is read once, at construction; nothing in this class refreshes it afterwards.
        /// </summary>
        public WirelessInfoViewModel()
        {           
                WirelessNetworkManager _WirelessNetwork = new WirelessNetworkManager();

                wirelessnetworkCollection = _WirelessNetwork.PopulateWirelessNetworks(false);

                // IsConnected is text, so it is compared with the localized "yes" resource rather
                // than a bool. If no profile matches, NetworkDetail stays null; if several match,
                // the last one in the list wins.
                foreach (var profile in wirelessnetworkCollection)
                {
                    if (profile.IsConnected == GlobalMethodHandler.GetStringFromID("HPDU_ADV_INFO_YES"))
                    {
                        NetworkDetail = profile;
                    }
                }

            SelectedDevice = SelectedDeviceManager.Instance.SelectedDevice;
            // With no device selected, FriendlyName is left null.
            if(SelectedDevice != null)
            {
                FriendlyName = SelectedDevice.FriendlyName;
            }

           
        }

        #endregion Constructor


        #region Public Properties

        public IDevice SelectedDevice
        {
            get
            {
                return _device;
            }
            set
            {
                _device = value;
                NotifyPropertyChanged("SelectedDevice");
            }
        }

        public string FriendlyName
        {
            get
            {
                return _friendlyname;
            }
            set
            {
                _friendlyname = value;
                NotifyPropertyChanged("FriendlyName");
            }
        }

        public ObservableCollection<WirelessNetworkManager> wirelessnetworkCollection
        {
            get
            {
                return _wirelessnetworkCollection;
            }
            set
            {
                _wirelessnetworkCollection = value;
                NotifyPropertyChanged("wirelessnetworkCollection");
            }
        }

        #endregion Public Properties

        #region INotifyPropertyChanged Interface Support

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged Interface Support


        #region Commands



        #region Close Command
        /// <summary>
        /// Close Command.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                // The command is created on first read and cached in _submitclosecommand, so every
                // binding receives the same instance.
                return _submitclosecommand ?? (_submitclosecommand = new RelayCommand(param => this.ExitButton(), null));
            }
        }

        #endregion // Close Command

        public WirelessNetworkManager NetworkDetail
        {
            get
            {
                return _NetworkDetail;
            }
            set
            {
                _NetworkDetail = value;
                NotifyPropertyChanged("NetworkDetail");
            }
        }

       
        #endregion // Commands


        #region Private Methods


        /// <summary>
        /// Raises Property Changed event.
        /// </summary>
        /// <param name="info"></param>
        protected void NotifyPropertyChanged(string info)
        {
            // Checked so that raising the event with no subscribers does not invoke a null
            // delegate.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }


        void WirelessNetworkCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("wirelessnetworkCollection");
        }

        /// <summary>
        /// Hides the window.
        /// </summary>
        private void ExitButton()
        {
            // Closes every open WirelessInfoView in the application, not only the one bound to
            // this instance.
            foreach (var wifiprofileInfoWindow in Application.Current.Windows.OfType<WirelessInfoView>())
            {
                var window = (WirelessInfoView)wifiprofileInfoWindow;
                window.Close();
            }
        }
        #endregion // Private Methods

    }
}
