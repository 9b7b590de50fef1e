/*
 * Drives the first-run consent window. The constructor picks a language resource dictionary and
 * text direction, either from the command-line language ID or by matching the thread culture LCID
 * against SupportedLangs. It then loads the consent message and splits it around "%1", retrying in
 * dictionary 0 when the text is empty. Accept and Decline store the choice as a DWORD under
 * HKEY_LOCAL_MACHINE together with the file version, set bAcceptAllData, close every UserOptInView
 * window and restart the application. The remaining methods find an executable path from the
 * grandparent process through WMI, falling back to a fixed folder under Program Files.
 */
using BrivoDor.Views;
using BrivoDor.Model;
using BrivoDor.Common;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.IO;
using Microsoft.Win32;
using NLog;
using System.Diagnostics;
using System.Threading;
using System.Management;

namespace BrivoDor.ViewModels
{
    internal class UserOptInViewModel : Caliburn.Micro.Screen
    {
        /// <summary>
        /// Relative folder that GetWebPackPathToLaunch joins to the Program Files path and
        /// _webpackName.
        /// </summary>
        private static string _webpackInstallPath = @"IXVEVO\Diagnostics\PSDR";
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Hive used for every registry write made by the two consent handlers.
        /// </summary>
        RegistryKey key = Registry.LocalMachine;
        private ICommand _submitcommandmoreinformation;
        private ICommand _submitcommandaccept;
        private ICommand _sbmitcommanddecline;
        private ICommand _submitclosecommand;
        private const string _webpackName = "HPPSdr.exe";
        private string _HPConsent;
        private string _HPConsentSplitString;
        /// <summary>
        /// Fixed name that the consent handlers pass to TrackButtonClick.
        /// </summary>
        public override string DisplayName
        {
            get { return "UserOptInView"; }

        }
        /// <summary>
        /// LCIDs searched when no language ID is passed. A match other than en-US loads that LCID's
        /// own dictionary; anything else loads dictionary 0.
        /// </summary>
        private int[] SupportedLangs = { 0x0409,    // en-US, 1033
                                         0x0401,    // ar-SA, Arabic - Saudi Arabia, 1025
                                         0x0404,    // zh-TW, Chinese Traditional, 1028
                                         0x0405,    // cs-CZ, Czech, 1029
                                         0x0406,    // da-DK, Danish, 1030
                                         0x0407,    // de-DE, German, 1031
                                         0x0408,    // el-GR, Greek, 1032
                                         0x040A,    // es-ES, Spanish, 1034
                                         0x040B,    // fi-FI, Finnish, 1035
                                         0x040C,    // fr-FR, French, 1036
                                         0x040D,    // he-IL, Hebrew, 1037
                                         0x040E,    // hu-HU, Hungarian, 1038
                                         0x0410,    // it-IT, Italian, 1040
                                         0x0411,    // ja-JP, Japanese, 1041
                                         0x0412,    // ko-KR, Korean, 1042
                                         0x0413,    // nl-NL, Dutch, 1043
                                         0x0414,    // nb-NO, Norwegian Bokmål, 1044
                                         0x0415,    // pl-PL, Polish, 1045
                                         0x0416,    // pt-BR, Portuguese Brazil, 1046
                                         0x0419,    // ru-RU, Russian, 1049
                                         0x041D,    // sv-SE, Swedish, 1053
                                         0x041E,    // th-TH, Thai, 1054
                                         0x041F,    // tr-TR, Turkish, 1055
                                         0x0421,    // id-ID, Indonesian, 1057
                                         0x0804};   // zh-CN, Chinese Simplified, 2052

