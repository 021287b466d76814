/*
 * Drives one disk's test run from a tick counter. runTestSeries sets the spin speed at ticks 0 and
 * 9. At ticks 15, 30 and 60 it replaces RawCounts with a fresh scan, turns the scan into
 * TestResult entries and appends them to the caller's list. Each run...Test method reads a sample
 * well and the blank well from RawCounts and passes them through abs and polly with the given
 * constants. Most then clamp negatives to zero and set range to "+" above a per-test limit,
 * otherwise "=". The ph and alk fields carry tick-15 results into tick 30, so tick 15 must run
 * first on the same instance.
 */
using System;
using System.Collections.Generic;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class DiscQ101 : SpinDisk
    {
        /// <summary>
        /// Set at tick 15 and read at tick 30. There it is either added as is or replaced by a
        /// fresh pH reading when its value exceeds 8.0.
        /// </summary>
        private TestResult ph;
        /// <summary>
        /// Set at tick 15, where it is also added to results. Its value selects the pH curves both
        /// at tick 15 and when pH is recomputed at tick 30.
        /// </summary>
        private TestResult alk;

        public DiscQ101()
        {
            // 61 is one more than 60, the last tick that runTestSeries acts on.
            length = 61;
        }

        public override TestResult runPHOSTest(int sampleWell, int blankWell, double[] constants)
        {
            // The -1 and "#" placeholders never reach the caller, because every path below
            // overwrites both value and range.
            TestResult PHOSresults = new TestResult()
            {
                name = "Phosphate",
                decimals = 1,
                units = "ppm",
                value = -1,
                range = "#",
            };

            //600ppb protocol for measuring phosphate.
            double count1 = abs(RawCounts[635][sampleWell], RawCounts[635][blankWell]);

            // The division by 1000 happens in decimal after conversion, so polly returning 1500
            // gives 1.5 ppm and 2000 gives 2.0. Convert.ToDecimal throws OverflowException if
            // polly yields NaN, infinity or a magnitude beyond decimal's range; the same holds for
            // every test here.
            PHOSresults.value = Convert.ToDecimal(polly(constants, count1)) / 1000;

            if (0 > PHOSresults.value)
            {
                PHOSresults.value = 0;
                PHOSresults.range = "=";
            }
            else
            {
                // With the 1.8 limit, 1.5 reports "=" and 2.0 reports "+". A negative result was
                // already clamped to 0 with "=".
                PHOSresults.range = 1.8m < PHOSresults.value ? "+" : "=";
            }
            return PHOSresults;
        }


        /// <summary>
        /// Not an override. The alkalinity it returns is also the input that picks the pH curves.
        /// </summary>
        public TestResult runALKTest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult ALKresults = new TestResult()
            {
                name = "Carbonate Hardness",
                decimals = 0,
                units = "ppm",
                value = -1,
                range = "#"
            };

            double alkValue = polly(constants, abs(RawCounts[635][sampleWell], RawCounts[635][blankWell]));
            // Values from 20 up to but not including 45 are raised by a step that grows as the
            // value falls. For example 42 becomes 44, 37 becomes 41, 32 becomes 38, 27 becomes 35
            // and 22 becomes 32. Exactly 45 and above, and anything below 20, pass through
            // unchanged.
            ALKresults.value = 40d <= alkValue && 45d > alkValue ? Convert.ToDecimal(alkValue + 2) :
                      35d <= alkValue && 40d > alkValue ? Convert.ToDecimal(alkValue + 4) :
                      30d <= alkValue && 35d > alkValue ? Convert.ToDecimal(alkValue + 6) :
                      25d <= alkValue && 30d > alkValue ? Convert.ToDecimal(alkValue + 8) :
                      20d <= alkValue && 25d > alkValue ? Convert.ToDecimal(alkValue + 10) :
                                      Convert.ToDecimal(alkValue);
            
            if (0 > ALKresults.value)
            {
                ALKresults.value = 0;
                ALKresults.range = "=";
            }
            else
            {
                // Above 250 the result is flagged "+".
                ALKresults.range = 250 < ALKresults.value ? "+" : "=";
            }
            return ALKresults;
        }

        /// <summary>
        /// Builds three candidate pH values from separate wells and returns one of them, chosen by
        /// the prSample reading. Unlike the other tests it never clamps and always reports range
        /// "=".
        /// </summary>
        public TestResult runpHTest(int prSample, int blankWell, Dictionary<int, double[]> prConstants,
            int lrSample, double[] lrConstants, int hrSample, double[] hrConstants, decimal alk)
        {
            TestResult phresults = new TestResult()
            {
                name = "pH",
                decimals = 1,
                units = "",
                value = -1,
                range = "#",
            };

            //Defining the count ratio.
            double countRatio = abs(RawCounts[568][prSample], RawCounts[568][blankWell]);

            // For example, alk 30 averages the 40 and 120 curves, and alk 70 averages the 80 and
            // 120 curves. Alk 130 uses the 120 curve alone, and alk 200 averages the 200 and 120
            // curves. prConstants must hold the keys of the chosen band, or the lookup throws
            // KeyNotFoundException.
            double prValue = (alk <= 55) ?
                                (polly(prConstants[40], countRatio) + polly(prConstants[120], countRatio)) / 2 :
                             ((alk > 55) && (alk <= 100)) ?
                                (polly(prConstants[80], countRatio) + polly(prConstants[120], countRatio)) / 2 :
                             ((alk > 100) && (alk <= 160)) ?
                                polly(prConstants[120], countRatio) :
                                (polly(prConstants[200], countRatio) + polly(prConstants[120], countRatio)) / 2;

            //Low range pH value.
            double lrValue = polly(lrConstants, Math.Log(abs(RawCounts[568][lrSample], RawCounts[568][blankWell]) / abs(RawCounts[428][lrSample], RawCounts[428][blankWell])));

            //High range pH value.
            double hrValue = polly(hrConstants, abs(RawCounts[568][hrSample], RawCounts[568][blankWell]) / abs(RawCounts[428][hrSample], RawCounts[428][blankWell]));

            // All three candidates are computed before this choice. lrValue feeds polly the
            // natural log of the 568-to-428 ratio, and hrValue the ratio itself. A prValue of 7.2
            // is kept, 8.3 switches to hrValue and 6.5 switches to lrValue. Only the chosen double
            // goes through Convert.ToDecimal.
            phresults.value = (6.75 <= prValue) ? ((8 >= prValue) ? Convert.ToDecimal(prValue) :
                                                                    Convert.ToDecimal(hrValue)) :
                                                  Convert.ToDecimal(lrValue);
            phresults.range = "=";
            return phresults;
        }

        public TestResult runNITRATETest(int sampleWell, int nitWell, int blankWell, double[] constants)
        {
            TestResult NITresults = new TestResult()
            {
                name = "Nitrate",
                decimals = 0,
                units = "ppm",
                value = -1,
                range = "#",
            };

            // The nitWell reading is scaled by 0.75 and subtracted before polly. For example,
            // sample 0.40 and nitWell 0.20 give polly an input of 0.40 − 0.15 = 0.25.
            NITresults.value = Convert.ToDecimal(polly(constants,
                abs(RawCounts[525][sampleWell], RawCounts[525][blankWell]) - 0.75 * abs(RawCounts[525][nitWell], RawCounts[525][blankWell])));

            if (0 > NITresults.value)
            {
                NITresults.value = 0;
                NITresults.range = "=";
            }
            else
            {
                // Above 40 ppm the result is flagged "+".
                NITresults.range = 40 < NITresults.value ? "+" : "=";
            }
            return NITresults;
        }

        public TestResult runNITRITETest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult NITresults = new TestResult()
            {
                name = "Nitrite",
                decimals = 2,
                units = "ppm",
                value = -1,
                range = "#",
            };

            // Reads the same RawCounts entry, 525, as nitrate, and reports two decimals.
            NITresults.value = Convert.ToDecimal(polly(constants, abs(RawCounts[525][sampleWell], RawCounts[525][blankWell])));

            if (0 > NITresults.value)
            {
                NITresults.value = 0;
                NITresults.range = "=";
            }
            else
            {
                // Above 5 ppm the result is flagged "+".
                NITresults.range = 5 < NITresults.value ? "+" : "=";
            }
            return NITresults;
        }

        public TestResult runAMMONIATest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult NH3results = new TestResult()
            {
                name = "Ammonia",
                decimals = 2,
                units = "ppm",
                value = -1,
                range = "#",
            };
            
            // Reads RawCounts entry 568, which the pH and hardness tests also use.
            NH3results.value = Convert.ToDecimal(polly(constants, abs(RawCounts[568][sampleWell], RawCounts[568][blankWell])));
            if (0 > NH3results.value)
            {
                NH3results.value = 0;
                NH3results.range = "=";
            }
            else
            {
                // Above 3 ppm the result is flagged "+".
                NH3results.range = 3 < NH3results.value ? "+" : "=";
            }

            return NH3results;
        }

        public TestResult runHARDTest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult HARDresults = new TestResult()
            {
                name = "General Hardness",
                decimals = 0,
                units = "ppm",
                value = -1,
                range = "#",
            };
            
            //The polly solving for hardcalc.
            HARDresults.value = Convert.ToDecimal(polly(constants, abs(RawCounts[568][sampleWell], RawCounts[568][blankWell])));
            if (0 > HARDresults.value)
            {
                HARDresults.value = 0;
                HARDresults.range = "=";
            }
            else
            {
                // Above 450 ppm the result is flagged "+".
                HARDresults.range = 450 < HARDresults.value ? "+" : "=";
            }
            return HARDresults;
        }

        /// <summary>
        /// Any tick other than 0, 9, 15, 30 and 60 only rebuilds the curve table and returns. The
        /// four keys 40, 80, 120 and 200 are exactly those runpHTest looks up.
        /// </summary>
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            Dictionary<int, double[]> prConstants
                    = new Dictionary<int, double[]>(4);
            
            //pH LUTs.
            //LUT for low alkalinity.
            prConstants.Add(40, new double[] { 6.22949, //pr_A0
                                                4.83038, //pr_A1
                                               -4.0049,  //pr_A2
                                                1.34407 });  //pr_A3
            //LUT for medium alkalinity.
            prConstants.Add(80, new double[] { 6.28081, //pr_A0
                                                2.9239, //pr_A1
                                             -1.15137, //pr_A2
                                             0.19121 });  //pr_A3
            //LUT for high alkalinity.
            prConstants.Add(120, new double[] { 6.23477, //pr_A0
                                                3.23593, //pr_A1
                                               -1.78586, //pr_A2
                                                0.46703 });  //pr_A3
            //LUT for very high alkalinity.
            prConstants.Add(200, new double[] { 6.29424, //pr_A0
                                              2.80984, //pr_A1
                                               -1.4919,  //pr_A2
                                               0.41843 });  //pr_A3

            //Getting the chem blank.
            if (0 == tick)
                SpinDisk.Meter.set_spin_speed(5000);

            //Reading at 9 ticks incorporates the 1 tick spinup time.
            else if (9 == tick)
                SpinDisk.Meter.set_spin_speed(300);
            /*
             * 7.5 seconds for thermostabilization.
             * 4.5 seconds for mixing.
             * 4.5 seconds for settling.
             */
            else if (15 == tick)
            {
                // Each scan replaces RawCounts, so every test in this branch and the logged grid
                // use this tick's readings.
                RawCounts = SpinDisk.Meter.run_scan();
                // Alkalinity runs first because its value selects the pH curves in the next call.
                alk = runALKTest(7, 11, new double[]{ -25.57d, 506.3d, -728.7d, 452d });
                // pH is computed here but only added to results at tick 30.
                ph = runpHTest(1, 11, prConstants,
                               2, new double[] { 5.7470005919d, 0.4362102911d, 0.0103517431d, 7.8601530046 * Math.Pow(10, -4) },
                               3, new double[] { 7.4149, 0.8617, -0.1537,  0.0098 },
                               alk.value);
                // Only alkalinity is reported at this tick.
                results.Add(alk);
                writeAbsGridToLog(RawCounts);
            }
            else if (30 == tick)
            {
                // Hardness, phosphate and a possible pH recomputation all read this second scan.
                RawCounts = SpinDisk.Meter.run_scan();
                results.Add(runHARDTest(6, 11, new double[] { -4.7047, 536.25, -612.5, 535.53 }));
                results.Add(runPHOSTest(5, 11, new double[] { -321.1, 6345.6 }));
                // Above 8.0, pH is recomputed from this scan with the same wells and curves and
                // the tick-15 alkalinity. At or below 8.0, the stored tick-15 result is added. ph
                // must already be set, which requires tick 15 to have run.
                if (8.0m < ph.value)
                    results.Add(runpHTest(1, 11, prConstants,
                                          2, new double[] { 5.7470005919d, 0.4362102911d, 0.0103517431d, 7.8601530046 * Math.Pow(10, -4) },
                                          3, new double[] { 7.4149, 0.8617, -0.1537,  0.0098 },
                                          alk.value));
                else
                    results.Add(ph);

                writeAbsGridToLog(RawCounts);
            }
            else if (60 == tick)
            {
                RawCounts = SpinDisk.Meter.run_scan();
                // The tick-60 scan feeds ammonia, nitrite and nitrate, all against blank well 11.
                results.Add(runAMMONIATest(9, 11, new double[] { 3.882, -12.264, 14.769, -6.459 }));
                
                // Nitrite reads well 10, which the nitrate test on the next line also reads as its
                // nitWell.
                results.Add(runNITRITETest(10, 11, new double[]{0, 4.1062, -0.4335}));
                results.Add(runNITRATETest(8, 10, 11, new double[] { -0.7376, 91.054 }));
                writeAbsGridToLog(RawCounts);
                // Stops the disk after the final scan and log.
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
    }
}
