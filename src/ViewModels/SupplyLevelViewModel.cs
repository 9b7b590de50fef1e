/*
 * Reads the selected printer's supply data and turns it into a list of per-pen row items plus a
 * list of column headings for a Caliburn.Micro view to bind. When the view loads, OnViewLoaded
 * takes the selected device from the injected device manager and builds the case-insensitive
 * status translation table once. It then awaits CreateSupplylevels, which the refresh command also
 * reruns. CreateSupplylevels fetches the pen collection on a worker thread, sets the device-type
 * flags, sizes the grid and hands the pens to one of three builders (inkjet, LaserJet family,
 * other) that fill _listHeading and _inkRectItems. Deactivation drops both lists, so the next load
 * rebuilds them.
 */
#region using statements
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using BrivoDor.Common;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using NLog;
using System;
using System.Collections.Generic;
using System.Composition;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading.Tasks;

#endregion using statements

namespace BrivoDor.ViewModels
{
    #region SupplyLevelViewModel

    [Export(typeof(SupplyLevelViewModel))]
    internal class SupplyLevelViewModel : Screen

    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// One item per pen, replaced with a new list on each CreateSupplylevels run and set to
        /// null on deactivation. The property has no setter, so the view learns of a new list only
        /// through the explicit notification raised after a builder finishes.
        /// </summary>
        private List<InkRectItem> _inkRectItems;
        #region Properties

        private bool _isLaserjet;
        private bool _isInkjet;
        private IDevice _device;
        private BrivoDor.Model.HPDevice _selDevice;
        private string _friendlyname;
        private ICommand _shopforsupplyonline;
        private ICommand _refreshCommand;
        private bool _nonHPCatridge;
        /// <summary>
        /// Column titles that the chosen builder replaces on each run. The LaserJet list has
        /// different titles and fewer columns than the inkjet list.
        /// </summary>
        private List<InkRectItem> _listHeading;
        private bool _isPrinerRegionEnable;
        private string _printeregionval;
        private string _estimatedLevels;
        private IDeviceManager _deviceManager;
        private bool _showWaitDialog;

        /// <summary>
        /// Set only by CreateSupplylevels: 700 when there are no pens or at most two, otherwise 300
        /// per pen, so four pens give 1200.
        /// </summary>
        private int gridWidth;

        public int GridWidth
        {
            get { return gridWidth; }
            set
            {
                gridWidth = value;
                NotifyOfPropertyChange(() => GridWidth);
            }
        }


        private bool _isLFP;

        private bool _isLFPDevice;

        /// <summary>
        /// True only for LFPRevelle and LFPPitan devices. In the inkjet and other builders it makes
        /// colour lookup try the RGB form of the label before the name form.
        /// </summary>
        public bool IsLFPDevice
        {
            get { return _isLFPDevice; }
            set
            {
                _isLFPDevice = value;
                NotifyOfPropertyChange(() => IsLFPDevice);
            }
        }

        /// <summary>
        /// Set true for BRAVO and BRAVOX devices, which routes the pens to GetInkInfoForLJ. The
        /// inkjet and other builders also read it to choose their heading text.
        /// </summary>
        public bool IsLaserJet
        {
            get { return _isLaserjet; }
            set
            {
                _isLaserjet = value;
                NotifyOfPropertyChange(() => IsLaserJet);
            }
        }

        /// <summary>
        /// Cleared at the start of every CreateSupplylevels run and set true only for
        /// DeviceType.InkJet. It is tested before IsLaserJet, so the inkjet builder takes
        /// precedence.
        /// </summary>
        public bool IsInkJet
        {
            get { return _isInkjet; }
            set
            {
                _isInkjet = value;
                NotifyOfPropertyChange(() => IsInkJet);
            }
        }

        public List<InkRectItem> ListHeading
        {
            get { return _listHeading; }
        }

        public bool NonHPCatridge
        {
            get { return _nonHPCatridge; }
            private set
            {
                _nonHPCatridge = value;
                NotifyOfPropertyChange(() => NonHPCatridge);
            }
        }

