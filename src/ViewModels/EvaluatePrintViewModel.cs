using System;
using System.Collections.ObjectModel;
using System.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using HPDiagnosticCoreLib;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using NLog;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// View model for EvaluatePrintView
    /// </summary>
    [Export(typeof(EvaluatePrintViewModel))]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "ViewModels are not designed for Disposable behavior")]
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed.")]
    public class EvaluatePrintViewModel : Screen
    {
        /// <summary>
        /// Reference to device manager
        /// </summary>
        private IDeviceManager _deviceManager;

        /// <summary>
        /// Manager collecting ink information and opening printer dialogs
        /// </summary>
        private EvaluatePrintManager _evaluatePrintManager;
        
        /// <summary>
        /// Gets or sets gridwidth
        /// </summary>
        private int gridWidth;

        /// <summary>
        /// Gets or sets _inkLevelInfoImage
        /// </summary>
        private string _inkLevelInfoImage;

        /// <summary>
        /// Gets or sets Catridge information message
        /// </summary>
        private string _inkMessage;

        /// <summary>
        /// Gets or sets Non Hp catridge
        /// </summary>
        private bool _nonHPCatridge = false;

        /// <summary>
        /// Gets or sets unknown catridge
        /// </summary>
        private bool _unknownCatridge = false;

        /// <summary>
        /// Gets or sets Replace Status
        /// </summary>
        private bool _replaceStatus = false;

        /// <summary>
        /// Gets or sets catridge status information
        /// </summary>
        private string _catridgeStatus;

        /// <summary>
        /// private boolean vaiable for Laserjet check
        /// </summary>
        private bool _isLaserjet = false;

        /// <summary>
        /// Gets or sets header for second column of info view
        /// </summary>
        private string _inkLevelHeader;

        /// <summary>
        /// Header string to be shown for non-genuine ink 
        /// </summary>
        private string _genuineInkHeader;

        /// <summary>
        /// Show Wait dialog
        /// </summary>
        private bool _showWaitDialog = false;

        /// <summary>
        /// Gets or sets if test is completed
        /// </summary>
        private bool _IsCompleted;

        /// <summary>
        /// Gets or sets button caption. Different for Inkjet and Laserjet
        /// </summary>
        private string _ButtonCaption;

        /// <summary>
        /// Gets or sets replace catridge statement
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string", Justification = "Reviewed.")]
        private string _catridgeReplace;

        /// <summary>
        /// Gets or sets collection of InkRectItem
        /// </summary>
        public ObservableCollection<InkRectItem> InkRectItems { get; set; }

        /// <summary>
        /// Can allow to show the Printerproperties dialog
        /// </summary>
        private bool _canShowPropertydialog = true;

        /// <summary>
        /// Initializes a new instance of the EvaluatePrintViewModel class
        /// </summary>
        /// <param name="deviceManager">device manager instance</param>
        public EvaluatePrintViewModel(IDeviceManager deviceManager)
        {
            #region ArgCheck
            #endregion
            this._deviceManager = deviceManager;

            this.CatridgeStatus = string.Empty;
            this.InkMessage = string.Empty;
            // The wait dialog is shown from construction and is cleared only by OnViewLoaded, once
            // ink data has been fetched and every field is filled.
            this.ShowWaitDialog = true;

            this._evaluatePrintManager = new EvaluatePrintManager();
            this.NextCommand = new RelayCommand((param) => { this.Next(); });
            this.ChangePrintersQualityLevelCommand = new RelayCommand((param) => { this.ChangePrintersQualityLevel(); });
            this.TroubleshootCommand = new RelayCommand((param) => { this.TroubleShootPrintQuality(); });
            this.CloseCommand = new RelayCommand((param) => { this.CloseView(); });
            this.ReplaceCatridgeCommand = new RelayCommand((param) => { this.ReplaceCatridge(); });
            this.IsCompleted = false;

            // A device must already be selected here. The friendly name is read only once and is
            // not updated if the selection changes later.
            this.SelectedDeviceName = SelectedDeviceManager.Instance.SelectedDevice.FriendlyName;
        }

        /// <summary>
        /// Called when view is loaded
        /// </summary>
        /// <param name="view">View reference</param>
        protected async override void OnViewLoaded(object view)
        {
            #region ArgCheck
            #endregion
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("EvaluatePrintView", null);
           
            HPDiagnosticCoreLib.DeviceType deviceType = SelectedDeviceManager.Instance.SelectedDevice.DeviceType;
            // The flag is set again on every load, so a properties dialog that did not report
            // success, which leaves the flag false, can be opened again after the view reloads.
            this._canShowPropertydialog = true;
            /////Collecting Ink level information and printer type from device
            await this._evaluatePrintManager.GetInkInfo(deviceType);
            // The list must be taken from the manager after GetInkInfo completes and before
            // PopulateControlValues. FindInkAndCatridgeParameters writes the colour and type
            // labels into these items by index.
            InkRectItems = this._evaluatePrintManager.InkRectItems;
            NotifyOfPropertyChange(() => InkRectItems);
            // IsLaserJet must be set before PopulateControlValues, because every header, caption
            // and message chosen there depends on it.
            if (DeviceType.LaserJet == deviceType || DeviceType.MFPLaserJet == deviceType)
            {
                this.IsLaserJet = true;
            }

            this.IsCompleted = true;
            this.PopulateControlValues();
            // This is cleared last so the wait dialog stays up until all fields are populated.
            this.ShowWaitDialog = false;
        }

        /// <summary>
        /// Opens the link for replacing the catridge
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Method cannot be made Static")]
        private void ReplaceCatridge()
        {
            GlobalMethodHandler.TrackHyperLinkClick("EvaluatePrintView", "ReplaceCatridge");
            HPUberHubLinks hPUberHubLinks = new HPUberHubLinks();
            hPUberHubLinks.InvokeHubLinks(Constants.HP_PageType_0);
        }

        /// <summary>
        /// Show next view
        /// </summary>
        private void Next()
        {
            // The caption decides the flow. It equals the print-again string only for LaserJet
            // devices, set in PopulateControlValues, so those devices set IsPrintAgainClicked and
            // all others set IsNextClickedFromEvaluatePrint. Before loading finishes the caption
            // is null, so the else branch runs.
            if (this.ButtonCaption == GlobalMethodHandler.GetStringFromID("HPDU_PRINT_AGAIN_BUTTON"))
            {
                //// Print in progress flag
                GlobalDataHandler.IsPrintAgainClicked = true; 
            } 
            else
            {
                //// For next flow
                GlobalDataHandler.IsNextClickedFromEvaluatePrint = true;
            }
            this.CloseView();
        }

        /// <summary>
        /// Gets or sets property which are used to show and not show the printer properties dialog.
        /// </summary>
        public bool CanShowPropertydialog
        {
            get
            {
                return _canShowPropertydialog;
            }

            set
            {
                // Unlike the other setters here, this one raises a change notification only when
                // the value actually changes.
                if (value != _canShowPropertydialog)
                {
                    _canShowPropertydialog = value;
                    this.NotifyOfPropertyChange(() => this.CanShowPropertydialog);
                }
            }
        }

        /// <summary>
        /// Gets friendly name of device selected
        /// </summary>
        public string SelectedDeviceName
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Gets a value indicating whether device is inkjet or laserjet
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Reviewed.")]
        public bool IsInkJet
        {
            get
            {
                // This is derived from IsLaserJet and has no setter, so it raises no notification
                // of its own. PopulateControlValues raises it explicitly.
                return !IsLaserJet;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show wait dialog
        /// </summary>
        public bool ShowWaitDialog
        {
            get
            {
                return this._showWaitDialog;
            }

            set
            {
                this._showWaitDialog = value;
                this.NotifyOfPropertyChange(() => this.ShowWaitDialog);
            }
        }

        /// <summary>
        /// Gets a value indicating whether is completed.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                return this._IsCompleted;
            }

            set
            {
                this._IsCompleted = value;
                this.NotifyOfPropertyChange(() => this.IsCompleted);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is laser jet.
        /// </summary>
        public bool IsLaserJet
        {
            get
            {
                return _isLaserjet;
            }

            [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "value", Justification = "Reviewed.")]
            set
            {
                _isLaserjet = value;
                this.NotifyOfPropertyChange(() => this.IsLaserJet);
            }
        }

        /// <summary>
        /// Gets or sets gridwidth
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Reviewed.")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "gridwidth", Justification = "Reviewed.")]
        public int GridWidth
        {
            get
            {
                return gridWidth;
            }

            [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Reviewed.")]
            set
            {
                gridWidth = value;
                this.NotifyOfPropertyChange(() => this.GridWidth);
            }
        }

        /// <summary>
        /// Gets or sets header for second column of info view
        /// </summary>
        public string InkLevelHeader
        {
            get
            {
                return _inkLevelHeader;
            }

            set
            {
                _inkLevelHeader = value;
                this.NotifyOfPropertyChange(() => this.InkLevelHeader);
            }
        }

        /// <summary>
        /// Gets or sets Next Command
        /// </summary>
        public ICommand NextCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Troubleshoot Command
        /// </summary>
        public ICommand TroubleshootCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets ChangePrintersQualityLevel
        /// </summary>
        public ICommand ChangePrintersQualityLevelCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets close command
        /// </summary>
        public ICommand CloseCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets catridge command
        /// </summary>
        public ICommand ReplaceCatridgeCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether Ink level is depleted
        /// </summary>
        public bool InkLevelDepleted
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether Ink catridge is missing
        /// </summary>
        public bool InkMissing
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether catridge is NonHP
        /// </summary>
        public bool NonHPCatridge
        {
            get
            {
                return _nonHPCatridge;
            }

            private set
            {
                _nonHPCatridge = value;
                this.NotifyOfPropertyChange(() => this.NonHPCatridge);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether catridge is Unknown
        /// </summary>
        public bool UnknownCatridge
        {
            get
            {
                return _unknownCatridge;
            }

            private set
            {
                _unknownCatridge = value;
                this.NotifyOfPropertyChange(() => this.UnknownCatridge);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to replace catridge 
        /// </summary>
        public bool ReplaceStatus
        {
            get
            {
                return _replaceStatus;
            }

            private set
            {
                _replaceStatus = value;
                this.NotifyOfPropertyChange(() => this.ReplaceStatus);
            }
        }

        /// <summary>
        /// Gets or sets the ink level image
        /// </summary>
        public string InkLevelImage
        {
            get
            {
                return _inkLevelInfoImage;
            }

            set
            {
                _inkLevelInfoImage = value;
                this.NotifyOfPropertyChange(() => this.InkLevelImage);
            }
        }

        /// <summary>
        /// Gets or sets the Ink Message to show
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string", Justification = "Reviewed.")]
        public string InkMessage
        {
            get
            {
                return _inkMessage;
            }

            set
            {
                _inkMessage = value;
                this.NotifyOfPropertyChange(() => this.InkMessage);
            }
        }

        /// <summary>
        /// Gets or sets catridge status information
        /// </summary>
        public string CatridgeStatus
        {
            get
            {
                return _catridgeStatus;
            }

            set
            {
                _catridgeStatus = value;
                this.NotifyOfPropertyChange(() => this.CatridgeStatus);
            }
        }

        /// <summary>
        /// Gets header string to be shown for non-genuine ink
        /// </summary>
        public string GenuineInkHeader
        {
            get
            {
                return _genuineInkHeader;
            }

            private set
            {
                _genuineInkHeader = value;
                this.NotifyOfPropertyChange(() => this.GenuineInkHeader);
            }
        }

        /// <summary>
        /// Gets or sets button caption. Different for Inkjet and Laserjet
        /// </summary>
        public string ButtonCaption
        {
            get
            {
                return _ButtonCaption;
            }

            set
            {
                _ButtonCaption = value;
                this.NotifyOfPropertyChange(() => this.ButtonCaption);
            }
        }

        /// <summary>
        /// Gets or sets replace catridge statement
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "Reviewed.")]
        public string CatridgeReplace
        {
            get
            {
                return _catridgeReplace;
            }

            set
            {
                _catridgeReplace = value;
                this.NotifyOfPropertyChange(() => this.CatridgeReplace);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the cartridge status is shown as an error. It stays true
        /// unless every cartridge is genuine and none is missing. It has no notifying setter, so
        /// PopulateControlValues raises its notification.
        /// </summary>
        public bool CatridgeError
        {
            get;
            private set;
        }

        /// <summary>
        /// Update UI fields with values obtained from driver
        /// </summary>
        private void PopulateControlValues()
        {
            // Start in the error state. Only the two branches for genuine, present cartridges
            // below clear it.
            this.CatridgeError = true;

            // This must run first. ShowInkStatus and the status selection below read the missing,
            // depleted, non-genuine and unknown flags that it sets.
            this.FindInkAndCatridgeParameters();

            this.ShowInkStatus();

            // For genuine cartridges, a missing cartridge takes precedence over the device type.
            // For non-genuine ones, an unknown brand takes precedence and reuses the
            // missing-cartridge text.
            if (!this.NonHPCatridge)
            {
                if (this.InkMissing)
                {
                    this.CatridgeStatus = (GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_ITEM_2_TEXT_3_LJ"));
                }
                else if (this.IsLaserJet)
                {
                    this.CatridgeStatus = (GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_ITEM_2_TEXT_2_LJ"));
                    this.CatridgeError = false;
                }
                else
                {
                    this.CatridgeStatus = (GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_ITEM_2_TEXT_2"));
                    this.CatridgeError = false;
                }
            }
            else
            {
                if (this.UnknownCatridge)
                {
                    this.CatridgeStatus = (GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_ITEM_2_TEXT_3_LJ"));
                }
                else if (this.IsLaserJet)
                {
                    this.CatridgeStatus = (GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_ITEM_2_TEXT_1_LJ"));
                }
                else
                {
                    this.CatridgeStatus = (GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_ITEM_2_TEXT_1"));
                }
            }

            // Any one of non-genuine, empty or missing is enough to set the replace status.
            if (this.NonHPCatridge || this.InkLevelDepleted || this.InkMissing)
            {
                this.ReplaceStatus = true;
            }
            
            if (this.IsLaserJet)
            {
                this.InkLevelHeader = GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_TITLE_ITEM_1_LJ");
                this.GenuineInkHeader = GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_TITLE_ITEM_2_LJ");
                this.ButtonCaption = GlobalMethodHandler.GetStringFromID("HPDU_PRINT_AGAIN_BUTTON");
                this.CatridgeReplace = GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_TITLE_ITEM_5_LJ");
            }
            else
            {
                this.InkLevelHeader = GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_TITLE_ITEM_1");
                this.GenuineInkHeader = GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_TITLE_ITEM_2");
                this.ButtonCaption = GlobalMethodHandler.GetStringFromID("HPDU_ENUM_DEVICE_NEXT");
                this.CatridgeReplace = GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_TITLE_ITEM_5");
            }

            // IsInkJet and CatridgeError have no notifying setters, so the view is told of their
            // new values here.
            this.NotifyOfPropertyChange(() => this.IsInkJet);
            this.NotifyOfPropertyChange(() => this.CatridgeError);
        }

        /// <summary>
        /// Update ink status message and image
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Reflection.Assembly.LoadFile", Justification = "Reviewed.")]
        private void ShowInkStatus()
        {
            // The error image is the default. Only the last branch, where no cartridge is missing
            // or empty, switches to the ready image.
            this.InkLevelImage = "/Resources/Images/Error@2x.png";
            
            // A missing cartridge outranks an empty one, and its message is the same for both
            // device types.
            if (this.InkMissing)
            {
                this.InkMessage = GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_ITEM_1_TEXT_3");
            }
            else if (this.InkLevelDepleted)
            {
                if (IsLaserJet)
                {
                    this.InkMessage = GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_ITEM_1_TEXT_1_LJ");
                }
                else
                {
                    this.InkMessage = GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_ITEM_1_TEXT_1");
                }
            }
            else
            {
                if (IsLaserJet)
                {
                    this.InkMessage = GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_ITEM_1_TEXT_2_LJ");
                }
                else
                {
                    this.InkMessage = GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_ITEM_1_TEXT_2");
                }
                this.InkLevelImage = "/Resources/Images/Reday.png";
            }
        }

        /// <summary>
        /// Gets Ink level, Ink Missing or catridge NonHP results
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Reflection.Assembly.LoadFile", Justification = "Reviewed.")]
        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength", Justification = "Reviewed.")]
        private void FindInkAndCatridgeParameters()
        {
            //// Fetch individual pen information collection of printer
            IPenInfoCollection penList = (IPenInfoCollection)SelectedDeviceManager.Instance.PenCollection;
            // Without a pen collection, the flags keep whatever values they had and the item
            // labels are left untouched.
            if (penList != null)
            {
                // These are reset before the loop so that any single pen can set them. Each flag
                // ends up true if at least one pen sets it.
                this.InkLevelDepleted = false;
                this.NonHPCatridge = false;
                this.InkMissing = false;
                //// Iterate through every pen information
                for (int i = 1; i <= penList.Count; i++)
                {
                    //// Get the pen information at i
                    IPenInfo penInfo = (IPenInfo)penList[i];

                    //// Update Ink percentage remaining
                    int levelPercentage;
                    // A level that is empty or not a number leaves levelPercentage at 0, so it
                    // counts as depleted, the same as a reading of exactly 0. Example: "35" gives
                    // 35, "" gives 0.
                    int.TryParse(penInfo.PercentageLevelRemaining, out levelPercentage);
                    if (levelPercentage == 0)
                    {
                        this.InkLevelDepleted = true;
                    }

                    //// Check if brand is non IXVEVO
                    string brand = penInfo.Brand;

                    string catridgeState = penInfo.PenState;
                    // Both "missing" and "missingMemory", compared without regard to case, count
                    // as a missing cartridge.
                    if(catridgeState.Equals("missing", StringComparison.OrdinalIgnoreCase))
                    {
                       this.InkMissing = true;
                    }
                    else if (catridgeState.Equals("missingMemory", StringComparison.OrdinalIgnoreCase))
                    {
                        this.InkMissing = true;
                    }
                    bool isNonHP = false;
                    // This starts as true. IsNonHPCatridge may overwrite both flags through ref,
                    // and whatever values it leaves decide the labels below.
                    bool isunknown = true;
                    string catridgeStatus = penInfo.ColorLabel;
                    string catridgeType = "IXVEVO";
                    this._evaluatePrintManager.IsNonHPCatridge(brand, IsLaserJet, ref isNonHP, ref isunknown);
                    if (isNonHP)
                    {
                      this.NonHPCatridge = true;
                      catridgeType = "NonHP";
                    }

                    // With an unknown brand, a genuine cartridge keeps its colour label, while a
                    // non-genuine one gets "Unknown" for both labels.
                    if (isunknown)
                    {
                        this.UnknownCatridge = true;
                        if (!isNonHP)
                        {
                            catridgeStatus = penInfo.ColorLabel;
                        }
                        else
                        {
                            catridgeStatus = "Unknown";
                            catridgeType = "Unknown";
                        }
                    }

                    // Pens are indexed from 1 but items from 0, so InkRectItems must hold at least
                    // penList.Count items, in the same order as the pens. Example: pen 1 fills
                    // item 0, pen 3 fills item 2.
                    InkRectItems[i - 1].CatridgeColorStatus = catridgeStatus;
                    InkRectItems[i - 1].CatridgeStatus = catridgeType;
                }
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Method cannot be made Static")]
        private void TroubleShootPrintQuality()
        {
            GlobalMethodHandler.TrackHyperLinkClick("EvaluatePrintView", "TroubleShootPrintQuality");
            this._evaluatePrintManager.TroubleShootPrintQuality();
        }

        private async void ChangePrintersQualityLevel()
        {
            GlobalMethodHandler.TrackHyperLinkClick("EvaluatePrintView", "ChangePrintersQualityLevel");
            // The flag blocks a second dialog while one is open. It is restored only when the
            // dialog reports success; otherwise it stays false until the next OnViewLoaded.
            if (this._canShowPropertydialog)
            {
                this.CanShowPropertydialog = false;
                bool result = await this._evaluatePrintManager.OpenPrinterPropertiesDialog();
                if (result)
                {
                    this.CanShowPropertydialog = true;
                }
            }
        }
       
        /// <summary>
        /// Close view
        /// </summary>
        private void CloseView()
        {
            // The count is taken before the loop, and only the first open window with this name is
            // closed, because the loop stops right after Close.
            int countWindows = Application.Current.Windows.Count;
            for (int counter = 0; counter < countWindows; counter++)
            {
                if (Application.Current.Windows[counter].Name == "EvaluatePrintWindow")
                {
                    Application.Current.Windows[counter].Close();
                    break;
                }
            }
        }
    }
}
