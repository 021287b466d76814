/*
 * Follows the same tick schedule as the other disks: spin changes at ticks 0 and 9, and scans at
 * ticks 15 and 30 that append results and log the grid. For samples 0 and 1 it also derives a
 * combined chlorine entry from the free and total chlorine results. SpinDisk.CurrentSample picks
 * the chlorine tests and the hardness curves. Values outside 0–2 skip chlorine and leave the
 * hardness inputs empty. Well 11 is the blank throughout, and the disk stops after tick 30.
 */
using System.Collections.Generic;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class Disk101 : SpinDisk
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

                
                // Alkalinity is computed before the switch but added after the chlorine entries.
                // It feeds runpHavgTest at the end of this branch.
                TestResult alk = runALKTest(7, 11, new double[] { -25.57, 506.3, -728.7, 452 },0);
                switch (SpinDisk.CurrentSample)
                {
                    case 0:
                        //Seawater.
                        TestResult FCLresults = runFCLTest(
                            2,
                            11,
                            new double[] { -0.05311, 4.25893, 0.20859, 0.36556 },
                            false, 0, false);
                        // Total chlorine is held in resTCl before anything is added, because both
                        // it and the free result feed the combined entry.
                        resTCl = runTCLTest(6, 11, new double[] { -0.03803, 4.0811, 0.0889, 0.19548 },
                                FCLresults.value, true, 0, false);
                        results.Add(FCLresults);
                        results.Add(resTCl);
                        // Combined chlorine is total minus free, with no clamp and range fixed at
                        // "=". TCl 1.20 and FCl 0.85 give 0.35, and a total below free gives a
                        // negative value.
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

                        resTCl = runTCLTest(6, 11, new double[] { -0.03803, 4.0811, 0.0889, 0.19548 }, 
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
                    // Produced water passes true as the fourth free-chlorine argument and gets
                    // neither total nor combined chlorine.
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
                // Stays empty for a CurrentSample outside 0–2, as does HardRedo.
                double[] constants = new double[0];

                switch (SpinDisk.CurrentSample)
                {
                    case 0:
                        HardRedo.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                        constants = new double[4] { 0, 1645, -1850.2, 1260.1 };
                        break;
                    // Sample 1 uses its own key-0 curve and constants. Samples 0 and 2 share
                    // theirs.
                    case 1:
                        HardRedo.Add(0, new double[] { -24.968, 780.88, -764.7, 674.58 });
                        constants = new double[4] { 0, 1450.7, -1087.9, 862.6 };
                        break;
                    case 2:
                        HardRedo.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                        constants = new double[4] { 0, 1645, -1850.2, 1260.1 };
                        break;
                    default:
                        break;
                }
                results.Add(runHARDTest(4, 11, HardRedo, 5, constants, 0));
                results.Add(runFETest(
                    8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(3,11,new double[]{0, 8.633, -0.4238}));
                // Cyanuric acid is skipped for produced water.
                if (SpinDisk.CurrentSample != 2)
                    results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
                writeAbsGridToLog(RawCounts);
                // Stops the disk after the final scan and log.
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
    }
}
