using BrivoDor.Common;
using BrivoDor.Framework;
using BrivoDor.Model;
using BrivoDor.View;
using Microsoft.Win32;
using NLog;
using System;
using System.Globalization;
using System.Management;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.ServiceProcess;
using System.Threading;
using System.Windows;
using static NLog.LogManager;

namespace BrivoDor
{
  /// <summary>
  /// Interaction logic for App.xaml
  /// </summary>
  public partial class App : Application
  {
    private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    private StartupCheckManager _startupManager;
    private string _caption;
    public FlowDirection FlowDirection { get; set; }
    public string HPCaption { get; set; }
    private bool _appStarted = false;

    /// <summary>
    /// Constructor
    /// </summary>
    public App()
    {
      try
      {
        // Handle further initialization after initialized
        this.Startup += (App_Startup);
        // Runs after App_Startup, so the strings are loaded before the shell is built. On the first
        // run of an administrator (no data consent stored yet) the consent window comes instead; its
        // choice restarts the program. A standard user, who cannot store the choice, gets the shell,
        // which shows NonAdmin.
        this.Startup += (sender, e) =>
        {
          if (_appStarted || !GlobalMethodHandler.IsUserAdministrator())
          {
            new AppBootstrapper().Run();
          }
          else
          {
            new Caliburn.Micro.WindowManager().ShowWindow(new ViewModels.UserOptInViewModel());
          }
        };
        this.Exit += (App_Exit);

        // Taken from the UI culture when the app is built. On Windows 7, App_Startup may override
        // it from the thread culture.
        this.FlowDirection = (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft) ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;

        logger.Log(LogLevel.Info, "Logging , FlowDirection: {0}", this.FlowDirection);

        if (this.FlowDirection == FlowDirection.RightToLeft)
        {
          logger.Log(LogLevel.Info, "Logging , Text is RightToLeft align.");
        }

        logger.Log(LogLevel.Info, "Logging , Text is LeftToRight align.");

        // The single-instance check runs before the startup checks. Resources are set before the
        // message text is looked up, and a second copy ends with exit code -1.
        if (ApplicationMutex.IsMultipleInstaceRunning())
        {
          LocalizationSupportHelper.SetLanguageResourceDictionary(0);
          logger.Log(LogLevel.Info, "Logging , Already running application instance is running.");

          GlobalMethodHandler.PSDRMessageBox(GlobalMethodHandler.GetStringFromID("HPDU_ANOTHER_INSTANE_RUN"),
            MessageBoxButton.OK, MessageBoxImage.None);
          Environment.Exit(-1);
        }

        _startupManager = new StartupCheckManager(); //performs the initial open checks
        _appStarted = _startupManager.PerformStartupCheck();
      }
      catch (Exception e)
      {
        logger.Log(LogLevel.Error, "Exception in App occurred: {0}", e.Message);
      }



    }

    /// <summary>
    /// Does the Exit Event 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void App_Exit(object sender, ExitEventArgs e)
    {
      DataUploader.Instance.ShutdownPepto();
    }


    /// <summary>
    /// App startup function that does the initial settings
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void App_Startup(object sender, StartupEventArgs e)
    {
      try
      {
        // The default dictionary is loaded first. On Windows 7 it is replaced by the dictionary
        // for the culture's LCID.
        LocalizationSupportHelper.SetLanguageResourceDictionary(0);

        int lcid = Thread.CurrentThread.CurrentCulture.LCID;
        SystemInfo objSystemInfo = new SystemInfo();
        //Setting for FlowDirection only for arabic and hebrew for Windows 7 OS.
        if (objSystemInfo.GetOSVersion().Contains("Win7"))
        {
          // 1037 is Hebrew (he-IL) and 1025 is Arabic (ar-SA). These are the only right-to-left
          // cases on Windows 7.
          if (lcid == 1037 || lcid == 1025)
          {
            ((App)Application.Current).FlowDirection = FlowDirection.RightToLeft;
          }
          else
          {
            ((App)Application.Current).FlowDirection = FlowDirection.LeftToRight;
          }

          LocalizationSupportHelper.SetLanguageResourceDictionary(lcid);
        }
        GlobalDataHandler.CountryCode = objSystemInfo.TwoLetterRegionName;
        // Must be set before FontFamilyNotSuppored runs, because that method reads LanguageCode.
        GlobalDataHandler.LanguageCode = GlobalMethodHandler.GetStringFromID("HPDU_LANG_CODE");

        logger.Log(LogLevel.Info, @"Logging , LanguageCode={0}, CountryCode={1}",
                          GlobalDataHandler.LanguageCode, GlobalDataHandler.CountryCode);

        _caption = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_CAPTION_1");
        // The placeholder is removed, so a caption "Diagnostics %1" becomes "Diagnostics "
        // followed by the version constant.
        HPCaption = _caption.Replace("%1", "") + Constants.HPSAPS_VERSION;

        if (FontFamilyNotSuppored())
        {
          logger.Log(LogLevel.Info, "Logging , Special case handling for Arabic or Hebrew with Win10 OS.");

          String executiongPath = AppDomain.CurrentDomain.BaseDirectory;

          ResourceDictionary currentThemeDict = Application.Current.Resources;


          ResourceDictionary updatedDict = new ResourceDictionary();
          updatedDict.Source = new Uri("/Resources/Styles/SpecialCaseControls.xaml", UriKind.Relative);

          // Only the first merged dictionary whose source contains "Controls.xaml" is replaced. If
          // none matches, the styles stay as they were.
          for (int i = 0; i < currentThemeDict.MergedDictionaries.Count; i++)
          {
            if (currentThemeDict.MergedDictionaries[i].Source.OriginalString.Contains("Controls.xaml"))
            {
              logger.Log(LogLevel.Info, "Logging , Special case style applied.");
              currentThemeDict.MergedDictionaries[i] = updatedDict;
              break;
            }
          }
        }

        GlobalDataHandler.DotnetVersion = GlobalMethodHandler.GetDontNetVersion();
      }
      catch (Exception ex)
      {
        logger.Log(LogLevel.Error, "Exception in App_Startup occurred: {0}", ex.Message);

      }
    }

    /// <summary>
    /// To check if the Font Family is not applicable for applying special case font style
    /// </summary>
    /// <returns>Returns true if the OS is Windows 10 and language : Arabic or Hebrew.</returns>
    public bool FontFamilyNotSuppored()
    {
      SystemInfo objSystemInfo = new SystemInfo();

      // Lower-cased so "AR" and "ar" match. An unset code gives an empty name and a false result.
      string LanguageName = (string.IsNullOrEmpty(GlobalDataHandler.LanguageCode)) ? string.Empty : GlobalDataHandler.LanguageCode.ToLower();
      // The last three characters of both strings are dropped, so versions that differ only there
      // compare equal.
      string win10OS_Version = Constants.OS_VERSION_WIN10_64.Remove(Constants.OS_VERSION_WIN10_64.Length - 3);
      string OSVersion = objSystemInfo.GetOSVersion();
      OSVersion = OSVersion.Remove(OSVersion.Length - 3);

      logger.Log(LogLevel.Info, "Logging , LanguageName={0}, OSVersion={1}", LanguageName, OSVersion);

      return OSVersion.Equals(win10OS_Version) && (LanguageName == "ar" || LanguageName == "he");
    }
  }

}
