/*
 * Drives one disk run: the caller passes a tick and a shared results list, and each call acts on
 * at most one of four tick markers from the base class. The first two markers only set spin speed.
 * The sample and spindown markers each scan into RawCounts, append results in a fixed order and
 * log the absorbance grid. The chlorine and hardness calibrations depend on SpinDisk.CurrentSample
 * at the time each scan is processed.
 */
using System.Collections.Generic;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    /// <summary>
    /// Disk301 test series: spins at 5000 rpm, drops to 300 rpm, scans once at the sample tick for
    /// chlorine, alkalinity and pH, then scans again at spindown for hardness, iron, copper,
    /// cyanuric acid and borate before stopping the disk.
    /// </summary>
    class Disk301 : SpinDisk
    {
        #region run test series
        //new test series
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            // Branches are checked in this order, so if two markers ever hold the same tick, only
            // the earlier branch runs. A tick that matches no marker does nothing.
            if (tick == START_SPIN)
            {
                //start spin at 5000 rpm
                SpinDisk.Meter.set_spin_speed(5000);
            }
            else if (dropSpeed == tick)
            {
                //spin at 300 rpm
                SpinDisk.Meter.set_spin_speed(300);
            }
            else if (sample == tick)
            {

                // The test calls below get only well indices and coefficients, not the scan, so
                // the new counts must be stored here before any of them runs.
                RawCounts = SpinDisk.Meter.run_scan();

                TestResult resAlk = new TestResult();
                TestResult resCl = new TestResult();

                // pH coefficient sets of four values each, keyed by 40, 80, 120 and 200.
                // runpHavgTest gets the whole table together with the alkalinity value, so
                // alkalinity has to be computed first.
                Dictionary<int, double[]> dictPhCoefsRegions = new Dictionary<int, double[]>(4){
                {40, new double[] {6.22949, 4.83038, -4.0049, 1.34407} },
                {80, new double[] {6.28081, 2.9239, -1.15137, 0.19121 } },
                {120, new double[] {6.23477, 3.23593, -1.78586, 0.46703 } },
                {200, new double[] {6.29424, 2.80984, -1.4919, 0.41843 } }
            };

                //get alkalinity result
                resAlk = runALKTest(ALK, BLANK_WELL, new double[] { -25.57, 506.3, -728.7, 452 }, 0);

                // CurrentSample 0 and 1 make identical calls and add free, total and combined
                // chlorine. 2 adds free chlorine only. Any other value adds no chlorine result,
                // but alkalinity and pH are still added.
                if (SpinDisk.CurrentSample == 0)
                {
                    TestResult resRegion80hot_fc = runFCLTest(FCLhot, BLANK_WELL, new double[] { -0.05311, 4.25893, 0.20859, 0.36556 }, false, 0, false);
                    // Total chlorine takes the free chlorine value as an input, so the free
                    // chlorine call has to come first.
                    TestResult resRegion80hot_tc = runTCLTest(TCLhot, BLANK_WELL, new double[] { -0.03803, 4.0811, 0.0889, 0.19548 }, resRegion80hot_fc.value, true, 0, false);

                    results.Add(resRegion80hot_fc);
                    results.Add(resRegion80hot_tc);
                    //calculate combined chlorine
                    TestResult resRegion80hot_cc = new TestResult()
                    {
                        name = "Combined Cl",
                        units = "ppm",
                        range = "=",
                        value = resRegion80hot_tc.value - resRegion80hot_fc.value,
                        decimals = 2
                    };
                    // Combined is total minus free, with no clamping and range fixed at "=". Total
                    // 2.50 and free 1.80 give 0.70 ppm, while total 1.20 and free 1.50 give -0.30.
                    results.Add(resRegion80hot_cc);
                }

                else if (SpinDisk.CurrentSample == 1)
                {
                    TestResult resRegion80hot_fc = runFCLTest(FCLhot, BLANK_WELL, new double[] { -0.05311, 4.25893, 0.20859, 0.36556 }, false, 0, false);
                    TestResult resRegion80hot_tc = runTCLTest(TCLhot, BLANK_WELL, new double[] { -0.03803, 4.0811, 0.0889, 0.19548 }, resRegion80hot_fc.value, true, 0, false);

                    results.Add(resRegion80hot_fc);
                    results.Add(resRegion80hot_tc);
                    //calculate combined chlorine
                    TestResult resRegion80hot_cc = new TestResult()
                    {
                        name = "Combined Cl",
                        units = "ppm",
                        range = "=",
                        value = resRegion80hot_tc.value - resRegion80hot_fc.value,
                        decimals = 2
                    };
                    results.Add(resRegion80hot_cc);
                }

                else if (SpinDisk.CurrentSample == 2)
                {
                    // Only free chlorine is measured here, with the fourth argument true instead
                    // of false, so no total or combined result is added for this sample.
                    TestResult resRegion80hot_fc = runFCLTest(FCLhot, BLANK_WELL, new double[] { -0.05311, 4.25893, 0.20859, 0.36556 }, true, 0, false);

                    results.Add(resRegion80hot_fc);
                }

                //add the alkalinity results
                results.Add(resAlk);

                //get pH for all of the regions
                results.Add(runpHavgTest(PH, BLANK_WELL, dictPhCoefsRegions, resAlk.value, 0));

                //add log grid data
                writeAbsGridToLog(RawCounts);
            }
            else if (spindown == tick)
            {

                // This replaces the sample-tick counts, which were already logged, so nothing from
                // the first scan is read after this point.
                RawCounts = SpinDisk.Meter.run_scan();
                //get borate bead result

                TestResult resBORbead = runBORBeadTest(BOR, BLANK_WELL, new double[] { -10.994, 32.138, 6.3945 });
                // Hardness coefficients of four values each, keyed by 0, 20, 40, 60 and 80. The
                // CurrentSample branches below fill this table and the offsets before both go to
                // runHARDTest.
                Dictionary<int, double[]> dictHardCoefsRegions = new Dictionary<int, double[]>(5);
                // Starts empty. If CurrentSample is not 0, 1 or 2, both the table and this array
                // reach runHARDTest empty.
                double[] hardHotColdOffests = new double[0];
                // Samples 0 and 2 load identical tables and offsets, and sample 1 loads its own.
                // Sample 2 also skips the cyanuric acid result further down.
                if (SpinDisk.CurrentSample == 0)
                {
                    dictHardCoefsRegions.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                    dictHardCoefsRegions.Add(20, new double[] { -3.0351, 472.37, -183.84, 240.76 });
                    dictHardCoefsRegions.Add(40, new double[] { -5.1576, 668.95, -808.17, 886.57 });
                    dictHardCoefsRegions.Add(60, new double[] { -2.7553, 642.75, -425.78, 542.28 });
                    dictHardCoefsRegions.Add(80, new double[] { 1.6889, 720.17, -652.62, 1027.9 });
                    hardHotColdOffests = new double[] { 0, 1645, -1850.2, 1260.1 };
                }

                else if (SpinDisk.CurrentSample == 1)
                {
                    dictHardCoefsRegions.Add(0, new double[] { -24.968, 780.88, -764.7, 674.58 });
                    dictHardCoefsRegions.Add(20, new double[] { -20, 775.81, -487.17, 468.72 });
                    dictHardCoefsRegions.Add(40, new double[] { -25.13, 1058.8, -1579.2, 1904.2 });
                    dictHardCoefsRegions.Add(60, new double[] { -28.988, 1264.4, -2042.9, 2549.2 });
                    dictHardCoefsRegions.Add(80, new double[] { -27.196, 1414.4, -2621.3, 3619.1 });
                    hardHotColdOffests = new double[] { 0, 1450.7, -1087.9, 862.6 };
                }

                else if (SpinDisk.CurrentSample == 2)
                {
                    dictHardCoefsRegions.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                    dictHardCoefsRegions.Add(20, new double[] { -3.0351, 472.37, -183.84, 240.76 });
                    dictHardCoefsRegions.Add(40, new double[] { -5.1576, 668.95, -808.17, 886.57 });
                    dictHardCoefsRegions.Add(60, new double[] { -2.7553, 642.75, -425.78, 542.28 });
                    dictHardCoefsRegions.Add(80, new double[] { 1.6889, 720.17, -652.62, 1027.9 });
                    hardHotColdOffests = new double[] { 0, 1645, -1850.2, 1260.1 };
                }

                //get hardness
                results.Add(runHARDTest(HARD, BLANK_WELL, dictHardCoefsRegions, 5, hardHotColdOffests, 0));

                //get iron
                results.Add(runFETest(FE, BLANK_WELL, new double[] { -0.02386, 2.481, 0.19 }));

                //get copper
                results.Add(runCUTest(CU, BLANK_WELL, new double[] { 0, 8.633, -0.4238 }));

                //if using QCs only, skip cya test
                if (SpinDisk.CurrentSample != 2)
                {
                    //get cyanuric acid
                    results.Add(runCYATest(CYA, BLANK_WELL, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
                }

                //add borate bead results
                results.Add(resBORbead);

                //add log grid data
                writeAbsGridToLog(RawCounts);

                //stop spinning
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
        #endregion
    }
}
