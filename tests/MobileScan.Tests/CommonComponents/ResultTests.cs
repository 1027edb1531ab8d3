/*
 * Pins down Result's rules: Error, Warning and Alert make Success false while Major, Info, Ok and
 * Valid keep it true. After Merge, PrintErrors and PrintSuccess join the failing and the other
 * messages in the order added, separated by Environment.NewLine.
 */
using System;
using ObviFen.MobileScan.CommonComponents.Helpers;
using Xunit;

namespace MobileScan.Tests
{
    public class ResultTests
    {
        [Theory]
        [InlineData(LevelEnum.Error, false)]
        [InlineData(LevelEnum.Warning, false)]
        [InlineData(LevelEnum.Alert, false)]
        [InlineData(LevelEnum.Major, true)]
        [InlineData(LevelEnum.Info, true)]
        [InlineData(LevelEnum.Ok, true)]
        [InlineData(LevelEnum.Valid, true)]
        public void SuccessDependsOnLevel(LevelEnum level, bool success)
        {
            var result = new Result();
            result.AddAlert(new Alert("A", "a", LevelEnum.Ok));
            result.AddAlert(new Alert("B", "b", level));
            Assert.Equal(success, result.Success);
        }

        [Fact]
        public void PrintSplitsFailingFromOtherAlerts()
        {
            var result = new Result();
            result.AddAlert(new Alert("A", "a", LevelEnum.Error));
            // An Alert built without a level counts among the non-failing ones, since its text
            // appears under PrintSuccess.
            result.AddAlert(new Alert("B", "b"));
            var other = new Result<string>();
            other.AddAlert(new Alert("C", "c", LevelEnum.Warning));
            other.AddAlert(new Alert("D", "d", LevelEnum.Info));
            result.Merge(other);
            Assert.Equal("a" + Environment.NewLine + "c", result.PrintErrors());
            Assert.Equal("b" + Environment.NewLine + "d", result.PrintSuccess());
        }
    }
}
