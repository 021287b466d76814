/*
 * Runs one test disc on a tick schedule and turns meter scans into TestResult entries.
 * runTestSeries spins the meter at 5000 at tick 0 and drops it to 300 at tick 9. At ticks 15, 30
 * and 60 it stores a scan in RawCounts and runs run*Test methods on it, appending their results to
 * the caller's list. Each run*Test method pairs a sample well with blank well 11 through abs,
 * passes that with its constants to polly, and sets range from a fixed ceiling. The ph and alk
 * fields carry tick 15 results into tick 30, so the ticks must arrive in that order.
 */
using System;
using System.Collections.Generic;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class DiscAquariumDemo : SpinDisk
    {
        /// <summary>
        /// The tick 30 branch reads ph.value, so it relies on the tick 15 branch having already
        /// filled ph and alk on this instance.
        /// </summary>
        private TestResult ph, alk;

        public DiscAquariumDemo() : base()
        {
            // The last tick this class acts on is 60.
            length = 61;
        }
        public override TestResult runPHOSTest(int sampleWell, int blankWell, double[] constants)
        {
            // Every path below overwrites value and range, so the -1 and "#" placeholders never
            // reach the caller.
            var result = new TestResult
            {
                name = "Phosphate",
                decimals = 1,
                units = "ppm",
                value = -1,
                range = "#"
            };
            double absorbance = abs(RawCounts[635][sampleWell], RawCounts[635][blankWell]);
            // polly's output is scaled down by 1000 before the checks, so a polly result of 2500
            // becomes 2.5, which is above 1.8 and gets "+".
            result.value = Convert.ToDecimal(polly(constants, absorbance)) / 1000;
            // Negative results are clamped to 0 and reported as "=" instead of going out below
            // zero.
            if (0 > result.value)
            {
                result.value = 0;
                result.range = "=";
            }
            else
                result.range = (1.8m < result.value) ? "+" : "=";
            return result;
        }

        public TestResult runALKTest(int sampleWell, int blankWell, double[] constants)
        {
            var result = new TestResult
            {
                name = "Carbonate Hardness",
                decimals = 0,
                units = "ppm",
                value = -1,
                range = "#"
            };
            double alkValue = polly(constants, abs(RawCounts[635][sampleWell], RawCounts[635][blankWell]));
            // Values in [40,45) gain 2, [35,40) gain 4, [30,35) gain 6, [25,30) gain 8 and [20,25)
            // gain 10; anything below 20 or at 45 and above is unchanged. For example, 32 becomes
            // 38 and 24 becomes 34, while 45 stays 45.
            result.value = (45 > alkValue && 40 <= alkValue) ? Convert.ToDecimal(alkValue + 2) :
                (40 > alkValue && 35 <= alkValue) ? Convert.ToDecimal(alkValue + 4) :
                    (35 > alkValue && 30 <= alkValue) ? Convert.ToDecimal(alkValue + 6) :
                        (30 > alkValue && 25 <= alkValue) ? Convert.ToDecimal(alkValue + 8) :
                            (25 > alkValue && 20 <= alkValue) ? Convert.ToDecimal(alkValue + 10) :
                                Convert.ToDecimal(alkValue);
            if (0 > result.value)
            {
                result.value = 0;
                result.range = "=";
            }
            else
                result.range = (250 < result.value)
                    ? "+"
                    : "=";
            return result;
        }

        /// <summary>
        /// Builds three pH estimates from the same scan and picks one of them. The estimate read
        /// from prSample selects the pick. lrCalc takes the log of the sample's row 568 to row 428
        /// ratio before polly. hrCalc feeds that ratio to polly without the log.
        /// </summary>
        public TestResult runpHTest(
                   int prSample, int blankWell, Dictionary<int, double[]> prConstants,
                   int lrSample, double[] lrConstants,
                   int hrSample, double[] hrConstants, decimal alk)
        {
            var result = new TestResult
            {
                name = "pH",
                decimals = 1,
                units = "",
                value = -1,
                range = "#"
            };
            double prCalc = abs(RawCounts[568][prSample], RawCounts[568][blankWell]);
            double lrCalc = polly(lrConstants,
                Math.Log(
                    abs(RawCounts[568][lrSample], RawCounts[568][blankWell]) /
                    abs(RawCounts[428][lrSample], RawCounts[428][blankWell])));
            double hrCalc = polly(hrConstants,
                abs(RawCounts[568][hrSample], RawCounts[568][blankWell]) /
                abs(RawCounts[428][hrSample], RawCounts[428][blankWell]));
            double prSwitch;
            // The alk band chooses the prConstants keys. Up to 55 averages keys 40 and 120, above
            // 55 up to 100 averages 80 and 120, above 100 up to 160 uses 120 alone, and above 160
            // averages 200 and 120. For example, alk 70 uses keys 80 and 120. A missing key makes
            // the dictionary indexer throw KeyNotFoundException.
            if (alk <= 55)
                prSwitch = (polly(prConstants[40], prCalc) + polly(prConstants[120], prCalc)) / 2;
            else
                prSwitch = (55 < alk && 100 >= alk) ? (polly(prConstants[80], prCalc) + polly(prConstants[120], prCalc)) / 2 :
                    (100 < alk && 160 >= alk) ? polly(prConstants[120], prCalc) :
                    (polly(prConstants[200], prCalc) + polly(prConstants[120], prCalc)) / 2;
            // A prSwitch in [6.75, 8.0] is reported directly. Above 8.0 hrCalc is used instead and
            // below 6.75 lrCalc, so 8.3 reports hrCalc and 6.5 reports lrCalc.
            result.value = 6.75 <= prSwitch ? (8.0 >= prSwitch ? Convert.ToDecimal(prSwitch) : Convert.ToDecimal(hrCalc)) : Convert.ToDecimal(lrCalc);
            // pH gets no clamping or ceiling and always reports "=".
            result.range = "=";
            return result;
        }

        public TestResult runNITRATETest(int sampleWell, int nitWell, int blankWell, double[] constants)
        {
            var result = new TestResult
            {
                name = "Nitrate",
                decimals = 0,
                units = "ppm",
                value = -1,
                range = "#"
            };

            // Subtracts 0.8 of the nitWell reading from the sample reading before polly. With a
            // sample reading of 0.5 and a nitWell reading of 0.25, polly receives 0.5 - 0.2 = 0.3.
            result.value = Convert.ToDecimal(polly(constants, abs(RawCounts[525][sampleWell], RawCounts[525][blankWell]) - 0.8 * abs(RawCounts[525][nitWell], RawCounts[525][blankWell])));
            if (0 > result.value)
            {
                result.value = 0;
                result.range = "=";
            }
            else
                result.range = (40 < result.value) ? "+" : "=";
            return result;
        }

        public TestResult runNITRITETest(int sampleWell, int blankWell, double[] constants)
        {
            var result = new TestResult
            {
                name = "Nitrite",
                decimals = 2,
                units = "ppm",
                value = -1,
                range = "#"
            };

            result.value = Convert.ToDecimal(polly(constants, abs(RawCounts[525][sampleWell], RawCounts[525][blankWell])));
            if (0 > result.value)
            {
                result.value = 0;
                result.range = "=";
            }
            else
                result.range = (5 < result.value) ? "+" : "=";
            return result;
        }

        public TestResult runAMMONIATest(int sampleWell, int blankWell, double[] constants)
        {
            var result = new TestResult
            {
                name = "Ammonia",
                decimals = 2,
                units = "ppm",
                value = -1,
                range = "#"
            };

            // Ammonia reads row 568, not the row 525 used by the nitrite and nitrate methods.
            result.value = Convert.ToDecimal(polly(constants, abs(RawCounts[568][sampleWell], RawCounts[568][blankWell])));
            if (0 > result.value)
            {
                result.value = 0;
                result.range = "=";
            }
            else
                result.range = (3 < result.value) ? "+" : "=";
            return result;
        }

        public TestResult runHARDTest(int sampleWell, int blankWell, double[] constants)
        {
            var result = new TestResult
            {
                name = "General Hardness",
                decimals = 0,
                units = "ppm",
                value = -1,
                range = "#"
            };

            result.value = Convert.ToDecimal(polly(constants, abs(RawCounts[568][sampleWell], RawCounts[568][blankWell])));
            if (0 > result.value)
            {
                result.value = 0;
                result.range = "=";
            }
            else
                result.range = (450 < result.value) ? "+" : "=";
            return result;
        }

        public override void runTestSeries(int tick, List<TestResult> results)
        {
            // This dictionary is rebuilt on every tick. Its keys 40, 80, 120 and 200 are exactly
            // the ones runpHTest looks up by alk band.
            Dictionary<int, double[]> phPRSingleConstants = new Dictionary<int, double[]>(4);
            phPRSingleConstants.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
            phPRSingleConstants.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
            phPRSingleConstants.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
            phPRSingleConstants.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });
            // Ticks other than 0, 9, 15, 30 and 60 do nothing.
            if (tick == 0)
                SpinDisk.Meter.set_spin_speed(5000);
            else if (9 == tick)
                SpinDisk.Meter.set_spin_speed(300);
            else if (15 == tick)
            {
                RawCounts = SpinDisk.Meter.run_scan();
                // Alkalinity is computed first because alk.value decides which pH constants
                // runpHTest averages.
                alk = runALKTest(7, 11, new double[] { -25.57, 506.3, -728.7, 452 });
                ph = runpHTest(
                    1, 11, phPRSingleConstants,
                    2, new double[] { 5.7470005919, 0.4362102911, 0.0103517431, 7.8601530046 * Math.Pow(10, -4) },
                    3, new double[] { 7.4149, 0.8617, -0.1537, 0.0098 },
                    alk.value);
                // Only alk is reported at tick 15; ph is held in the field and reported at tick
                // 30.
                results.Add(alk);
                writeAbsGridToLog(RawCounts);
            }
            else if (30 == tick)
            {
                RawCounts = SpinDisk.Meter.run_scan();
                results.Add(runHARDTest(6, 11,
                    new double[] { -4.7047, 536.25, -612.5, 535.53 }));
                results.Add(runPHOSTest(5, 11, new double[] { -321.10, 6345.6 }));

                // A stored pH above 8.0 is recomputed here from the tick 30 scan now in RawCounts,
                // with the same wells, constants and tick 15 alk value. Otherwise the tick 15
                // result is reported unchanged.
                if (8.0m < ph.value)
                {
                    results.Add(runpHTest(
                        1, 11, phPRSingleConstants,
                        2, new double[] { 5.7470005919, 0.4362102911, 0.0103517431, 7.8601530046 * Math.Pow(10, -4) },
                        3, new double[] { 7.4149, 0.8617, -0.1537, 0.0098 },
                        alk.value));
                }
                else
                    results.Add(ph);
                writeAbsGridToLog(RawCounts);
            }
            else if (60 == tick)
            {
                RawCounts = SpinDisk.Meter.run_scan();
                results.Add(runAMMONIATest(9, 11, new double[] { 6.0509, -17.977, 21.08, -9.0977 }));
                results.Add(runNITRITETest(10, 11, new double[] { 0, 3.9192, -0.35035 }));
                // Nitrate uses well 10, the nitrite sample well, as its nitWell correction.
                results.Add(runNITRATETest(8, 10, 11, new double[] { 0, 77.483 }));
                writeAbsGridToLog(RawCounts);
                // The meter is stopped after the final scan.
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
    }
}
