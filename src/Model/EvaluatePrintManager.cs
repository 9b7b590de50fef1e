using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Media;
using BrivoDor.Common;
using BrivoDor.Model.Contracts;
using HPDiagnosticCoreLib;
using NLog;

namespace BrivoDor.Model
{
    /// <summary>
    /// Support-site categories of the printer's problems.
    /// </summary>
    public enum ProductCategory
    {
        PrintQuality
    }

    /// <summary>
    /// Ink and toner data of the selected printer for the print-quality and supply screens: one
    /// item per cartridge with its colour, and the brand check; also opens the printer's quality
    /// settings and the print-quality help.
    /// </summary>
    class EvaluatePrintManager
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// One item per cartridge, in the order the printer reports them; filled by GetInkInfo.
        /// </summary>
        public ObservableCollection<InkRectItem> InkRectItems { get; private set; }

        /// <summary>
        /// Reads the cartridges of the selected printer into InkRectItems.
        /// </summary>
        public async Task GetInkInfo(DeviceType deviceType)
        {
            ISelectedDeviceManager selectedDeviceManager = SelectedDeviceManager.Instance;
            bool isLaserJet = DeviceType.LaserJet == deviceType || DeviceType.MFPLaserJet == deviceType;
            ObservableCollection<InkRectItem> items = new ObservableCollection<InkRectItem>();
            await Task.Run(() =>
            {
                if (!selectedDeviceManager.GetInkInformation())
                {
                    return;
                }
                IPenInfoCollection penList = selectedDeviceManager.PenCollection;
                for (int i = 1; i <= penList.Count; i++)
                {
                    IPenInfo penInfo = penList[i];
                    Color color;
                    string colorName;
                    GetColor(penInfo.ColorLabel, out color, out colorName);
                    int level;
                    int.TryParse(penInfo.PercentageLevelRemaining, out level);
                    items.Add(new InkRectItem
                    {
                        Color = color,
                        ColorLabel = colorName,
                        Width = level,
                        Height = 12,
                        PenState = penInfo.PenState,
                        Brand = penInfo.Brand,
                        IsLaserJet = isLaserJet,
                        IsInkJet = !isLaserJet
                    });
                }
            });
            InkRectItems = items;
        }

        /// <summary>
        /// Colour and shown name of a cartridge's colour label; a label without a known colour is
        /// shown as it is, in gray.
        /// </summary>
        public void GetColor(string colorLabel, out Color color, out string colorName)
        {
            colorName = colorLabel;
            switch ((colorLabel ?? string.Empty).Replace(" ", string.Empty).Replace("_", string.Empty).ToLower())
            {
                case "cyan":
                case "lightcyan":
                    color = Colors.Cyan;
                    break;
                case "magenta":
                case "lightmagenta":
                    color = Colors.Magenta;
                    break;
                case "yellow":
                    color = Colors.Yellow;
                    break;
                case "black":
                case "photoblack":
                case "matteblack":
                    color = Colors.Black;
                    break;
                case "cmy":
                case "tricolor":
                case "cyanmagentayellow":
                    color = Colors.Cyan;
                    colorName = GlobalMethodHandler.GetStringFromID("HPDU_COLOR_TRICOLOR");
                    break;
                case "glossenhancer":
                    color = Colors.LightGray;
                    colorName = GlobalMethodHandler.GetStringFromID("HDU_COLOR_GLOSS_ENHANCER");
                    break;
                default:
                    color = Colors.Gray;
                    break;
            }
        }

        /// <summary>
        /// Colour of a label that large-format printers report as "red,green,blue" numbers.
        /// </summary>
        /// <returns>False when the label is not of that form.</returns>
        public bool GetColorFromRGB(string colorLabel, out Color color, out string colorName)
        {
            color = Colors.Gray;
            colorName = colorLabel;
            string[] parts = (colorLabel ?? string.Empty).Split(',');
            byte red, green, blue;
            if (parts.Length != 3 || !byte.TryParse(parts[0].Trim(), out red) || !byte.TryParse(parts[1].Trim(), out green) || !byte.TryParse(parts[2].Trim(), out blue))
            {
                return false;
            }
            color = Color.FromRgb(red, green, blue);
            return true;
        }

        /// <summary>
        /// Whether a cartridge's brand is another maker's, and whether it is unknown. LaserJets
        /// report whether the toner was verified as genuine; an unverified one counts as another
        /// maker's whose brand is unknown. Ink printers report 1 for genuine and 0 for another
        /// maker's.
        /// </summary>
        public void IsNonHPCatridge(string brand, bool isLaserJet, ref bool isNonHP, ref bool isUnknown)
        {
            if (isLaserJet)
            {
                isNonHP = !(string.Equals(brand, "VerifiedGenuineHP", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(brand, "FirstTimeVerifiedGenuineHP", StringComparison.OrdinalIgnoreCase));
                isUnknown = isNonHP && !string.Equals(brand, "VerifiedNonHP", StringComparison.OrdinalIgnoreCase);
                return;
            }
            int brandValue;
            isUnknown = !int.TryParse(brand, out brandValue);
            isNonHP = !isUnknown && brandValue == 0;
        }

        /// <summary>
        /// Opens the support site's print-quality help for the printer.
        /// </summary>
        public void TroubleShootPrintQuality()
        {
            SFSUrlManager manager = new SFSUrlManager();
            manager.InvokeSFSUrl(false, ProductCategory.PrintQuality.ToString(), string.Empty);
        }

        /// <summary>
        /// Opens the printing preferences of the selected printer, where the print-quality level is
        /// set, and waits until the user closes them.
        /// </summary>
        /// <returns>True when the dialog opened and closed normally.</returns>
        public async Task<bool> OpenPrinterPropertiesDialog()
        {
            string printerName = SelectedDeviceManager.Instance.SelectedDevice.FriendlyName;
            return await Task.Run(() =>
            {
                try
                {
                    using (Process process = Process.Start("rundll32.exe", "printui.dll,PrintUIEntry /e /n \"" + printerName + "\""))
                    {
                        process.WaitForExit();
                        return process.ExitCode == 0;
                    }
                }
                catch (Exception e)
                {
                    logger.Log(LogLevel.Error, "EvaluatePrintManager:OpenPrinterPropertiesDialog", e.Message);
                    return false;
                }
            });
        }
    }
}
