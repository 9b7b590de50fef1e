/*
 * Builds the support link for a reported issue and either opens it in the browser or, for firmware
 * updates, resolves it first. InvokeSFSUrl gathers language, country, OS and version, then takes
 * one of two branches. With a usable selected device it assembles the link itself from a base
 * constant plus device, issue and printer-data parameters; otherwise it delegates to SFSUrlHelper.
 * The helper and the selected device are captured once per instance. Without an internet
 * connection only a message box is shown, and any exception is caught and logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BrivoDor.Common;
using System.Windows;
using BrivoDor.Common.Controls;
using HPDiagnosticCoreLib;

namespace BrivoDor.Model
{
    class SFSUrlManager
    {
        SFSUrlHelper SFSHelper = new SFSUrlHelper();

        IDevice SelectedDevice = SelectedDeviceManager.Instance.SelectedDevice;
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public void InvokeSFSUrl(bool bPsdrIssueFirewall, string strPSDrIssue, string strPSdrSubIssue)
        {
            try
            {
                if (GlobalMethodHandler.IsInternetConnected())
                {
                    string strUrlSkeleton = string.Empty;
                    string strLang = GlobalDataHandler.LanguageCode;
                    string strCountry = GlobalDataHandler.CountryCode.ToLower();
                    SystemInfo sysInfo = new SystemInfo();
                    string strOSName = sysInfo.GetOSVersion();
                    // The last three characters of the OS string are dropped before it goes into
                    // the query.
                    strOSName = strOSName.Remove(strOSName.Length - 3);
                    string strVersion = GlobalMethodHandler.GetFileVersionData();

                    // For Arabic the country code is swapped for a region code when one exists; an
                    // empty lookup keeps the lower-cased country.
                    if (string.Compare(strLang, "ar", true) == 0)
                    {
                        string strRegionCode = GlobalMethodHandler.GetRegionCode(strCountry);
                        if (false == string.IsNullOrEmpty(strRegionCode))
                        {
                            strCountry = strRegionCode;
                        }
                    }

                    bool bDeviceSelected = false;
                    bool isNetowrk = false;
                    string strProductDerivative = string.Empty;
                    string strConnection = string.Empty;
                    // Connection types other than network and USB leave strConnection empty and
                    // count as non-network. Later this drops the connection and serial parameters.
                    if (GlobalDataHandler.IsDeviceSelected)
                    {
                        logger.Log(NLog.LogLevel.Info, "Device Selected");

                        DeviceConnectionType deviceConnType = this.SelectedDevice.DeviceConnectionType;

                        if (deviceConnType == DeviceConnectionType.DEVICE_CONNECTIONTYPE_NETWORK)
                        {
                            strConnection = "NW";
                            isNetowrk = true;
                        }

                        if (deviceConnType == DeviceConnectionType.DEVICE_CONNECTIONTYPE_USB)
                        {
                            strConnection = "USB";
                            isNetowrk = false;
                        }
                        bDeviceSelected = true;
                        SFSHelper.GetProductDerivative(ref strProductDerivative, isNetowrk);
                        // If no name can be derived, the device is treated as not selected and the
                        // no-device link is built instead.
                        if (string.IsNullOrEmpty(strProductDerivative))
                        {
                            bDeviceSelected = false;
                            logger.Log(NLog.LogLevel.Info, "Device Set False");
                        }
                    }

                    string strNwUrl = string.Empty;
                    if (bDeviceSelected)
                    {
                        string getDeviceNameFromExceptionMap=string.Empty;
                        string strDeviceSerialNumber = string.Empty;
                        strDeviceSerialNumber = SelectedDevice.SerialNumber;
                        // The base URL depends on the issue, compared here without regard to case.
                        if (0 == string.Compare(strPSDrIssue, "UpdateFirmware", true))
                        {
                            strNwUrl = Constants.SFS_URL_1;

                        }
                        else
                        {
                            strNwUrl = Constants.SFS_URL_2;

                        }

                        // Network devices are identified by product number and others by product
                        // name; only the product name can be replaced from the PID exception
                        // table.
                        if (isNetowrk)
                        {
                            strNwUrl += "&ProductNumber=";
                        }
                        else
                        {
                            strNwUrl += "&ProductName=";
                            getDeviceNameFromExceptionMap = SFSHelper.GetDeviceNameFromExceptionMap();
                        }

                        if (string.IsNullOrEmpty(getDeviceNameFromExceptionMap))
                        {
                            // The word "series" is removed by a case-sensitive match and the
                            // surrounding spaces stay, e.g. "Photo 100 series" becomes "Photo 100
                            // ".
                            strProductDerivative = strProductDerivative.Replace("series", "");
                            strNwUrl += strProductDerivative;
                        }
                        else
                        {
                            strNwUrl += getDeviceNameFromExceptionMap;
                        }

                        StringBuilder combineParams = new StringBuilder();
                        combineParams.AppendFormat("&lc={0}&cc={1}&PSdrOS={2}&PSdrVersion={3}", strLang, strCountry, strOSName, strVersion);

                        // Firewall reports use a fixed issue value, and the caller's issue and
                        // sub-issue arguments become the firewall manufacturer and version.
                        if (bPsdrIssueFirewall)
                        {
                            combineParams.AppendFormat("&PSdrIssue=TroubleshootingFirewalls&PSdrFwMfg={0}&PSdrFwVersion={1}", strPSDrIssue, strPSdrSubIssue);
                        }
                        else
                        {
                            combineParams.Append("&PSdrIssue=");
                            combineParams.Append(strPSDrIssue);

                            if (!string.IsNullOrEmpty(strPSdrSubIssue))
                            {

                                bool bOSMigrated = false;

                                // Sub-issues 6.1, 6.2 and 6.3 are sent as the source OS when the
                                // system reports a migration. Any other value, or no migration,
                                // goes out as PSdrSubIssue.
                                if (string.Compare(strPSdrSubIssue, "6.1", true) == 0 || string.Compare(strPSdrSubIssue, "6.2", true) == 0 || string.Compare(strPSdrSubIssue, "6.3", true) == 0)
                                {
                                    if (GlobalMethodHandler.IsOSMigrated())
                                    {
                                        bOSMigrated = true;
                                    }
                                }

                                if (true == bOSMigrated)
                                {
                                    combineParams.Append("&PSdrSourceOS=");
                                }
                                else
                                {
                                    combineParams.Append("&PSdrSubIssue=");
                                }
                                combineParams.Append(strPSdrSubIssue);
                            }
                        }


                        string strPrinterFirmware = string.Empty;
                        string strPrinterSoftware = string.Empty;
                        IPrinterData printerData=SelectedDeviceManager.Instance.PrinterData;
                        // Printer data comes from the manager's cache. If that is absent and the
                        // device is connected, GetAdvancedPrinterData is asked to fetch it and the
                        // refreshed PrinterData is read. If neither yields data, firmware and
                        // software stay empty.
                        if (null!=printerData)
                        {
                            strPrinterFirmware = printerData.FirmwareVersion;
                            strPrinterSoftware = printerData.SoftwareVersion;
                            // The device's own serial number wins; the printer-data serial is only
                            // a fallback, with leading zeros stripped, e.g. "000123ABC" becomes
                            // "123ABC".
                            if (string.IsNullOrEmpty(strDeviceSerialNumber))
                            {
                                strDeviceSerialNumber = printerData.SerialNumber;
                                strDeviceSerialNumber = strDeviceSerialNumber.TrimStart(new char[] { '0' });
                            }
                        }
                        else if (SelectedDevice.Connected)
                        {
                            if (SelectedDeviceManager.Instance.GetAdvancedPrinterData())
                            {
                                IPrinterData localPrinterData = SelectedDeviceManager.Instance.PrinterData;
                                strPrinterFirmware = localPrinterData.FirmwareVersion;
                                strPrinterSoftware = localPrinterData.SoftwareVersion;
                                if (string.IsNullOrEmpty(strDeviceSerialNumber))
                                {
                                    strDeviceSerialNumber = localPrinterData.SerialNumber;
                                    strDeviceSerialNumber = strDeviceSerialNumber.TrimStart(new char[] { '0' });
                                }
                            }
                        }

                        StringBuilder combinePsdrParms = new StringBuilder();
                        // Without a known connection type only firmware and software are appended;
                        // the target and serial parameters are added only together with PSdrConn.
                        if (string.IsNullOrEmpty(strConnection))
                        {
                            combinePsdrParms.AppendFormat("&PSdrFW={0}&PSdrSW={1}", strPrinterFirmware, strPrinterSoftware);
                        }
                        else
                        {
                            combinePsdrParms.AppendFormat("&PSdrFW={0}&PSdrSW={1}&PSdrConn={2}&trgt=ts&serialNumber={3}", strPrinterFirmware, strPrinterSoftware, strConnection,strDeviceSerialNumber);
                        }

                        strUrlSkeleton = strNwUrl + combineParams + combinePsdrParms;
                        logger.Log(NLog.LogLevel.Info, "Device Selected SFS Links={0}", strUrlSkeleton);
                    }
                    else
                    {
                        // Without a device, a firewall report is rewritten to the fixed firewall
                        // issue with no sub-issue, so manufacturer and version are not sent.
                        if (bPsdrIssueFirewall)
                        {
                            logger.Log(NLog.LogLevel.Info, "Device Not Selected TroubleShoot Firewall");

                            strPSDrIssue = "TroubleshootingFirewalls";
                            strPSdrSubIssue = "";
                        }

                        // The helper returns either a resolved solution link or a country support
                        // page, not a raw query.
                        strUrlSkeleton = SFSHelper.GetSFSUrlWhenNoProductSelected(strLang, strCountry, strOSName, strPSDrIssue, strPSdrSubIssue, strVersion);
                        logger.Log(NLog.LogLevel.Info, "Device Not Selected SFS Links={0}", strUrlSkeleton);

                    }

                    // This check is case-sensitive, unlike the one choosing the base URL. So
                    // "updatefirmware" builds the firmware base URL but is opened directly in the
                    // browser.
                    if (string.Compare(strPSDrIssue, "UpdateFirmware")==0)
                    {
                        logger.Log(NLog.LogLevel.Info, "UpdateFirmware");
                        
                        string sUriResponse = string.Empty;
                        // The built link is fetched and parsed for a firmware solution. A parsed
                        // http or https link opens in the browser, a response without one opens
                        // the hub links page, and a failed fetch opens nothing.
                        if (SFSHelper.ReadResponseFromUri(strUrlSkeleton, ref sUriResponse))
                        {
                            logger.Log(NLog.LogLevel.Info, "Response ={0}", sUriResponse);
                            string sFWSolutionUri = string.Empty;
                           
                            if (SFSHelper.ParseFirmWareUpdateStatus(sUriResponse, ref sFWSolutionUri))
                            {
                                logger.Log(NLog.LogLevel.Info, "Invoking UpdateFirmware URL ={0}", sFWSolutionUri);
                                GlobalMethodHandler.StartInBrowser(sFWSolutionUri);
                            }
                            else
                            {
                                logger.Log(NLog.LogLevel.Info, "UpdateFirmware, but Invoke Hublink", sFWSolutionUri);
                                HPUberHubLinks hpuberHubLinks = new HPUberHubLinks();
                                hpuberHubLinks.InvokeHubLinks(Constants.HP_PageType_1);
                            }
                        }
                    }
                    else
                    {
                        // Every other issue opens the assembled link directly, without contacting
                        // the service first.
                        logger.Log(NLog.LogLevel.Info, "Logging SFS Links={0}", strUrlSkeleton);
                        GlobalMethodHandler.StartInBrowser(strUrlSkeleton);
                    }
                }
                else
                {
                    // Dispatcher.Invoke runs the message box on the UI thread and blocks this call
                    // until the delegate finishes.
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        // Message Box will be popped only when there is no internet connection
                        string strMsg = GlobalMethodHandler.GetStringFromID("HP_HYPERLINK_NO_INTERNET_CONN");
                        string strOk = GlobalMethodHandler.GetStringFromID("HPDU_OK_BUTTON");
                        MessageView.Show(strMsg, strOk, false, string.Empty);

                    }));
                }
            }
            catch (Exception ex)
            {
                logger.Log(NLog.LogLevel.Error, "Exception occured", ex.Message);
            }
        }

    }
}
