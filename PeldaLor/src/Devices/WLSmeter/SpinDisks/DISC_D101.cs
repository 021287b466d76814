/*
 * Runs one disk's timed series on the shared Meter. It spins at 5000 at tick 0 and slows to 300 at
 * tick 9. At tick 15 it scans and computes alkalinity, pH, free and total chlorine. At tick 30 it
 * scans again for hardness, iron and copper, then sets the spin speed to 0. The pH from tick 15 is
 * held in a field and added to the results only at tick 30, where it is recomputed from the second
 * scan if it read above 8.0. Tick 30 therefore needs tick 15 to have run on the same instance,
 * because ph, alk and pHConstants are set only there.
 */
using PeldaLor.DeviceAPI;
using System.Collections.Generic;


namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class DISC_D101 : SpinDisk
    {
        private TestResult ph;
        private TestResult alk;
        private TestResult fcl;
        private TestResult tcl;
        private Dictionary<int, double[]> pHConstants;

        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (0 == tick)
            {
                Meter.set_spin_speed(5000);
            }
            else if (9 == tick)
            {
                Meter.set_spin_speed(300);
            }
            else if (15 == tick)
            {
                RawCounts = Meter.run_scan();
                fcl = new TestResult();
                tcl = new TestResult();

                pHConstants = new Dictionary<int, double[]>(4);
                pHConstants.Add(40, new double[4] { 6.22949, 4.83038, -4.0049, 1.34407 });
                pHConstants.Add(80, new double[4] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHConstants.Add(120, new double[4] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHConstants.Add(200, new double[4] { 6.29424, 2.80984, -1.4919, 0.41843 });

                // Alkalinity comes first because this pH overload picks and averages its curves by
                // the alk value.
                alk = runALKTest(4, 11, new double[] { -25.57, 506.3, -728.7, 452 });

                ph = runpHTest(1, 11, pHConstants, 2, new double[] { 5.7470005919, 0.4362102911, 0.0103517431, 0.00078601530046 }, 
                    3, new double[] { 7.4149, 0.8617, -0.1537, 0.0098 }, alk.value);

                fcl = runFCLTest(5, 11, new double[] { -0.05311, 4.25893, 0.20859, 0.36556 });
                // Passing fcl.value raises total chlorine to at least the free chlorine reading.
                tcl = runTCLTest(7, 11, new double[] { -0.03803, 4.0811, 0.0889, 0.19548 }, fcl.value);
                results.Add(fcl);
                results.Add(tcl);
                results.Add(alk);

                writeAbsGridToLog(RawCounts);

            }
            else if (30 == tick)
            {
                //run measurements
                RawCounts = Meter.run_scan();

                // With only key 0 and no borate argument, runHARDTest uses this curve unblended,
                // and well 6 with cCurve gives its high-range estimate.
                Dictionary<int, double[]> masterCurve = new Dictionary<int, double[]>(1);
                masterCurve.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                double[] cCurve = { 0, 1645, -1850.2, 1260.1 };
                //Hardness
                results.Add(runHARDTest(8, 11, masterCurve, 6, cCurve));

                //Iron
                results.Add(runFETest(9, 11, new double[] { -0.02386, 2.481, 0.19 }));

                //Copper
                results.Add(runCUTest(10, 11, new double[] { 0, 8.633, -0.4238}));

                // The recompute reuses the tick-15 alkalinity but reads the tick-30 counts now in
                // RawCounts.
                if (new decimal(8.0) < ph.value)
                {
                    //ph
                    results.Add(runpHTest(1, 11, pHConstants, 2, new double[] { 5.7470005919, 0.4362102911, 0.0103517431, 0.00078601530046 },
                        3, new double[] { 7.4149, 0.8617, -0.1537, 0.0098 }, alk.value )); 
                }
                else
                {
                    results.Add(ph);
                }

                writeAbsGridToLog(RawCounts);

                Meter.set_spin_speed(0);

            }

        }


    }
}
