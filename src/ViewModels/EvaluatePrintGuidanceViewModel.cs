/*
 * Backs a print-quality guidance window that offers printhead cleaning, printhead alignment,
 * online help and a print-again choice. When the view loads, it shows a wait indicator and, on a
 * background thread, reads whether printhead services are available and looks up the selected
 * device, then hides the indicator. The constructor creates four relay commands that route button
 * clicks to the private handlers. The clean and align handlers use the static hardware diagnostic
 * core and the IDevice captured during load, so they rely on OnViewLoaded having finished. Each
 * background action sets ShowWaitDialog to true before its work and back to false after the await
 * resumes.
 */
using System;
using System.ComponentModel;
using System.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using HPDiagnosticCoreLib;
using NLog;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// View model for EvaluatePrint Guidance View
    /// </summary>
    [Export(typeof(EvaluatePrintGuidanceViewModel))]
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1127:GenericTypeConstraintsMustBeOnOwnLine", Justification = "Reviewed.")]
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed.")]
    public class EvaluatePrintGuidanceViewModel : Screen, INotifyPropertyChanged
    {

        /// <summary>
        /// Reference of DeviceManager
        /// </summary>
        private IDeviceManager _deviceManager;

        /// <summary>
        /// Reference of selected device
        /// </summary>
        private HPDevice _selectedDevice;

        /// <summary>
        /// Reference of selected device
        /// </summary>
        private IDevice _device;

        /// <summary>
        /// Progress bar current value
        /// </summary>
        private int _progress;

        /// <summary>
        /// Show/hide progress bar
        /// </summary>
        private Visibility _progressBarVisibility = Visibility.Collapsed;

        /// <summary>
        /// Show Wait dialog
        /// </summary>
        private bool _showWaitDialog;

        /// <summary>
        /// Reference of Hardware diagnostic core for performing operations such as Pheads Align & Clean
        /// </summary>
        private static IHardwareDiagnosticCore hardwareDiagnosticCore;

        /// <summary>
        /// Enable or Disable Pheads Align & Clean
        /// </summary>
        private bool _isPrinterServicesEnabled;
        /// <summary>
        /// Selected-device manager singleton, captured in OnViewLoaded; CheckPrinterServicesEnabled
        /// reads it, so it must be assigned before that call.
        /// </summary>
        private ISelectedDeviceManager _seldevMgr;

        /// <summary>
        /// Initializes a new instance of the EvaluatePrintGuidanceViewModel class
        /// </summary>
        /// <param name="deviceManager">device manager instance</param>
        public EvaluatePrintGuidanceViewModel(IDeviceManager deviceManager)
        {
            #region ArgCheck
            #endregion

            // Commands are created here rather than on load, so the view's bindings find them as
            // soon as it attaches; every lambda ignores the command parameter.
            this._deviceManager = deviceManager;
            this.CleanPrinterHeadsCommand = new RelayCommand((param) => { this.CleanPrinterHeads(); });
            this.AlignPrinterHeadsCommand = new RelayCommand((param) => { this.AlignPrinterHeads(); });
            this.OnlineHelpCommand = new RelayCommand((param) => { this.OnlineHelp(); });
            this.PrintAgainCommand = new RelayCommand((param) => { this.PrintAgain(); });
        }

        /// <summary>
        /// Gets or sets a value indicating whether Pheads Align & Clean is enabled or not
        /// </summary>
        public bool IsPrinterServicesEnabled
        {
            get
            {
                return _isPrinterServicesEnabled;
            }

            [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool", Justification = "Reviewed.")]
            set
            {
                _isPrinterServicesEnabled = value;
                // Raises change notification so the bound Clean and Align controls re-evaluate
                // their enabled state.
                this.NotifyOfPropertyChange(() => this.IsPrinterServicesEnabled);
            }
        }

        /// <summary>
        /// Gets or sets CleanPrinterHeadsCommand
        /// </summary>
        public ICommand CleanPrinterHeadsCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets AlignPrinterHeadsCommand
        /// </summary>
        public ICommand AlignPrinterHeadsCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets OnlineHelpCommand
        /// </summary>
        public ICommand OnlineHelpCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets PrintAgainCommand
        /// </summary>
        public ICommand PrintAgainCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating reference of HPDevice
        /// </summary>
        public HPDevice SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }

            [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Reviewed.")]
            set
            {
                _selectedDevice = value;
                this.NotifyOfPropertyChange(() => this.SelectedDevice);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating updated value of progress bar
        /// </summary>
        public int Progress
        {
            get
            {
                return _progress;
            }

            set
            {
                _progress = value;
                this.NotifyOfPropertyChange(() => this.Progress);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating updated value of ProgressBarVisibility
        /// </summary>
        public Visibility ProgressBarVisibility
        {
            get
            {
                return _progressBarVisibility;
            }

            set
            {
                _progressBarVisibility = value;
                this.NotifyOfPropertyChange(() => this.ProgressBarVisibility);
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
        /// Called when screen is loaded
        /// </summary>
        /// <param name="view">View reference</param>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed.")]
        protected async override void OnViewLoaded(object view)
        {
            #region ArgCheck
            #endregion

            base.OnViewLoaded(view);
            // Records that this screen was displayed, before any device work starts.
            GlobalMethodHandler.TrackScreenDiaplayed("EvaluatePrintGuidanceView", null);
            // The indicator stays on while the background lookup runs; the await resumes on the UI
            // context, so the reset that follows runs after all the assignments.
            this.ShowWaitDialog = true;
            await Task.Run(() =>
            {
                // The assignment order matters: the manager must be set before
                // CheckPrinterServicesEnabled reads it.
                this._seldevMgr = SelectedDeviceManager.Instance;
                this.IsPrinterServicesEnabled = this.CheckPrinterServicesEnabled();
                // The field is static, so each load replaces the single instance shared by every
                // instance of this view model.
                hardwareDiagnosticCore = new CoHardwareDiagnosticCoreClass();
                this.SelectedDevice = this._deviceManager.GetSelectedHPDevice;
                // The clean and align commands pass this device to the diagnostic core; until this
                // line runs, the field is null.
                this._device = this._deviceManager.GetSelectedDevice;
            });
            this.ShowWaitDialog = false;
        }

        /// <summary>
        /// Returns true only when both cleaning and alignment are supported; alignment is queried
        /// only if cleaning is supported. For example, clean true and align false gives false, and
        /// clean false gives false without an align query.
        /// </summary>
        private bool CheckPrinterServicesEnabled()
        {
            bool isEnabled = false;
            if (this._seldevMgr.IsCleanPHSupported())
            {
                isEnabled = this._seldevMgr.IsAlignPHSupported();
            }
            return isEnabled;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Method cannot be made Static")]
        private void PrintAgain()
        {
            // Sets the shared print-again flag before the window closes.
            GlobalDataHandler.IsPrintAgainClicked = true;
            this.CloseView();
        }

        /// <summary>
        /// Close view
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Method cannot be made Static")]
        private void CloseView()
        {
            // The count is read once and the loop stops at the first window with this name, so at
            // most one window is closed; if no window matches, nothing happens. The break also
            // keeps the loop from reading the collection after Close changes it.
            int countWindows = Application.Current.Windows.Count;
            for (int counter = 0; counter < countWindows; counter++)
            {
                if (Application.Current.Windows[counter].Name == "EvaluatePrintGuidanceWindow")
                {
                    Application.Current.Windows[counter].Close();
                    break;
                }
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Method cannot be made Static")]
        private void OnlineHelp()
        {
            // Records the help link click before the browser is opened.
            GlobalMethodHandler.TrackHyperLinkClick("EvaluatePrintGuidanceView", "OnlineHelp");
            // Asks the URL manager to open the support page for the print-quality product
            // category.
            SFSUrlManager manager = new SFSUrlManager();
            manager.InvokeSFSUrl(false, ProductCategory.PrintQuality.ToString(), string.Empty);
        }

        private async void AlignPrinterHeads()
        {
            // Records the button click before any device work begins.
            GlobalMethodHandler.TrackButtonClick("EvaluatePrintGuidanceView", "AlignPrinterHeads", null);
            // The credential locals start empty; the background lambda captures them, so the
            // values filled by reference reach InvokePrinterService.
            string strUsrname = string.Empty;
            string strPasword = string.Empty;            
            this.ShowWaitDialog = true;
            // The credential lookup and the printer service call both run off the UI thread while
            // the wait dialog is shown.
            await Task.Run(() =>
            {
                try
                {
                    SelectedDeviceManager.Instance.GetUserCredentials(ref strUsrname, ref strPasword);
                    // Uses the static core and the device captured in OnViewLoaded, with the
                    // alignment action.
                    hardwareDiagnosticCore.InvokePrinterService(this._device, PrinterServiceActionType.ACTION_ALIGN_PRINT_HEADS, strUsrname, strPasword);
                }
                catch (Exception)
                {
                }
            });
            // Reached even when the credential lookup or the service call throws, because the
            // catch discards the exception, so the wait dialog is always cleared.
            this.ShowWaitDialog = false;
        }

        /// <summary>
        /// Follows the same sequence as AlignPrinterHeads and differs only in the action type; here
        /// the wait dialog is raised before the credential locals are declared, which does not
        /// change the result.
        /// </summary>
        private async void CleanPrinterHeads()
        {
            GlobalMethodHandler.TrackButtonClick("EvaluatePrintGuidanceView", "CleanPrinterHeads", null);
            this.ShowWaitDialog = true;
            string strUsrname = string.Empty;
            string strPasword = string.Empty;
            await Task.Run(() =>
            {
                try
                {
                    SelectedDeviceManager.Instance.GetUserCredentials(ref strUsrname, ref strPasword);
                    // Sends the clean-printheads action with the credentials fetched just above
                    // and the device captured at load.
                    hardwareDiagnosticCore.InvokePrinterService(this._device, PrinterServiceActionType.ACTION_CLEAN_PRINT_HEADS, strUsrname, strPasword);
                }
                catch (Exception)
                {
                }
            });
            // Hides the wait dialog once the background task completes, whether the call succeeded
            // or threw.
            this.ShowWaitDialog = false;
        }
    }
}
