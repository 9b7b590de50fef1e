using System.Windows.Media;
using Caliburn.Micro;

namespace BrivoDor.Common
{
    /// <summary>
    /// Class to define the InkRectItem.
    /// </summary>
    public class InkRectItem
    {
        /// <summary>
        ///   Gets or sets x.
        /// </summary>
        public double X { get; set; }
        /// <summary>
        ///   Gets or sets y.
        /// </summary>
        public double Y { get; set; }
        /// <summary>
        ///   Gets or sets width.
        /// </summary>
        public double Width { get; set; }
        /// <summary>
        ///   Gets or sets height.
        /// </summary>
        public double Height { get; set; }
        /// <summary>
        ///   Gets or sets color.
        /// </summary>
        public Color Color { get; set; }
        
        /// <summary>
        ///   Gets or sets colorLabel.
        /// </summary>
        public string ColorLabel { get; set; }
        /// <summary>
        ///   Gets or sets cartridgeregion.
        /// </summary>
        public string CatridgeRegion { get; set; }
        /// <summary>
        ///   Gets or sets cartridgeStatus.
        /// </summary>
        public string CatridgeStatus { get; set; }
        /// <summary>
        ///   Gets or sets cartridgeColorStatus.
        /// </summary>
        public string CatridgeColorStatus { get; set; }
        /// <summary>
        ///   Gets or sets installdate.
        /// </summary>
        public string InstallDate { get; set; }
        /// <summary>
        ///   Gets or sets inkdropstate.
        /// </summary>
        public string PenState { get; set; }
        /// <summary>
        ///   Gets or sets cartridgeUse.
        /// </summary>
        public string CatridgeUse { get; set; }
        /// <summary>
        ///   Gets or sets brand.
        /// </summary>
        public string Brand { get; set; }
        /// <summary>
        ///   Gets or sets warranty expiry.
        /// </summary>
        public string WarrantyEnds { get; set; }
        /// <summary>
        ///   Gets or sets cartridgeNumber.
        /// </summary>
        public string CatridgeNo { get; set; }
        /// <summary>
        ///   Gets or sets inkdropcount installed.
        /// </summary>
        public string InkDropCount { get; set; }
        /// <summary>
        ///   Gets or sets SerialNo.
        /// </summary>
        public string SerialNo { get; set; }

        /// <summary>
        ///   Gets or sets Title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        ///   Gets or sets RrinterRegionValue.
        /// </summary>
        public string PrinterRegionVal { get; set; }
        /// <summary>
        ///   Gets or sets lastusedDate.
        /// </summary>
        public string LastUsedDate { get; set; }

        /// <summary>
        ///   Gets or sets IsPrinterRegionEnable.
        /// </summary>
        public bool IsPrinterRegionEnable { get; set; }
        /// <summary>
        ///   Gets or sets IsLaserJet.
        /// </summary>
        public bool IsLaserJet { get; set; }
        /// <summary>
        ///   Gets or sets IsInkJet.
        /// </summary>
        public bool IsInkJet { get; set; }
        /// <summary>
        ///   Gets or sets IsTryColor.
        /// </summary>
        public bool IsTryColor { get; set; }
        /// <summary>
        ///   Gets or sets Color2.
        /// </summary>
        public Color Color2 { get; set; }
        /// <summary>
        ///   Gets or sets Color3.
        /// </summary>
        public Color Color3 { get; set; }
        /// <summary>
        /// Gets or sets IsGlossEnhancer.
        /// </summary>
        public bool IsGlossEnhancer { get; set; }
    }
}
