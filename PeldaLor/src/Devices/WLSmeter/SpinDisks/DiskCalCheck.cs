/*
 * Runs a tick series of 5000 at tick 0, 300 at tick 9, scans at 15 and 30, and a stop at 30, and
 * writes each scan to the log through writeAbsGridToLog. The tests vary over CurrentSample values
 * 0 to 3. At tick 15, runALKTest feeds runpHavgTest and runFCLTest feeds runTCLTest. At tick 30,
 * the runBORTest result held in pHresult is computed first but appended last. Sample 3 replaces
 * the FCL/TCL pair with runBIGTest and replaces runCYATest with runSHOCKTest.
 */
using System.Collections.Generic;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class DiskCalCheck : SpinDisk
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
                RawCounts = Meter.run_scan();
                TestResult ALKresult;

                Dictionary<int, double[]> pHavgPoly1 = new Dictionary<int,double[]>(4);

                pHavgPoly1.Add(40, new double [4] {6.22949, 4.83038, -4.0049, 1.34407});
                pHavgPoly1.Add(80, new double[4] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHavgPoly1.Add(120, new double[4] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHavgPoly1.Add(200, new double[4] { 6.29424, 2.80984, -1.4919, 0.41843 });

                TestResult FCLresult;
                TestResult TCLresult;
                // ALK reads column 7 and TCL reads column 6 here, swapped relative to the BIO
                // disks.
                ALKresult = runALKTest(7, 11, new double[4] { -25.57, 506.3, -728.7, 452.0 }, 0);

                // Samples 0 and 1 are identical. Sample 2 passes true and skips TCL. Sample 3 adds
                // runBIGTest instead. Any other value adds none of these.
                switch (SpinDisk.CurrentSample)
                {
                    case 0:

                        FCLresult = runFCLTest(2, 11, new double[4] { -0.05311, 4.25893, 0.20859, 0.36556 }, false, 0, false);
                        results.Add(FCLresult);
                        // Needs FCLresult.value from the line above.
                        TCLresult = runTCLTest(6, 11, new double[4] { -0.03803, 4.0811, 0.0889, 0.19548 }, FCLresult.value, true, 0, false);
                        results.Add(TCLresult);
                        break;

                    case 1:
                        FCLresult = runFCLTest(2, 11, new double[4] { -0.05311, 4.25893, 0.20859, 0.36556 }, false, 0, false);
                        results.Add(FCLresult);
                        TCLresult = runTCLTest(6, 11, new double[4] { -0.03803, 4.0811, 0.0889, 0.19548 }, FCLresult.value, true, 0, false);
                        results.Add(TCLresult);
                        break;

                    case 2:
                        FCLresult = runFCLTest(2, 11, new double[4] { -0.05311, 4.25893, 0.20859, 0.36556 }, true, 0, false);
                        results.Add(FCLresult);
                        break;

                    case 3:

                        results.Add(runBIGTest(2, 11, new double[] { -54.1129810662, 510.8065195049, -963.1149142844, 855.493753729 }));
                        break;

                }

                results.Add(ALKresult);

                // The grid is built from RawCounts, not from results, so logging before the
                // runpHavgTest entry changes nothing in the list.
                writeAbsGridToLog(RawCounts);

                results.Add(runpHavgTest(1, 11, pHavgPoly1, ALKresult.value, 0));
            }
            else if (tick == 30)
            {

                RawCounts = Meter.run_scan();

                TestResult pHresult;

                Dictionary<int, double[]> HARDpolyDict = new Dictionary<int, double[]>(4);
                HARDpolyDict.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                HARDpolyDict.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                HARDpolyDict.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                HARDpolyDict.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });

                // pHresult holds the runBORTest result and is appended at the end of the tick. No
                // other call in this tick receives its value.
                pHresult = runBORTest(9, 11, new double[] { 193.7777958738, -654.5586997556, 847.4521906134, -410.9225996854 });


                Dictionary<int, double[]> HARDpolyDict2 = new Dictionary<int, double[]>(5);
                double[] hardpoly2 = new double[0];
                HARDpolyDict2.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 }); // XB1

                hardpoly2 = new double[] { 0, 1645, -1850.2, 1260.1 };

                // Gets a one-entry dictionary under key 0 and a decimal zero as its last argument.
                results.Add(runHARDTest(4, 11, HARDpolyDict2, 5, hardpoly2, new decimal(0)));


                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(3, 11, new double[] { 0, 8.633, -0.4238 }));

                // Samples 2 and 3 get no runCYATest entry; every other value does.
                if (CurrentSample != 2 && CurrentSample != 3)
                {

                    results.Add(runCYATest(10, 11, new double[4] { 1.6880151519, 65.7129127869, -26.1710133909, 14.2813677633 }));
                }

                if ( CurrentSample == 3 )
                {
                    // runSHOCKTest reads column 6, the column runTCLTest reads for samples 0 and
                    // 1.
                    results.Add(runSHOCKTest(6, 11, new double[] { 0, 100.921778433 }));
                }
                

                results.Add(pHresult);

                // Logs the grid after all tick-30 results are appended, then stops the spindle.
                writeAbsGridToLog(RawCounts);
                Meter.set_spin_speed(0);
            }
        }
    }
}
