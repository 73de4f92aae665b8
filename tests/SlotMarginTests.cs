/*
 * Tests the fixed margin helpers of FlexRayOldProjectMigration: the margins at the cycle end and
 * the static part's start for each board, and the slot and part-boundary margins worked out from a
 * count and scale factors. Each assertion ties one input combination to an expected whole number.
 */
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using Xunit;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Tests
{
    /// <summary>J7: slot and cycle margins.</summary>
    public class SlotMarginTests
    {
        [Theory]
        [InlineData(ESupportedBoardType.DS1005)]
        [InlineData(ESupportedBoardType.DS1006)]
        [InlineData(ESupportedBoardType.DS1401)]
        [InlineData(ESupportedBoardType.SCALEXIO)]
        [InlineData((ESupportedBoardType)99)]
        public void CycleMarginsComeFromTheBoardTable(ESupportedBoardType board)
        {
            // Every listed board, including the undefined value 99, expects 32, so these cases
            // don't differ by board.
            Assert.Equal(32, FlexRayOldProjectMigration.FreeSpaceBeforeCycleEnd(board));
            // 20 tasks * factor 3 = 60, less the 32 before the cycle end.
            Assert.Equal(28, FlexRayOldProjectMigration.FreeSpaceAfterStaticPartStart(20, board));
            // With 5 tasks, 5 * 3 = 15 is below 32, and the expected result is 0 rather than a
            // negative margin.
            Assert.Equal(0, FlexRayOldProjectMigration.FreeSpaceAfterStaticPartStart(5, board));
        }

        [Fact]
        public void SlotMarginsRoundUpAndKeepTheirMinimum()
        {
            // 40 * 1.0 * 1.5 = 60.
            Assert.Equal(60, FlexRayOldProjectMigration.FreeSpaceBeforeSlot(40, 1.0, 1.5));
            // 10 * 0.3 * 1.5 = 4.5, and the expected 5 shows the fraction is rounded up.
            Assert.Equal(5, FlexRayOldProjectMigration.FreeSpaceBeforeSlot(10, 0.3, 1.5));
            Assert.Equal(60, FlexRayOldProjectMigration.FreeSpaceAfterSlot(40, 1.0, 0.5));
            Assert.Equal(60, FlexRayOldProjectMigration.FreeSpaceBeforeStaticPartEnd(40, 1.0));
            // The count of 4 expects 10 instead of a value scaled from 4, which is the minimum the
            // test name refers to; the same holds after the dynamic part's start.
            Assert.Equal(10, FlexRayOldProjectMigration.FreeSpaceBeforeStaticPartEnd(4, 1.0));
            Assert.Equal(60, FlexRayOldProjectMigration.FreeSpaceAfterDynamicPartStart(40, 1.0));
            Assert.Equal(10, FlexRayOldProjectMigration.FreeSpaceAfterDynamicPartStart(4, 1.0));
        }
    }
}
