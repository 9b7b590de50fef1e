// Stand-in for the printers and the PC the device library talks to: the state a test sets up, the actions it reads back, the failures it asks for.
using System;
using System.Collections.Generic;

namespace HPDiagnosticCoreLib
{
    /// <summary>
    /// The simulated world of the device library. A test adds printers (<see cref="DeviceClass"/> objects with
    /// their state), sets the PC's network and Wi-Fi, and reads back what the program asked the printers
    /// (<see cref="DeviceClass.Actions"/>) and the PC (<see cref="Actions"/>) to do. With nothing added no
    /// printer is found.
    /// </summary>
    public static class Simulator
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<string, int[]> failures = new Dictionary<string, int[]>();

        /// <summary>Gets the simulated printers, in the order they were added.</summary>
        public static List<DeviceClass> Printers { get; } = new List<DeviceClass>();

        /// <summary>Gets or sets the printer that calls without a device argument act on: the one a call
        /// last named, or the one SetCurrentDevice chose.</summary>
        public static DeviceClass Current { get; set; }

        /// <summary>Gets or sets the PC's default printer.</summary>
        public static DeviceClass DefaultPrinter { get; set; }

        /// <summary>Gets or sets the PC's network settings; null means the PC has no network.</summary>
        public static NetworkSettingsClass Network { get; set; }

        /// <summary>Gets or sets the Wi-Fi network the PC is connected to; null means none.</summary>
        public static WirelessNetworkClass ActiveWifi { get; set; }

        /// <summary>Gets the Wi-Fi networks the PC sees.</summary>
        public static List<WirelessNetworkClass> WifiNetworks { get; } = new List<WirelessNetworkClass>();

        /// <summary>Gets the Wi-Fi profiles saved on the PC.</summary>
        public static List<WirelessNetworkClass> WifiProfiles { get; } = new List<WirelessNetworkClass>();

        /// <summary>Gets or sets whether the router of the PC's network filters devices by MAC address.</summary>
        public static bool RouterMacFiltering { get; set; }

        /// <summary>Gets or sets whether the PC's print spooler runs.</summary>
        public static bool SpoolerRunning { get; set; } = true;

        /// <summary>Gets what the program asked the PC to do (spooler, sharing, processes, …), oldest first.</summary>
        public static List<string> Actions { get; } = new List<string>();

        /// <summary>
        /// Adds a simulated printer.
        /// </summary>
        /// <param name="printer">The printer with its state.</param>
        /// <returns>The same printer.</returns>
        public static DeviceClass Add(DeviceClass printer)
        {
            Printers.Add(printer);
            return printer;
        }

        /// <summary>
        /// Removes all printers, PC state, recorded actions and failures.
        /// </summary>
        public static void Clear()
        {
            lock (sync)
            {
                Printers.Clear();
                Current = null;
                DefaultPrinter = null;
                Network = null;
                ActiveWifi = null;
                WifiNetworks.Clear();
                WifiProfiles.Clear();
                SpoolerRunning = true;
                RouterMacFiltering = false;
                Actions.Clear();
                failures.Clear();
            }
        }

        /// <summary>
        /// Makes a call fail the way the device library reports a failure: it throws an exception whose
        /// message is "&lt;Method&gt; failed (&lt;code&gt;)" and whose HelpLink names the call.
        /// </summary>
        /// <param name="call">The method name (e.g. "PrintTestPage"), or the method name and its main
        /// argument (e.g. "DiagnoseIssue:Issue_Port", "PrintTestPage:PAGE_PQ_REPORT") to fail only that one.</param>
        /// <param name="code">The numeric error code.</param>
        /// <param name="times">How many calls fail; every call by default.</param>
        public static void Fail(string call, int code, int times = int.MaxValue)
        {
            lock (sync)
            {
                failures[call] = new[] { code, times };
            }
        }

        /// <summary>
        /// Throws the failure set for this call, if any.
        /// </summary>
        internal static void Check(string method, object detail = null)
        {
            lock (sync)
            {
                foreach (string key in new[] { method + ":" + detail, method })
                {
                    int[] failure;
                    if (failures.TryGetValue(key, out failure) && failure[1] > 0)
                    {
                        failure[1]--;
                        throw new Exception(method + " failed (" + failure[0] + ")") { HelpLink = key };
                    }
                }
            }
        }

        /// <summary>
        /// Runs a call's failure check and records the call on the printer, or on the PC when there is no printer.
        /// </summary>
        internal static void Act(DeviceClass device, string method, object detail = null)
        {
            Check(method, detail);
            lock (sync)
            {
                (device == null ? Actions : device.Actions).Add((method + " " + detail).Trim());
            }
        }

        /// <summary>
        /// Gets the simulated printer behind a device argument and makes it the current one.
        /// </summary>
        internal static DeviceClass Use(IDevice device)
        {
            Current = (DeviceClass)device;
            return Current;
        }

        /// <summary>
        /// Gets the current printer for calls without a device argument: the one last named, else the first added.
        /// </summary>
        internal static DeviceClass CurrentOrFirst()
        {
            DeviceClass device = Current ?? (Printers.Count > 0 ? Printers[0] : null);
            if (device == null)
            {
                throw new InvalidOperationException("No printer");
            }
            return device;
        }
    }
}