        public UserOptInViewModel()
        {
            try
            {
                // A command-line ID takes precedence over the thread culture. It must parse as an
                // int, or int.Parse throws and the catch skips the rest of the constructor,
                // including the message lookup.
                if (!string.IsNullOrEmpty(Common.CommandLine.langId))
                {
                    // 1037 and 1025 are the decimal forms of 0x040D and 0x0401 in SupportedLangs,
                    // the same pair checked for right-to-left on the culture path.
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

                    LocalizationSupportHelper.SetLanguageResourceDictionary(int.Parse(Common.CommandLine.langId));
                    // On the first run this window comes before any other, so there is no main window yet.
                    Application.Current.MainWindow?.UpdateLayout();
                }
                else
                {
                    logger.Log(LogLevel.Info, "Logging , CurrentCulture LCID={0}",
                        System.Threading.Thread.CurrentThread.CurrentCulture.LCID);
                    bool textFound = false;
                    int l;
                    // Linear scan of the table; textFound records whether the current culture
                    // appears in it.
                    for (l = 0; l < SupportedLangs.Length; l++)
                    {
                        if (SupportedLangs[l] == System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
                        {
                            logger.Log(LogLevel.Info, " matching found LCID : {0}",
                                System.Threading.Thread.CurrentThread.CurrentCulture.LCID);
                            textFound = true;
                            break;
                        }
                    }

                    // An unknown culture and en-US both load dictionary 0, and this branch does
                    // not set the flow direction. Example: culture 1031 is found and is not
                    // 0x0409, so it gets left-to-right and dictionary 1031. An LCID absent from
                    // the table gets dictionary 0.
                    if (textFound == false || (0x0409 == System.Threading.Thread.CurrentThread.CurrentCulture.LCID))
                    {
                        LocalizationSupportHelper.SetLanguageResourceDictionary(0);
                        logger.Log(LogLevel.Info, "Not matching, setting to English");
                    }
                    else
                    {  //Hebrew and Arabic
                        if (System.Threading.Thread.CurrentThread.CurrentCulture.LCID == 0x040D ||
                            System.Threading.Thread.CurrentThread.CurrentCulture.LCID == 0x0401)
                        {
                            var currentApp = (App)Application.Current;
                            currentApp.FlowDirection = FlowDirection.RightToLeft;
                        }
                        else
                        {
                            var currentApp = (App)Application.Current;
                            currentApp.FlowDirection = FlowDirection.LeftToRight;
                        }
                        LocalizationSupportHelper.SetLanguageResourceDictionary(System.Threading.Thread.CurrentThread.CurrentCulture.LCID);
                    }
                }
                // Runs only after a language is chosen; an exception earlier in the constructor
                // skips it.
                GlobalMethodHandler.TrackScreenDiaplayed("UserOptInView", null);
                string strHPConsent = string.Empty;
                strHPConsent = GlobalMethodHandler.GetStringFromID("HPDU_OPT_IN_MESSAGE5");
                logger.Log(LogLevel.Info, "strMsg: {0}", strHPConsent);
                // An empty result means the chosen dictionary lacks this ID, so dictionary 0 is
                // loaded and the lookup retried. This switches the language of the whole window,
                // not just this message. If the text is still empty, both text properties stay
                // null.
                if (string.Empty == strHPConsent)
                {
                    LocalizationSupportHelper.SetLanguageResourceDictionary(0);
                    strHPConsent = GlobalMethodHandler.GetStringFromID("HPDU_OPT_IN_MESSAGE5");
                    if (string.Empty == strHPConsent)
                    {
                        return;
                    }
                }

                // The text before the first %1 goes to HPConsent and the next piece to
                // HPConsentSplitString; pieces after a second %1 are dropped. A message without %1
                // gives one piece, and reading strMsg[1] throws into the catch with only HPConsent
                // set.
                string[] strMsg = strHPConsent.Split(new string[] { "%1" }, StringSplitOptions.None);
                if (strMsg != null)
                {
                    HPConsent = strMsg[0];
                    HPConsentSplitString = strMsg[1];
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, "Exception in UserOptInViewModel occurred: {0}", ex.Message);
            }
        }
        /// <summary>
        /// The setters skip equal values and send no change notification, so values must be in
        /// place before the view binds.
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
        /// <summary>
        /// Built on first read and cached in its field, so the view binds to one instance.
        /// </summary>
        public ICommand SubmitCommandAccept
        {
            get
            {
                if (_submitcommandaccept == null)
                    _submitcommandaccept = new RelayCommand(param => this.SubmitAccept(), null);
                return _submitcommandaccept;
            }
        }

        public ICommand SubmitCommandDecline
        {
            get
            {
                if (_sbmitcommanddecline == null)
                    _sbmitcommanddecline = new RelayCommand(param => this.SubmitDecline(), null);
                return _sbmitcommanddecline;
            }
        }
        /// <summary>
        /// Stores 2 and clears bAcceptAllData. SubmitAccept below differs only in storing 1 and
        /// setting the flag, and neither handler changes AllowDataUpload.
        /// </summary>
        private void SubmitDecline()
        {
            BrivoDor.Common.GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Privacy Consent Decline", null);
            GlobalDataHandler.bAcceptAllData = false;
            GlobalMethodHandler.SetRegistryValue(key, Constants.REGPATH_NAME, Constants.DATA_UPLOAD_SETTINGS, "2", RegistryValueKind.DWord);
            // The current file version is stored next to the choice under PSDR_VERSION.
            GlobalMethodHandler.SetRegistryValue(key, Constants.REGPATH_NAME, Constants.PSDR_VERSION, GlobalMethodHandler.GetFileVersionData(), RegistryValueKind.String);
            foreach (Window window in Application.Current.Windows.OfType<UserOptInView>())
            {
                ((UserOptInView)window).Close();
            }

            // DeleteMutex runs before Restart, which shuts this instance down and launches a new
            // one.
            GlobalMethodHandler.DeleteMutex();
            System.Windows.Forms.Application.Restart();                                         
        }
       
        private void SubmitAccept()
        {
            BrivoDor.Common.GlobalMethodHandler.TrackButtonClick(DisplayName + "View", "Privacy Consent Accept", null);
            GlobalDataHandler.bAcceptAllData = true;
            GlobalMethodHandler.SetRegistryValue(key, Constants.REGPATH_NAME, Constants.DATA_UPLOAD_SETTINGS, "1", RegistryValueKind.DWord);
            GlobalMethodHandler.SetRegistryValue(key, Constants.REGPATH_NAME, Constants.PSDR_VERSION, GlobalMethodHandler.GetFileVersionData(), RegistryValueKind.String);
            foreach (Window window in Application.Current.Windows.OfType<UserOptInView>())
            {
                ((UserOptInView)window).Close();
            }

            GlobalMethodHandler.DeleteMutex();
            System.Windows.Forms.Application.Restart();
        }
        /// <summary>
        /// Returns the path of the grandparent process, or the executable under '%PROGRAM_FILES_X86%\IXVEVO\Diagnostics\PSDR'
        /// </summary>
        private string GetWebPackPathToLaunch()
        {
            string path = string.Empty;
            try
            {
                path = GetParentWebPackPath();
                // An empty result from the grandparent lookup, including any failure inside it,
                // selects the install folder instead.
                if (string.IsNullOrEmpty(path))
                {
                    // ProgramFilesX86 is used when that directory exists, otherwise plain Program
                    // Files. The path is built whether or not the file exists there.
                    var programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
                    if (!Directory.Exists(programFiles))
                        programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                    path = Path.Combine(Path.Combine(programFiles, _webpackInstallPath), _webpackName);                    
                }
            }
            catch (Exception ex)
            {
                String sMsg = ex.Message;
            }

            return path;
        }
        /// <summary>
        /// Walks two levels up: the parent of this process, then that process's parent, and returns
        /// the full path of the grandparent's main module. A null from Parent at either step, or a
        /// module that can't be read, lands in the catch and returns the empty string.
        /// </summary>
        private string GetParentWebPackPath()
        {
            string pathParent = string.Empty;
            try
            {
                Process currentProcess = Process.GetCurrentProcess();
                Process parentProcess = UserOptInViewModel.Parent(currentProcess);
                string sPName = parentProcess.ProcessName;
                pathParent = UserOptInViewModel.Parent(parentProcess).MainModule.FileName;
            }
            catch (Exception ex)
            {
                String sMsg = ex.Message;
            }
            return pathParent;
        }
        /// <summary>
        /// Queries WMI's Win32_Process class for the ParentProcessId of the given process and opens
        /// that process. It returns null when the query finds no row or the parent has already
        /// exited, because both cases throw into the catch.
        /// </summary>
        public static Process Parent(Process process)
        {
            Process parentProcess = null;
            try
            {
                int id = process.Id;
                String name = process.ProcessName;
                string wmiQuery = string.Format("SELECT ParentProcessId FROM Win32_Process WHERE ProcessId = {0}", id);
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\CIMV2", wmiQuery);
                var enumerator = searcher.Get().GetEnumerator();
                // With no matching row, reading Current fails, and the catch returns null.
                enumerator.MoveNext();
                // WMI returns the ID as a boxed uint, so it must be unboxed as uint before it is
                // narrowed to int; a direct (int) cast would throw InvalidCastException.
                parentProcess = Process.GetProcessById((int)(uint)enumerator.Current["ParentProcessId"]);
            }
            catch (Exception ex)
            {
                String sMsg = ex.Message;
            }

            return parentProcess;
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
            MoreInformationView objMoreInforamtion = new MoreInformationView();
            // ShowDialog blocks the consent window until the information window closes.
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
        /// Closes every UserOptInView without writing the registry or restarting, so no choice is
        /// stored.
        /// </summary>
        public void ExitButton()
        {
            foreach (Window window in Application.Current.Windows.OfType<UserOptInView>())
            {
                ((UserOptInView)window).Close();
            }
        }
     
    }
}
