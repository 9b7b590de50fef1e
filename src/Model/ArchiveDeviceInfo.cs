/*
 * Takes a snapshot of the selected device's identity and capabilities as a SelectedDeviceInfo and
 * stores it as a binary value under the local-machine registry. Later, it restores the snapshot
 * into GlobalDataHandler.SelectedDeviceDetails and deletes the registry value.
 * SetDeviceInfoToArchiveObject must run before WriteSerializedObjectToRegistry, or the empty
 * object made in the constructor is what gets written. Restoring goes through a binder that
 * accepts only types from SelectedDeviceInfo's assembly plus primitive, enum, string and DateTime
 * types.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Win32;
using NLog;
using BrivoDor.Common;
using BrivoDor.Model.Contracts;

namespace BrivoDor.Model
{
    class ArchiveDeviceInfo
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Snapshot shared by the fill and write steps; it is created empty in the constructor, so
        /// writing before filling serializes default values.
        /// </summary>
        private SelectedDeviceInfo _devdetials;
        /// <summary>
        /// Set by the caller before filling; it is stored in the snapshot as the text "Yes" or
        /// "No".
        /// </summary>
        public Boolean FromScan{ get; set; }
        private ISelectedDeviceManager _deviceManager;

   
        public ArchiveDeviceInfo()
        {
            _deviceManager = SelectedDeviceManager.Instance;
            _devdetials = new SelectedDeviceInfo();
        }

        /// <summary>
        /// Sets the device info to archive object.
        /// </summary>
        /// <returns></returns>
        public bool SetDeviceInfoToArchiveObject()
        {
            // With no device selected, the snapshot is left untouched, so values from an earlier
            // successful call stay in it.
            if (!GlobalDataHandler.IsDeviceSelected)
            {
                return false;
            }

            _devdetials.DeviceType = _deviceManager.SelectedDevice.DeviceType;
            _devdetials.ADFSupport = _deviceManager.IsADFSupported();
            _devdetials.CleanPHSupport = _deviceManager.IsCleanPHSupported();
            _devdetials.AlignPHSupport = _deviceManager.IsAlignPHSupported();
            _devdetials.PQSupport = _deviceManager.ISPQSupported();
            _devdetials.PrintDiagSupport = _deviceManager.IsPrintDiagPageSupported();
            _devdetials.WebServiceSupport = _deviceManager.IsWebServiceAvailable();
            _devdetials.DeviceModelName = _deviceManager.SelectedDevice.DeviceModelName;
            _devdetials.SerialNumber = _deviceManager.SelectedDevice.SerialNumber;
            _devdetials.ProductNumber = _deviceManager.ProductNumber;
            _devdetials.EstimatedWarrantyStatus = _deviceManager.Warranty;
            _devdetials.CV1Value = _deviceManager.CV1;
            _devdetials.WebServiceEnabled = _deviceManager.IsWebServiceEnabled();
            _devdetials.DeviceStatusSupport = _deviceManager.IsDeviceStatusSupported();
            _devdetials.ResetAvailable = _deviceManager.IsDeviceResetPossible();
            _devdetials.AuthenticationRequired = _deviceManager.IsPassWordSet();
            _devdetials.DeviceWebServiceURL = _deviceManager.GetDeviceWebServiceURL();
            _devdetials.Differentiatedsupported=_deviceManager.SetDifferentiatedSupport;
            string Iprintersrv = _deviceManager.GetInternalPrinterServices();
            // Reduces the raw services string to a single recognised page keyword before it is
            // stored.
            FindInternalTestPage(ref Iprintersrv);
            _devdetials.InternalPrinterServices = Iprintersrv;
            _devdetials.FriendlyName = GetPrinterName(); 
            // Defaults to "Usb"; only a network connection changes this and records the IP
            // address.
            _devdetials.ConnectionType = "Usb";
            if (HPDiagnosticCoreLib.DeviceConnectionType.Network == _deviceManager.GetConnectionType())
            {
                _devdetials.ConnectionType = "Network";
                _devdetials.IPAddress = _deviceManager.SelectedDevice.IPAddress;
            }

            _devdetials.FromScan = "No";

            if (FromScan)
                _devdetials.FromScan = "Yes";

            _devdetials.PreviousNwName = _deviceManager.SelectedDevice.NetworkName;
            //Fetching device parameters from _deviceManager 
            _devdetials.PreviousNC = _deviceManager.SelectedDevice.PreviousNC; 
            _devdetials.PreviousND = _deviceManager.SelectedDevice.PreviousND;
            _devdetials.PreviousFPS = _deviceManager.SelectedDevice.PreviousFPS;

            return true;
        }

        /// <summary>
        /// Matching ignores case and checks in a fixed priority order, so "UsagePage;DemoPage"
        /// becomes "demoPage" because demopage is tested first. Null or empty input is left as it
        /// is.
        /// </summary>
        private void FindInternalTestPage(ref string strInternalTestPage)
        {
            if (!string.IsNullOrEmpty(strInternalTestPage))
            {
                var strInternalTestPageLower = strInternalTestPage.ToLower();
                if (strInternalTestPageLower.Contains("demopage"))
                {
                    strInternalTestPage = "demoPage";
                    return;
                }

                if (strInternalTestPageLower.Contains("usagepage"))
                {
                    strInternalTestPage = "usagepage";
                    return;
                }

                if (strInternalTestPageLower.Contains("suppliesstatuspage"))
                {
                    strInternalTestPage = "suppliesstatuspage";
                    return;
                }

                // A non-empty string with none of the three keywords is cleared.
                strInternalTestPage = string.Empty;
            }
        }

        /// <summary>
        /// Writes the serialized object to registry.
        /// </summary>
        public bool WriteSerializedObjectToRegistry()
        {
            // Stays false only when serialization yields no bytes; exceptions from Serialize or
            // the registry write are not caught here and reach the caller.
            var boolSuccess = false;
            //Serialize the custom object and store it as registry binary
            using (MemoryStream memStream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(memStream, _devdetials);
                byte[] serializedDetailes = memStream.ToArray();
                if (null != serializedDetailes && 0 < serializedDetailes.Length)
                {
                    GlobalMethodHandler.SetRegistryValue(
                        Registry.LocalMachine,
                        Constants.REGPATH_NAME, Constants.DEVICE_INFORMATION,
                        serializedDetailes,
                        RegistryValueKind.Binary);
                    boolSuccess = true;
                }
            }
            return boolSuccess;
        }

        /// <summary>
        /// Registries to de serialize archive object.
        /// </summary>
        public void RegistryToDeSerializeArchiveObject()
        {
            try
            {
                //Reading the serialized object from registry
                byte[] arrayByte = (byte[])GlobalMethodHandler.GetRegValue(Registry.LocalMachine,
                    Constants.REGPATH_NAME, Constants.DEVICE_INFORMATION);
                // Nothing is restored and nothing is deleted when no bytes come back.
                if (null != arrayByte)
                {
                    using (MemoryStream memStream = new MemoryStream())
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Binder = new DeviceInfoBinder();
                        memStream.Write(arrayByte, 0, arrayByte.Length);
                        // Write leaves the position at the end of the stream, so it is rewound or
                        // Deserialize would start reading past the data.
                        memStream.Seek(0, SeekOrigin.Begin);
                        GlobalDataHandler.SelectedDeviceDetails = (SelectedDeviceInfo)formatter.Deserialize(memStream);
                        // The value is deleted only after deserialization succeeds, so the archive
                        // is used once; if Deserialize throws, the value stays in the registry.
                        GlobalMethodHandler.DeleteRegName(Registry.LocalMachine, Constants.REGPATH_NAME, Constants.DEVICE_INFORMATION);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a value that is not a byte array, a type the binder
                // rejects, or a failed delete, is logged and swallowed. A failed delete happens
                // after SelectedDeviceDetails has already been assigned.
                logger.Log(LogLevel.Error, "ArchiveDeviceInfo:RegistryToDeSerializeArchiveObject", ex.Message);
            }
        }

        /// <summary>
        /// Gets the name of the printer.
        /// </summary>
        /// <returns></returns>
        private string GetPrinterName()
        {
            var printername = string.Empty;
            // The model name is used only when FriendlyName is exactly the empty string; a null
            // friendly name is returned as null.
            if (null != _deviceManager.SelectedDevice)
            {
                printername = _deviceManager.SelectedDevice.FriendlyName;
                if (string.Empty == printername)
                {
                    printername = _deviceManager.SelectedDevice.ModelName;
                }
            }
            return printername;
        }

        /// <summary>
        /// Restricts deserialization to the archived device info and simple value types.
        /// </summary>
        private sealed class DeviceInfoBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Resolves the type from its assembly-qualified name. An unresolvable name gives
                // null, which falls through to the exception below.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (null != type && (type.Assembly == typeof(SelectedDeviceInfo).Assembly
                    || type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime)))
                {
                    return type;
                }
                throw new SerializationException("Unexpected type in archived device information: " + typeName);
            }
        }
    }

     
}
