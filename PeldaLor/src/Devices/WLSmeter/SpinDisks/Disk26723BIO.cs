/*
 * Runs a tick-driven disk series: speed 5000 at tick 0, speed 300 at tick 9, and at ticks 15 and
 * 30 a scan into RawCounts plus appended results, with tick 30 ending at speed 0. At tick 15,
 * runALKTest feeds runpHavgTest and runFCLTest feeds runTCLTest. At tick 30, runBORTest feeds the
 * last argument of runHARDTest, so in each pair the producing test runs first. CurrentSample
 * selects the tick-15 tests, the hardpoly2 array and whether runCYATest runs. Unlike Disk26722BIO,
 * tick 30 also adds a runBORTest result and passes a five-entry dictionary to runHARDTest.
 */
using System.Collections.Generic;
using PeldaLor.DeviceAPI;
using System.Web.Script.Serialization;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class Disk26723BIO : SpinDisk
    {        
        public override void runTestSeries(int tick, List<TestResult> results )
        {
            if (tick == 0)
            {
                Meter.set_spin_speed(5000);
            }
            else if (tick == 9)
            {
                Meter.set_spin_speed(300);
            }
            else if (tick == 15)
            {
                // RawCounts is replaced before any run*Test call in this branch; those calls take
                // no counts argument.
                RawCounts = Meter.run_scan();

                TestResult ALKresult = new TestResult();

                // The capacity of 4 matches the four keys added below, and Add throws if a key
                // repeats.
                Dictionary<int, double[]> pHavgPoly1 = new Dictionary<int,double[]>(4);

                pHavgPoly1.Add(40, new double [4] {6.22949, 4.83038, -4.0049, 1.34407});
                pHavgPoly1.Add(80, new double[4] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHavgPoly1.Add(120, new double[4] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHavgPoly1.Add(200, new double[4] { 6.29424, 2.80984, -1.4919, 0.41843 });
                                                                                                                                                                 
                // Computed ahead of the switch so runpHavgTest can use its value; it is appended
                // only after the switch's entries.
                ALKresult = runALKTest(6, 11, new double[4] { -25.57, 506.3, -728.7, 452.0 }, 0);

                // Samples 0 and 1 are identical. Sample 2 passes true to runFCLTest and skips
                // runTCLTest. Other values add no FCL or TCL result.
                switch (SpinDisk.CurrentSample)
                {
                    case 0:

                        TestResult FCLresult = runFCLTest(2, 11, new double[4] { -0.05311, 4.25893, 0.20859, 0.36556 }, false, 0, false);
                        results.Add(FCLresult);
                        // Depends on FCLresult from the line above for its fourth argument.
                        TestResult TCLresult = runTCLTest(7, 11, new double[4] { -0.03803, 4.0811, 0.0889, 0.19548 }, FCLresult.value, true, 0, false);
                        results.Add(TCLresult);
                        break;

                    case 1:
                        FCLresult = runFCLTest(2, 11, new double[4] { -0.05311, 4.25893, 0.20859, 0.36556 }, false, 0, false);
                        results.Add(FCLresult);
                        TCLresult = runTCLTest(7, 11, new double[4] { -0.03803, 4.0811, 0.0889, 0.19548 }, FCLresult.value, true, 0, false);
                        results.Add(TCLresult);
                        break;

                    case 2:

                        FCLresult = runFCLTest(2, 11, new double[4] { -0.05311, 4.25893, 0.20859, 0.36556 }, true, 0, false);
                        results.Add(FCLresult);
                        break;

                }

                results.Add(ALKresult);

                // Appended last at tick 15 and consumes ALKresult.value.
                results.Add(runpHavgTest(1, 11, pHavgPoly1, ALKresult.value, 0));                
            }
            else if (tick == 30)
            {

                RawCounts = Meter.run_scan();                

                // Must precede runHARDTest, which receives BORresult.value; it is also the first
                // result appended at tick 30.
                TestResult BORresult = runBORTest(9, 11, new double[] { 193.7777958738, -654.5586997556, 847.4521906134, -410.9225996854 });

                results.Add(BORresult);

                // Capacity 1 is only an initial size, and the dictionary grows to hold the five
                // entries each case adds.
                Dictionary<int, double[]> HARDpolyDict2 = new Dictionary<int, double[]>(1);
                double[] hardpoly2 = new double[0];
                // All three cases add the same five keys (0, 20, 40, 60, 80) with the same arrays,
                // so only hardpoly2 differs: sample 1 gets its own array and samples 0 and 2 share
                // one. Any other value leaves the dictionary empty and hardpoly2 zero-length.
                switch (SpinDisk.CurrentSample)
                {
                    case 0:
                        HARDpolyDict2.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 }); // XB1
                        HARDpolyDict2.Add(20, new double[] { -3.0351, 472.37, -183.84, 240.76 }); // RB1
                        HARDpolyDict2.Add(40, new double[] { -5.1576, 668.95, -808.17, 886.57 }); // XB2
                        HARDpolyDict2.Add(60, new double[] { -2.7553, 642.75, -425.78, 542.28 }); // RB2
                        HARDpolyDict2.Add(80, new double[] { 1.6889, 720.17, -652.62, 1027.9 }); // CB

                        hardpoly2 = new double[] { 0, 1645, -1850.2, 1260.1 };
                        
                        break;

                    case 1:
                        HARDpolyDict2.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 }); // XB1
                        HARDpolyDict2.Add(20, new double[] { -3.0351, 472.37, -183.84, 240.76 }); // RB1
                        HARDpolyDict2.Add(40, new double[] { -5.1576, 668.95, -808.17, 886.57 }); // XB2
                        HARDpolyDict2.Add(60, new double[] { -2.7553, 642.75, -425.78, 542.28 }); // RB2
                        HARDpolyDict2.Add(80, new double[] { 1.6889, 720.17, -652.62, 1027.9 }); // CB

                        hardpoly2 = new double[] { 0, 1450.7, -1087.9, 862.6 };
                        
                        break;

                    case 2:

                        HARDpolyDict2.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 }); // XB1
                        HARDpolyDict2.Add(20, new double[] { -3.0351, 472.37, -183.84, 240.76 }); // RB1
                        HARDpolyDict2.Add(40, new double[] { -5.1576, 668.95, -808.17, 886.57 }); // XB2
                        HARDpolyDict2.Add(60, new double[] { -2.7553, 642.75, -425.78, 542.28 }); // RB2
                        HARDpolyDict2.Add(80, new double[] { 1.6889, 720.17, -652.62, 1027.9 }); // CB

                        hardpoly2 = new double[] { 0, 1645, -1850.2, 1260.1 };
                        
                        break;
                }


                // Passes BORresult.value where Disk26722BIO passes a decimal zero.
                results.Add(runHARDTest(4, 11, HARDpolyDict2, 5, hardpoly2, BORresult.value));

                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(3, 11, new double[] { 0, 8.633, -0.4238 }));

                // Sample 2 skips runCYATest; these coefficients differ from the ones Disk26722BIO
                // uses.
                if (SpinDisk.CurrentSample != 2)
                {
                    results.Add(runCYATest(10, 11, new double[4] { 1.5111, 78.656, -16.793, 27.12 }));
                }

                // The spindle stops after all tick-30 results are appended.
                Meter.set_spin_speed(0);
            }
        }       
    }
}
