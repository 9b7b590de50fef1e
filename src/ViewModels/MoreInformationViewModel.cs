/*
 * Backs a window whose two commands both close every open MoreInformationView window, whichever
 * window the command came from. The constructor records that the screen was shown. Each command is
 * built on the first read of its property and kept in its field, so later reads return the same
 * instance.
 */
using BrivoDor.Common;
using BrivoDor.Views;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using NLog;

namespace BrivoDor.ViewModels
{
    class MoreInformationViewModel
    {
        private ICommand _submitcommandok;
        private ICommand _submitclosecommand;
        public MoreInformationViewModel()
        {
            GlobalMethodHandler.TrackScreenDiaplayed("MoreInformationView", null);
        }
        public ICommand SubmitCommandOK
        {
            get
            {
                // The command is created on the first read and cached, so bindings that read the
                // property again get the same object.
                if (_submitcommandok == null)
                {
                    _submitcommandok = new RelayCommand(param => this.SubmitOK());
                }
                return _submitcommandok;
            }
        }
        private void SubmitOK()
        {
            // Closes all open windows of this view type, not only the one bound to this view
            // model.
            foreach (MoreInformationView view in Application.Current.Windows.OfType<MoreInformationView>())
            {
                ((Window)view).Close();
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                if (_submitclosecommand == null)
                {
                    _submitclosecommand = new RelayCommand(param => this.ExitButton());
                }
                return _submitclosecommand;
            }
        }
        public void ExitButton()
        {
            foreach (MoreInformationView view in Application.Current.Windows.OfType<MoreInformationView>())
            {
                ((Window)view).Close();
            }
        }
    }
}