        /// <summary>
        /// The inkjet and other builders overwrite this with each pen's raw PrinterRegion, not
        /// passed through AsignIfNotEmpty. After the loop it holds the last pen's value, which may
        /// be null or empty.
        /// </summary>
        public string PrinterRegionVal
        {
            get { return this._printeregionval; }
            set
            {
                _printeregionval = value;
                NotifyOfPropertyChange(() => PrinterRegionVal);
            }
        }

        /// <summary>
        /// True for the whole CreateSupplylevels run. It is reset after the try/catch, so a failure
        /// while loading still hides the wait dialog.
        /// </summary>
        public bool ShowWaitDialog
        {
            get { return _showWaitDialog; }
            set
            {
                _showWaitDialog = value;
                NotifyOfPropertyChange(() => ShowWaitDialog);
            }
        }

        /// <summary>
        /// Gets the shop for supplies online command.
        /// </summary>
        /// <value>The shop for supplies online command.</value>
        public ICommand ShopForSupplyOnline
        {
            get
            {
                // Created on first access and then reused, so bindings always get the same command
                // instance.
                if (_shopforsupplyonline == null)
                {
                    _shopforsupplyonline = new RelayCommand(param => BtnShoprForSupplyOnline());
                }

                return _shopforsupplyonline;
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                // Created once. It reruns the load path, but does not re-read the selected device
                // or rebuild the status table.
                if (_refreshCommand == null)
                {
                    _refreshCommand = new RelayCommand(param => RefreshSupplyLevels());
                }

                return _refreshCommand;
            }
        }

        /// <summary>
        /// Flag indicating if the printer region is shown.
        /// </summary>
        public bool IsPrinterRegionEnable
        {
            // CreateSupplylevels sets this false for LaserJet-family devices and true for the
            // "other" branch. The inkjet branch leaves it as it was.
            get { return _isPrinerRegionEnable; }
            set
            {
                _isPrinerRegionEnable = value;
                NotifyOfPropertyChange(() => IsPrinterRegionEnable);
            }
        }

        /// <summary>
        /// Flag indicating if a gloss enhancer cartridge is present.
        /// </summary>

        private bool _isGlossEnhancer;

        /// <summary>
        /// Set true when a pen in the inkjet or other builder has the gloss-enhancer colour label.
        /// Nothing here sets it back to false, so it stays true on this instance across refreshes.
        /// </summary>
        public bool IsGlossEnhancer
        {
            get { return _isGlossEnhancer; }
            set
            {
                _isGlossEnhancer = value;
                NotifyOfPropertyChange(() => IsGlossEnhancer);
            }
        }

        /// <summary>
        /// Estimated Levels
        /// </summary>
        public string EstimatedLevel
        {
            // Heading text for the supply area. It is the "no data" string when the pen collection
            // is null or empty.
            get { return _estimatedLevels; }
            set
            {
                _estimatedLevels = value;
                NotifyOfPropertyChange(() => EstimatedLevel);
            }
        }

        /// <summary>
        /// Gets the ink rect items.
        /// </summary>
        public List<InkRectItem> InkRectItems
        {
            get { return _inkRectItems; }
        }

        #endregion Properties

        /// <summary>
        /// Replaces null, the empty string, or the exact text "Not Available" with the localized
        /// not-available string, and returns any other value unchanged. For example, "" becomes the
        /// localized text, while " 12A " comes back untrimmed. Callers trim the cartridge number
        /// themselves.
        /// </summary>
        public string AsignIfNotEmpty(string value)
        {
            // String.CompareTo is a culture-sensitive comparison, and equality is tested by a
            // result of 0.
            if (value == null || value.CompareTo("Not Available") == 0 || value.CompareTo("") == 0)
            {
                value = GlobalMethodHandler.GetStringFromID("HPDU_NOT_AVAILABLE");
            }

            return value;
        }

        public BrivoDor.Model.HPDevice SelectedDevice
        {
            get { return _selDevice; }
            set
            {
                _selDevice = value;
                NotifyOfPropertyChange(() => SelectedDevice);
            }
        }

