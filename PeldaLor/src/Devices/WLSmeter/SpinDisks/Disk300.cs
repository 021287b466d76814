/*
 * Runs the tick schedule for this disk: spin up at tick 0, slow at tick 9, and scans at ticks 15
 * and 30 that append results and log the grid. Tick 15 matches Disk100's chlorine, alkalinity and
 * pH handling. At tick 30 a boron result is computed first, and its value is passed into the
 * hardness test along with five curves keyed 0 to 80. The boron entry itself is added last.
 * SpinDisk.CurrentSample picks the curve set, and values outside 0–2 leave the curves and
 * constants empty. Well 11 is the blank throughout, and the disk stops after tick 30.
 */
using System.Collections.Generic;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class Disk300 : SpinDisk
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

                //pH LUTs.
                Dictionary<int, double[]> pHLUT
                    = new Dictionary<int, double[]>(4);
                pHLUT.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                pHLUT.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHLUT.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHLUT.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });

                // Alkalinity is computed before the switch but added after the chlorine results,
                // then feeds runpHavgTest.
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
                        results.Add(FCLresults);
                        // Total chlorine takes the free chlorine value just computed, so the free
                        // test must run first.
                        results.Add(runTCLTest(6, 11, new double[] { -0.03803, 4.0811, 0.0889, 0.19548 },
                                FCLresults.value, true, 0, false));

                        break;
                    case 1:
                        //salmon
                        TestResult FCLSresults = runFCLTest(
                            2,
                            11,
                            new double[] { -0.05311, 4.25893, 0.20859, 0.36556 },
                            false, 0, false);

                        results.Add(FCLSresults);
                        results.Add(runTCLTest(6, 11, new double[] { -0.03803, 4.0811, 0.0889, 0.19548 }, 
                            FCLSresults.value, true, 0, false));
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
                // Every tick-30 test, including boron, reads this scan.
                RawCounts = SpinDisk.Meter.run_scan();
                // Boron runs before hardness because its value is the last argument to
                // runHARDTest.
                TestResult bor = runBORTest(9, 11, new double[] { 193.7777958738, -654.5586997556, 847.4521906134, -410.9225996854 });
                // Capacity 5 matches the five keys, 0, 20, 40, 60 and 80, that each known sample
                // adds.
                Dictionary<int, double[]> HardRedo
                    = new Dictionary<int, double[]>(5);
                // Stays empty for a CurrentSample outside 0–2, as does HardRedo.
                double[] constants = new double[0];

                switch (SpinDisk.CurrentSample)
                {
                    // Samples 0 and 2 add the same five curves and constants.
                    case 0:
                        HardRedo.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                        HardRedo.Add(20, new double[] { -3.0351, 472.37, -183.84, 240.76 });
                        HardRedo.Add(40, new double[] { -5.1576, 668.95, -808.17, 886.57 });
                        HardRedo.Add(60, new double[] { -2.7553, 642.75, -425.78, 542.28 });
                        HardRedo.Add(80, new double[] { 1.6889,720.17,-652.62,1027.9 });
                        constants = new double[] { 0, 1645, -1850.2, 1260.1 };
                        break;
                    case 1:
                        HardRedo.Add(0, new double[] { -24.968, 780.88, -764.7, 674.58 });
                        HardRedo.Add(20, new double[] { -20, 775.81, -487.17, 468.72 });
                        HardRedo.Add(40, new double[] { -25.13, 1058.8, -1579.2, 1904.2 });
                        HardRedo.Add(60, new double[] { -28.988, 1264.4, -2042.9, 2549.2 });
                        HardRedo.Add(80, new double[] { -27.196, 1414.4, -2621.3, 3619.1 });
                        // For sample 1, constants repeats its key-0 curve.
                        constants = new double[] { -24.968, 780.88, -764.7, 674.58 };
                        break;
                    case 2:
                        HardRedo.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                        HardRedo.Add(20, new double[] { -3.0351, 472.37, -183.84, 240.76 });
                        HardRedo.Add(40, new double[] { -5.1576, 668.95, -808.17, 886.57 });
                        HardRedo.Add(60, new double[] { -2.7553, 642.75, -425.78, 542.28 });
                        HardRedo.Add(80, new double[] { 1.6889,720.17,-652.62,1027.9 });
                        constants = new double[] { 0, 1645, -1850.2, 1260.1 };
                        break;
                    default:
                        break;
                }
                // Receives the boron value computed above along with the keyed curves.
                results.Add(runHARDTest(4, 11, HardRedo, 5, constants, bor.value));

                results.Add(runFETest(
                    8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(3,11,new double[]{0, 8.633, -0.4238}));

                // Cyanuric acid is skipped for produced water.
                if (SpinDisk.CurrentSample != 2)
                    results.Add(runCYATest(10, 11, new double[] { 1.6880151519, 65.7129127869, -26.1710133909, 14.2813677633 }));

                // Boron is added after hardness, iron, copper and cyanuric acid, even though it
                // was computed first.
                results.Add(bor);

                writeAbsGridToLog(RawCounts);
                // Stops the disk after the final scan and log.
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
    }
}
