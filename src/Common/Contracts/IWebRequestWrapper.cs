using System;

namespace BrivoDor.Common.Contracts
{
    /// <summary>
    /// Makes web request to gather file URL
    /// </summary>
    public interface IWebRequestWrapper
    {
        /// <summary>
        /// Makes web request to gather file URL
        /// </summary>
        /// <param name="address">Web source</param>
        /// <param name="returnResponseUri">Whether to return the response URI as string</param>
        /// <param name="userAgent">Id/user</param>
        /// <param name="timeoutMs">Turnaround time for web request</param>
        /// <returns></returns>
        string WebGetRequest(Uri address, bool returnResponseUri, string userAgent, int timeoutMs);
    }
}
