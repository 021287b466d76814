/*
 * These tests pin the rules behind each disc result by calling the result methods of one library
 * disc with constant curves, so the rule alone decides each value and range flag. Each test passes
 * a well number, 11 and one or more curves. Each test then checks the value, the range flag ("=",
 * "+", "-" or "#") or the result name. The attribute below turns off test parallelization for the
 * whole assembly, because the other test classes share static callbacks, environment variables and
 * settings.
 */
using System.Collections.Generic;
using PeldaLor.Devices.WLSmeter.SpinDisks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The rules every disc's results rest on, through the SpinDisk methods of a library disc. Each
    /// curve is a constant, so the rule alone sets the result.
    /// </summary>
    public class SpinDiskRulesTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own disc.
        /// </summary>
        readonly SpinDisk disc = new Disk_303();

        [Fact]
        public void AbsTreatsZeroAndNegativeCountsAsOneTenth()
        {
            // The cases fit -log10(sample/blank) with counts at or below zero read as 0.1: 0
            // against 1000 gives -log10(0.0001) = 4, a blank of 0 gives -log10(100/0.1) = -3, and
            // 100 against 1000 gives 1.
            Assert.Equal(4, disc.abs(0, 1000), 9);
            Assert.Equal(4, disc.abs(-5, 1000), 9);
            Assert.Equal(-3, disc.abs(100, 0), 9);
            Assert.Equal(1, disc.abs(100, 1000), 9);
        }

        [Fact]
        public void FreeChlorineClampsNegativesScalesBromineAndFlagsAbove15()
        {
            // A negative free chlorine reading is reported as 0 and in range unless reportNegative
            // asks for the raw -1.
            var negative = disc.runFCLTest(2, 11, new double[] { -1 });
            Assert.Equal(0m, negative.value);
            Assert.Equal("=", negative.range);
            Assert.Equal(-1m, disc.runFCLTest(2, 11, new double[] { -1 }, reportNegative: true).value);

            // With the bromine flag set, the result is renamed and a curve of 100 comes out as
            // 22.5 flagged "+".
            var bromine = disc.runFCLTest(2, 11, new double[] { 100 }, true);
            Assert.Equal("Bromine", bromine.name);
            Assert.Equal(22.5m, bromine.value);
            Assert.Equal("+", bromine.range);
            // The high flag is a strict greater-than: exactly 15 stays "=", while 15.01 is "+".
            Assert.Equal("=", disc.runFCLTest(2, 11, new double[] { 15 }).range);
            Assert.Equal("+", disc.runFCLTest(2, 11, new double[] { 15.01 }).range);
        }

        [Fact]
        public void TotalChlorineIsRaisedToFree()
        {
            // A total chlorine of 1 is raised to the free chlorine of 2 by default; passing false
            // keeps 1, and a total of 3 above free stays 3.
            Assert.Equal(2m, disc.runTCLTest(7, 11, new double[] { 1 }, 2m).value);
            Assert.Equal(1m, disc.runTCLTest(7, 11, new double[] { 1 }, 2m, false).value);
            Assert.Equal(3m, disc.runTCLTest(7, 11, new double[] { 3 }, 2m).value);
        }

        [Theory]
        [InlineData(5.0, 6.3, "-")]
        [InlineData(9.0, 8.6, "+")]
        [InlineData(7.0, 7.0, "=")]
        public void PhClampsTo63And86(double curve, double expected, string range)
        {
            // Readings below 6.3 become 6.3 flagged "-", readings above 8.6 become 8.6 flagged
            // "+", and readings in between pass through as "=".
            var pH = disc.runpHTest(1, 11, new double[] { curve });
            Assert.Equal((decimal)expected, pH.value);
            Assert.Equal(range, pH.range);
        }

        [Theory]
        [InlineData(50, 7.2)]
        [InlineData(55, 7.2)]
        [InlineData(56, 7.3)]
        [InlineData(100, 7.3)]
        [InlineData(160, 7.4)]
        [InlineData(161, 7.7)]
        public void PhAverageChoosesCurvesByAlkalinityBand(int alk, double expected)
        {
            // The curves are keyed by alkalinity; the expected values change between 55 and 56 and
            // between 160 and 161, so those are the band edges.
            var curves = new Dictionary<int, double[]> { { 40, new[] { 7.0 } }, { 80, new[] { 7.2 } }, { 120, new[] { 7.4 } }, { 200, new[] { 8.0 } } };
            Assert.Equal(expected, (double)disc.runpHavgTest(1, 11, curves, alk).value, 9);
        }

        [Theory]
        [InlineData(2, 4)]
        [InlineData(7, 11)]
        [InlineData(12, 18)]
        [InlineData(17, 25)]
        [InlineData(22, 32)]
        [InlineData(27, 35)]
        [InlineData(32, 38)]
        [InlineData(37, 41)]
        [InlineData(42, 44)]
        [InlineData(45, 45)]
        [InlineData(-3, 0)]
        public void AlkalinityGetsBandedOffsets(double curve, double expected)
        {
            // The cases add 2 per step of 5 up to +10 at 22, then take 2 away per step back down
            // to no offset at 45; -3 is raised to 0.
            Assert.Equal((decimal)expected, disc.runALKTest(3, 11, new[] { curve }).value);
        }

        [Fact]
        public void RatioTestsOfWellsThatMatchTheirBlankStayOutOfRange()
        {
            // Every count is zero before a scan, so each well matches the blank and each
            // absorbance is 0.
            var bead = disc.runBORBeadTest(9, 11, new[] { -10.994, 32.138, 6.3945 });
            // A ratio result out of range carries -1 as its value.
            Assert.Equal("#", bead.range);
            Assert.Equal(-1m, bead.value);
            Assert.Equal("#", disc.runSALTTest(4, 11, new[] { -1016.3, 2054 }).range);

            var curves = new Dictionary<int, double[]> { { 40, new[] { 6.0 } }, { 120, new[] { 6.0 } } };
            // This overload takes the pH curves, two wells each with their own values, and an
            // alkalinity of 50.
            Assert.Equal("#", disc.runpHTest(1, 11, curves, 2, new[] { 6.0, 1 }, 3, new[] { 8.0, 1 }, 50m).range);
        }

        [Fact]
        public void HardnessInterpolatesByBorateAndHighRangeOverrides()
        {
            var curves = new Dictionary<int, double[]> { { 0, new[] { 100.0 } }, { 20, new[] { 200.0 } }, { 40, new[] { 300.0 } }, { 80, new[] { 380.0 } } };
            var low = new[] { 100.0 };
            // Borate selects between hardness curves by straight-line interpolation: 30 lies
            // halfway between the 20 and 40 curves, so 200 + 0.5 × 100 = 250. A borate of 0 takes
            // the first curve, and 90, past the last key, holds at 380.
            Assert.Equal(100m, disc.runHARDTest(4, 11, curves, 5, low, 0m).value);
            Assert.Equal(250m, disc.runHARDTest(4, 11, curves, 5, low, 30m).value);
            Assert.Equal(380m, disc.runHARDTest(4, 11, curves, 5, low, 90m).value);

            // With no borate given, the high-range reading of 500 is the result and in range,
            // while 1300 is flagged "+".
            var high = disc.runHARDTest(4, 11, curves, 5, new[] { 500.0 });
            Assert.Equal(500m, high.value);
            Assert.Equal("=", high.range);
            Assert.Equal("+", disc.runHARDTest(4, 11, curves, 5, new[] { 1300.0 }).range);

            // When the only curve reads 460, the high-range 300 is returned instead and flagged
            // "+".
            var saturated = disc.runHARDTest(4, 11, new Dictionary<int, double[]> { { 0, new[] { 460.0 } } }, 5, new[] { 300.0 });
            Assert.Equal(300m, saturated.value);
            Assert.Equal("+", saturated.range);
        }
    }
}
