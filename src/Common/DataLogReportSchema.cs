using System;
using System.Runtime.InteropServices;

namespace BrivoDor.Common
{
    /// <summary>
    /// Mirrors the Win32 spooler PRINTER_INFO_2 layout, so field order and types must match it
    /// exactly; reordering, adding or removing a field shifts every later offset when the native
    /// buffer is marshalled.
    /// </summary>
    internal struct PRINTER_INFO_2
    {
        /// <summary>
        /// LPStr marshals these as ANSI strings, so this struct only reads correctly from the ANSI
        /// entry points of the spooler API, not the wide-character ones.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string pServerName;
        [MarshalAs(UnmanagedType.LPStr)]
        public string pPrinterName;
        [MarshalAs(UnmanagedType.LPStr)]
        public string pShareName;
        [MarshalAs(UnmanagedType.LPStr)]
        public string pPortName;
        [MarshalAs(UnmanagedType.LPStr)]
        public string pDriverName;
        [MarshalAs(UnmanagedType.LPStr)]
        public string pComment;
        [MarshalAs(UnmanagedType.LPStr)]
        public string pLocation;
        /// <summary>
        /// Left as a raw pointer because DEVMODE is variable-length; marshal it separately into
        /// DEVMODE if needed.
        /// </summary>
        public IntPtr pDevMode;
        [MarshalAs(UnmanagedType.LPStr)]
        public string pSepFile;
        [MarshalAs(UnmanagedType.LPStr)]
        public string pPrintProcessor;
        [MarshalAs(UnmanagedType.LPStr)]
        public string pDatatype;
        [MarshalAs(UnmanagedType.LPStr)]
        public string pParameters;
        public IntPtr pSecurityDescriptor;
        /// <summary>
        /// The remaining Int32 fields are 32-bit DWORDs in the native layout and must stay 32-bit.
        /// </summary>
        public Int32 Attributes;
        public Int32 Priority;
        public Int32 DefaultPriority;
        public Int32 StartTime;
        public Int32 UntilTime;
        public Int32 Status;
        public Int32 cJobs;
        public Int32 AveragePPM;
    }

    /// <summary>
    /// The native layout has pointer-sized fields here, so the Int32 fields only line up in a
    /// 32-bit process.
    /// </summary>
    public struct PRINTER_DEFAULTS
    {
        public int pDatatype;
        public Int32 pDevMode;
        public Int32 DesiredAccess;
    }
    /// <summary>
    /// Sequential layout must match the native DEVMODE; the fixed 32-character strings keep later
    /// offsets stable.
    /// </summary>
    public struct DEVMODE
    {
        /// <summary>
        /// ByValTStr takes its width from the marshalling character set, so this name occupies 32
        /// characters, not 32 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string dmDeviceName;
        public short dmSpecVersion;
        public short dmDriverVersion;

        // Size, in bytes, of the DEVMODE structure.
        public short dmSize;
        public short dmDriverExtra;

        public int dmFields;
        public short dmOrientation;


        // Windows 95/98/Me, Windows NT/2000: Printer's default paper
        // size.
        public short dmPaperSize;


        // Paper length, in tenths of a millimeter, of the form on
        // which the device prints.
        public short dmPaperLength;

        // Paper width, in tenths of a millimeter, of the form on
        // which the device prints.
        public short dmPaperWidth;
        public short dmScale;


        // Specifies the number of copies printed if the device
        // supports multiple-page copies.
        public short dmCopies;
        public short dmDefaultSource;
        public short dmPrintQuality;
        public short dmColor;
        public short dmDuplex;

        // Printer's nominal resolution, in dots per inch (dpi), along
        // the y axis.
        public short dmYResolution;
        public short dmTTOption;
        public short dmCollate;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string dmFormName;

        /// <summary>
        /// Occupies the native slot between the form name and the bits-per-pixel field; removing it
        /// moves every later offset.
        /// </summary>
        public short dmUnusedPadding;
        public short dmBitsPerPel;
        public int dmPelsWidth;
        public int dmPelsHeight;
        public int dmDisplayFlags;
        public int dmDisplayFrequency;
    }
}
