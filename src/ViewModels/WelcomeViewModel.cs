using Caliburn.Micro;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Messages;
using Microsoft.Win32;
using System.Windows.Input;

namespace BrivoDor.ViewModels
{
    class WelcomeViewModel : Screen, IViewModel
    {
        // Handling Caliburn Micro events
        private readonly IEventAggregator _eventAggregator;

        // Constructor to load the IEventAggregator
        public WelcomeViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;

            //If the RelayCommands are binded to the respective Commands in the View at any point of time (like Button click), then it will execute that method.
            //Executes a button command when buton is clicked in View Screen
            StartEnumerationCommand = new RelayCommand((param) => this.StartEnumeration());
        }

        // Overridden to identify the View that this ViewModel refers to
        public override string DisplayName
        {
            get 
            { 
                return "Welcome";
            }
        }

        // Message is used to pass in from the Caliburn Micro Framework. Just  a base plate. No functionality
        public object Message
        {
            get;
            set;
        }

        public ICommand StartEnumerationCommand
        {
            get;
            set;
        }

        // Function is called once button is clicked in the View 
        private void StartEnumeration()
        {
            SetNextView ("SearchProgress");
        }

        // This is one of many way of passing the next view to be loaded from ViewModel to Shell ViewModel so as to load the associated view
        private void SetNextView(string nextView)
        {
            _eventAggregator.PublishOnUIThreadAsync(new ViewMessage { NextView = nextView });
        }

        // Called when view is loaded
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            GlobalMethodHandler.TrackScreenDiaplayed(DisplayName + "View");
            int userSetting = 0;
            // Value 1 accepts all data and records the .NET version. Value 2 declines. A missing
            // value or any other number leaves bAcceptAllData unchanged.
            object setting = GlobalMethodHandler.GetRegValue(Registry.LocalMachine, Constants.REGPATH_NAME, Constants.DATA_UPLOAD_SETTINGS);
            //Check fetched Data Upload Setting is null or not
            if(setting != null)
            {
                // int.Parse throws on a non-numeric registry value, and nothing in this method
                // catches it.
                userSetting = int.Parse(setting.ToString());

                //Check fetched Data Upload Setting is 1
                if(userSetting == 1)
                {
                    GlobalDataHandler.bAcceptAllData = true;
                    GlobalDataHandler.AddDataToDictionary("dotnet_version", GlobalDataHandler.DotnetVersion);
                }
                //Check fetched Data Upload Setting is 2
                else if(userSetting == 2)
                {
                    GlobalDataHandler.bAcceptAllData = false;
                }
            }
        }
    }
}
