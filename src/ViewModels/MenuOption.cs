/*
 * Names the twenty-three submenu click actions used for lookup, valued 0 to 22 in declaration
 * order.
 */
using NLog;
using BrivoDor.Model;
using System.Windows;
using BrivoDor.Common;
using BrivoDor.Common.Contracts;
using BrivoDor.Model.Contracts;
using Caliburn.Micro;
using HPDiagnosticCoreLib;
using System.Runtime.CompilerServices;
using System.Net.NetworkInformation;

namespace BrivoDor.ViewModels
{
    /// <summary>
    /// Menu lookup for submenu clicking actions
    /// </summary>
    public enum MenuOption
    {
        /// <summary>
        /// Being first, AdvancedPrinterData is value 0, the default of a MenuOption.
        /// </summary>
        AdvancedPrinterData,
        UserOptInHelpMenu,
        WirelessInfo,
        WebService ,
        CheckForUpdates ,
        PrinterServices ,
        Resets,
        /// <summary>
        /// Where a member is found by name, spelling and casing must match exactly, as with
        /// lowercase showadvancedinfo.
        /// </summary>
        showadvancedinfo ,
        troubleshootfirewall ,
        openrouterwebpage ,
        supplylevel ,
        openprinterwebpage,
        AdditionalInfo,
        ChangeLanguage,
        LocalPatching,
        EnableUpdate,
        UseLocalXML,
        Error,
        UseStagingServer,
        Exit,
        About,
        TestUpdate,
        TestOthers
    }
}
