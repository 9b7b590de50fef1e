/*
 * Value type holding one wireless network's key, SSID, security and network type text, plus an
 * encryption-support flag.
 */
using System;

namespace BrivoDor.Model
{
    public struct USBSOWNetworkDetails
    {
        public string NetworkKey { get; set; }

        public string SSID { get; set; }

        public string SecurityType { get; set; }

        public string NetworkType { get; set; }

        public Boolean DeviceSupportedEncryption { get; set; }

    }
}
