using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using BrivoDor.Common.Contracts;

namespace BrivoDor.Common
{
    /// <summary>
    /// Wraps one WebClient for the wrapper's whole lifetime. The events forward straight to that
    /// client, so handlers see the WebClient as the sender. Dispose releases it.
    /// </summary>
    public class WebClientW : IWebClientW, IDisposable
    {
        #region Fields

        readonly WebClient _webClient;

        #endregion

        #region Constructor(s)
        /// <summary>
        /// Initializes a new instance of the <see cref="WebClientW" /> class.
        /// </summary>
        public WebClientW()
        {
            _webClient = new WebClient();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the proxy.
        /// </summary>
        /// <value>
        /// The proxy.
        /// </value>
        public IWebProxy Proxy
        {
            get { return _webClient.Proxy; }
            set { _webClient.Proxy = value; }
        }

        #endregion

        #region Event(s)

        /// <summary>
        /// Occurs when [download progress changed].
        /// </summary>
        public event DownloadProgressChangedEventHandler DownloadProgressChanged
        {
            add
            {
                _webClient.DownloadProgressChanged += value;
            }
            remove
            {
                _webClient.DownloadProgressChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when [download file completed].
        /// </summary>
        public event AsyncCompletedEventHandler DownloadFileCompleted
        {
            add
            {
                _webClient.DownloadFileCompleted += value;
            }
            remove
            {
                _webClient.DownloadFileCompleted -= value;
            }
        }

        #endregion

        #region Method(s)

        /// <summary>
        /// Methods to download data from the resource with a destination file name. 
        /// This blocks the calling thread until the resource is downloaded.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="fileName">The file name.</param>
        /// <returns>Returns true if download was successful, else false.</returns>
        /// <exception cref="System.Net.WebException">
        /// An error occurred while downloading data.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// The specified local file name is in use by another thread.
        /// </exception>
        public bool DownloadFile(Uri address, string fileName)
        {
            // Only a WebException becomes false. Any other exception, such as a null argument or
            // an operation already in progress, propagates.
            var status = false;

            try
            {
                _webClient.DownloadFile(address, fileName);
                status = true;
            }
            catch (WebException)
            {
                // Nothing to do when download fails
            }

            return status;
        }

        /// <summary>
        /// Methods to download data from the resource with a destination file name. 
        /// This returns immediately and the event DownloadFileCompleted is raised when the 
        /// resource is downloaded.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <exception cref="System.Net.WebException">
        /// An error occurred while downloading data.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// The specified local file name is in use by another thread.
        /// </exception>
        public void DownloadFileAsync(Uri address, string fileName)
        {
            try
            {
                // Network failures from the async download arrive through DownloadFileCompleted's
                // Error, not here. Starting while another operation is running throws
                // NotSupportedException, which is not caught.
                _webClient.DownloadFileAsync(address, fileName);
            }
            catch (WebException)
            {
                // Nothing to do when download fails
            }
        }

        /// <summary>
        /// Cancels a pending asynchronous operation.
        /// </summary>
        public void CancelAsync()
        {
            _webClient.CancelAsync();
        }
        /// <summary>
        /// Methods to Check Network Connection.
        /// It tries to open the given address; if it can't be opened there is no internet connection.
        /// </summary>
        /// <param name="address">The address to open.</param>
        public bool CheckForInternetConnection(string address)
        {
            // A separate WebClient is used, so this works even during a download on _webClient. It
            // uses the default proxy, not the one set on Proxy. Opening the stream is enough and
            // the body is not read. Any failure, including a malformed address, returns false.
            try
            {
                using (WebClient client = new WebClient())
                using (Stream stream = client.OpenRead(new Uri(address)))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }


        #endregion

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing && _webClient != null)
            {
                _webClient.Dispose();
            }
        }
    }
}
