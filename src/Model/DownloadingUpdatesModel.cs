using BrivoDor.Common;
using NLog;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Management;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace BrivoDor.Model
{
    /// <summary>
    /// Provides downloading update .exe file.
    /// </summary>
    internal class DownloadingUpdatesModel
    {
        #region Data Member
        //instance to progress event.
        private IProgress<int> _progress;
        //Instance to webClient.
        private WebClient _webClient;
        //Instance to FilePath.
        private string _downloadedFilePath;
        //Instance to WebPack Process.
        private Process _webPackProcess;//Wizard.exe process

        //Instance to Logger.
        private static Logger logger = LogManager.GetCurrentClassLogger();
        #endregion Data Member
        /// <summary>
        /// Downloads the file asynchronously. 
        /// And provides progress reports derived from API/Event handlers.
        /// </summary>
        /// <param name="RemoteURL">URL where the file downloads from.</param>
        /// <param name="Filename">FileName of .Exe.</param>
        /// <param name="filelocation">Destination location.</param>
        /// <param name="progress">Instance to Progress Indicator.</param>
        ///        
        public void DownloadEXEFile(string RemoteURL, string Filename, string filelocation, IProgress<int> progress)
        {
            this._progress = progress;
            try
            {
                _webClient = new WebClient();
                // The URL and path are joined as plain text. RemoteURL must end with its own
                // separator, and filelocation must not end with a backslash.
                string url = RemoteURL + Filename;
                //get the filelocation
                _downloadedFilePath = filelocation + @"\" + Filename;

                _webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(_webClient_DownloadFileCompleted);
                _webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);
                // Returns at once. Completion and progress arrive later through the two handlers
                // attached above.
                _webClient.DownloadFileAsync(new Uri(url), _downloadedFilePath);

            }
            catch (WebException webEx)
            {
                throw webEx;
            }
        }

        #region Private Methods
        /// <summary>
        /// WebClient Asynchronous Download File Completed Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                // A cancelled or failed download does nothing here, so the application keeps
                // running.
                if (!e.Cancelled && e.Error == null)
                {
                    //*.exe download completed
                    if (_downloadedFilePath.Substring(_downloadedFilePath.Length - 3).Equals("exe"))
                    {
                        //Restore the original WebPack file
                        ReplaceEXEWithOriginalWebPack();

                    //Start Proocess of Exe Downloading
                    //User will not get affected even the original file is changed.
                        string homePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        string path = homePath + @"\HPPSDrAutoUpdateProcessManager.exe";
                        logger.Log(LogLevel.Info, "Path :{0}", path);
                        string powershellParams = string.Format ("\"{0}\"",path);
                        logger.Log(LogLevel.Info, "FromatedFilePath :{0}", powershellParams);

                        var process = new Process
                        {
                            StartInfo = { FileName = powershellParams }
                        };

                        logger.Log(LogLevel.Info, "DownloadedFilePath:{0}", _downloadedFilePath);
                        // The downloaded path is wrapped in quotes so that a path with spaces
                        // reaches the process as a single argument.
                        powershellParams = string.Format("\"{0}\"", _downloadedFilePath);
                        logger.Log(LogLevel.Info, "FormattedDownloadedFilePath:{0}", powershellParams);

                        process.StartInfo.Arguments = powershellParams;
                        process.Start();
                    }
                    // Shutdown happens for any successful download, not only for an exe. An
                    // exception before this point is only logged, and the application stays open.
                    GlobalDataHandler.isAutoUpdateInitiated = true;
                    Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                logger.Log(LogLevel.Info, "Exception:{0}", message);
            }
        }

        /// <summary>
        /// Kill the sample webPack and replace it with the original one.
        /// </summary>
        private void ReplaceEXEWithOriginalWebPack()
        {
            // GetWebPackPath must run first, because it sets _webPackProcess, which is read below.
            // An empty path skips the copy altogether.
            string webpackPath = GetWebPackPath();
            logger.Log(LogLevel.Info, "webpackPath:{0}", webpackPath);
            if (!string.IsNullOrEmpty(webpackPath))
            {
                //check if webpack process is stil running;
                if (!_webPackProcess.HasExited)
                {
                    _webPackProcess.Kill();
                    logger.Log(LogLevel.Info, "Kiled WebpackPath:");
                    // After killing the process, this waits 5 s before copying, so its file is no
                    // longer held open when it is overwritten.
                    Thread.Sleep(5000);
               }else
                {
                    logger.Log(LogLevel.Info, "WebpackPath Exited" );
                }
                // The third argument allows an existing file at webpackPath to be overwritten.
                System.IO.File.Copy(_downloadedFilePath, webpackPath, true);
                logger.Log(LogLevel.Info, "Copied");

            }
        }

        /// <summary>
        /// Get Path to execute WebPack file. Wizard/Admintool/Sample WebPack
        /// </summary>
        /// <returns></returns>
        private string GetWebPackPath()
        {
            string webpackPath = string.Empty;

            try
            {
                //Get PareantProcess of current
                Process deviceInfoProcess = Parent(Process.GetCurrentProcess());
                string myParentProcessName = deviceInfoProcess.ProcessName;
                logger.Log(LogLevel.Info, "myParentProcessName:{0}", myParentProcessName);
                //Get ParentProcess of ParentProcess of current, which happens to be Webpack
                _webPackProcess = Parent(deviceInfoProcess);
                //Get FileName;
                webpackPath = _webPackProcess.MainModule.FileName;
                string webpackprocessname = _webPackProcess.ProcessName;
                logger.Log(LogLevel.Info, "webpackPath:{0},{1}", webpackPath, webpackprocessname);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                logger.Log(LogLevel.Info, "Exception:{0}", message);
            }

            // Empty when any step above throws, for example when a parent can no longer be found.
            return webpackPath;

        }
        public static Process Parent(Process process)
        {
            Process parentProcess = null;
            try
            {
                int myId = process.Id;
                string myIdName = process.ProcessName;
                logger.Log(LogLevel.Info, "myIdName:{0}", myIdName);
                // The parent id is read from the WMI Win32_Process class. Any failure, including a
                // parent that has already exited, returns null.
                var query = string.Format("SELECT ParentProcessId FROM Win32_Process WHERE ProcessId = {0}", myId);
                var search = new ManagementObjectSearcher("root\\CIMV2", query);
                var results = search.Get().GetEnumerator();
                results.MoveNext();
                
                var parent = (uint)results.Current["ParentProcessId"];
                parentProcess = Process.GetProcessById((int)parent);
                logger.Log(LogLevel.Info, "parent:{0}", parentProcess.ProcessName);
            }
            catch(Exception ex)
            {
                string message = ex.Message;
                logger.Log(LogLevel.Info, "Exception:{0}", message);
            }
            return parentProcess;
        }

        /// <summary>
        /// Method to Publish File Download Progress.
        /// </summary>
        /// <param name="sender">Event Sender.</param>
        /// <param name="e">Event Handler.</param>
        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Raised by WebClient with a percentage from 0 to 100.
            _progress.Report(e.ProgressPercentage);
        }
        #endregion Private Methods
        /// <summary>
        /// Cancels Downloading Updates.
        /// </summary>
        public void CancelUpdate()
        {
            try
            {
                if (_webClient != null)
                {
                    // A cancelled download reaches the completion handler with Cancelled set, so
                    // no copy or shutdown follows.
                    _webClient.CancelAsync();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The client is disposed and set to null, so a second CancelUpdate call does
                // nothing.
                if (_webClient != null)
                {
                    _webClient.Dispose();
                    _webClient = null;
                }
            }
        }
    }
}
