/*
 * Backs a modal credential window for the selected device: the user name is fixed and the password
 * comes from PasswordHelper. Submitting stores both with SelectedDeviceManager and then validates
 * them. A failed check shows a retry prompt, which either opens a new credential dialog or closes
 * all open ones. A passing check closes every credential window and opens the cloud service
 * dialog. The constructor reads the selected device and caption once, and property changes are
 * raised through the event declared in this class.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Common.Controls;
using BrivoDor.Model;
using System.Linq;
using Caliburn.Micro;
using BrivoDor.Views;

namespace BrivoDor.ViewModels
{
    internal class DeviceCredentialViewModel : Screen, INotifyPropertyChanged
    {
        #region - Properties -

        private ICommand _submitokcommand;
        private IDevice _device;
        private ICommand _passwordchangecommad;
        private string _password;
        private string _friendlyname;
        private string _Caption;


        /// <summary>
        /// Fixed account name, used both for Username and for the submitted credentials.
        /// </summary>
        private const string USER_NAME = "admin";

        private ICommand _submitclosecommand;
        #endregion


        #region Public Members
        public string Username { get; set; }
        public RelayCommand _keyEnterCommand { get; set; }
        /// <summary>
        /// The notification is raised on every set, even when the value is unchanged.
        /// </summary>
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (value != _password)
                {
                    _password = value;
                }
                NotifyPropertyChanged("Password");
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
        public ICommand SubmitOkCommand
        {
            get
            {
                if (_submitokcommand == null)
                {
                    _submitokcommand = new RelayCommand(param => SubmitOk());
                }
                return _submitokcommand;
            }
        }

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

        public string Caption
        {
            get
            {
                return _Caption;
            }
            set
            {
                if (_Caption != value)
                {
                    _Caption = value;
                }
                NotifyPropertyChanged("Caption");
            }
        }
        public ICommand CloseCommand
        {
            get
            {
                if (_submitclosecommand == null)
                {
                    _submitclosecommand = new RelayCommand(param => ExitButton());
                }
                return _submitclosecommand;
            }
        }
        private void ExitButton()
        {
            {
                // Closes every open DeviceCredentialView, not just the one bound to this view
                // model.
                foreach (var window in Application.Current.Windows.OfType<DeviceCredentialView>())
                {
                    ((DeviceCredentialView)window).Close();
                }
            }
        }
        private void SubmitOk()
        {
            string userName = DeviceCredentialViewModel.USER_NAME;
            // Read from PasswordHelper, not from the Password property, so text held in Password
            // plays no part in submission.
            string password = PasswordHelper.Password;

            SelectedDeviceManager.Instance.SetPasswordAndUserName(userName, password);

            // The values are stored first and then read back by reference, so the check below uses
            // what SelectedDeviceManager holds, which may differ from what was typed.
            SelectedDeviceManager.Instance.GetUserCredentials(ref userName, ref password);
            string modelName = SelectedDevice.ModelName;
            string emptyPasswordErrorText;
            if ((SelectedDeviceManager.Instance.GetCredentialStatus(userName, password)) == false)
            {
                emptyPasswordErrorText = GlobalMethodHandler.GetStringFromID("HPDU_PRINTER_PASSWORD_ERROR_TEXT_1");
             
                string passwordErrorText = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_RETRY");
                string cancelText = GlobalMethodHandler.GetStringFromID("HPDU_FIND_FIX_CANCEL");

                // When Show returns true, a new DeviceCredentialView opens modally while the
                // current windows stay open, and this call blocks until that dialog closes.
                if (MessageView.Show(emptyPasswordErrorText, passwordErrorText, true,cancelText))
                {
                    DeviceCredentialView ViewPrint = new DeviceCredentialView();
                    ViewPrint.ShowDialog();
                }
                else
                {
                    foreach (var window in Application.Current.Windows.OfType<DeviceCredentialView>())
                    {
                        ((DeviceCredentialView)window).Close();
                    }
                }
            }
            else
            {
                // On success the credential windows close first, so they are gone before the cloud
                // service dialog appears.
                foreach (var window in Application.Current.Windows.OfType<DeviceCredentialView>())
                {
                    ((DeviceCredentialView)window).Close();
                }

                // Stores the read-back credentials again before moving on.
                SelectedDeviceManager.Instance.SetPasswordAndUserName(userName, password);

                var windowManager = new WindowManager();
                windowManager.ShowDialog(new CloudServiceViewModel());

            }

        }

        #endregion

        #region - Events -

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String info)
        {
            // Raised only when a handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion


        public DeviceCredentialViewModel()
        {
            Username = USER_NAME;

            SelectedDevice = SelectedDeviceManager.Instance.SelectedDevice;
            

            _Caption = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_CAPTION_1");
            // The caption is the fetched text with every "%1" removed. FriendlyName stays null
            // when no device is selected.
            Caption = _Caption.Replace("%1", "");
            if (SelectedDevice != null)
            {
                FriendlyName = "Printer Selected:"+SelectedDevice.FriendlyName;             
            }
        }
        /// <summary>
        /// Deactivation does no work for this screen.
        /// </summary>
        protected override void OnDeactivate(bool close)
        {
        }
        protected override void OnViewLoaded(Object view)
        {
            base.OnViewLoaded(view);

            GlobalMethodHandler.TrackScreenDiaplayed("DeviceCredentialView", null);
        }
    }
}
