/*
 * Runs a disk's tick schedule: spin up at tick 0 and slow down at tick 9. At ticks 15 and 30 it
 * scans, computes results with the base-class tests, appends them to the caller's list and logs
 * the count grid. SpinDisk.CurrentSample picks the chlorine tests at tick 15 and the hardness
 * curves at tick 30. Values outside 0–2 add no chlorine results and pass an empty curve set. Well
 * 11 is the blank for every test, and the disk is stopped after the tick-30 scan.
 */
using System.Collections.Generic;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class Disk100 : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
                SpinDisk.Meter.set_spin_speed(5000);
            else if(9 == tick)
                SpinDisk.Meter.set_spin_speed(300); 
            else if(15 == tick)
            {
                // Replaces RawCounts, so every test in this branch reads this scan.
                RawCounts = SpinDisk.Meter.run_scan();

                TestResult resPH = new TestResult();

                //pH LUTs.
                Dictionary<int, double[]> pHLUT
                    = new Dictionary<int, double[]>(4);
                // The four curves are keyed 40, 80, 120 and 200 and go to runpHavgTest together
                // with the alkalinity value.
                pHLUT.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                pHLUT.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHLUT.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHLUT.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });

                
                // Alkalinity is computed before the switch but added after the chlorine results.
                // The list order is therefore chlorine, alkalinity, then pH.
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
                        // chlorine test must run first.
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
                    // Produced water passes true instead of false as the fourth free-chlorine
                    // argument, and gets no total chlorine test.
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
                
                // pH is added last at this tick, using the alkalinity value from above.
                results.Add(runpHavgTest(1, 11, pHLUT,
                    alk.value, 0));
                writeAbsGridToLog(RawCounts);
            }
            else if (30 == tick)
            {
                RawCounts = SpinDisk.Meter.run_scan();

                Dictionary<int, double[]> HardRedo
                    = new Dictionary<int, double[]>(1);
                // Starts as an empty array. A CurrentSample outside 0–2 leaves both this and
                // HardRedo empty when they are passed to runHARDTest.
                double[] constants = new double[0];

                switch (SpinDisk.CurrentSample)
                {
                    case 0:
                        HardRedo.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                        constants = new double[4] { 0, 1645, -1850.2, 1260.1 };
                        break;
                    // Sample 1 shares the key-0 curve with samples 0 and 2 and differs only in
                    // constants.
                    case 1:
                        HardRedo.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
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
                    results.Add(runCYATest(10, 11, new double[] { 1.6880151519, 65.7129127869, -26.1710133909, 14.2813677633 }));
                writeAbsGridToLog(RawCounts);
                // Stops the disk after the final scan and log.
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
    }
}
