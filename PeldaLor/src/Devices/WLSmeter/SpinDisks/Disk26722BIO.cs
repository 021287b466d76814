/*
 * Drives one disk run from a tick counter. Tick 0 spins the disk up to 5000 and tick 9 slows it to
 * 300. Ticks 15 and 30 each take a scan into RawCounts and append test results to the caller's
 * list, and tick 30 then stops the spindle; any other tick does nothing. Within a tick, the
 * runALKTest value goes into runpHavgTest and the runFCLTest value into runTCLTest, so each
 * producer must run before its consumer. The static SpinDisk.CurrentSample decides which tests run
 * and which coefficient arrays they receive.
 */
using System.Collections.Generic;
using PeldaLor.DeviceAPI;
using System.Web.Script.Serialization;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class Disk26722BIO : SpinDisk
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
                // The scan is stored in the inherited RawCounts before any run*Test call in this
                // branch, and those calls take no counts argument.
                RawCounts = Meter.run_scan();

                TestResult ALKresult = new TestResult();

                // Add throws on a repeated key, so each of the keys 40, 80, 120 and 200 may appear
                // only once.
                Dictionary<int, double[]> pHavgPoly1 = new Dictionary<int, double[]>(4);

                pHavgPoly1.Add(40, new double[4] { 6.22949, 4.83038, -4.0049, 1.34407 });
                pHavgPoly1.Add(80, new double[4] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHavgPoly1.Add(120, new double[4] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHavgPoly1.Add(200, new double[4] { 6.29424, 2.80984, -1.4919, 0.41843 });
                
                // ALK runs before the switch so its value is ready for runpHavgTest, but it is
                // appended to results only after the FCL and TCL entries.
                ALKresult = runALKTest(6, 11, new double[4] { -25.57, 506.3, -728.7, 452.0 }, 0);

                // Samples 0 and 1 get identical calls. Sample 2 passes true as the fourth
                // runFCLTest argument and skips runTCLTest. Any other sample value adds neither
                // result.
                switch (SpinDisk.CurrentSample)
                {
                    case 0:

                        TestResult FCLresult = runFCLTest(2, 11, new double[4] { -0.05311, 4.25893, 0.20859, 0.36556 }, false, 0, false);
                        results.Add(FCLresult);
                        // Takes FCLresult.value from the call just above, so the two calls cannot
                        // be reordered.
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
                results.Add(runpHavgTest(1, 11, pHavgPoly1, ALKresult.value, 0));
                
            }
            else if (tick == 30)
            {

                RawCounts = Meter.run_scan();
                
                // Only key 0 is ever added. For a CurrentSample outside 0 to 2, the dictionary
                // stays empty and hardpoly2 stays a zero-length array.
                Dictionary<int, double[]> HARDpolyDict2 = new Dictionary<int, double[]>(1);
                double[] hardpoly2 = new double[0];
                switch (SpinDisk.CurrentSample)
                {
                    case 0:
                        HARDpolyDict2.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                        // Samples 0 and 2 share this array, while sample 1 gets its own.
                        hardpoly2 = new double[] { 0, 1645, -1850.2, 1260.1 };
                        
                        break;

                    case 1:
                        HARDpolyDict2.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                        hardpoly2 = new double[] { 0, 1450.7, -1087.9, 862.6 };
                        break;

                    case 2:
                        HARDpolyDict2.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                        hardpoly2 = new double[] { 0, 1645, -1850.2, 1260.1 };
                        break;
                }

                // No other test's value is passed here; the last argument is a decimal zero.
                results.Add(runHARDTest(4, 11, HARDpolyDict2, 5, hardpoly2, new decimal(0)));

                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(3, 11, new double[] { 0, 8.633, -0.4238 }));

                // Sample 2 gets no runCYATest entry, so its tick-30 list holds one result fewer.
                if (SpinDisk.CurrentSample != 2)
                {
                    results.Add(runCYATest(10, 11, new double[4] { 1.6880151519, 65.7129127869, -26.1710133909, 14.2813677633 }));
                }
                
                // Stopping the spindle is the final step of the series.
                Meter.set_spin_speed(0);
            }
        }        
    }
}
