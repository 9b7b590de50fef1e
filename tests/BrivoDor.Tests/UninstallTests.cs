using System.IO;
using System.Threading;
using BrivoDor.Model;
using Xunit;

namespace BrivoDor.Tests
{
    /// <summary>
    /// Uninstall the printer software (J24). Uninstall itself reports a failure in a WPF message
    /// box, so the job is reached through the step that runs the software's uninstall string.
    /// </summary>
    public class UninstallTests
    {
        // The uninstall string is split at its first switch into the uninstaller and its parameters.
        [Fact]
        public void UninstallStringRunsUninstallerWithItsParameters()
        {
            string marker = Path.Combine(Path.GetTempPath(), "brivodor-uninstalled");
            File.Delete(marker);
            try
            {
                Assert.True(new UninstallClass().ExecuteUninstallation("/bin/sh -u -c \"touch " + marker + "\""));
                for (int i = 0; i < 100 && !File.Exists(marker); i++)
                {
                    Thread.Sleep(20);
                }
                Assert.True(File.Exists(marker));
            }
            finally
            {
                File.Delete(marker);
            }
        }

        // An MSI uninstall string is split at its uppercase remove switch.
        [Fact]
        public void MsiUninstallStringRunsItsUninstaller()
        {
            Assert.True(new UninstallClass().ExecuteUninstallation("/bin/true /X{00000000-0000-0000-0000-000000000000}"));
        }

        // An uninstaller that fails the trust check is not run, and the failure sends Uninstall on to MSI removal.
        [Fact]
        public void UntrustedUninstallerReportsFailure()
        {
            Assert.False(new UninstallClass().ExecuteUninstallation("/no/such/uninstaller -u"));
        }
    }
}
