/*
 * Prepares the program for a restart. When the OS number is 600 or above it recreates a scheduled
 * task under a fixed name, then archives the selected device's details into the registry.
 * WriteRestartDetails drives both steps; WriteScheduedTaskInfo can also be called on its own.
 */
using BrivoDor.Common;
using BrivoDor.Model.Contracts;
using BrivoDor.ViewModels;
using System;
using System.Linq;

namespace BrivoDor.Model
{
    class WriteRestartInfo
    {
        #region Private Members
        private ISelectedDeviceManager _deviceManager;
        /// <summary>
        /// Passed to ArchiveDeviceInfo.FromScan before the device info is serialized.
        /// </summary>
        private bool _FromScan;
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns false only when the registry write throws; the scheduled-task result is ignored,
        /// and an exception from that step is not caught here.
        /// </summary>
        public bool WriteRestartDetails(Boolean bFromScan)
        {
            Boolean res = false;
            _FromScan = bFromScan;
            SystemInfo sys = new SystemInfo();
            // Get device details from selected device manager
            HPDiagnosticCoreLib.IDevice device = SelectedDeviceManager.Instance.SelectedDevice;
            _deviceManager = SelectedDeviceManager.Instance;
            //If OS version number is 600 or greater, create the scheduled task - else do nothing
            if(600 <= sys.GetOSNumber())
            {
                WriteScheduedTaskInfo();
            }
            try
            {
                //Save Device Info in Registry
                WriteDeviceInfoToRegistryBeforeRestart(); 
            }
            catch (Exception)
            {
                return res;    
            }
            res = true;
            return res;
        }

        public bool WriteScheduedTaskInfo()
        {
            string strTaskName = Constants.HPSAPS_TASK_NAME;
            //delete existing scheduler task if the task is already available
            if (GlobalMethodHandler.IfSchedulerTaskExit(strTaskName))
            {
                GlobalMethodHandler.DeleteSchedulerTask(strTaskName);
            }

            //Create new scheduler task
            return GlobalMethodHandler.CreateSchedulerTask(strTaskName);
        }
        #endregion #Public Methods

        #region Private Methods
        /// <summary>
        /// Falls back to ModelName when FriendlyName is empty; returns an empty string when no
        /// device is selected.
        /// </summary>
        private string GetPrinterName()
        {
            string strPrinterName = string.Empty;
            HPDiagnosticCoreLib.IDevice deviceFromSelectedManager = SelectedDeviceManager.Instance.SelectedDevice;

            if (deviceFromSelectedManager != null)
            {
                strPrinterName = deviceFromSelectedManager.FriendlyName;
                if (string.Empty == strPrinterName)
                {
                    strPrinterName = deviceFromSelectedManager.ModelName;
                }
            }

            return strPrinterName;
        }

        private void WriteDeviceInfoToRegistryBeforeRestart()
        {
            ArchiveDeviceInfo deviceInfo = new ArchiveDeviceInfo();
            deviceInfo.FromScan = this._FromScan;
            // Nothing is written if gathering the device info returns false, and
            // WriteRestartDetails still reports success in that case.
            if (deviceInfo.SetDeviceInfoToArchiveObject())
            {
                deviceInfo.WriteSerializedObjectToRegistry();
            }
        }
        #endregion #Private Methods
    }
}
