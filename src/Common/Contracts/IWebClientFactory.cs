using System.Net;

namespace BrivoDor.Common.Contracts
{
    /// <summary>
    /// Creates web clients
    /// </summary>
    public interface IWebClientFactory
    {
        /// <summary>
        /// Creates IWebClient
        /// </summary>
        /// <returns></returns>
        IWebClientW CreateWebClient(); 
    }

    /// <summary>
    /// A wrapper class that wraps <see cref="System.Net.WebClient"/>.
    /// </summary>
    public interface IWebClientW : System.IDisposable
    {
        /// <summary>
        /// Proxy address of WebClient
        /// </summary>
        IWebProxy Proxy { get; set; }

        /// <summary>
        /// Download a file from a website to a local file
        /// </summary>
        bool DownloadFile(System.Uri address, string fileName);

        /// <summary>
        /// Downloads a file from a website to a local file via handler
        /// </summary>
        void DownloadFileAsync(System.Uri address, string fileName);

        /// <summary>
        /// Cancel's the download request
        /// </summary>
        void CancelAsync();

        /// <summary>
        /// Checks whether a connection is present
        /// </summary>
        /// <param name="address">Address of web source</param>
        /// <returns></returns>
        bool CheckForInternetConnection(string address);

        /// <summary>
        /// Occurs when an asynchronous download operation successfully transfers some or all of the data.
        /// </summary>
        event System.Net.DownloadProgressChangedEventHandler DownloadProgressChanged;
 
        /// <summary>
        /// Occurs when an asynchronous file download operation completes.
        /// </summary>
        event System.ComponentModel.AsyncCompletedEventHandler DownloadFileCompleted;
    }
}
