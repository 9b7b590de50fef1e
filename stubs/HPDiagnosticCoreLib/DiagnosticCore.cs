// Stand-in for the device library's print and scan diagnostic cores: a diagnosis finds the problem in the simulated state or the one a test set up with Simulator.Fail, a fix is recorded.
namespace HPDiagnosticCoreLib
{
    /// <summary>
    /// Diagnoses and fixes printing problems. A found problem is thrown as an exception whose message carries
    /// the error code in parentheses. <c>issue</c> is the caller's issue number (boxed).
    /// </summary>
    public interface IPrintDiagnosticCore
    {
        /// <summary>Diagnoses an issue; for the default-printer issue the result is null when the printer is not the default.</summary>
        object DiagnoseIssue(IDevice device, object issue);
        /// <summary>Fixes an issue and returns the fix status (a boxed int).</summary>
        object FixIssue(IDevice device, object issue);
        /// <summary>Diagnoses a conflict with another vendor's software.</summary>
        void DiagnoseLexmarkConflict();
        /// <summary>Fixes a conflict with another vendor's software.</summary>
        void FixLexmarkConflict();
        /// <summary>Gets whether the print spooler runs.</summary>
        bool IsSpoolerRunning();
        /// <summary>Restarts the print spooler.</summary>
        void RestartSpooler();
        /// <summary>Starts the print spooler.</summary>
        void StartSpooler();
        /// <summary>Turns on network sharing for the printer.</summary>
        void MakeSharingON(IDevice device);
        /// <summary>Gets whether the screen that offers to turn on sharing should show.</summary>
        bool ShowSharingONScreen(IDevice device);
        /// <summary>Puts back the network sharing settings saved before sharing was turned on.</summary>
        void RevertNetworkSharingChanges(string networkName, string nc, string nd, string fps);
        /// <summary>Starts a process.</summary>
        void LaunchCreateProcess(string exe, string commandLine, out bool result);
    }

    /// <summary>
    /// Print diagnosis on the simulated printers and PC.
    /// </summary>
    public class PrintDiagnosticCoreClass : IPrintDiagnosticCore
    {
        /// <summary>The caller's issue number for "the printer is not the default printer".</summary>
        private const int IssueDefaultPrinter = 2;

        /// <summary>The caller's issue number for "the printer does not answer".</summary>
        private const int IssueConnection = 8;

        /// <summary>Diagnoses an issue; for the default-printer issue the result is null when the printer is not the default,
        /// the connection issue fails (1002 network, 1003 USB) when the printer is not <see cref="DeviceClass.Connected"/>.</summary>
        public object DiagnoseIssue(IDevice device, object issue)
        {
            Simulator.Check(nameof(DiagnoseIssue), issue);
            DeviceClass printer = Simulator.Use(device);
            if (System.Convert.ToInt32(issue) == IssueConnection && !printer.Connected)
            {
                throw new System.Exception("DiagnoseIssue failed (" + (printer.DeviceConnectionType == DeviceConnectionType.USB ? 1003 : 1002) + ")");
            }
            return System.Convert.ToInt32(issue) == IssueDefaultPrinter && Simulator.DefaultPrinter != printer ? null : issue;
        }

        /// <summary>Fixes an issue (the default-printer issue makes the printer the default) and returns the printer's <see cref="DeviceClass.FixStatus"/>.</summary>
        public object FixIssue(IDevice device, object issue)
        {
            DeviceClass printer = Simulator.Use(device);
            Simulator.Act(printer, nameof(FixIssue), issue);
            if (System.Convert.ToInt32(issue) == IssueDefaultPrinter)
            {
                Simulator.DefaultPrinter = printer;
            }
            return printer.FixStatus;
        }

        public void DiagnoseLexmarkConflict() => Simulator.Check(nameof(DiagnoseLexmarkConflict));

        public void FixLexmarkConflict() => Simulator.Act(null, nameof(FixLexmarkConflict));

        public bool IsSpoolerRunning()
        {
            Simulator.Check(nameof(IsSpoolerRunning));
            return Simulator.SpoolerRunning;
        }

        public void RestartSpooler()
        {
            Simulator.Act(null, nameof(RestartSpooler));
            Simulator.SpoolerRunning = true;
        }

        public void StartSpooler()
        {
            Simulator.Act(null, nameof(StartSpooler));
            Simulator.SpoolerRunning = true;
        }

        /// <summary>Turns on sharing for the printer and records on it the PC network's name and its settings before the change.</summary>
        public void MakeSharingON(IDevice device)
        {
            DeviceClass printer = Simulator.Use(device);
            Simulator.Act(printer, nameof(MakeSharingON));
            NetworkSettingsClass network = Simulator.Network ?? throw new System.InvalidOperationException("No network");
            printer.NetworkName = network.Name;
            printer.PreviousNC = network.Category;
            printer.PreviousND = network.Discovery;
            printer.PreviousFPS = network.Sharing;
            printer.SharingOn = true;
        }

        public bool ShowSharingONScreen(IDevice device)
        {
            Simulator.Check(nameof(ShowSharingONScreen));
            return !Simulator.Use(device).SharingOn;
        }

        public void RevertNetworkSharingChanges(string networkName, string nc, string nd, string fps)
        {
            Simulator.Act(null, nameof(RevertNetworkSharingChanges), networkName);
        }

        public void LaunchCreateProcess(string exe, string commandLine, out bool result)
        {
            Simulator.Act(null, nameof(LaunchCreateProcess), exe + " " + commandLine);
            result = true;
        }
    }

    /// <summary>
    /// Diagnoses and fixes scanning problems. A found problem is thrown as an exception whose message carries
    /// the error code in parentheses. <c>issue</c> is the caller's issue number (boxed).
    /// </summary>
    public interface IScanDiagnosticCore
    {
        /// <summary>Diagnoses an issue.</summary>
        object DiagnoseIssue(IDevice device, object issue);
        /// <summary>Fixes an issue.</summary>
        object FixIssue(IDevice device, object issue);
    }

    /// <summary>
    /// Scan diagnosis on the simulated printers.
    /// </summary>
    public class ScanDiagnosticCoreClass : IScanDiagnosticCore
    {
        public object DiagnoseIssue(IDevice device, object issue)
        {
            Simulator.Use(device);
            Simulator.Check(nameof(DiagnoseIssue), issue);
            return null;
        }

        public object FixIssue(IDevice device, object issue)
        {
            DeviceClass printer = Simulator.Use(device);
            Simulator.Act(printer, nameof(FixIssue), issue);
            return printer.FixStatus;
        }
    }
}
