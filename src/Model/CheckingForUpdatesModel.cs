/*
 * Downloads an XML file from a fixed update URI next to the executing assembly, reads a version
 * string from it and reports whether that version is newer than the running application's file
 * version. The download-completed handler writes the result and a completion flag into locals
 * captured by the async method, and the method polls that flag every second. Any exception,
 * whether in setup or in the handler, ends in false.
 */
using System;
using BrivoDor.Common;
using NLog;
using System.Net;
using System.Reflection;
using System.IO;
using System.ComponentModel;
using System.Threading.Tasks;


namespace BrivoDor.Model
{
    class CheckingForUpdatesModel
    {
        /// <summary>
        /// Determines whether [is greater version] [the specified string version].
        /// </summary>
        /// <param name="strVersion">Version of the string.</param>
        /// <returns>
        ///   <c>true</c> if [is greater version] [the specified string version]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsGreaterVersion(string strVersion)
        {
            var strAppVersion = GlobalMethodHandler.GetFileVersionData();
            Version newVersion, appVersion;
            if (Version.TryParse(strVersion.Replace(',', '.'), out newVersion) && Version.TryParse(strAppVersion, out appVersion))
            {
                return newVersion > appVersion;
            }

            // When either string fails to parse as a Version, a plain string comparison decides
            // instead.
            if (0 < strVersion.Replace(',', '.').CompareTo(strAppVersion) )
            {
                return true;
            }



            return false;
        }

        public async Task<Boolean> CheckingForUpdates()
        {
            Boolean result = false;
            // Set by the handler on every path, including download errors and exceptions, so the
            // wait loop can end.
            Boolean _downloadCompleted = false;

            try
            {
                XMLHandler xmlhandler = new XMLHandler();
                Uri uri = new Uri(Constants.HPPSDR_UPDATE_LINK);

                string fileDirectoryLocation = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                // The same file path is overwritten on each check.
                string filelocation = fileDirectoryLocation + "\\IxtaLio.xml";

                using (WebClient webclient = new WebClient())
                {
                    webclient.DownloadFileCompleted += new AsyncCompletedEventHandler((object sender, AsyncCompletedEventArgs args) =>
                    {
                        try
                        {
                            // A failed download leaves result false but still marks completion.
                            if (args.Error == null) {
                            string xml = xmlhandler.XMLParsing(filelocation);
                            string version = GlobalMethodHandler.GetFileVersionData();
                            if (IsGreaterVersion(xml))
                            {
                                result = true;
                            }


                        }

                        _downloadCompleted = true;
                    }
                    catch (Exception)
                    {
                        result = false;
                        _downloadCompleted = true;
                    }
                    });

                    // Started once the handler is attached: a download that ended first would leave
                    // the flag unset and the loop below waiting for ever.
                    webclient.DownloadFileAsync(uri, filelocation);

                    // Waits as long as the download takes, checking once per second.
                    while (!_downloadCompleted)
                    {
                        await Task.Delay(1000);
                    }

                    return result; 
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
