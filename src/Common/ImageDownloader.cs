/*
 * Works out a local image path for each device and downloads missing product images into an Images
 * folder under the user's application-data directory. Construction calls Initialize, which creates
 * that folder and loads model-name mapper XML into the product model data, first from the server
 * with retries and then from a local file; IsInitialized gates every lookup.
 * GetProductImageFileName turns a device into a model name and then a product-class image URI, and
 * returns a cached or existing file, queues a download, or returns the generic printer resource
 * path. SetAllProductImages fills the queue for a device list, starts the downloads in parallel
 * and polls a completion flag, reporting progress once per second. The download-completed handler
 * sets that flag when its completed count reaches the queue size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using BrivoDor.Common.Contracts;
using BrivoDor.Model;
using NLog;

namespace BrivoDor.Common
{
    internal class ImageDownloader : IImageDownloader
    {
        /// <summary>
        /// Serializes Initialize. Setup runs again on a later call only while IsInitialized is
        /// still false, for example after a failed mapper load.
        /// </summary>
        private readonly object _thisLock = new object();
        /// <summary>
        /// Guards the general mapper load and its check of whether the product model data is
        /// already loaded.
        /// </summary>
        private readonly object _initializeLock = new object();
        /// <summary>
        /// Guards only the server fetch of the alternate mapper file.
        /// </summary>
        private readonly object _initilalizePSDRMapperLock = new object();
        private readonly object _dowloadFileCompletedLock = new object();

        private static Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly IEventAggregator _eventAggregator;
        private readonly IWebClientFactory _webClientFactory;
        private readonly IConfigManager _configManager;
        private readonly IProductModelData _productModelData;
        private readonly IWebRequestWrapper _webRequestWrapper;

#region CONSTANTS
        /// <summary>
        /// Directory Name for images
        /// </summary>
        private const string IMAGE_DIR = "Images";

        private const string APP_FOLDER_NAME_KEY = "AppFolderName";
        private const string APP_FOLDER_NAME = "HPPSDr";
        /// <summary>
        /// Base for both the general mapper file URI and the DCA image URIs. The relative locations
        /// are appended directly, so this keeps its trailing slash.
        /// </summary>
        private const string PRODUCT_IMAGE_SERVER = "https://static.dataservices.example/";
        private const string CLIENT_PARAM_VALUE = "HPPSDr";
        private const string PRODUCT_IMAGES_LOCATION =
            @"dca/device_data/HPBaseCommunication/Images/";
        /// <summary>
        /// Appended to the underscore-joined product class to form a DCA image file name.
        /// </summary>
        private const string IMAGE_FILE_NAME_SUFFIX = "_500.png";
        private const string MODEL_NAME_MAPPER_FILE_LOCATION = @"dca/device_data/HPBaseCommunication";
        private const string MODEL_NAME_MAPPER_FILE_NAME = "ModelNameMapper.xml";

        private const string PSDR_MODEL_NAME_MAPPER_FILE_NAME =
            "https://ftp.dataservices.example/pub/printers/hppsdr/PSDRModelNameMapper.xml";

        /// <summary>
        /// PSDR image URIs are this location plus the product class plus ".png".
        /// </summary>
        private const string DEVICE_IMAGE_LOCATION = "https://ftp.dataservices.example/pub/printers/hppsdr/DeviceImages/";
        private string _imageFilePath;
        /// <summary>
        /// Maps a model name, or a driver name for TONER and ENVY devices, to a local image path.
        /// It is created in Initialize and is filled both by lookups that find an existing file and
        /// by the download-completed handler.
        /// </summary>
        private Dictionary<string, string> _imageFileUriCache;
        /// <summary>
        /// A relative path, so it is resolved against the process's current directory.
        /// </summary>
        private const string LOCAL_MODEL_NAME_MAPPER_FILE_NAME = @".\ModelNameMapper.xml";
        private object lockobj = new object();
        private object lockGetImageFile = new object();
        /// <summary>
        /// Server intializatin timeout (ms)
        /// </summary>
        private const int IMAGE_SERVER_INIT_TIMEOUT = 5000;

        /// <summary>
        /// Server connect retry count at init
        /// </summary>
        private const int SERVER_RETRY_COUNT = 3;

        /// <summary>
        /// constant - Delay between retry count (ms)
        /// </summary>
        private const int SERVER_RETRY_DELAY = 500;


        /// <summary>
        /// Downloads finished, whether they succeeded or failed. It is incremented with Interlocked
        /// because completion handlers and failed starts can run concurrently.
        /// </summary>
        private int _downloadedFileCount;
        /// <summary>
        /// Pending downloads. GetProductImageFileName appends to it, and the completion handler
        /// clears it after the last one finishes.
        /// </summary>
        private List<DownloadImageInfo> _downloadImageList = new List<DownloadImageInfo>();
        /// <summary>
        /// Batch flag polled by SetAllProductImages. True means no batch is waiting.
        /// </summary>
        private bool _downloadfileCompleted = true;
        /// <summary>
        /// Single-download flag polled by GetProductImageFileName. It is set false just before each
        /// download starts.
        /// </summary>
        private bool _downloadSinglefileCompleted = true;

#endregion CONSTANTS

        /// <summary>
        /// Number of images to download
        /// </summary>
        public int DownloadFileCount { get; private set; }

        /// <summary>
        /// Calls Initialize immediately, so construction creates directories and can block on up to
        /// three server attempts for the mapper file.
        /// </summary>
        public ImageDownloader(IEventAggregator eventAggregator,
            IWebClientFactory webClientFactory,
            IConfigManager configManager,
            IProductModelData productModelData,
            IWebRequestWrapper webRequestWrapper)
        {
            _webClientFactory = webClientFactory;
            _configManager = configManager;
            _productModelData = productModelData;
            _webRequestWrapper = webRequestWrapper;
            _eventAggregator = eventAggregator;
            DownloadFileCount = 0;
            _downloadedFileCount = 0;
            Initialize();

        }

        /// <summary>
        /// Becomes true only after mapper data loads. While it is false, GetProductImageFileName
        /// skips all lookups and returns the generic image path.
        /// </summary>
        public bool IsInitialized { get; private set; }
        public string AppFolderName { get; private set; }
        public string ProductImageServer { get; private set; }
        public string ClientParamValue { get; private set; }

        /// <summary>
        /// Resets the queue and the completed count. Each device's ImageUri is then resolved;
        /// missing files are queued rather than downloaded, because downloadIfNotFound stays false.
        /// </summary>
        public async Task SetAllProductImages(List<HPDevice> deviceList, IProgress<int> progress,
            int progressStartValue)
        {
            try
            {
                _downloadImageList = new List<DownloadImageInfo>();
                _downloadedFileCount = 0;
                foreach (HPDevice device in deviceList)
                {
                    // Missing images get the generic path here, and the completion handler later
                    // replaces it with the downloaded file path.
                    device.ImageUri = await GetProductImageFileName(device, ProductImageType.TransparentBackground);
                }

                if (_downloadImageList.Count > 0)
                {
                    // Cleared before the downloads start so the wait loop below holds until the
                    // completion handler, or a failed start, sets it again.
                    _downloadfileCompleted = false;
                    logger.Log(LogLevel.Info, "DownloadImageList count is { 0}", _downloadImageList.Count);

                    // Returns once every DownloadImage call has started its asynchronous download.
                    // Completion arrives later through events.
                    Parallel.ForEach(_downloadImageList, (downloadInfo) =>
                    {
                        DownloadImage(downloadInfo);
                    });

                    logger.Log(LogLevel.Info, "waiting for image download to complete");
                    while (_downloadfileCompleted == false)
                    {
                        // The reported value climbs by one per wait cycle. Starting at 40 with
                        // downloads finishing after about 2.5 seconds, it reports 40, 41 and 42.
                        progress?.Report(progressStartValue++);
                        await Task.Delay(1000);
                    }

                    logger.Log(LogLevel.Info, "Download completed");
                }
            }
            catch (Exception ex)
            {
                // Reset so a later batch is not treated as still running. The exception is logged
                // without being rethrown, so the awaiting caller completes normally.
                _downloadfileCompleted = true;
                logger.Log(LogLevel.Info, " Exception while downloading images");
            }
            
        }

        /// <summary>
        /// Returns a local image path or the generic resource path. The order is: cache hit, then
        /// an existing non-empty file, then a queued download, with the generic path used whenever
        /// no URI or file name can be derived.
        /// </summary>
        public async Task<string> GetProductImageFileName(HPDevice device, ProductImageType imageType, bool downloadIfNotFound = false, IProgress<int> progress = null, int progresStartVal = 0)
        {
            string localFileName = null;

            string modelName = device.ModelName;
            // TONER and ENVY devices use DriverName as the cache key and for the
            // uninitialized-name check.
            if (device.DeviceType == DeviceType.TONER || device.DeviceType == DeviceType.ENVY)
            {
                modelName = device.DriverName;
            }
            if (IsInitialized)
            {
                // The lock covers the cache check and the queue append. The wait loop sits outside
                // it because await is not allowed inside a lock.
                lock (lockGetImageFile)
                {
                    if (!string.IsNullOrEmpty(modelName))
                    {
                        string cacheKeyName = modelName;

                        Uri imageDownloadUri = null;

                        // A cache hit returns the stored path and skips URI building and file
                        // checks.
                        if (!_imageFileUriCache.TryGetValue(cacheKeyName, out localFileName))
                        {
                            if (device.DeviceType == DeviceType.TONER || device.DeviceType == DeviceType.ENVY)
                            {
                                imageDownloadUri = GetPSDRProductImageUri(device);
                            }
                            else
                            {
                                imageDownloadUri = GetDcaProductImageUri(modelName);
                            }

                            if (imageDownloadUri != null)
                            {
                                // The last URI segment becomes the local file name. For example, a
                                // DCA class "Office Jet" yields Office_Jet_500.png inside the
                                // Images folder.
                                string localFilename = ParseFileNameFromUri(imageDownloadUri);
                                if (localFilename != null)
                                {

                                    localFileName = Path.Combine(_imageFilePath, localFilename);

                                    // A zero-length file counts as missing, so it is downloaded
                                    // again.
                                    if (File.Exists(localFileName) && new FileInfo(localFileName).Length > 0)
                                    {
                                        //add image to dictionary if not already there, OK to skip if containsKey, we already have the file in the folder
                                        if (!_imageFileUriCache.ContainsKey(cacheKeyName))
                                        {
                                            try
                                            {
                                                _imageFileUriCache[cacheKeyName] = localFileName;
                                            }
                                            catch (ArgumentException /*ae*/)
                                            {
                                            }
                                        }
                                    }
                                    else
                                    {

                                        // Queued even when downloading immediately, so the
                                        // completion handler's count check includes this entry.
                                        _downloadImageList.Add(new DownloadImageInfo { HpDevice = device, ImageDownloadPath = imageDownloadUri, LocalImageFilePath = localFileName });

                                        if (downloadIfNotFound)
                                        {
                                            // After starting the download, the method waits on the
                                            // single-download flag below and returns the intended
                                            // local path. The handler sets device.ImageUri
                                            // separately.
                                            DownloadImage(_downloadImageList[_downloadImageList.Count - 1]);
                                        }
                                        else
                                        {
                                            // Until the batch download finishes, the caller
                                            // receives the generic image.
                                            localFileName = "/Resources/Images/GenericPrinter.png";
                                        }
                                    }

                                }
                                else
                                {
                                    localFileName = "/Resources/Images/GenericPrinter.png";
                                }
                            }
                            else
                            {
                                localFileName = "/Resources/Images/GenericPrinter.png";
                            }
                        }
                    }
                    else
                    {
                        // An empty name sets the device's ImageUri directly. The return value also
                        // falls back to the generic path below, because localFileName stays null.
                        device.ImageUri = "/Resources/Images/GenericPrinter.png";
                    }
                }

                // Waits while any download started through DownloadImage is pending, polling once
                // per second and reporting progress.
                while (_downloadSinglefileCompleted == false)
                {
                    progress?.Report(progresStartVal++);
                    await Task.Delay(1000);
                }
                logger.Log(NLog.LogLevel.Info, "Download imagefile completed");
            }

            // Covers the uninitialized case and the empty-name case.
            if (string.IsNullOrEmpty(localFileName))
            {
                localFileName = "/Resources/Images/GenericPrinter.png";
            }

            logger.Log(NLog.LogLevel.Info, "exit::GetProductImageFileName");
            return localFileName;
        }

        /// <summary>
        /// Looks up the product class by model name first and by driver name second. It returns
        /// null if neither gives a non-empty class.
        /// </summary>
        private Uri GetPSDRProductImageUri(HPDevice device)
        {
            Uri uri = null;
            string productClass = _productModelData.GetProductClass(device.ModelName, true);
            // Only a null result falls back to the driver name. An empty class from the model name
            // produces no URI.
            if (productClass == null)
            {
                productClass = _productModelData.GetProductClass(device.DriverName, true);
            }

            if (!string.IsNullOrEmpty(productClass))
            {
                uri = new Uri(DEVICE_IMAGE_LOCATION + productClass + ".png");
            }

            return uri;
        }

        /// <summary>
        /// The handler is attached before the download starts, so it cannot miss completion. With
        /// three queued items, the third completion reaches a count of 3, sets the batch flag and
        /// clears the queue.
        /// </summary>
        private void DownloadImage(DownloadImageInfo deviceInfo)
        {
            using (IWebClientW webClient = _webClientFactory.CreateWebClient())
            {
                try
                {
                    webClient.DownloadFileCompleted += (sender, args) =>
                    {
                        int completedCount = Interlocked.Increment(ref _downloadedFileCount);
                        logger.Log(NLog.LogLevel.Info, "Image downloaded");
                        _downloadSinglefileCompleted = true;
                        if (args.Error == null)
                        {
                            String cacheKeyName = deviceInfo.HpDevice.ModelName;
                            // A successful download stores the path under ModelName and points the
                            // device at the local file.
                            _imageFileUriCache[cacheKeyName] = deviceInfo.LocalImageFilePath;
                            deviceInfo.HpDevice.ImageUri = deviceInfo.LocalImageFilePath;
                        }
                        else
                        {
                            deviceInfo.HpDevice.ImageUri = "/Resources/Images/GenericPrinter.png";
                        }
                        logger.Log(NLog.LogLevel.Info, "Downloaded file count {0}", _downloadedFileCount);
                        if (_downloadImageList.Count == completedCount)
                        {
                            _downloadfileCompleted = true;
                            _downloadImageList.Clear();
                        }
                    };

                    // Set just before starting so waiters in GetProductImageFileName block until
                    // the handler runs.
                    _downloadSinglefileCompleted = false;
                    webClient.DownloadFileAsync(deviceInfo.ImageDownloadPath, deviceInfo.LocalImageFilePath);
                }
                catch (Exception ex)
                {
                    // A download that fails to start counts as finished, shows the generic image
                    // and releases both wait flags.
                    Interlocked.Increment(ref _downloadedFileCount);
                    deviceInfo.HpDevice.ImageUri = "/Resources/Images/GenericPrinter.png";
                    _downloadfileCompleted = true;
                    _downloadSinglefileCompleted = true;
                }
            }
        }

        /// <summary>
        /// The lock serializes product-class lookups. Spaces in the class become underscores; for
        /// example, "Office Jet" becomes Office_Jet_500.png under the DCA images location.
        /// </summary>
        private Uri GetDcaProductImageUri(string modelName)
        {
            lock (lockobj)
            {
                string productClass = _productModelData.GetProductClass(modelName);
                Uri uri = null;

                if (!string.IsNullOrEmpty(productClass))
                {
                    var newClass = productClass.Replace(' ', '_');
                    uri = new Uri(PRODUCT_IMAGE_SERVER + PRODUCT_IMAGES_LOCATION + newClass + IMAGE_FILE_NAME_SUFFIX);
                }

                return uri;
            }
        }

        /// <summary>
        /// get ide from uri- return filename with extension
        /// </summary>
        /// <param name="imageUri"></param>
        /// <returns></returns>
        private static string ParseFileNameFromUri(Uri imageUri)
        {
            // Takes the text after the final '/'. A URI that ends in '/' gives an empty string.
            return imageUri.ToString().Split('/').LastOrDefault();
        }

        /// <summary>
        /// Always returns true, even when the mapper load fails. Callers must check IsInitialized
        /// to know whether lookups will run.
        /// </summary>
        public bool Initialize()
        {
            lock (_thisLock)
            {
                if (!IsInitialized)
                {
                    // A missing or empty config setting falls back to the default folder name.
                    AppFolderName = SetStringValueFromAppConfig(APP_FOLDER_NAME_KEY, APP_FOLDER_NAME);
                    _imageFileUriCache = new Dictionary<string, string>();

                    //get the file string for saving the product images
                    string directoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppFolderName);

                    

                    if (!Directory.Exists(directoryPath))
                    {
                        Directory.CreateDirectory(directoryPath);
                    }

                    _imageFilePath = Path.Combine(directoryPath, IMAGE_DIR);

                    if (!Directory.Exists(_imageFilePath))
                    {
                        Directory.CreateDirectory(_imageFilePath);
                    }

                    // The directories above are created even when this mapper load fails.
                    IsInitialized = InitializeModelMapperData();

                }
                return true;
            }
        }

        /// <summary>
        /// Loads the alternate mapper from the server. If that fetch or parse fails, it falls
        /// through to the general load, which returns true when the product model data is already
        /// loaded.
        /// </summary>
        public bool InitializePSDRModelMapperData()
        {

            return InitializeModelMapperData(true);
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <returns>true if initialize success</returns>
        private bool InitializeModelMapperData(bool PSDRMapper = false)
        {
            //load model name mapper data
            lock (_initilalizePSDRMapperLock)
            {
                // A null response or a failed parse falls through to the general mapper path
                // below. Only an exception returns false.
                if (PSDRMapper)
                {
                    //load model name mapper data from server, 
                    //if not available in server then load from local file
                    try
                    {
                        var modelNameMapperUri =
                            new Uri(@PSDR_MODEL_NAME_MAPPER_FILE_NAME);
                        var xmlString = GetModelNameMapperDataFromServer(modelNameMapperUri);
                        if ((xmlString != null) &&
                                (_productModelData.InitializeFromString(xmlString, PSDRMapper)))
                        {
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        return false;
                    }

                }

            }
            lock(_initializeLock)
            { 
                // Already-loaded data ends the method with true without fetching again.
                if (_productModelData.IsInitialized)
                    {
                        return true;
                    }

                    var modelNameMapperUri =
                        new Uri(PRODUCT_IMAGE_SERVER + MODEL_NAME_MAPPER_FILE_LOCATION + "/" + MODEL_NAME_MAPPER_FILE_NAME);
                    var xmlString1 = GetModelNameMapperDataFromServer(modelNameMapperUri);
                    // Only a mapper loaded from the server is published to GlobalDataHandler. The
                    // local-file fallback below does not update it.
                    if ((xmlString1 != null) &&
                            (_productModelData.InitializeFromString(xmlString1, false)))
                    {
                        // Updates ProductModelData to GlobalDataHandler
                        GlobalDataHandler.ProductModelData = (ProductModelData)_productModelData;
                        return true;
                    }

                    try
                    {
                        // A missing local file throws, and the method returns false.
                        using (StreamReader sr = new StreamReader(LOCAL_MODEL_NAME_MAPPER_FILE_NAME, System.Text.Encoding.UTF8))
                        {
                            string xmlString = sr.ReadToEnd();

                            if (_productModelData.InitializeFromString(xmlString, false))
                            {
                                return true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        return false;
                    }
                
            }

            
            // Reached when the local file reads but fails to parse.
            return false;
        }


        /// <summary>
        /// Makes up to three attempts, each passing the 5000 ms timeout, with a blocking 500 ms
        /// pause between them. If all three return null, it gives null after two pauses.
        /// </summary>
        private string GetModelNameMapperDataFromServer(Uri modelNameMapperUri)
        {
            string xmlString = null;
            int retryCount = 0;
            int initTimeout = IMAGE_SERVER_INIT_TIMEOUT;

            while (xmlString == null)
            {
                retryCount++;
                xmlString = _webRequestWrapper.WebGetRequest(modelNameMapperUri, false, CLIENT_PARAM_VALUE,
                    IMAGE_SERVER_INIT_TIMEOUT);

                if (retryCount >= SERVER_RETRY_COUNT)
                {
                    break;
                }
                //increase the initTimeout
                initTimeout = 2 * initTimeout;
                Task.Delay(SERVER_RETRY_DELAY).Wait();
            }

            return xmlString;
        }

        /// <summary>
        /// Common function to get string config value from app config value
        /// </summary>
        /// <param name="keyName">Key in App.config.</param>
        /// <returns>value String.   Return <paramref name="defaultValue"/> if unable to read config </returns>
        private string SetStringValueFromAppConfig(String keyName, String defaultValue)
        {
            // Null and empty settings both fall back to defaultValue.
            string value = _configManager.GetSetting(keyName);
            if (string.IsNullOrEmpty(value))
            {
                value = defaultValue;

            }

            return value;
        }


    }
}
