using System.Threading;
using System.Threading.Tasks;
using BrivoDor.Common;
using BrivoDor.Model;
using BrivoDor.Model.Contracts;
using BrivoDor.ViewModels;
using HPDiagnosticCoreLib;
using Xunit;

namespace BrivoDor.Tests
{
    /// <summary>
    /// The printer and help menu dialogs (J29-J33, J37). Most of their view models look up localized
    /// strings (WPF) or hold WPF-typed fields, so the jobs are reached through the SelectedDeviceManager
    /// calls the dialogs and the shell's menu make; advanced printer data runs through its view model.
    /// </summary>
    [Collection("Static")]
    public class MenuDialogTests
    {
        /// <summary>
        /// Advanced printer data as its dialog loads it.
        /// </summary>
        private class LoadedAdvancedPrinterData : AdvancedPrinterDataViewModel
        {
            public LoadedAdvancedPrinterData(IDeviceManager deviceManager) : base(deviceManager) { }

            public void Load() => OnViewLoaded(null);
        }

        /// <summary>
        /// Selects the printer and reads its services, as device communication does before the menus open.
        /// </summary>
        private static ISelectedDeviceManager Select(DeviceClass printer)
        {
            ISelectedDeviceManager manager = SelectedDeviceManager.Instance;
            manager.SelectedDevice = printer;
            Assert.True(SpinWait.SpinUntil(manager.QueryPrinterServices, 5000));
            return manager;
        }

        private static void Reset(ISelectedDeviceManager manager)
        {
            manager.SelectedDevice = null;
            manager.SetPrinterServices(null);
            manager.SetPasswordAndUserName(null, null);
            manager.PenCollection = null;
            manager.PrinterData = null;
            ((SelectedDeviceManager)manager).EprinterDetails = null;
            Simulator.Clear();
        }

        // J29: a protected printer's services are offered as it reports them and run with the credentials stored at sign-in.
        [Fact]
        public async Task PrinterServicesOfProtectedPrinter()
        {
            var printer = Simulator.Add(new DeviceClass
            {
                FriendlyName = "Test Printer",
                UserName = "admin",
                Password = "pw",
                Services = new PrinterServiceClass { AuthenticationRequired = true, AlignPrintHeadSupported = true, PQSupported = true },
            });
            ISelectedDeviceManager manager = Select(printer);
            try
            {
                Assert.True(manager.IsPassWordSet());
                Assert.Equal(new[] { true, false, true, false },
                    new[] { manager.IsAlignPHSupported(), manager.IsCleanPHSupported(), manager.ISPQSupported(), manager.IsPrintDiagPageSupported() });

                manager.SetPasswordAndUserName("admin", "pw");
                string user = null, password = null;
                manager.GetUserCredentials(ref user, ref password);
                Assert.Equal(new[] { "admin", "pw" }, new[] { user, password });
                Assert.True(await manager.InvokePrinterService(45));
                Assert.Contains("InvokePrinterService " + PrinterServiceActionType.ALIGNPENS, printer.Actions);

                // A wrong password is refused.
                manager.SetPasswordAndUserName("admin", "wrong");
                Assert.False(await manager.InvokePrinterService(44));
            }
            finally
            {
                Reset(manager);
            }
        }

        // J30: the supply levels dialog reads every supply of the printer; a failed read keeps nothing new.
        [Fact]
        public void SupplyLevelsReadFromPrinter()
        {
            var printer = Simulator.Add(new DeviceClass { FriendlyName = "Test Printer" });
            printer.Supplies.Add(new PenInfoClass { ColorLabel = "black", PercentageLevelRemaining = "80", PenState = "ready" });
            printer.Supplies.Add(new PenInfoClass { ColorLabel = "tri-color", PercentageLevelRemaining = "15", PenState = "low" });
            ISelectedDeviceManager manager = Select(printer);
            try
            {
                Assert.True(manager.GetInkInformation());
                IPenInfoCollection pens = manager.PenCollection;
                Assert.Equal(2, pens.Count);
                Assert.Equal("15", pens[2].PercentageLevelRemaining);

                Simulator.Fail("GetMarkingAgentInfo", 7);
                Assert.False(manager.GetInkInformation());
                Assert.Same(pens, manager.PenCollection);
            }
            finally
            {
                Reset(manager);
            }
        }

