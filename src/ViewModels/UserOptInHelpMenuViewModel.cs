/*
 * Backs a help-menu consent window: the constructor sets the text direction from the command-line
 * language and splits the localized consent message around its "%1" marker into two bound strings.
 * OnViewLoaded copies the stored upload setting from HKEY_LOCAL_MACHINE into GlobalDataHandler.
 * The decline handler reads the bAcceptAllData flag set there, so the view must load before its
 * buttons are used. The accept and decline handlers rewrite that registry value and the upload
 * flag, and every button handler ends by closing all open UserOptInHelpMenuView windows.
 */
using BrivoDor.Common;
using BrivoDor.Model;
using BrivoDor.Views;
using Microsoft.Win32;
using NLog;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    internal class UserOptInHelpMenuViewModel : Caliburn.Micro.Screen
    {
        private static NLog.Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Each command field is filled by its property on first read and then reused.
        /// </summary>
        private ICommand _submitcommandmoreinformation;
        private ICommand _submitclosecommand;
        private ICommand _submitcommandaccept;
        private ICommand _submitcommanddecline;
        /// <summary>
        /// Text before and after the first %1 in the consent message; both stay null when the
        /// message lookup comes back empty.
        /// </summary>
        private string _HPConsent;
        private string _HPConsentSplitString;
        public UserOptInHelpMenuViewModel()
        {
            try
            {               
                // With no language ID on the command line, the application's flow direction is
                // left as it was.
                if (!string.IsNullOrEmpty(Common.CommandLine.langId))
                {
                    //Hebrew and Arabic
                    if (Common.CommandLine.langId == "1037" || Common.CommandLine.langId == "1025")
                    {
                        var currentApp = (App)Application.Current;
                        currentApp.FlowDirection = FlowDirection.RightToLeft;
                    }
                    else
                    {
                        var currentApp = (App)Application.Current;
                        currentApp.FlowDirection = FlowDirection.LeftToRight;
                    }
                }

                string strHPConsent = string.Empty;
                // The lookup uses whichever language dictionary is active; an empty result ends
                // the constructor with both text properties unset.
                strHPConsent = GlobalMethodHandler.GetStringFromID("HPDU_OPT_IN_MESSAGE5");
                if (string.Empty == strHPConsent)
                {
                    return;
                }

                // Split keeps empty pieces, so "A %1 B" gives "A " and " B". A message without %1
                // gives one piece, and reading strMsg[1] then throws into the catch with only
                // HPConsent set.
                string[] strMsg = strHPConsent.Split(new string[] { "%1" }, StringSplitOptions.None);
                if (strMsg != null)
                {
                    HPConsent = strMsg[0];
                    HPConsentSplitString = strMsg[1];
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, and the view model is still constructed.
                logger.Log(LogLevel.Error, "Exception in UserOptInHelpMenuViewModel occurred: {0}", ex.Message);
            }
        }

        /// <summary>
        /// The setter skips equal values and raises no change notification, so the view shows only
        /// values set before it binds.
        /// </summary>
        public string HPConsent
        {
            get
            {
                return _HPConsent;
            }
            set
            {
                if (_HPConsent != value)
                    _HPConsent = value;
            }
        }

        public string HPConsentSplitString
        {
            get
            {
                return _HPConsentSplitString;
            }
            set
            {
                if (_HPConsentSplitString != value)
                    _HPConsentSplitString = value;
            }
        }
        public ICommand SubmitCommandMoreInforamtion
        {
            get
            {
                if (_submitcommandmoreinformation == null)
                    _submitcommandmoreinformation = new RelayCommand(param => this.SubmitMore(), null);
                return _submitcommandmoreinformation;
            }
        }
        /// <summary>
        /// This method is for launching more information window from consent screen
        /// </summary>
        private void SubmitMore()
        {
            // ShowDialog blocks until the information window closes.
            MoreInformationView objMoreInforamtion = new MoreInformationView();
            objMoreInforamtion.ShowDialog();
        }

        public ICommand CloseCommand
        {
            get
            {
                if (_submitclosecommand == null)
                    _submitclosecommand = new RelayCommand(param => this.ExitButton(), null);
                return _submitclosecommand;
            }
        }

        /// <summary>
        /// Closes every open UserOptInHelpMenuView, not only the one bound here, and leaves the
        /// registry untouched.
        /// </summary>
        public void ExitButton()
        {
            foreach (Window window in Application.Current.Windows.OfType<UserOptInHelpMenuView>())
            {
                ((UserOptInHelpMenuView)window).Close();
            }
        }
        public ICommand SubmitCommandAccept
        {
            get
            {
                if (_submitcommandaccept == null)
                    _submitcommandaccept = new RelayCommand(param => this.submitAccept(), null);
                return _submitcommandaccept;
            }
        }
        public ICommand SubmitCommandDecline
        {
            get
            {
                if (_submitcommanddecline == null)
                    _submitcommanddecline = new RelayCommand(param => this.submitDecline(), null);
                return _submitcommanddecline;
            }
        }

        /// <summary>
        /// Writes 0 to the upload setting and clears AllowDataUpload. OnViewLoaded matches neither
        /// 1 nor 2 on a stored 0, so it leaves the global flags as they are on the next load.
        /// </summary>
        private void submitAccept()
        {
           
            try
            {
                // Any exception from the write is ignored, and the windows below are closed
                // anyway.
                GlobalMethodHandler.SetRegistryValue(Registry.LocalMachine, Constants.REGPATH_NAME, Constants.DATA_UPLOAD_SETTINGS, "0", RegistryValueKind.DWord);
                GlobalDataHandler.AllowDataUpload = false;
            }
            catch (Exception )
            {
            }

            foreach (Window window in Application.Current.Windows.OfType<UserOptInHelpMenuView>())
            {
                ((UserOptInHelpMenuView)window).Close();
            }
        }

        /// <summary>
        /// Acts only when a setting exists and is not 0. It writes 1 if bAcceptAllData is set and 2
        /// otherwise, then sets AllowDataUpload. Example: a stored 2 leaves bAcceptAllData false
        /// after OnViewLoaded, so 2 is written back; a stored 0 or a missing value changes nothing.
        /// </summary>
        private void submitDecline()
        {
                       
            try
            {
                RegistryKey key = Registry.LocalMachine;
                object value = GlobalMethodHandler.GetRegValue(key, Constants.REGPATH_NAME, Constants.DATA_UPLOAD_SETTINGS);
                if ((value != null) && (value.ToString() != "0"))
                {                    
                    if (GlobalDataHandler.bAcceptAllData)
                    {
                        GlobalMethodHandler.SetRegistryValue(key, Constants.REGPATH_NAME, Constants.DATA_UPLOAD_SETTINGS, "1", RegistryValueKind.DWord);
                    }
                    else
                    {
                        GlobalMethodHandler.SetRegistryValue(key, Constants.REGPATH_NAME, Constants.DATA_UPLOAD_SETTINGS, "2", RegistryValueKind.DWord);
                    }

                    GlobalDataHandler.AllowDataUpload = true;
                }
            }
            catch (Exception )
            {
            }

            foreach (Window window in Application.Current.Windows.OfType<UserOptInHelpMenuView>())
            {
                ((UserOptInHelpMenuView)window).Close();
            }
        }
        /// <summary>
        /// Records the screen display, then maps the stored DWORD: 1 sets both AllowDataUpload and
        /// bAcceptAllData, 2 sets AllowDataUpload and clears bAcceptAllData, and any other number
        /// leaves both unchanged.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("UserOptInHelpMenuView", null);
            try
            {
                int intDataUploadValue = 0;
                object value = GlobalMethodHandler.GetRegValue(Registry.LocalMachine, Constants.REGPATH_NAME, Constants.DATA_UPLOAD_SETTINGS);
                if (value != null)
                {
                    // int.Parse throws on non-numeric text; the catch absorbs it and the globals
                    // stay as they were.
                    intDataUploadValue = int.Parse(value.ToString());
                    if (intDataUploadValue == 1)
                    {
                        GlobalDataHandler.AllowDataUpload = true;
                        GlobalDataHandler.bAcceptAllData = true;
                    }
                    else if (intDataUploadValue == 2)
                    {
                        GlobalDataHandler.AllowDataUpload = true;
                        GlobalDataHandler.bAcceptAllData = false;
                    }
                }
            }
            catch (Exception )
            {
            }
        }
    }
}
