/*
 * Holds one diagnostic entry for display: its label, state, status, result header and description,
 * plus an error code, autofix status, message type and a second status value. Label, state,
 * status, header and description raise PropertyChanged only on a real change; the sub-header
 * raises it on every set. Error code, autofix status, message type and DiagStatus raise nothing,
 * so a bound view does not see their updates. The three constructors fill different subsets and
 * leave the rest at default values.
 */
using System;
using System.ComponentModel;
using BrivoDor.Common;

namespace BrivoDor.Model
{
    public class PrintDiagnoseItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Backs DiagnoseStatus.
        /// </summary>
        StatusOptions _status;
        /// <summary>
        /// Backs DiagnoseItem, the entry's display label, despite the field's name.
        /// </summary>
        private string _statusText;
        /// <summary>
        /// Backs DiagnoseState; _diagStatus below is a separate value of another type, exposed as
        /// DiagStatus.
        /// </summary>
        private DIAGNOSE_STATE _diagState;
        private string _diagnoseDescription;
        private string _diagnoseResultHeader;
        private string _diagnoseResultSubHeader;
        private string _errorCode;
        AUTOFIX_STATUS _autofixStatus;
        DIAG_STATUS _diagStatus;
        private int _messageType;
       

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only ErrorCode and AutofixStatus are set here; the text properties stay null and the
        /// other enums keep their zero values.
        /// </summary>
        public PrintDiagnoseItem()
        {            
            ErrorCode = ErrorCodes.ERR_NONE; // Init the error code to no error
            AutofixStatus = AUTOFIX_STATUS.AUTOFIX_NONE;
        }

        /// <summary>
        /// Header and description go from null to empty strings, so bindings get text rather than
        /// null; the PropertyChanged raised here reaches no one, since nothing can subscribe before
        /// construction ends.
        /// </summary>
        public PrintDiagnoseItem(string diagnoseItem)
        {
            DiagnoseItem = diagnoseItem;
            AutofixStatus = AUTOFIX_STATUS.AUTOFIX_NONE;
            DiagnoseResultHeader = string.Empty;
            DiagnoseResultDescription = string.Empty;            
            ErrorCode = ErrorCodes.ERR_NONE; // Init the error code to no error
            MessageType = 0;            
        }

        /// <summary>
        /// Omitted optional arguments leave the text properties null. AutofixStatus and MessageType
        /// are not set here, so they keep their zero defaults, unlike in the other two
        /// constructors.
        /// </summary>
        public PrintDiagnoseItem(DIAGNOSE_STATE state, string statusText = null, StatusOptions status = StatusOptions.Unknown, string diagnoseResultHeader=null, string diagnoseDescription=null)
        {
            DiagnoseState = state;
            DiagnoseStatus = status;
            DiagnoseItem = statusText;
            DiagnoseResultHeader = diagnoseResultHeader;
            DiagnoseResultDescription = diagnoseDescription;
            ErrorCode = ErrorCodes.ERR_NONE; // Init the error code to no error
        }

        /// <summary>
        /// Safe to call with no subscribers because of the null-conditional invoke.
        /// </summary>
        protected void NotifyPropertyChanged(String info)
        {            
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }       

        public StatusOptions DiagnoseStatus
        {
            get { return _status; }
            set 
            {
                if (_status != value)
                {
                    _status = value;
                    NotifyPropertyChanged("DiagnoseStatus");
                }
               
            }
        }

        public string DiagnoseItem
        {
            get
            {
                return _statusText;
            }
            set
            {
                // Ordinal string comparison, so reassigning the same label raises no event.
                if (_statusText != value)
                {
                    _statusText = value;
                    NotifyPropertyChanged("DiagnoseItem");
                }
            }
        }

        public DIAGNOSE_STATE DiagnoseState
        {
            get
            {
                return _diagState;
            }
            set
            {
                if (_diagState != value)
                {
                    _diagState = value;
                    NotifyPropertyChanged("DiagnoseState");
                }

            }
        }        

        public string DiagnoseResultHeader
        {
            get
            {
                return _diagnoseResultHeader;
            }
            set
            {
                if (_diagnoseResultHeader != value)
                {
                    _diagnoseResultHeader = value;
                    NotifyPropertyChanged("DiagnoseResultHeader");
                }
            }
        }
           
        public string DiagnoseResultDescription
        {
            get
            {
                return _diagnoseDescription;

            }
            set
            {
                if (_diagnoseDescription != value)
                {
                    _diagnoseDescription = value;
                    NotifyPropertyChanged("DiagnoseResultDescription");
                }
            }
        }

        /// <summary>
        /// Plain pass-through property with no change notification, unlike the display properties
        /// above.
        /// </summary>
        public AUTOFIX_STATUS AutofixStatus
        {
            get
            {
                return _autofixStatus;
            }

            set
            {
                _autofixStatus = value;
            }
        }
        
        /// <summary>
        /// Also unnotified; every constructor sets it to ErrorCodes.ERR_NONE before callers can
        /// change it.
        /// </summary>
        public string ErrorCode
        {
            get
            {
                return _errorCode;
            }

            set
            {
                _errorCode = value;
            }
        }

        /// <summary>
        /// Unnotified; only the single-label constructor sets it explicitly, to 0, matching the int
        /// default.
        /// </summary>
        public int MessageType
        {
            get
            {
                return _messageType;
            }

            set
            {
                _messageType = value;
            }
        }

        public DIAG_STATUS DiagStatus
        {
            get
            {
                return _diagStatus;
            }

            set
            {
                _diagStatus = value;
            }
        }

        /// <summary>
        /// No constructor sets this, so it starts null, and the setter raises
        /// "DiagnoseResultSubHeader" on every assignment, even an unchanged one.
        /// </summary>
        public string DiagnoseResultSubHeader
        {
            get
            {
                return _diagnoseResultSubHeader;
            }
            set
            {
                _diagnoseResultSubHeader = value;
                NotifyPropertyChanged("DiagnoseResultSubHeader");
            }
        }
    }
}
