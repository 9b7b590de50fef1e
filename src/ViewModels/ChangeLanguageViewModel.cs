/*
 * Offers a fixed set of Windows locale IDs as selectable languages and applies the one the user
 * picks. GetInfo turns each ID in SupportedLangs into a SystemInfo carrying the ID, an English
 * country name and an English language name, and the view binds LanguageDetailsList to show them.
 * OK with a selection sets the application's flow direction, then ChangeLanguage swaps the
 * resource dictionary, refreshes the global language code, closes every chooser window, publishes
 * the numeric ID through the event aggregator and refreshes the main window's layout. OK without a
 * selection behaves like Cancel and only closes the chooser windows.
 */
namespace BrivoDor.ViewModels
{
    using Caliburn.Micro;
    using BrivoDor.Common;
    using BrivoDor.Model;
    using BrivoDor.Views;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Input;

    using System;
    using System.Composition;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// ChangeLanguageViewModel
    /// </summary>
    [Export(typeof(ChangeLanguageViewModel))]
    internal class ChangeLanguageViewModel : PropertyChangedBase
    {
        #region Private Members

        /// <summary>
        /// Backing field for the user's pick; it stays null until a row is selected, and OKBtn
        /// treats null as a cancel.
        /// </summary>
        private SystemInfo _languagedetail;

        private ICommand _okcommand;

        private static Mutex _mutex = null;

        private const String MUTEX_NAME = "UDU";

        private ICommand _Cancel;

        private readonly IEventAggregator _eventAggregator = null;

        #endregion

        #region Public Properties

        /// <summary>
        /// Collection of Language
        /// </summary>
        public ObservableCollection<SystemInfo> LanguageDetailsList { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// ChangeLanguageViewModel
        /// </summary>
        public ChangeLanguageViewModel(IEventAggregator eventAggregator)
        {
            // Field initializers such as SupportedLangs run before any constructor body, so
            // GetInfo can read that array here.
            _eventAggregator = eventAggregator;
            LanguageDetailsList = GetInfo();
        }

        /// <summary>
        /// ChangeLanguageViewModel
        /// </summary>
        public ChangeLanguageViewModel()
        {
            LanguageDetailsList = GetInfo();
        }
        #endregion
        #region Private Members

        /// <summary>
        /// Locale IDs offered to the user, in display order; entry i of LanguageDetailsList comes
        /// from element i. Each ID must name a culture that has a region, because GetInfo builds a
        /// RegionInfo from its name.
        /// </summary>
        private int[] SupportedLangs = new[]
    {
    1033, 1025, 1028, 1029, 1030, 1031, 1032, 1034, 1035, 1036, 1037,
    1038, 1040, 1041, 1042, 1043, 1044, 1045, 1046, 1049, 1053, 1054,
    1055, 1057, 2052
    };
        #endregion

        #region Public Properties

        /// <summary>
        /// Language Detail
        /// </summary>
        public SystemInfo LanguageDetail
        {
            get { return _languagedetail; }
            set
            {
                _languagedetail = value;
                NotifyOfPropertyChange(() => LanguageDetail);
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// OK button Event
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                if (_okcommand == null)
                {
                    // Created once on first read, so every binding gets the same instance; the
                    // command parameter is ignored.
                    _okcommand = new RelayCommand(param => OKBtn());
                }
                return _okcommand;
            }
        }

        /// <summary>
        /// Cancel button event
        /// </summary>
        public ICommand Cancel
        {
            get
            {
                if (_Cancel == null)
                {
                    _Cancel = new RelayCommand(param => CancelBtn());
                }
                return _Cancel;
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Close the Windows
        /// </summary>
        private void CancelBtn()
        {
            // Closes every open ChangeLanguageView, not just the one bound to this instance.
            foreach (ChangeLanguageView window in Application.Current.Windows.OfType<ChangeLanguageView>())
            {
                window.Close();
            }
        }

        /// <summary>
        /// Invokes on OK button click
        /// </summary>
        private void OKBtn()
        {
            if (LanguageDetail != null)
            {
                string langId = LanguageDetail.LangId;
                // Only these two IDs switch the app to right-to-left; any other ID, including one
                // added to SupportedLangs later, resets it to left-to-right.
                if (langId == "1037" || langId == "1025")
                {
                     ((App)Application.Current).FlowDirection = FlowDirection.RightToLeft;
                   
                }
                else
                {
                     ((App)Application.Current).FlowDirection = FlowDirection.LeftToRight;
                   
                }
                ChangeLanguage(langId);
            }

            else
                CancelBtn();
        }

        /// <summary>
        /// funtion to Change Language of the Module
        /// </summary>
        /// <param name="iLanguageID"></param>
        public void ChangeLanguage(string iLanguageID)
        {
            // int.Parse throws on a non-numeric string; IDs produced by GetInfo are numeric
            // because they come from SupportedLangs via ToString.
            int languageID = int.Parse(iLanguageID);
            LocalizationSupportHelper.SetLanguageResourceDictionary(languageID);
             // Runs after the dictionary swap, so the language code is looked up once the newly
             // selected language has been set.
             GlobalDataHandler.LanguageCode = GlobalMethodHandler.GetStringFromID("HPDU_LANG_CODE");

            foreach (ChangeLanguageView window in Application.Current.Windows.OfType<ChangeLanguageView>())
            {
                window.Close();
            }
            // The message is a plain int, so it reaches aggregator subscribers that handle int; it
            // is sent after the chooser windows have closed.
            _eventAggregator.PublishOnUIThread(languageID);

            Application.Current.MainWindow.UpdateLayout();
        }

        /// <summary>
        /// Get the Installed languages
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<SystemInfo> GetInfo()
        {
            ObservableCollection<SystemInfo> CultureInformation = new ObservableCollection<SystemInfo>();

            int i;
            for (i = 0; i < SupportedLangs.Length; i++)
            {
                SystemInfo systemInfo = new SystemInfo();
                // GetCultureInfo returns a cached read-only culture, and constructing a new
                // CultureInfo with useUserOverride set to false uses the culture's default
                // settings instead of the user's overrides.
                CultureInfo origculture = CultureInfo.GetCultureInfo(SupportedLangs[i]);
                CultureInfo culture = new CultureInfo(origculture.Name, false);
                RegionInfo region = new RegionInfo(culture.Name);
                systemInfo.LangId = SupportedLangs[i].ToString();

                // The zh-TW region takes its display name from the string resources; every other
                // region uses RegionInfo.EnglishName.
                if (region.Name.Equals("zh-TW"))
                {
                    systemInfo.CountryName = GlobalMethodHandler.GetStringFromID("HPDU_TAIWAN_REGION_NAME");
                }
                else
                {
                    systemInfo.CountryName = region.EnglishName;
                }
                // Uses the neutral two-letter culture so the language name has no region suffix in
                // parentheses.
                systemInfo.LanguageName = new CultureInfo(origculture.TwoLetterISOLanguageName).EnglishName;
                CultureInformation.Add(systemInfo);
            }
            return CultureInformation;
        }      

        #endregion
    }

}