        // J31: the advanced printer data dialog shows the printer's data, with the device's own MAC and driver
        // version where the printer reports none, and long print-head numbers in groups of 20.
        [Fact]
        public void AdvancedPrinterDataShownFromPrinter()
        {
            var printer = Simulator.Add(new DeviceClass
            {
                FriendlyName = "Test Printer",
                ProductNumber = "CZ992A",
                MAC = "00:11:22:33:44:55",
                DriverVersion = "61.3",
                Installed = true,
                PrinterData = new PrinterDataClass
                {
                    ModelName = "Test Printer 9010", FirmwareVersion = "FW1", SerialNumber = "CN123", MACAddress = "",
                    ServiceID = "S1", ProductNumber = "CZ992A", BornDate = "2020", PageCount = "120", EstWarrantyStatus = "expired",
                    PrinterCV1 = "CV", SoftwareVersion = "SW2", PrintHeadNumber = new string('1', 20) + new string('2', 20) + "333",
                    PrinterDriverVersion = "Not Available", PrintHeadInstallDate = "2021", PrintHeadHealth = "worn", PrintHeadWarranty = "2023",
                },
            });
            ISelectedDeviceManager manager = Select(printer);
            var deviceManager = new DeviceManager(null, null, null);
            deviceManager.SetSelectedDevice(new HPDevice(printer));
            try
            {
                var dialog = new LoadedAdvancedPrinterData(deviceManager);
                dialog.Load();
                Assert.True(SpinWait.SpinUntil(() => dialog.PrintHeadEndOfWarranty != null, 5000));
                Assert.Equal("Test Printer 9010", dialog.ModelName);
                Assert.Equal("00:11:22:33:44:55", dialog.MAC);
                Assert.Equal("61.3", dialog.PrinterDriverVersion);
                Assert.Equal(new string('1', 20) + " " + new string('2', 20) + " 333", dialog.PrintHeadNumber);
                Assert.Equal("expired", dialog.Warranty);
            }
            finally
            {
                Reset(manager);
            }
        }

        // J32: web services check the typed password with the printer, read its ePrint state and print the instructions page.
        [Fact]
        public async Task WebServicesCheckCredentialsThenReadEPrint()
        {
            var printer = Simulator.Add(new DeviceClass
            {
                FriendlyName = "Test Printer",
                UserName = "admin",
                Password = "pw",
                Services = new PrinterServiceClass { AuthenticationRequired = true, DeviceWebServiceURL = "webservices" },
                EPrint = new EPrintDetailsClass { EmailServicestate = "Enabled", PrinterEmailAddr = "office@print.example" },
            });
            ISelectedDeviceManager manager = Select(printer);
            try
            {
                Assert.False(manager.GetCredentialStatus("admin", "wrong"));
                Assert.False(manager.IsValidCredential);
                Assert.True(manager.GetCredentialStatus("admin", "pw"));
                Assert.True(manager.IsValidCredential);

                manager.SetPasswordAndUserName("admin", "pw");
                Assert.True(manager.GetEPrinterData());
                Assert.Equal("office@print.example", manager.EprinterDetails.PrinterEmailAddr);
                Assert.True(await manager.InvokePrinterService(55));
                Assert.Contains("PrintTestPage " + PrintPageType.PAGE_AGENT_LOG, printer.Actions);

                // A printer that cannot be asked counts as wrong credentials.
                Simulator.Fail("GetDeviceCredentialStatus", 9);
                Assert.False(manager.GetCredentialStatus("admin", "pw"));
            }
            finally
            {
                Reset(manager);
            }
        }

        // J33: resets reach the printer; a wrong password comes back as the code the dialog asks again on.
        [Fact]
        public void ResetsReachPrinterAndReportRefusedCredentials()
        {
            var printer = Simulator.Add(new DeviceClass
            {
                FriendlyName = "Test Printer",
                UserName = "admin",
                Password = "pw",
                Services = new PrinterServiceClass { HardwareResetSupported = true },
            });
            ISelectedDeviceManager manager = Select(printer);
            try
            {
                Assert.True(manager.IsDeviceHardwareResetPossible());
                Assert.Equal(ErrorCodes.ERR_DEVICE_RESET_INVALID_CREDENTIALS, manager.DeviceReset(RESETTYPE.RESETTYPE_MEMORY, "admin", "wrong"));
                Assert.DoesNotContain("InokeDeviceReset " + RESETTYPE.RESETTYPE_MEMORY, printer.Actions);
                Assert.Equal(ErrorCodes.ERR_NONE, manager.DeviceReset(RESETTYPE.RESETTYPE_COLD, "admin", "pw"));
                Assert.Contains("InokeDeviceReset " + RESETTYPE.RESETTYPE_COLD, printer.Actions);
            }
            finally
            {
                Reset(manager);
            }
        }

        // J37: the wireless printing center link is chosen by the UI language's code; Chinese goes by script.
        [Theory]
        [InlineData(1033, "en")]
        [InlineData(1028, "zh-hant")]
        [InlineData(2052, "zh-hans")]
        public void LanguageCodeOfLinks(int lcid, string code)
        {
            Assert.Equal(code, new XMLHandler().GetLangCode(lcid));
        }
    }
}
