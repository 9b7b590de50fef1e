/*
 * Wraps one telemetry API object behind a lazily created singleton and forwards tracking calls to
 * it. The first read of Instance builds the object with double-checked locking. The private
 * constructor creates the API through Factory and stores it in a static field that every method
 * uses. InitializePepto must run first: it sets the local folder, the opt-in state and then calls
 * StartupAsync. ShutdownPepto ends the session. Several methods are async void, so callers cannot
 * await their completion; the Task-returning tracking methods can be awaited.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pdsmq;
using System.Windows.Annotations.Storage;

namespace BrivoDor.Model
{
    internal class DataUploader
    {
        /// <summary>
        /// Stays null until Instance is first read. The padlock lets concurrent first callers
        /// construct only one object.
        /// </summary>
        private static DataUploader instance = null;
        private static readonly object padlock = new object();

        private DataUploader()
        {
            _api = Factory.CreateUniqueInstance();
        }

        public static DataUploader Instance
        {
            get
            {
                // The outer check skips the lock once the object exists. The inner check, made
                // under the lock, stops a thread that waited on the lock from building a second
                // instance.
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            instance = new DataUploader();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Static, but assigned only in the private constructor, so it is null until Instance has
        /// been read at least once.
        /// </summary>
        private static Api _api;

        public async void InitializePepto(Api.WhyType why, Api.HowType how, bool trackSystemInfo = false, bool trackPrintQueueInfo = false)
        {
            // The application's base directory becomes the API's local subfolder path before
            // startup.
            string temp = AppDomain.CurrentDomain.BaseDirectory;
            _api.SetLocalSubfolderPath(temp);

            // Opt-in is applied before StartupAsync, taken from the global allow-upload flag, and
            // the two are awaited in that order.
            await _api.SetUserOptInAsync(Common.GlobalDataHandler.AllowDataUpload);
            await _api.StartupAsync("BrivoDor", why, how, trackSystemInfo, trackPrintQueueInfo);
        }

        public async void TrackSysInfo()
        {
            await _api.TrackSystemInformationAsync();
        }

        public async void TrackPrintQueueInfo()
        {
            await _api.TrackPrintQueueInfoAsync();
        }

        /// <summary>
        /// Returns a Task so, unlike the async void methods, callers can await completion and
        /// observe exceptions.
        /// </summary>
        public async Task TrackSurvey(string orgName, string codeName, string formName, string version, Dictionary<string, string> details, Dictionary<string, string> localContext = null, string globalContext = null)
        {
            await _api.FormSubmittedAsync(orgName, codeName, formName, version, details, localContext, globalContext);
        }

        public async Task TrackPSDrData(string orgName, string codeName, string reportName, string version, Dictionary<string, string> details, Dictionary<string, string> localContext = null, string globalContext = null)
        {
            await _api.ReportGeneratedAsync(orgName, codeName, reportName, version, details, localContext, globalContext);
        }

        public async Task TrackButtonClick(string flow, string screenPath, string screenName, string mode, string controlName, Dictionary<string, string> localContext = null, string globalContext = null)
        {
            await _api.ButtonClickedAsync(flow, screenPath, screenName, mode, controlName, localContext, globalContext);
        }

        public async Task TrackHyperLinkClick(string flow, string screenPath, string screenName, string mode, string controlName, Dictionary<string, string> localContext = null, string globalContext = null)
        {
            await _api.HyperlinkClickedAsync(flow, screenPath, screenName, mode, controlName, localContext, globalContext);
        }

        public async Task TrackScreenDisplayed(string flow, string screenPath, string screenName, string mode, Dictionary<string, string> localContext = null, string globalContext = null)
        {
            await _api.ScreenDisplayedAsync(flow, screenPath, screenName, mode, localContext, globalContext);
        }

        /// <summary>
        /// Sets the global context
        /// </summary>
        public void SetGlobal(string ModelName)
        {
            // Synchronous. The enumeration screen's Next passes a driver name or a model name here
            // before tracking the click.
            _api.SetGlobalContext(ModelName);
        }

        public async void ShutdownPepto()
        {
            await _api.ShutdownAsync(10000);
        }

        /// <summary>
        /// calling this api to log telemetry for all LEDM calls
        /// </summary>
        public async void TrackLEDMDetails(Dictionary<string, string> devLedmDict)
        {

            // The dictionary is sent under the fixed name "dev_detail_ledm".
            await _api.TrackLedmDetailsAsync(devLedmDict, "dev_detail_ledm");
        }
    }
}
