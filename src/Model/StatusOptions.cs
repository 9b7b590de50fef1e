/*
 * Lists the six outcomes a diagnostic step can report, numbered 0 to 5.
 */
using BrivoDor.Common;
using NativeWiFi;
using Newtonsoft.Json;
using NLog;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using BrivoDor.Model.Contracts;

namespace BrivoDor.Model
{
    /// <summary>
    /// Status options of a diagnostic step
    /// </summary>
    public enum StatusOptions
    {
        /// <summary>
        /// Being first, Unknown has value 0, so a default StatusOptions reads as Unknown.
        /// </summary>
        Unknown,
        Passed,
        Failed,
        InProgress,
        Warning,
        Fixed
    }
}
