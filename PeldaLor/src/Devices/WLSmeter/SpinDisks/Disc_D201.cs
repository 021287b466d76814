/*
 * Runs a second disc on the same spin-and-scan tick schedule, calling run*Test methods with extra
 * arguments from this class's base. At tick 15 it reports fcl, tcl and alk, and keeps ph for
 * later. At tick 30 it reports hardness, salt and a pH that may be recomputed. At tick 60 it
 * reports nitrite and nitrate, then stops the meter. Fields carry ph, alk and pHConstants between
 * ticks, so tick 15 must come before tick 30.
 */
using System.Collections.Generic;
using System;
using PeldaLor.DeviceAPI;


namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class DISC_D201 : SpinDisk
    {
        public DISC_D201() : base()
        {
            length = 61;
        }

        private TestResult ph, alk, fcl, tcl;
        /// <summary>
        /// pHConstants is filled only at tick 15, and the tick 30 pH recompute depends on that.
        /// </summary>
        private Dictionary<int, double[]> pHConstants;
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
                SpinDisk.Meter.set_spin_speed(5000);
            else if (9 == tick)
                SpinDisk.Meter.set_spin_speed(300);
            else if (15 == tick)
            {
                RawCounts = SpinDisk.Meter.run_scan();
                fcl = new TestResult();
                tcl = new TestResult();
                pHConstants = new Dictionary<int, double[]>(4);
                pHConstants.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                pHConstants.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHConstants.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHConstants.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });

                // alk is run before runpHTest because its value selects the pH constant set.
                alk = runALKTest(10, 11, new double[] { -25.57, 506.3, -728.7, 452 }, 0);
                ph = runpHTest(
                    1, 11, pHConstants,
                    2, new double[] { 5.7470005919, 0.4362102911, 0.0103517431, 7.8601530046 * Math.Pow(10, -4) },
                    3, new double[] { 7.4149, 0.8617, -0.1537, 0.0098 },
                    alk.value);
                fcl = runFCLTest(5, 11,
                    new double[] { -0.05311, 4.25893, 0.20859, 0.36556 }, false, 0, false);
                // runTCLTest takes fcl.value, so free chlorine must be computed first.
                tcl = runTCLTest(7, 11,
                    new double[] { -0.03803, 4.0811, 0.0889, 0.19548 }, fcl.value, true, 0, false);
                // Results are appended in this order: fcl, tcl, alk. ph waits for tick 30.
                results.Add(fcl);
                results.Add(tcl);
                results.Add(alk);
                writeAbsGridToLog(RawCounts);
            }
            else if (30 == tick)
            {
                RawCounts = SpinDisk.Meter.run_scan();
                var hardCoConstants = new Dictionary<int, double[]>(1);
                double[] hardCoSwitch = new double[] { };
                hardCoConstants.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                hardCoSwitch = new double[] { 0, 1645, -1850.2, 1260.1 };
                // Hardness gets sample well 5, a constants dictionary keyed 0, well 6 and the
                // hardCoSwitch array.
                results.Add(runHARDTest(5, 11,
                    hardCoConstants, 6, hardCoSwitch, 0));
                results.Add(runSALTTest(4, 11, new double[] { -323.78, 4592.8, -3909.9, 19824 }));

                // A pH above 8.0 is re-run against the tick 30 scan with the stored alk value;
                // otherwise the tick 15 ph is reported.
                if (8.0m < ph.value)
                    results.Add(runpHTest(
                        1, 11, pHConstants,
                        2, new double[] { 5.7470005919, 0.4362102911, 0.0103517431, 7.8601530046 * Math.Pow(10, -4) },
                        3, new double[] { 7.4149, 0.8617, -0.1537, 0.0098 },
                        alk.value));
                else
                    results.Add(ph);
                writeAbsGridToLog(RawCounts);
            }
            else if (60 == tick)
            {
                RawCounts = SpinDisk.Meter.run_scan();
                results.Add(runNITRITETest(7, 11, new double[] { 0, 3.9192, -0.35035 }));
                results.Add(runNITRATETest(8, 10, 11, new double[] { -0.5754, 60.38 }));
                writeAbsGridToLog(RawCounts);
                // The meter stops after the tick 60 scan.
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
    }
}
