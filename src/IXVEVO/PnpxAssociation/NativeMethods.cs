/*
 * Checks whether a named printer is ready by reading its PnPData DeviceInstanceId through the
 * Windows print spooler API. IsPrinterReady waits, then calls GetPrinterDataValue. That method
 * opens the printer, retrying with the text between parentheses if the full name fails. It asks
 * GetPrinterDataEx for the value's size and type, then reads the value into a buffer of that size
 * and decodes it as UTF-16. Spooler failures are mapped onto the internal ErrorCode enum rather
 * than thrown.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace IXVEVO.PnpxAssociation
{
  /// <summary>
  /// Print spooler calls used to check whether an associated printer is ready
  /// </summary>
  internal static class NativeMethods
  {
    private const uint ERROR_FILE_NOT_FOUND = 2;
    private const uint ERROR_ACCESS_DENIED = 5;
    private const uint ERROR_MORE_DATA = 234;

    [DllImport("winspool.drv", EntryPoint = "OpenPrinter", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern int OpenPrinter(string pPrinterName, out IntPtr phPrinter, ref PRINTER_DEFAULTS pDefault);

    [DllImport("winspool.drv", EntryPoint = "GetPrinterDataEx", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern uint GetPrinterDataEx(IntPtr hPrinter, string pKeyName, string pValueName, out uint pType, byte[] pData, uint nSize, out uint pcbNeeded);

    [DllImport("winspool.drv", EntryPoint = "ClosePrinter", SetLastError = true)]
    private static extern int ClosePrinter(IntPtr hPrinter);

    /// <summary>
    /// Waits for the spooler and checks that the printer has a device instance id
    /// </summary>
    /// <param name="printerName"></param>
    /// <returns>true if the printer is ready</returns>
    internal static bool IsPrinterReady(string printerName)
    {
      // Blocks the calling thread for five seconds on every call, before the spooler is queried.
      Thread.Sleep(5000);
      bool isReady = false;
      string deviceInstanceId = "";
      // Ready only when the read succeeds and yields text. A value that exists but has zero size
      // returns Error_Success with an empty string, so it still counts as not ready.
      if (GetPrinterDataValue(printerName, "PnPData", "DeviceInstanceId", ref deviceInstanceId) == ErrorCode.Error_Success
        && !string.IsNullOrEmpty(deviceInstanceId))
      {
        isReady = true;
      }
      return isReady;
    }

    /// <summary>
    /// Reads a string value from the printer data
    /// </summary>
    private static ErrorCode GetPrinterDataValue(string szPrinterName, string szKeyName, string szValueName, ref string sValue)
    {
      // Stays Error_Fail when the size query returns any code not handled by the switch below.
      ErrorCode result = ErrorCode.Error_Fail;
      int lastError = 0;
      if (string.IsNullOrEmpty(szPrinterName) || string.IsNullOrEmpty(szKeyName) || string.IsNullOrEmpty(szValueName))
      {
        result = ErrorCode.Error_InvalidParameter;
      }
      else
      {
        IntPtr hPrinter;
        PRINTER_DEFAULTS defaults = new PRINTER_DEFAULTS();
        // OpenPrinter returns 0 on failure. The defaults struct is zero-initialised, so no
        // datatype, devmode or access mask is requested.
        if (OpenPrinter(szPrinterName, out hPrinter, ref defaults) == 0)
        {
          // Retry with the name given between parentheses
          string printerName = szPrinterName;
          // For example, "Office Printer (Model X)" gives start 16 and end 23, so the retry uses
          // "Model X". A name without "(" is retried unchanged.
          if (szPrinterName.Contains("("))
          {
            int start = printerName.IndexOf("(", StringComparison.OrdinalIgnoreCase) + 1;
            int end = printerName.IndexOf(")", start, StringComparison.OrdinalIgnoreCase);
            printerName = printerName.Substring(start, end - start);
          }
          if (OpenPrinter(printerName, out hPrinter, ref defaults) == 0)
          {
            lastError = Marshal.GetLastWin32Error();
            result = ErrorCode.Error_InvalidParameter;
          }
        }

        // lastError is set only when the retry also fails. In that case no handle was opened and
        // there is nothing to close.
        if (lastError != 0)
        {
          return result;
        }

        uint dataType = 0;
        uint needed = 0;
        // With a null buffer and size 0, the call only reports the value's type and required byte
        // count. A value that exists comes back as ERROR_MORE_DATA.
        switch (GetPrinterDataEx(hPrinter, szKeyName, szValueName, out dataType, null, 0, out needed))
        {
          case ERROR_ACCESS_DENIED:
            result = ErrorCode.Error_AccessDenied;
            break;
          case ERROR_FILE_NOT_FOUND:
            result = ErrorCode.Error_ValueNotFound;
            break;
          case ERROR_MORE_DATA:
            // Only REG_SZ values are read. Any other registry type is reported as
            // Error_WrongDataType without a second call.
            if (dataType != (uint)RegistryType.REG_SZ)
            {
              result = ErrorCode.Error_WrongDataType;
            }
            else if (needed == 0)
            {
              result = ErrorCode.Error_Success;
            }
            else
            {
              try
              {
                byte[] data = new byte[(int)needed];
                // The second call uses the byte count from the first call. A return of 0 means
                // success, and only then is sValue overwritten.
                if (GetPrinterDataEx(hPrinter, szKeyName, szValueName, out dataType, data, needed, out needed) == 0)
                {
                  sValue = Encoding.Unicode.GetString(data);
                  result = ErrorCode.Error_Success;
                }
              }
              catch (InsufficientMemoryException)
              {
                result = ErrorCode.Error_OutOfMemory;
              }
            }
            break;
        }
        // Reached on every path where the printer was opened, whatever the switch decided.
        ClosePrinter(hPrinter);
      }
      return result;
    }

    /// <summary>
    /// Of these codes, GetPrinterDataValue produces only Success, Fail, InvalidParameter,
    /// AccessDenied, ValueNotFound, WrongDataType and OutOfMemory.
    /// </summary>
    internal enum ErrorCode : int
    {
      Error_Success = 0,
      Error_OperationAborted = 1,
      Error_Fail = 2,
      Error_OutOfMemory = 3,
      Error_DeviceNotFound = 4,
      Error_DeviceAlreadyInstalled = 5,
      Error_DeviceNotInstalled = 6,
      Error_AccessDenied = 7,
      Error_NotImplemented = 8,
      Error_NotSupported = 9,
      Error_InvalidParameter = 10,
      Error_AlreadyStarted = 11,
      Error_NeedReboot = 12,
      Error_WrongDataType = 13,
      Error_ValueNotFound = 14,
      Error_Unexpected = 15,
      Error_Network = 16,
      Error_Timeout = 17,
      Error_DeviceNotSupported = 18,
    }

    /// <summary>
    /// Marshalled to the native spooler struct, so the field order and types must stay as they are.
    /// </summary>
    public struct PRINTER_DEFAULTS
    {
      public IntPtr pDatatype;
      public IntPtr pDevMode;
      public int DesiredAccess;
    }

    /// <summary>
    /// Only REG_SZ is compared against the type reported by GetPrinterDataEx.
    /// </summary>
    internal enum RegistryType : int
    {
      REG_NONE = 0,
      REG_SZ = 1,
      REG_EXPAND_SZ = 2,
      REG_BINARY = 3,
      REG_DWORD = 4,
      REG_DWORD_LITTLE_ENDIAN = 5,
      REG_DWORD_BIG_ENDIAN = 6,
      REG_LINK = 7,
      REG_MULTI_SZ = 8,
      REG_RESOURCE_LIST = 9,
      REG_FULL_RESOURCE_DESCRIPTOR = 10,
      REG_RESOURCE_REQUIREMENTS_LIST = 11,
      REG_QWORD = 12,
    }
  }
}
