using BrivoDor.Model;
using Xunit;

namespace BrivoDor.Tests
{
    /// <summary>
    /// Evaluate print quality (J20). The ink items and the dialogs use WPF types (colours,
    /// visibility), so the job is reached through the cartridge brand check the dialog rests on.
    /// </summary>
    public class EvaluatePrintTests
    {
        // LaserJets report whether the toner was verified as genuine, ink printers 1 or 0.
        [Theory]
        [InlineData("VerifiedGenuineHP", true, false, false)]
        [InlineData("VerifiedNonHP", true, true, false)]
        [InlineData("", true, true, true)]
        [InlineData("1", false, false, false)]
        [InlineData("0", false, true, false)]
        [InlineData("", false, false, true)]
        public void CartridgeBrand(string brand, bool isLaserJet, bool nonHP, bool unknown)
        {
            bool isNonHP = false;
            bool isUnknown = true;
            new EvaluatePrintManager().IsNonHPCatridge(brand, isLaserJet, ref isNonHP, ref isUnknown);
            Assert.Equal(nonHP, isNonHP);
            Assert.Equal(unknown, isUnknown);
        }
    }
}
