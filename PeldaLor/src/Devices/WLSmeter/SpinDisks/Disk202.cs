/*
 * Runs the tick schedule for this disk: spin up at tick 0, slow at tick 9, and scans at ticks 15
 * and 30 that append results and log the count grid. Its well layout differs from the other disks:
 * alkalinity on 3, total chlorine on 7 and copper on 5. Tick 30 uses runHARDCOTest with per-sample
 * constants instead of the keyed hardness curves. Sample 1 also gets a salt reading on well 4.
 * SpinDisk.CurrentSample drives both switches, and values outside 0–2 add nothing from them. The
 * spin speed is left unchanged at tick 30.
 */
using System.Collections.Generic;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class Disk202 : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
                SpinDisk.Meter.set_spin_speed(5000);
            else if (9 == tick)
                SpinDisk.Meter.set_spin_speed(300);
            else if (15 == tick)
            {
                // Replaces RawCounts, so every test in this branch reads this scan.
                RawCounts = SpinDisk.Meter.run_scan();

                TestResult resPH = new TestResult();
                TestResult resTCl = new TestResult();

                //pH LUTs.
                Dictionary<int, double[]> pHLUT
                    = new Dictionary<int, double[]>(4);
                pHLUT.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                pHLUT.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHLUT.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHLUT.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });

                // Alkalinity comes from well 3 here. It is added after the chlorine entries and
                // feeds runpHavgTest.
                TestResult alk = runALKTest(3, 11, new double[] { -25.57, 506.3, -728.7, 452 },0);
                switch (SpinDisk.CurrentSample)
                {
                    case 0:
                        //Seawater.
                        TestResult FCLresults = runFCLTest(
                            2,
                            11,
                            new double[] { -0.05311, 4.25893, 0.20859, 0.36556 },
                            false, 0, false);
                        // Total chlorine reads well 7 and takes the free chlorine value, so the
                        // free test must come first.
                        resTCl = runTCLTest(7, 11, new double[] { -0.03803, 4.0811, 0.0889, 0.19548 },
                                FCLresults.value, true, 0, false);
                        results.Add(FCLresults);
                        results.Add(resTCl);
                        // Total minus free, unclamped, with range fixed at "=". For example, 1.20
                        // − 0.85 gives 0.35.
                        results.Add(new TestResult()
                        {
                            name = "Combined Cl",
                            units = "ppm",
                            range = "=",
                            value = resTCl.value - FCLresults.value,
                            decimals = 2
                        });

                        break;
                    case 1:
                        //salmon
                        TestResult FCLSresults = runFCLTest(
                            2,
                            11,
                            new double[] { -0.05311, 4.25893, 0.20859, 0.36556 },
                            false, 0, false);

                        resTCl = runTCLTest(7, 11, new double[] { -0.03803, 4.0811, 0.0889, 0.19548 }, 
                            FCLSresults.value, true, 0, false);

                        results.Add(FCLSresults);
                        results.Add(resTCl);
                        results.Add(new TestResult()
                        {
                            name = "Combined Cl",
                            units = "ppm",
                            range = "=",
                            value = resTCl.value - FCLSresults.value,
                            decimals = 2
                        });
                        break;
                    // Produced water gets only free chlorine, with true as the fourth argument.
                    case 2:
                        //produced water
                        TestResult FCLPresults = runFCLTest(2,
                            11,
                            new double[] { -0.05311, 4.25893, 0.20859, 0.36556 },
                            true, 0, false);
                        results.Add(FCLPresults);
                        break;
                }
                results.Add(alk);
                results.Add(runpHavgTest(1, 11, pHLUT,
                    alk.value, 0));
                writeAbsGridToLog(RawCounts);
            }
            else if (30 == tick)
            {
                RawCounts = SpinDisk.Meter.run_scan();

                Dictionary<int, double[]> HardRedo
                    = new Dictionary<int, double[]>(1);

                switch (SpinDisk.CurrentSample)
                {
                    // Samples 0 and 2 share the same constants for runHARDCOTest on well 6.
                    case 0:
                        results.Add(runHARDCOTest(6, 11, new double[] { -10.243, 354.03, -307.03, 202.8 }));
                        break;
                    case 1:
                        results.Add(runHARDCOTest(6, 11, new double[] { -6.9602, 358.95, -203.6, 159.05 }));
                        // Only sample 1 gets the salt test, read from well 4.
                        results.Add(runSALTTest(4, 11, new double[] { -323.78, 4592.5, -3909.9, 19824 }));
                        break;
                    case 2:
                        results.Add(runHARDCOTest(6, 11, new double[] { -10.243, 354.03, -307.03, 202.8 }));
                        break;
                    default:
                        break;
                }
                results.Add(runFETest(
                    8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                // Copper reads well 5 on this disk.
                results.Add(runCUTest(5,11,new double[]{0, 8.633, -0.4238}));
                // Cyanuric acid is skipped for produced water.
                if (SpinDisk.CurrentSample != 2)
                    results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
                // Phosphate on well 9 is the last result added at tick 30.
                results.Add(runPHOSTest(9, 11, new double[] { -321.1, 6345.6 }));


                writeAbsGridToLog(RawCounts);
            }
        }
    }
}
