// Stand-in for the Pdsmq telemetry library: events are written one line each to a log file in the local folder.
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Pdsmq
{
    /// <summary>
    /// Creates the telemetry client.
    /// </summary>
    public static class Factory
    {
        /// <summary>
        /// Returns a new telemetry client.
        /// </summary>
        public static Api CreateUniqueInstance()
        {
            return new Api();
        }
    }

    /// <summary>
    /// Telemetry client. Events handed to it while the user has opted in are kept as one line each
    /// (time, kind, then name=value fields) and appended to <see cref="LogFileName"/> in the local
    /// folder when <see cref="ShutdownAsync"/> flushes them.
    /// </summary>
    public class Api
    {
        /// <summary>
        /// Why the application was started.
        /// </summary>
        public enum WhyType
        {
            Unspecified
        }

        /// <summary>
        /// How the application was started.
        /// </summary>
        public enum HowType
        {
            Unspecified
        }

        /// <summary>
        /// Name of the log file written in the local folder.
        /// </summary>
        public const string LogFileName = "PdsmqEvents.log";

        private readonly object _lock = new object();
        private readonly List<string> _pending = new List<string>();
        private string _localFolder;
        private bool _optedIn;
        private string _globalContext;

        /// <summary>
        /// Sets the folder the log file is written to.
        /// </summary>
        public void SetLocalSubfolderPath(string path)
        {
            _localFolder = path;
        }

        /// <summary>
        /// Events are recorded only while the user has opted in.
        /// </summary>
        public Task SetUserOptInAsync(bool optIn)
        {
            _optedIn = optIn;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Records the start of a session, then the system and print queue details when asked for.
        /// </summary>
        public async Task StartupAsync(string appName, WhyType why, HowType how, bool trackSystemInfo, bool trackPrintQueueInfo)
        {
            Record("startup", Fields("app", appName, "why", why.ToString(), "how", how.ToString()));
            if (trackSystemInfo)
            {
                await TrackSystemInformationAsync();
            }
            if (trackPrintQueueInfo)
            {
                await TrackPrintQueueInfoAsync();
            }
        }

        /// <summary>
        /// Records the operating system, its bitness and the user's culture.
        /// </summary>
        public Task TrackSystemInformationAsync()
        {
            Record("system_information", Fields("os_version", Environment.OSVersion.VersionString,
                "os_64bit", Environment.Is64BitOperatingSystem.ToString(), "culture", CultureInfo.CurrentCulture.Name));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Records the names of the installed print queues.
        /// </summary>
        public Task TrackPrintQueueInfoAsync()
        {
            var queues = PrinterSettings.InstalledPrinters.Cast<string>();
            Record("print_queue_info", Fields("queues", string.Join(";", queues)));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Records a submitted form with its answers.
        /// </summary>
        public Task FormSubmittedAsync(string orgName, string codeName, string formName, string version, Dictionary<string, string> details, Dictionary<string, string> localContext, string globalContext)
        {
            Record("form_submitted", Fields("org", orgName, "code", codeName, "form", formName, "version", version), details, localContext, globalContext);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Records a generated report with its details.
        /// </summary>
        public Task ReportGeneratedAsync(string orgName, string codeName, string reportName, string version, Dictionary<string, string> details, Dictionary<string, string> localContext, string globalContext)
        {
            Record("report_generated", Fields("org", orgName, "code", codeName, "report", reportName, "version", version), details, localContext, globalContext);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Records a button click.
        /// </summary>
        public Task ButtonClickedAsync(string flow, string screenPath, string screenName, string mode, string controlName, Dictionary<string, string> localContext, string globalContext)
        {
            Record("button_clicked", Fields("flow", flow, "screen_path", screenPath, "screen_name", screenName, "mode", mode, "control", controlName), null, localContext, globalContext);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Records a hyperlink click.
        /// </summary>
        public Task HyperlinkClickedAsync(string flow, string screenPath, string screenName, string mode, string controlName, Dictionary<string, string> localContext, string globalContext)
        {
            Record("hyperlink_clicked", Fields("flow", flow, "screen_path", screenPath, "screen_name", screenName, "mode", mode, "control", controlName), null, localContext, globalContext);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Records a screen shown to the user.
        /// </summary>
        public Task ScreenDisplayedAsync(string flow, string screenPath, string screenName, string mode, Dictionary<string, string> localContext, string globalContext)
        {
            Record("screen_displayed", Fields("flow", flow, "screen_path", screenPath, "screen_name", screenName, "mode", mode), null, localContext, globalContext);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Records a set of device details under the given name.
        /// </summary>
        public Task TrackLedmDetailsAsync(Dictionary<string, string> details, string name)
        {
            Record(name, new List<KeyValuePair<string, string>>(), details, null, null);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets the context written with every later event that names none of its own.
        /// </summary>
        public void SetGlobalContext(string globalContext)
        {
            _globalContext = globalContext;
        }

        /// <summary>
        /// Appends the recorded events to the log file. Nothing is written while no folder is set.
        /// </summary>
        public Task ShutdownAsync(int timeoutMilliseconds)
        {
            lock (_lock)
            {
                if (_pending.Count > 0 && !string.IsNullOrEmpty(_localFolder))
                {
                    File.AppendAllLines(Path.Combine(_localFolder, LogFileName), _pending);
                    _pending.Clear();
                }
            }
            return Task.CompletedTask;
        }

        private static List<KeyValuePair<string, string>> Fields(params string[] namesAndValues)
        {
            var fields = new List<KeyValuePair<string, string>>();
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
            {
                fields.Add(new KeyValuePair<string, string>(namesAndValues[i], namesAndValues[i + 1]));
            }
            return fields;
        }

        private void Record(string kind, List<KeyValuePair<string, string>> fields, Dictionary<string, string> details = null, Dictionary<string, string> localContext = null, string globalContext = null)
        {
            if (!_optedIn)
            {
                return;
            }
            if (details != null)
            {
                fields.AddRange(details);
            }
            if (localContext != null)
            {
                fields.AddRange(localContext.Select(pair => new KeyValuePair<string, string>("local." + pair.Key, pair.Value)));
            }
            fields.Add(new KeyValuePair<string, string>("global", globalContext ?? _globalContext));

            var line = new StringBuilder(DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture)).Append('\t').Append(kind);
            foreach (var field in fields)
            {
                line.Append('\t').Append(Escape(field.Key)).Append('=').Append(Escape(field.Value));
            }
            lock (_lock)
            {
                _pending.Add(line.ToString());
            }
        }

        // Keeps an event on one line: values such as device XML carry line breaks and tabs.
        private static string Escape(string value)
        {
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
        }
    }
}
