/*
 * Loads two product lists from XML text and matches device names against them to classify devices.
 * InitializeFromString fills either the main list or the mapper list, and it must succeed before
 * any lookup returns data. The one-argument lookups search only the main list, with stricter
 * matching. The two-argument GetProductInfoModels and SetDeviceTypeFromMapper match substrings in
 * both directions and can use the mapper list. SetDeviceTypeFromMapper builds a prefixed model
 * name, takes the first mapper entry that matches, and hands it to SetDeviceType, which writes the
 * device type, the download address and a shared family name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BrivoDor.Common.Contracts;
using HPDiagnosticCoreLib;
using NLog;

namespace BrivoDor.Common
{
    /// <summary>
    /// Deserializes the XML data into ProductModel Object
    /// </summary>
    public class ProductModelData : IProductModelData
    {
        /// <summary>
        /// Main list, filled when InitializeFromString runs without the mapper flag; read by the
        /// one-argument lookups, GetAllProductClasses, GetModelNames and, by default, by the
        /// two-argument lookup.
        /// </summary>
        private ProductInfo _productInfo;
        /// <summary>
        /// Mapper list, filled only when InitializeFromString runs with the mapper flag;
        /// SetDeviceTypeFromMapper searches only this list.
        /// </summary>
        private ProductInfo _productInfoPSDR;
        /// <summary>
        /// Working reference reassigned on every call to the two-argument GetProductInfoModels; it
        /// holds whichever list that call searched.
        /// </summary>
        private ProductInfo _product;
        private static Logger logger = LogManager.GetCurrentClassLogger();
        #region IProductModelData members

        /// <summary>
        /// Gets a value indicating whether this instance is initialized.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is initialized; otherwise, <c>false</c>.
        /// </value>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Becomes true only after the mapper list parses; SetDeviceTypeFromMapper skips its list
        /// search while this is false.
        /// </summary>
        public bool IsPSDRMapperInitialized { get; private set; }

        /// <summary>
        /// Initializes the specified XML data.
        /// </summary>
        /// <param name="xmlData">The XML data.</param>
        /// <returns></returns>
        public bool InitializeFromString(string xmlData, bool PSdrMapper = false)
        {
            // Stays false for null or empty input and for any deserialization exception; in both
            // cases the previously loaded lists are kept unchanged.
            var status = false;

            if (!string.IsNullOrEmpty(xmlData))
            {
                var productInfoSerializer = new XmlSerializer(typeof(ProductInfo));
                using (var textReader = new StringReader(xmlData))
                {
                    try
                    {

                        // The flag picks which single list is replaced; loading one list never
                        // clears the other.
                        if (PSdrMapper)
                        {
                            _productInfoPSDR = (ProductInfo)productInfoSerializer.Deserialize(textReader);
                            IsPSDRMapperInitialized = true;
                        }
                        else
                        {
                            _productInfo = (ProductInfo)productInfoSerializer.Deserialize(textReader);
                        }
                        // Set after either list loads, so IsInitialized can be true while only the
                        // mapper list exists; main-list lookups still return null then because
                        // they also check _productInfo.
                        IsInitialized = true;
                        status = true;
                    }
                    catch (Exception)
                    {
                        //got exception while parsing the string, ignore and return status as false
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Gets the product class.
        /// </summary>
        /// <param name="modelName">The model name.</param>
        /// <returns></returns>
        public string GetProductClass(string modelName)
        {
            string ret = null;

            // With one argument this binds to the one-parameter GetProductInfoModels overload, so
            // only the main list is searched with its stricter matching; no match yields null.
            ProductInfoModels prodInfoModel = GetProductInfoModels(modelName);

            if (prodInfoModel != null)
            {
                ret = prodInfoModel.ProductClass;
            }

            return ret;
        }

        /// <summary>
        /// Gets the product info models.
        /// </summary>
        /// <param name="modelName">The model name.</param>
        /// <returns></returns>
        public ProductInfoModels GetProductInfoModels(string modelName, bool PSDRMapper = false)
        {
            var productInfoModel = new ProductInfoModels();

            var isDeviceFound = false;
            // Reset to the main list on every call so an earlier choice never carries over; when
            // the mapper list is asked for but not loaded, the search quietly uses the main list.
            _product = _productInfo;
            if (PSDRMapper && _productInfoPSDR != null)
            {
                _product = _productInfoPSDR;
            }
            if (IsInitialized && !string.IsNullOrEmpty(modelName) && _product != null && _product.Items != null)
            {
                foreach (var productInfo in _product.Items)
                {
                    // Upper-invariant text is tested in both directions. With class "AB12", the
                    // name "XAB12Y" matches because it contains the class, and "B1" matches
                    // because the class contains it. Entries are tried in list order, each one's
                    // class before its model names, and the first hit wins.
                    if (productInfo.ProductClass.ToUpperInvariant().Contains(modelName.ToUpperInvariant()) || modelName.ToUpperInvariant().Contains(productInfo.ProductClass.ToUpperInvariant()))
                    {
                        productInfoModel = productInfo;
                        isDeviceFound = true;
                        break;
                    }

                    if (productInfo.ModelName != null)
                    {
                        // The same two-way test runs on every listed model name value of the
                        // entry.
                        if (productInfo.ModelName.Any(name => name.Value.ToUpperInvariant().Contains(modelName.ToUpperInvariant()) || modelName.ToUpperInvariant().Contains(name.Value.ToUpperInvariant())))
                        {
                            productInfoModel = productInfo;
                            isDeviceFound = true;
                            break;
                        }
                    }
                }
            }

            if (!isDeviceFound)
            {
                productInfoModel = null;
            }

            return productInfoModel;
        }

        /// <summary>
        /// Same as the one-argument GetProductClass but searches through the two-argument lookup; a
        /// call with only a name binds to the other overload, not to this one with its default.
        /// </summary>
        public string GetProductClass(string modelName, bool PSDRMapper = false)
        {
            string ret = null;

            ProductInfoModels prodInfoModel = GetProductInfoModels(modelName, PSDRMapper);

            if (prodInfoModel != null)
            {
                ret = prodInfoModel.ProductClass;
            }

            return ret;
        }

        public string GetModelNameForPSDRMapper(IDevice device)
        {
            string modelName;

            if (device.WSDModelName != string.Empty)
            {
                modelName = device.WSDModelName;
            }
            // The resulting name is DeviceModelName when non-empty, otherwise ModelName when
            // non-empty, otherwise FriendlyName.
            if (device.DeviceModelName != string.Empty)
            {
                modelName = device.DeviceModelName;
            }
            else if (device.ModelName != string.Empty)
            {
                modelName = device.ModelName;
            }
            else
            {
                modelName = device.FriendlyName;
            }

            //this is for BAM issue on windows 8 , for MB box
            if (modelName.IndexOf("IXVEVO", 0) == -1)
            {
                // Every returned name carries this prefix, with no separator added. For example,
                // "DesignJet T1200" becomes "IXVEVODesignJet T1200". Later checks therefore
                // mostly hit in the "name contains key" direction.
                modelName = modelName.Insert(0, "IXVEVO");
            }
            // All four source names are logged as read from the device, so the log shows which
            // values fed the later matching.
            logger.Log(LogLevel.Info, "WSDModelName={0},DeviceModelName={1},ModelName={2},FriendlyName={3}", device.WSDModelName, device.DeviceModelName, device.ModelName, device.FriendlyName);
            return modelName;
        }
        /// <summary>
        /// Classifies a device against the mapper list and changes it only when an entry matches or
        /// the keyword fallback applies; otherwise the device is left as it was.
        /// </summary>
        public void SetDeviceTypeFromMapper(IDevice device)
        {

            // Placeholder that stays unmatched when no entry is found; the keyword fallback passes
            // this same object to SetDeviceType.
            ProductInfoModels productInfoModel = new ProductInfoModels();
            var isDeviceFound = false;

            // Trimmed and upper-cased so that comparisons with the upper-cased keys ignore case;
            // it is computed before the try, so a failure here reaches the caller.
            string modelName = GetModelNameForPSDRMapper(device).Trim().ToUpperInvariant();

            //get driver name if exists . for IXVEVO bundle case , model name is actuall bundle name  , IDevice.Driver field has actual model name              
            string driverName = device.Driver.Trim().ToUpperInvariant();
            logger.Log(LogLevel.Info, "Device Details :modelname={0},drivername={1},productID={2},productNo={3},IsPSDRMapperInitialized={4}", modelName, driverName, device.PID, device.ProductNumber,IsPSDRMapperInitialized);

            // Any exception from the matching or from SetDeviceType is caught and discarded, and
            // the device keeps whatever values were written before the throw.
            try
            {
                if (IsPSDRMapperInitialized && !string.IsNullOrEmpty(modelName) && _productInfoPSDR != null && _productInfoPSDR.Items != null)
                {
                    foreach (var productInfo in _productInfoPSDR.Items)
                    {
                        // For each entry the product class is compared with the model name first;
                        // the driver name is compared only when the model name missed. With the
                        // added prefix, a model name like "<prefix>AB12" contains the class "AB12"
                        // and matches.
                        string productClass = productInfo.ProductClass.Trim().ToUpperInvariant();
                        if (modelName.Contains(productClass) || productClass.Contains(modelName))
                        {
                            productInfoModel = productInfo;
                            isDeviceFound = true;
                            logger.Log(LogLevel.Info, "Modelname matches :modelname {0},drivername {1},isDeviceFound {2} ,productInfoModel.ModelName={3}", modelName, driverName, isDeviceFound, productInfoModel.ProductClass);
                        }
                        else if (!string.IsNullOrEmpty(driverName))
                        {
                            //print driver name takes precedence over product class name
                            if (driverName.Contains(productClass) || productClass.Contains(driverName))
                            {
                                productInfoModel = productInfo;
                                isDeviceFound = true;
                                logger.Log(LogLevel.Info, "drivername matches : modelname {0},drivername{1},isDeviceFound{2},productInfoModel.ModelName={3}", modelName, driverName, isDeviceFound, productInfoModel.ProductClass);
                            }
                        }

                        // Each listed model name is then tested four ways: against the model name,
                        // against the driver name, by product ID and by product number. Any hit
                        // marks the whole entry, and later hits in the same entry only reassign
                        // that same entry.
                        if (productInfo.ModelName != null)
                        {
                            foreach (var productInfoModelsModelName in productInfo.ModelName)
                            {
                                // Keys are trimmed and upper-cased like the device names, while
                                // the product ID and product number are compared exactly as
                                // stored.
                                var modelNamekey = productInfoModelsModelName.Value.Trim().ToUpperInvariant();
                                var productId = productInfoModelsModelName.ProductID;
                                var productNumber = productInfoModelsModelName.ProductNumber;

                                //check modelname , for c8091a , dev modelname=IXVEVO C8091A DesignJet 500PS , productinfomodels modelname=C8091A , 3B66?
                                if (modelNamekey.Contains(modelName) || modelName.Contains(modelNamekey))
                                {
                                    productInfoModel = productInfo;
                                    isDeviceFound = true;
                                    logger.Log(LogLevel.Info, "Modelname matches : modelname {0},drivername{1},isDeviceFound{2},productInfoModel.ModelName={3}", modelName, driverName, isDeviceFound, productInfoModel.ProductClass);
                                }

                                //check as product class for bundle devices , for bundles modelname become bundle name , ex: q1293a q3075b bundle , product class =q3075b                                
                                if (!string.IsNullOrEmpty(driverName))
                                {
                                    if (driverName.Contains(modelNamekey) || modelNamekey.Contains(driverName))
                                    {
                                        productInfoModel = productInfo;
                                        isDeviceFound = true;
                                        logger.Log(LogLevel.Info, "drivername matches : modelname {0},drivername{1},isDeviceFound{2},productInfoModel.ModelName={3}", modelName, driverName, isDeviceFound, productInfoModel.ProductClass);
                                    }
                                }

                                // String.Equals here is ordinal and case-sensitive with no
                                // trimming, so the product ID must match character for character;
                                // an empty device ID never matches.
                                if (!string.IsNullOrEmpty(device.PID))
                                {
                                    if (device.PID.Equals(productId))
                                    {
                                        productInfoModel = productInfo;
                                        isDeviceFound = true;
                                        logger.Log(LogLevel.Info, "Product ID matches : modelname {0},Product ID{1},isDeviceFound{2},productInfoModel.ModelName={3}", modelName, device.PID, isDeviceFound, productInfoModel.ProductClass);
                                    }
                                }

                                // The product number uses the same exact, case-sensitive
                                // comparison, skipped when the device has none.
                                if (!string.IsNullOrEmpty(device.ProductNumber))
                                {
                                    if (device.ProductNumber.Equals(productNumber))
                                    {
                                        productInfoModel = productInfo;
                                        isDeviceFound = true;
                                        logger.Log(LogLevel.Info, "Product No matches : modelname {0},Product No{1},isDeviceFound{2},productInfoModel.ModelName={3}", modelName, device.ProductNumber, isDeviceFound, productInfoModel.ProductClass);
                                    }
                                }

                            }
                        }

                        // An entry is judged only after all of its model names are checked; the
                        // first entry in list order with any hit is applied and the scan stops.
                        if (isDeviceFound)
                        {
                            SetDeviceType(device, "LFP", productInfoModel);
                            break;
                        }
                    }
                }


                //if device is not found then check if product class contains designjet or pagewide xl then also consider this devices are LFP 
                //either modelname or drivername will contains DESIGNJET keyword .
                //Modelname  has higher priority than drivername

                //fall back solution to fix issue wit designjet and model name like z6200 and driver name as DESIGNJET .
                //or for reputation file mising issue , in this case only desginjet models will used in this conditions
                if (!isDeviceFound)
                {
                    // The fallback runs only when no entry matched, including when the mapper list
                    // was never loaded. The driver check and the model check are independent, so
                    // both may call SetDeviceType, and the second call rewrites the same fields.
                    if (!string.IsNullOrEmpty(driverName))
                    {
                        if (driverName.ToUpperInvariant().Contains("DESIGNJET") || driverName.ToUpperInvariant().Contains("PAGEWIDE XL"))
                        {
                            logger.Log(LogLevel.Info, "Not in productInfoModels: modelname {0},drivername{1},isDeviceFound{2},productInfoModel.ModelName={3}", modelName, driverName, isDeviceFound, productInfoModel.ModelName);
                            // Passes the unmatched placeholder, so the outcome depends on whether
                            // that object carries a ProductClass.
                            SetDeviceType(device, "LFP", productInfoModel);
                        }

                    }

                    if (modelName.ToUpperInvariant().Contains("DESIGNJET") || modelName.ToUpperInvariant().Contains("PAGEWIDE XL"))
                    {
                        logger.Log(LogLevel.Info, "Not in productInfoModels: modelname {0},drivername{1},isDeviceFound{2},productInfoModel.ModelName={3}", modelName, driverName, isDeviceFound, productInfoModel.ModelName);
                        SetDeviceType(device, "LFP", productInfoModel);
                    }
                }
                //xml file has error 
            }
            catch (Exception ex)
            {
                 string msg = ex.Message;
            }



        }

        /// <summary>
        /// Only the "LFP" type acts; any other value leaves the device unchanged. The model name is
        /// rebuilt here, which logs the source names again.
        /// </summary>
        private void SetDeviceType(IDevice device, string deviceType, ProductInfoModels productInfoModel)
        {
            string modelName = GetModelNameForPSDRMapper(device).Trim().ToUpperInvariant();

            if (deviceType == "LFP")
            {
                if (productInfoModel.ProductClass != null)
                {
                    // The comparison is exact and case-sensitive, so only a communication mode of
                    // "SNMP" selects SNMPLFP; any other value selects LFP.
                    if(productInfoModel.CommunicationMode.Equals("SNMP"))
                        device.DeviceType = DeviceType.SNMPLFP;
                    else
                        device.DeviceType = DeviceType.LFP;
                    
                    device.LFPDownloadURL = Constants.LFPDownloadURL;
                    // Writes process-wide shared state, so the most recently classified device
                    // decides FamilyName.
                    GlobalDataHandler.FamilyName = productInfoModel.FamilyName;
                    logger.Log(LogLevel.Info, " ModelName :{0},FriendlyName:{1} ,Devicetype:{2},FamilyName:{3}", device.ModelName, device.FriendlyName, device.DeviceType, productInfoModel.FamilyName);
                }
                else
                {
                    // Without a product class the type comes from the two product-number lists and
                    // three fixed model substrings; FamilyName is not changed on this path.
                    logger.Log(LogLevel.Info, "SetDeviceType : ProductInfoModel is empty");
                    //maybe new models , device supported as designjet , but not in map file , need to fallback to default
                    //+E vs X issue fix 
                    if (Constants.ProductNumberPanther.Contains(device.ProductNumber) || Constants.ProductNumberEragon.Contains(device.ProductNumber) || modelName.ToUpperInvariant().Contains("DESIGNJET T7200") || modelName.ToUpperInvariant().Contains("DESIGNJET Z6810") || modelName.ToUpperInvariant().Contains("DESIGNJET Z6610") )
                    {
                        device.DeviceType = DeviceType.SNMPLFP; //All +E models are SNMP
                        logger.Log(LogLevel.Info, "SetDeviceType : ProductInfoModel is empty :Devicetype{0}", device.DeviceType);
                    }
                    else
                    {
                        device.DeviceType = DeviceType.LFP;
                    }

                    // The download address is set on both paths, so every LFP classification sets
                    // it.
                    device.LFPDownloadURL = Constants.LFPDownloadURL;                    
                }
            }
        }
        /// <summary>
        /// Gets the product info models.
        /// </summary>
        /// <param name="modelName">The model name.</param>
        /// <returns></returns>
        public ProductInfoModels GetProductInfoModels(string modelName)
        {
            // Stricter lookup over the main list only, used by the one-argument GetProductClass.
            var productInfoModel = new ProductInfoModels();

            var isDeviceFound = false;
            if (IsInitialized && !string.IsNullOrEmpty(modelName) && _productInfo != null && _productInfo.Items != null)
            {
                foreach (var productInfo in _productInfo.Items)
                {
                    // Matches in one direction only: the class must contain the name, ignoring
                    // case. The name "AB" matches class "XAB1", but the name "XAB1Y" does not
                    // match class "AB", which the two-argument overload would accept.
                    if (productInfo.ProductClass.ToUpperInvariant().Equals(modelName.ToUpperInvariant()) || productInfo.ProductClass.ToUpperInvariant().Contains(modelName.ToUpperInvariant()))
                    {
                        productInfoModel = productInfo;
                        isDeviceFound = true;
                        break;
                    }

                    if (productInfo.ModelName != null)
                    {
                        // Model names must equal the argument exactly, ignoring case; the stored
                        // value is trimmed but the argument is not, so " AB" does not equal "AB".
                        if (productInfo.ModelName.Any(name => name.Value.Trim().Equals(modelName,StringComparison.OrdinalIgnoreCase)))
                        {
                            productInfoModel = productInfo;
                            isDeviceFound = true;
                            break;
                        }
                    }
                }
            }

            // A null result means not initialized, an empty name or no matching entry; callers
            // can't tell these cases apart.
            if (!isDeviceFound)
            {
                productInfoModel = null;
            }

            return productInfoModel;
        }

        /// <summary>
        /// Gets all product classes.
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllProductClasses()
        {
            // Returns null until the main list has been loaded. Otherwise classes come back in XML order,
            // duplicates included.
            List<string> productClasses = null;

            // The list comes back in XML order and keeps duplicate classes.
            if (IsInitialized && _productInfo != null && _productInfo.Items != null)
            {
                productClasses = _productInfo.Items.Select(productInfoModels => productInfoModels.ProductClass).ToList();
            }

            return productClasses;
        }

        /// <summary>
        /// Gets the model names.
        /// </summary>
        /// <param name="productClass">The product class.</param>
        /// <returns></returns>
        public List<string> GetModelNames(string productClass)
        {
            List<string> productModelNames = null;

            // Returns null when nothing is loaded or productClass is empty, and an empty list when
            // no entry has that class.
            if (IsInitialized && !string.IsNullOrEmpty(productClass) && _productInfo != null && _productInfo.Items != null)
            {
                productModelNames = new List<string>();
                // string.Equals with no comparer is ordinal and case-sensitive, so "ab12" does not
                // select entries of class "AB12".
                var productInfoCollection =
                    _productInfo.Items.Where(productInfoModel => productInfoModel.ProductClass.Equals(productClass));
                var productInfoModels = productInfoCollection.ToArray();

                if (productInfoModels.Count() != 0)
                {
                    foreach (var productInfoModel in productInfoModels.Where(productInfoModel => productInfoModel.ModelName != null))
                    {
                        productModelNames.AddRange(productInfoModel.ModelName.Select(name => name.Value));
                    }
                    // The class itself is appended unless exactly one name was found. Zero names
                    // give [class], one name gives [name], and two names give [name1, name2,
                    // class].
                    if (productModelNames.Count != 1)
                        productModelNames.Add(productClass);
                }
            }

            return productModelNames;
        }
        #endregion
    }
}
