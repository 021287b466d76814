/*
 * Runs a disc whose tests vary with SpinDisk.CurrentSample. At tick 15 it reports chlorine
 * results, alkalinity and an averaged pH from one scan. At tick 30 it reports hardness, iron,
 * copper and, for some samples, salt and CYA, then stops the meter. All results are locals, so no
 * state carries between ticks. There is no tick 60 step.
 */
using System.Collections.Generic;
using PeldaLor.DeviceAPI;


namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class Disk102 : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
                SpinDisk.Meter.set_spin_speed(5000);
            else if (9 == tick)
                SpinDisk.Meter.set_spin_speed(300);
            else if (15 == tick)
            {
                RawCounts = SpinDisk.Meter.run_scan();
                var fcl = new TestResult();
                var tcl = new TestResult();

                Dictionary<int, double[]> pHPRConstants = new Dictionary<int, double[]>(4);
                pHPRConstants.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                pHPRConstants.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHPRConstants.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHPRConstants.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });

                // alk is computed ahead of the switch because its value drives runpHavgTest at the
                // end of the branch.
                var alk = runALKTest(3, 11, new double[] { -25.57, 506.3, -728.7, 452 }, 0);
                switch (SpinDisk.CurrentSample)
                {
                    // Samples 0 and 1 run the same free and total chlorine calls. Sample 2 runs
                    // free chlorine only, with the fourth argument true. Any other CurrentSample
                    // adds no chlorine result.
                    case 0:
                        fcl = runFCLTest(2, 11,
                            new double[] { -0.05311, 4.25893, 0.20859, 0.36556 }, false, 0, false);
                        tcl = runTCLTest(7, 11,
                            new double[] { -0.03803, 4.0811, 0.0889, 0.19548 }, fcl.value, true, 0, false);
                        results.Add(fcl);
                        results.Add(tcl);
                        // Combined Cl is total minus free with no clamping. For example, 1.5 - 1.2
                        // gives 0.3, and it would go negative if fcl exceeded tcl.
                        results.Add(new TestResult { name = "Combined Cl", units = "ppm", range = "=", value = tcl.value - fcl.value, decimals = 2 });
                        break;
                    case 1:
                        fcl = runFCLTest(2, 11,
                            new double[] { -0.05311, 4.25893, 0.20859, 0.36556 }, false, 0, false);
                        tcl = runTCLTest(7, 11,
                            new double[] { -0.03803, 4.0811, 0.0889, 0.19548 }, fcl.value, true, 0, false);
                        results.Add(fcl);
                        results.Add(tcl);
                        results.Add(new TestResult { name = "Combined Cl", units = "ppm", range = "=", value = tcl.value - fcl.value, decimals = 2 });
                        break;
                    case 2:
                        fcl = runFCLTest(2, 11,
                            new double[] { -0.05311, 4.25893, 0.20859, 0.36556 }, true, 0, false);
                        results.Add(fcl);
                        break;
                }
                results.Add(alk);
                // pH is computed once from this scan, so this disc has no tick 30 pH recompute.
                results.Add(runpHavgTest(1, 11, pHPRConstants, alk.value, 0));
                writeAbsGridToLog(RawCounts);
            }
            else if (30 == tick)
            {
                RawCounts = SpinDisk.Meter.run_scan();
                Dictionary<int, double[]> hardCoConstants = new Dictionary<int, double[]>(1);
                // Samples 0 and 2 share one hardness constant set, while sample 1 uses another and
                // also reports salt. Other CurrentSample values add neither.
                switch (SpinDisk.CurrentSample)
                {
                    case 0:
                        results.Add(runHARDCOTest(6, 11, new double[] { -10.243, 354.03, -307.03, 202.8 }));
                        break;
                    case 1:
                        results.Add(runHARDCOTest(6, 11, new double[] { -6.9602, 358.95, -203.6, 159.05 }));
                        results.Add(runSALTTest(4, 11, new double[] { -323.78, 4592.5, -3909.9, 19824 }));
                        break;
                    case 2:
                        results.Add(runHARDCOTest(6, 11, new double[] { -10.243, 354.03, -307.03, 202.8 }));
                        break;
                }
                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(5, 11, new double[] { 0, 8.633, -0.4238 }));
                // CYA is reported for every sample except 2.
                if (SpinDisk.CurrentSample != 2)
                    results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
                writeAbsGridToLog(RawCounts);
                // The meter stops here because tick 30 holds the last scan on this disc.
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
    }
}
