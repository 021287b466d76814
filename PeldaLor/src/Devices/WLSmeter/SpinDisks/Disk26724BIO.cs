/*
 * Runs the same tick schedule as the other BIO disks: 5000 at tick 0, 300 at tick 9, scans at 15
 * and 30, and a stop at 30. It has no branch on CurrentSample, so every sample gets the same tests
 * and coefficients. Tick 15 appends runBIGTest, runALKTest and runpHavgTest results, with
 * runpHavgTest using the ALK value. Tick 30 appends runHARDTest, runFETest, runCUTest, runBORTest
 * and runSHOCKTest results; runBORTest is called first because runHARDTest takes its value, though
 * its result is appended later.
 */
using System.Collections.Generic;
using PeldaLor.DeviceAPI;
using System.Web.Script.Serialization;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class Disk26724BIO : SpinDisk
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

                TestResult ALKresult = new TestResult();

                Dictionary<int, double[]> pHavgPoly1 = new Dictionary<int,double[]>(4);

                pHavgPoly1.Add(40, new double [4] {6.22949, 4.83038, -4.0049, 1.34407});
                pHavgPoly1.Add(80, new double[4] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHavgPoly1.Add(120, new double[4] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHavgPoly1.Add(200, new double[4] { 6.29424, 2.80984, -1.4919, 0.41843 });
                                                                                                                                                                 
                // This coefficient array differs from the one Disk26722BIO and Disk26723BIO pass
                // to runALKTest.
                ALKresult = runALKTest(6, 11, new double[4] { -44.179, 403.75998, -435.83857, 276.62664 }, 0);

                // runBIGTest takes first argument 2, where the other BIO disks run runFCLTest, and
                // no sample switch is involved.
                results.Add(runBIGTest(2, 11, new double[] { -54.1129810662, 510.8065195049, -963.1149142844, 855.493753729 }));

                results.Add(ALKresult);

                results.Add(runpHavgTest(1, 11, pHavgPoly1, ALKresult.value, 0));                
            }
            else if (tick == 30)
            {

                RawCounts = Meter.run_scan();
                
                // Called before runHARDTest so BORresult.value is available there, but appended
                // only after the runCUTest result.
                TestResult BORresult = runBORTest(9, 11, new double[] { 193.7777958738, -654.5586997556, 847.4521906134, -410.9225996854 });

                // Capacity 5 matches the five keys added below.
                Dictionary<int, double[]> HARDpolyDict2 = new Dictionary<int, double[]>(5);
                double[] hardpoly2 = new double[] { 0, 1450.7, -1087.9, 862.6 };
                HARDpolyDict2.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 }); // XB1
                HARDpolyDict2.Add(20, new double[] { -3.0351, 472.37, -183.84, 240.76 }); // RB1
                HARDpolyDict2.Add(40, new double[] { -5.1576, 668.95, -808.17, 886.57 }); // XB2
                HARDpolyDict2.Add(60, new double[] { -2.7553, 642.75, -425.78, 542.28 }); // RB2
                HARDpolyDict2.Add(80, new double[] { 1.6889, 720.17, -652.62, 1027.9 }); // CB

                results.Add(runHARDTest(4, 11, HARDpolyDict2, 5, hardpoly2, BORresult.value));

                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(3, 11, new double[] { 0, 8.633, -0.4238 }));

                results.Add(BORresult);

                // runSHOCKTest gets first argument 7 and a two-element coefficient array, and it
                // is the last result of the series.
                results.Add(runSHOCKTest(7, 11, new double[] { 0, 100.921778433 }));

                Meter.set_spin_speed(0);
            }
        }        
    }
}
