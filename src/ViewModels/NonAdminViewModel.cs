/*
 * A Caliburn.Micro screen for the non-admin window. Once its view has loaded, it records that the
 * screen was shown and fills HPCaption from a localized caption string. CloseCommand closes the
 * application's main window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using NLog;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Views;
using BrivoDor.Model;
using Caliburn.Micro;
using HPDiagnosticCoreLib;

namespace BrivoDor.ViewModels
{
    class NonAdminViewModel : Screen, IViewModel
    {
        #region Fields
        private string _HPCaption;
        string strHPcaption;
        #endregion

        #region Ctor
        public NonAdminViewModel()
        {
            CloseCommand = new RelayCommand(param => CloseWindow());
        }

        #endregion
        #region Properties
        public string HPCaption { get { return _HPCaption; }
            // The setter raises a property-change notification so the bound caption refreshes when
            // GetStringforView assigns it.
            set
            {
                _HPCaption = value;
                NotifyOfPropertyChange(() => HPCaption);
            }
        }
        #endregion
        #region Screen
        public override string DisplayName { get { return "NonAdmin"; } }
        public object Message { get; set; }
        public ICommand CloseCommand { get; set; }
        #endregion

        #region Override Methods
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed("NonAdminView");

            GetStringforView();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Retrieve the localized strings to be displayed on the non-admin window
        /// </summary>
        private void GetStringforView()
        {
            // The caption lookup must return a non-null string, because the Replace call below is
            // made on it directly.
            strHPcaption = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_CAPTION_1");
            // Puts a single space in place of the "%1" placeholder. For example, "A%1B" becomes "A
            // B".
            strHPcaption = strHPcaption.Replace("%1", " ");
            HPCaption = strHPcaption;
        }
        private void CloseWindow()
        {

            // Closes Application.Current.MainWindow, which may be a different window from the one
            // showing this view.
            Application.Current.MainWindow.Close();
        }
        #endregion
    }
}
