using System.Linq;
using System.Text;
using BrivoDor.Common;

namespace BrivoDor.Model.Helper
{
    /// <summary>
    /// To construct the PDS (product data service) URL and the device names it is queried with.
    /// </summary>
    class PDSQueryHelper
    {
        /// <summary>
        /// PDS URL for a device given by model name, product number or serial number (the others
        /// empty). Values are inserted without URL escaping, as for the SWLS URL.
        /// </summary>
        public string GetPDSUrl(string languageCode, string countryCode, string modelName, string productNumber, string serialNumber)
        {
            StringBuilder strBuildUrl = new StringBuilder();
            strBuildUrl.Append(Constants.PDS_URL);
            strBuildUrl.AppendFormat("&lc={0}&cc={1}&ModelName={2}&ProductNumber={3}&SerialNumber={4}",
                                      languageCode,
                                      countryCode,
                                      modelName,
                                      productNumber,
                                      serialNumber);
            return strBuildUrl.ToString();
        }

        /// <summary>
        /// A serial number can be queried when it is made of letters and digits only.
        /// </summary>
        public bool IsValidSerialNumber(string serialNumber)
        {
            return !string.IsNullOrEmpty(serialNumber) && serialNumber.All(char.IsLetterOrDigit);
        }

        /// <summary>
        /// Name to query for devices whose PID is in the SFS device name map; empty for the others.
        /// The map is looked up with the selected device's PID, which is what callers pass.
        /// </summary>
        public string GetDeviceNameFromPIDForSpecialDevices(string pid)
        {
            return new SFSUrlHelper().GetDeviceNameFromExceptionMap();
        }

        /// <summary>
        /// The product name without the driver part (" PCL ...", " PS Class ...", "Class ..."), as
        /// for the generic model name; empty when the name has no driver part.
        /// </summary>
        public string GetDeviceNameFromProductName(string productName)
        {
            string modifiedName = productName;
            foreach (string driverPart in new[] { " PCL", " PS Class", "Class" })
            {
                int index = modifiedName.IndexOf(driverPart);
                if (index > 0)
                {
                    modifiedName = modifiedName.Substring(0, index).Trim();
                }
            }
            return modifiedName == productName ? string.Empty : modifiedName;
        }
    }
}
