using BrivoDor.Common;

namespace BrivoDor.Model
{
    /// <summary>
    /// One scan diagnosis check as shown on screen: a PrintDiagnoseItem whose state is a scan
    /// diagnosis state.
    /// </summary>
    public class ScanDiagnoseItem : PrintDiagnoseItem
    {
        private SCANNER_DIAGNOSE_STATE _scanDiagState;

        public ScanDiagnoseItem()
        {
        }

        /// <summary>
        /// Same defaults as the PrintDiagnoseItem constructor with a state.
        /// </summary>
        public ScanDiagnoseItem(SCANNER_DIAGNOSE_STATE state, string statusText = null, StatusOptions status = StatusOptions.Unknown, string diagnoseResultHeader = null, string diagnoseDescription = null)
            : base(default(DIAGNOSE_STATE), statusText, status, diagnoseResultHeader, diagnoseDescription)
        {
            DiagnoseState = state;
        }

        /// <summary>
        /// The scan diagnosis step of this item.
        /// </summary>
        public new SCANNER_DIAGNOSE_STATE DiagnoseState
        {
            get
            {
                return _scanDiagState;
            }
            set
            {
                if (_scanDiagState != value)
                {
                    _scanDiagState = value;
                    NotifyPropertyChanged("DiagnoseState");
                }
            }
        }
    }
}