        public string FriendlyName
        {
            get { return this._friendlyname; }
            set
            {
                this._friendlyname = value;
                NotifyOfPropertyChange(() => FriendlyName);
            }
        }

        /// <summary>
        /// Maps raw pen-state strings to localized text. OrdinalIgnoreCase makes "LOW" and "low"
        /// the same key. OnViewLoaded fills it once through CreateCartridgeStatus.
        /// </summary>
        Dictionary<string, string> CartridgeStatus = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SupplyLevelViewModel"/> class.
        /// </summary>
        public SupplyLevelViewModel(IDeviceManager deviceManager)
        {
           // The device manager supplies the selected device only when the view loads, not at
           // construction.
           _deviceManager = deviceManager;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Loads the pens and rebuilds the lists shown by the view. All pen data comes from
        /// SelectedDeviceManager.Instance, so GetInkInformation must complete before PenCollection
        /// is read. Any exception is logged by message only. If it occurs before the list reset,
        /// the previous lists stay in place.
        /// </summary>
        private async Task CreateSupplylevels()
        {
            ShowWaitDialog = true;
            IsInkJet = false;

            try
            {
                // The call's return value is discarded. The pens are read afterwards from the
                // shared instance's PenCollection property.
                await Task.Run(() =>
                {
                    return SelectedDeviceManager.Instance.GetInkInformation();
                });

                var penCollection = SelectedDeviceManager.Instance.PenCollection;

                if (DeviceType.InkJet == _selDevice.DeviceType)
                {
                    IsInkJet = true;
                }
                else if (_selDevice.DeviceType == DeviceType.BRAVO ||
                    _selDevice.DeviceType == DeviceType.BRAVOX)
                {
                    IsLaserJet = true;
                }

                // Computed before the builders run because the inkjet and other builders read it
                // for each pen.
                IsLFPDevice = (_selDevice.DeviceType == DeviceType.LFPRevelle || _selDevice.DeviceType == DeviceType.LFPPitan) ? true : false;

                // A fresh list that the builder appends to. When there are no pens it stays empty,
                // while _listHeading keeps its previous value.
                _inkRectItems = new List<InkRectItem>();

                if (penCollection != null && penCollection.Count > 0)
                {
                    if (penCollection.Count <= 2)
                    {
                        GridWidth = 700;
                    }
                    else
                    {
                        GridWidth = penCollection.Count * 300;
                    }

                    // Inkjet is checked first, then the LaserJet family. Every other device type,
                    // LFP devices included, uses GetInkInfoForNonLJ.
                    if (this.IsInkJet)
                    {
                        await Task.Run(() =>
                        {
                            GetInkInfoForInkJet(penCollection);
                        });
                    }
                    else if (this.IsLaserJet)
                    {
                        IsPrinterRegionEnable = false;
                        await Task.Run(() =>
                        {
                            GetInkInfoForLJ(penCollection);
                        });
                    }
                    else
                    {
                        IsPrinterRegionEnable = true;
                        await Task.Run(() =>
                        {
                            GetInkInfoForNonLJ(penCollection);
                        });
                    }

                    // Both properties are getter-only over fields that the builders replaced, so
                    // the view rebinds only because of these explicit notifications.
                    NotifyOfPropertyChange(() => ListHeading);
                    NotifyOfPropertyChange(() => InkRectItems);
                }
                else
                {
                    GridWidth = 700;
                    EstimatedLevel = GlobalMethodHandler.GetStringFromID("HPDU_INK_LEVEL_NO_DATA");
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not its stack trace.
                logger.Log(LogLevel.Error, "SupplyLevelViewModel:CreateSupplylevels", ex.Message);
            }

            ShowWaitDialog = false;
        }

        /// <summary>
        /// Builds the eleven inkjet column titles and one row item per pen. Each row gets its bar
        /// geometry, its colour, localized status and field values (with AsignIfNotEmpty for
        /// missing data), the ink drop count and the inkjet flag.
        /// </summary>
        private void GetInkInfoForInkJet(IPenInfoCollection penCollection)
        {
            int nX = 20;
            int nY = 0;
            InkRectItem newInkRectItem;
            int Count = penCollection.Count;

            // The inkjet builder still chooses between the supply and ink headings from
            // IsLaserJet's current value.
            if (IsLaserJet == true)
            {
                this.EstimatedLevel = GlobalMethodHandler.GetStringFromID("HPDU_SUPPLYLEVELS_HEAD");
            }
            else
            {
                this.EstimatedLevel = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_HEAD");
            }

            EvaluatePrintManager colorDetails = new EvaluatePrintManager();

            // The "HP:" title is a literal string, not a localized ID. The order here is the
            // column order the headings appear in.
            _listHeading = new List<InkRectItem>()
                {
                    new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_COLOR")
                    },
                    new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_LEVEL")
                    },
                    new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_REGION")
                    },
                    new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_INSTALLDATE")
                    },
                      new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_STATUS")
                    },
                      new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_MENU_INK_LEVELS_USE")
                    },
                    new InkRectItem()
                    {
                       Title = "HP:"
                    },

                     new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_WARRANTY")
                    },

                        new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_NO")
                    },
                    new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_DROPS")
                    },
                    new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_SN")
                    }
                };

            // The pen collection is indexed from 1 to Count inclusive, so three pens are read at
            // indices 1, 2 and 3.
            for (int iIndex = 1; iIndex <= Count; iIndex++)
            {
                newInkRectItem = new InkRectItem();
                IPenInfo ink = (penCollection[iIndex] as IPenInfo);

                string levelsRemaining = ink.PercentageLevelRemaining;
                Color color = Colors.Cyan;
                string colorName = string.Empty;

                //Since 25 WT print LFP doesn't support HPDiagnosticCoreLib for Color, it is providing color in RGB format instead of name.
                if (IsLFPDevice)
                {
                    // The label is tried first as an RGB value. Only if that fails is it looked up
                    // as a colour name.
                    if (!colorDetails.GetColorFromRGB(ink.ColorLabel, out color, out colorName))
                    {
                        colorDetails.GetColor(ink.ColorLabel, out color, out colorName);
                    }
                }
                else
                {
                    colorDetails.GetColor(ink.ColorLabel, out color, out colorName);
                }

                int nWidth;
                // If parsing fails, nWidth stays 0. For example, "45" gives a bar width of 45,
                // while "45%" or null gives 0.
                Int32.TryParse(levelsRemaining, out nWidth);

                // Bars are laid out in one row: X is 20, 270, 520 and so on, stepping by 250, and
                // Y is always 0.
                newInkRectItem.X = nX;
                newInkRectItem.Y = nY;
                newInkRectItem.Width = nWidth;
                newInkRectItem.Height = 12;
                newInkRectItem.Color = color;
                newInkRectItem.ColorLabel = colorName;

                //this is for tri color only
                if (newInkRectItem.ColorLabel == GlobalMethodHandler.GetStringFromID("HPDU_COLOR_TRICOLOR"))
                {
                    // Integer division gives 12 / 3 = 4, one stripe height for each of the three
                    // colours: the looked-up colour, then magenta, then yellow.
                    newInkRectItem.Height = newInkRectItem.Height / 3;
                    newInkRectItem.IsTryColor = true;
                    newInkRectItem.Color2 = Colors.Magenta;
                    newInkRectItem.Color3 = Colors.Yellow;
                }
                else if (newInkRectItem.ColorLabel == GlobalMethodHandler.GetStringFromID("HDU_COLOR_GLOSS_ENHANCER"))
                {
                    IsGlossEnhancer = true;
                }

                string cartregion = ink.CartridgeRegion;

                newInkRectItem.CatridgeRegion = AsignIfNotEmpty(cartregion);
                newInkRectItem.InstallDate = AsignIfNotEmpty(ink.InstallDate);

                string cartstatus = ink.PenState;
                // A recognised state is replaced by its localized text, and an unknown state is
                // kept as the raw string. The lookup is run twice with the same key.
                if (this.GetValueFromDictionary(CartridgeStatus, cartstatus) != null)
                    cartstatus = this.GetValueFromDictionary(CartridgeStatus, cartstatus);

                newInkRectItem.PenState = AsignIfNotEmpty(cartstatus);
                newInkRectItem.Brand = AsignIfNotEmpty(ink.Brand);
                newInkRectItem.SerialNo = AsignIfNotEmpty(ink.SerialNo);
                // Trim runs after the substitution, so only real cartridge numbers lose their
                // surrounding spaces.
                newInkRectItem.CatridgeNo = AsignIfNotEmpty(ink.CartridgeNo).Trim();
                newInkRectItem.PrinterRegionVal = AsignIfNotEmpty(ink.PrinterRegion);
                newInkRectItem.CatridgeUse = AsignIfNotEmpty(ink.CartridgeUse);
                newInkRectItem.WarrantyEnds = AsignIfNotEmpty(ink.WarrantyEnds);
                newInkRectItem.InkDropCount = AsignIfNotEmpty(ink.InkDropCount);
                this.PrinterRegionVal = ink.PrinterRegion;
                newInkRectItem.IsPrinterRegionEnable = true;

                newInkRectItem.IsInkJet = true;

                _inkRectItems.Add(newInkRectItem);
                nX += 250;
            }
        }

        /// <summary>
        /// Works the same way as the inkjet builder, including RGB-first colour lookup for LFP
        /// devices and gloss-enhancer detection. The differences are ten titles with no drop-count
        /// column, no InkDropCount value, and no inkjet flag on the items.
        /// </summary>
        private void GetInkInfoForNonLJ(IPenInfoCollection penCollection)
        {

            int nX = 20;
            int nY = 0;
            InkRectItem newInkRectItem;
            int Count = penCollection.Count;

            if (IsLaserJet == true)
            {
                this.EstimatedLevel = GlobalMethodHandler.GetStringFromID("HPDU_SUPPLYLEVELS_HEAD");
            }
            else
            {
                this.EstimatedLevel = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_HEAD");
            }

            EvaluatePrintManager colorDetails = new EvaluatePrintManager();

            _listHeading = new List<InkRectItem>()
                {
                    new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_COLOR")
                    },
                    new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_LEVEL")
                    },
                    new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_REGION")
                    },
                    new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_INSTALLDATE")
                    },
                      new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_STATUS")
                    },
                      new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_MENU_INK_LEVELS_USE")
                    },
                    new InkRectItem()
                    {
                       Title = "HP:"
                    },

                     new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_WARRANTY")
                    },

                        new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_NO")
                    },
                    new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_SN")
                    },
                };


            for (int iIndex = 1; iIndex <= Count; iIndex++)
            {
                newInkRectItem = new InkRectItem();
                IPenInfo ink = (penCollection[iIndex] as IPenInfo);

                string levelsRemaining = ink.PercentageLevelRemaining;
                Color color = Colors.Cyan;
                string colorName = string.Empty;
                
                //Since 25 WT print LFP doesn't support HPDiagnosticCoreLib for Color, it is providing color in RGB format instead of name.
                if(IsLFPDevice)
                {
                    if (!colorDetails.GetColorFromRGB(ink.ColorLabel, out color, out colorName))
                    {
                        colorDetails.GetColor(ink.ColorLabel, out color, out colorName);
                    }
                }
                else
                {
                    colorDetails.GetColor(ink.ColorLabel, out color, out colorName);
                }
                
                int nWidth;
                Int32.TryParse(levelsRemaining, out nWidth);

                newInkRectItem.X = nX;
                newInkRectItem.Y = nY;
                newInkRectItem.Width = nWidth;
                newInkRectItem.Height = 12;
                newInkRectItem.Color = color;
                newInkRectItem.ColorLabel = colorName;


                //this is for tri color only
                if (newInkRectItem.ColorLabel == GlobalMethodHandler.GetStringFromID("HPDU_COLOR_TRICOLOR"))
                {
                    newInkRectItem.Height = newInkRectItem.Height / 3;
                    newInkRectItem.IsTryColor = true;
                    newInkRectItem.Color2 = Colors.Magenta;
                    newInkRectItem.Color3 = Colors.Yellow;
                }
                else if (newInkRectItem.ColorLabel == GlobalMethodHandler.GetStringFromID("HDU_COLOR_GLOSS_ENHANCER"))
                {
                    IsGlossEnhancer = true;
                }

                string cartregion = ink.CartridgeRegion;

                newInkRectItem.CatridgeRegion = AsignIfNotEmpty(cartregion);
                newInkRectItem.InstallDate = AsignIfNotEmpty(ink.InstallDate);

                string cartstatus = ink.PenState;
                if (this.GetValueFromDictionary(CartridgeStatus, cartstatus) != null)
                    cartstatus = this.GetValueFromDictionary(CartridgeStatus, cartstatus);

                newInkRectItem.PenState = AsignIfNotEmpty(cartstatus);
                newInkRectItem.Brand = AsignIfNotEmpty(ink.Brand);
                newInkRectItem.SerialNo = AsignIfNotEmpty(ink.SerialNo);
                newInkRectItem.CatridgeNo = AsignIfNotEmpty(ink.CartridgeNo).Trim();
                newInkRectItem.PrinterRegionVal = AsignIfNotEmpty(ink.PrinterRegion);
                newInkRectItem.CatridgeUse = AsignIfNotEmpty(ink.CartridgeUse);
                newInkRectItem.WarrantyEnds = AsignIfNotEmpty(ink.WarrantyEnds);
                this.PrinterRegionVal = ink.PrinterRegion;
                newInkRectItem.IsPrinterRegionEnable = true;

                _inkRectItems.Add(newInkRectItem);
                nX += 250;
            }
        }

        /// <summary>
        /// Builds eight supply-oriented titles and one item per pen. Colour is looked up by name
        /// only. Last-used date and a normalized brand code are added, and the region, use and
        /// warranty fields are left out.
        /// </summary>
        private void GetInkInfoForLJ(IPenInfoCollection penCollection)
        {
            int nX = 20;
            int nY = 0;
            InkRectItem newInkRectItem;
            int Count = penCollection.Count;


            // Always the supply heading, regardless of the IsLaserJet flag.
            this.EstimatedLevel = GlobalMethodHandler.GetStringFromID("HPDU_SUPPLYLEVELS_HEAD");


            EvaluatePrintManager colorDetails = new EvaluatePrintManager();

            _listHeading = new List<InkRectItem>()
                {
                    new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_COLOR")
                    },
                    new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_SUPPLYLEVELS_LEVEL")
                    },
                      new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_SUPPLYLEVELS_INSTALLDATE")
                    },
                     new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_SUPPLYLEVELS_USEDDATE")
                    },
                      new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_INKLEVELS_STATUS")
                    },
                    new InkRectItem()
                    {
                       Title = "HP:"
                    },
                     new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_SUPPLYLEVELS_NO")
                    },
                     new InkRectItem()
                    {
                       Title = GlobalMethodHandler.GetStringFromID("HPDU_SUPPLYLEVELS_SN")
                    },
                };


            for (int iIndex = 1; iIndex <= Count; iIndex++)
            {
                newInkRectItem = new InkRectItem();
                IPenInfo ink = (penCollection[iIndex] as IPenInfo);

                string levelsRemaining = ink.PercentageLevelRemaining;
                Color color = Colors.Cyan;
                string colorName = string.Empty;


                colorDetails.GetColor(ink.ColorLabel, out color, out colorName);

                int nWidth;
                Int32.TryParse(levelsRemaining, out nWidth);

                newInkRectItem.X = nX;
                newInkRectItem.Y = nY;
                newInkRectItem.Width = nWidth;
                newInkRectItem.Height = 12;
                newInkRectItem.Color = color;
                newInkRectItem.ColorLabel = colorName;


                //this is for tri color only
                if (newInkRectItem.ColorLabel == GlobalMethodHandler.GetStringFromID("HPDU_COLOR_TRICOLOR"))
                {
                    newInkRectItem.Height = newInkRectItem.Height / 3;
                    newInkRectItem.IsTryColor = true;
                    newInkRectItem.Color2 = Colors.Magenta;
                    newInkRectItem.Color3 = Colors.Yellow;
                }

                // Assigned raw, not through AsignIfNotEmpty, so a missing date stays null or empty
                // here.
                newInkRectItem.LastUsedDate = ink.LastUsedDate;
                newInkRectItem.InstallDate = AsignIfNotEmpty(ink.InstallDate);

                string cartstatus = ink.PenState;
                if (this.GetValueFromDictionary(CartridgeStatus, cartstatus) != null)
                    cartstatus = this.GetValueFromDictionary(CartridgeStatus, cartstatus);


                newInkRectItem.PenState = AsignIfNotEmpty(cartstatus);

                newInkRectItem.Brand = AsignIfNotEmpty(ink.Brand);
                // The comparisons ignore case, so "verifiedgenuinehp" also becomes "1". This test
                // runs on the already substituted value, and the localized not-available text
                // matches none of the three brand strings.
                if (String.Equals(newInkRectItem.Brand, "VerifiedGenuineHP", StringComparison.OrdinalIgnoreCase)
                    || String.Equals(newInkRectItem.Brand, "FirstTimeVerifiedGenuineHP", StringComparison.OrdinalIgnoreCase))
                {
                    newInkRectItem.Brand = "1";
                }
                else if (String.Equals(newInkRectItem.Brand, "VerifiedNonHP", StringComparison.OrdinalIgnoreCase))
                {
                    newInkRectItem.Brand = "0";
                }
                else if (_selDevice.DeviceType == DeviceType.BRAVOX)
                {
                    newInkRectItem.Brand = AsignIfNotEmpty(ink.Brand);
                }

                else
                {
                    newInkRectItem.Brand = GlobalMethodHandler.GetStringFromID("HPDU_FW_LIST_TROUBLESHOOT_FW_UNKNOWN");
                }

                newInkRectItem.IsLaserJet = true;
                newInkRectItem.SerialNo = AsignIfNotEmpty(ink.SerialNo);
                newInkRectItem.CatridgeNo = AsignIfNotEmpty(ink.CartridgeNo).Trim();
                _inkRectItems.Add(newInkRectItem);
                nX += 250;
            }
        }

        /// <summary>
        /// async void lets the ICommand delegate start the load without awaiting it.
        /// CreateSupplylevels catches its own exceptions.
        /// </summary>
        private async void RefreshSupplyLevels()
        {
            await CreateSupplylevels();
        }

        /// <summary>
        /// Picks a model name and opens the supply-search page with it. The name starts as
        /// SWLSModelName, is replaced by DeviceModelName for BRAVO and BRAVOX, and falls back to
        /// ModelName if it is still null or empty.
        /// </summary>
        private void BtnShoprForSupplyOnline()
        {
            GlobalMethodHandler.TrackHyperLinkClick("SupplyLevelView", "ShopforSuppliesOnline");

            SureSupply sureSupply = new SureSupply();

            string modelname = _device.SWLSModelName;
            if (_selDevice.DeviceType == DeviceType.BRAVO ||
                _selDevice.DeviceType == DeviceType.BRAVOX)
            {
                modelname = _device.DeviceModelName;
            }
            if (string.IsNullOrEmpty(modelname))
                modelname = _device.ModelName;

            // This runs after the fallback, so for LFPRevelle DeviceModelName wins even when it is
            // empty.
            if (_selDevice.DeviceType == DeviceType.LFPRevelle)
            {
                modelname = _device.DeviceModelName;
            }
            {
                logger.Log(LogLevel.Info, "Invoking Sure Supply with Printer ={0} and Model name ={1}", SURE_SUPPLY_SEARCH_TYPE.PRINTER_MODEL, modelname);
                sureSupply.InvokeSureSupplyURL(SURE_SUPPLY_SEARCH_TYPE.PRINTER_MODEL, modelname, "", "");
            }
        }

        /// <summary>
        /// Adds 14 state-to-text pairs. Dictionary.Add throws on a duplicate key, and "very low"
        /// and "veryLow" are distinct keys that share one string. Because Add throws on duplicates,
        /// this must run only once; OnViewLoaded ensures that by checking Count first.
        /// </summary>
        public void CreateCartridgeStatus()
        {
            CartridgeStatus.Add("missing", GlobalMethodHandler.GetStringFromID("HPDU_INKSTATE_MISSING"));
            CartridgeStatus.Add("low", GlobalMethodHandler.GetStringFromID("HPDU_INKSTATE_LOW"));
            CartridgeStatus.Add("reserve mode", GlobalMethodHandler.GetStringFromID("HPDU_INKSTATE_REVERSEMODE"));
            CartridgeStatus.Add("out", GlobalMethodHandler.GetStringFromID("HPDU_INKSTATE_OUT"));
            CartridgeStatus.Add("incorrect", GlobalMethodHandler.GetStringFromID("HPDU_INKSTATE_INCORRECT"));
            CartridgeStatus.Add("incorrect install", GlobalMethodHandler.GetStringFromID("HPDU_INKSTATE_INCORRET_INSTALL"));
            CartridgeStatus.Add("incorrect region", GlobalMethodHandler.GetStringFromID("HPDU_INKSTATE_INCORRECT_REGION"));
            CartridgeStatus.Add("failure", GlobalMethodHandler.GetStringFromID("HPDU_INKSTATE_FAILURE"));
            CartridgeStatus.Add("expired", GlobalMethodHandler.GetStringFromID("HPDU_INKSTATE_EXPIRED"));
            CartridgeStatus.Add("very low", GlobalMethodHandler.GetStringFromID("HPDU_INKSTATE_VERYLOW"));
            CartridgeStatus.Add("veryLow", GlobalMethodHandler.GetStringFromID("HPDU_INKSTATE_VERYLOW"));
            CartridgeStatus.Add("ready", GlobalMethodHandler.GetStringFromID("HPDU_INKSTATE_READY"));
            CartridgeStatus.Add("newgenuinehp", GlobalMethodHandler.GetStringFromID("HPDU_EVALUATE_PRINT_DIALOG1_TITLE_ITEM_2"));
            CartridgeStatus.Add("unknown", GlobalMethodHandler.GetStringFromID("HPDU_FW_LIST_TROUBLESHOOT_FW_UNKNOWN"));
        }

        /// <summary>
        /// Returns the mapped text, or null when the key is absent, so callers can fall back to the
        /// raw state. Dictionary.TryGetValue throws on a null key, so a null pen state ends the
        /// load in CreateSupplylevels' catch.
        /// </summary>
        public string GetValueFromDictionary(Dictionary<string, string> dictionary, string key)
        {
            string value = null;
            string searchedValue;
            if (dictionary.TryGetValue(key, out searchedValue))
            {
                value = searchedValue;
            }

            return value;
        }

        #region Overrides of Screen

        /// <summary>
        /// The order matters: the selected device and the status table must be in place before
        /// CreateSupplylevels reads _selDevice and CartridgeStatus.
        /// </summary>
        protected override async void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            GlobalMethodHandler.TrackScreenDiaplayed("SupplyLevelView", null);

            SelectedDevice = _deviceManager.GetSelectedHPDevice;
            _device = _deviceManager.GetSelectedDevice;
            if (SelectedDevice != null)
            {
                FriendlyName = SelectedDevice.FriendlyName;
            }
            // Guards against a second load calling Add again with keys that already exist.
            if (CartridgeStatus.Count == 0)
                this.CreateCartridgeStatus();
            await CreateSupplylevels();
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            // Dropping both lists means a reactivated screen shows nothing from the previous
            // device until the next load rebuilds them.
            _inkRectItems = null;
            _listHeading = null;
        }

        #endregion Overrides of Screen

        #endregion Methods
    }

    #endregion SupplyLevelViewModel
}
