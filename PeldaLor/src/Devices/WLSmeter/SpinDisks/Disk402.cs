/*
 * Runs a disc with a fixed test set and no per-sample branching. At tick 15 one scan yields BIG,
 * alkalinity and an averaged pH. At tick 30 a second scan yields hardness, iron, copper, boron and
 * SHOCK, then the meter stops. No state carries between ticks.
 */
using System.Collections.Generic;
using PeldaLor.DeviceAPI;


namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class Disk402 : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
                SpinDisk.Meter.set_spin_speed(5000);
            else if (9 == tick)
                SpinDisk.Meter.set_spin_speed(300);
            else if (15 == tick)
            {
                RawCounts = SpinDisk.Meter.run_scan();
                var big = new TestResult();

                Dictionary<int, double[]> pHPRConstants = new Dictionary<int, double[]>(4);
                pHPRConstants.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                pHPRConstants.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHPRConstants.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHPRConstants.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });

                // This alkalinity uses its own constants and well 7. It is computed before the
                // adds because runpHavgTest needs alk.value.
                var alk = runALKTest(7, 11, new double[] { -44.179, 403.75998, -435.83857, 276.62664 }, 0);
                // Results go out in the order BIG, alk, pH.
                results.Add(runBIGTest(2, 11, new double[] { -54.1129810662, 510.8065195049, -963.1149142844, 855.493753729 }));
                results.Add(alk);
                results.Add(runpHavgTest(1, 11, pHPRConstants, alk.value, 0));
                writeAbsGridToLog(RawCounts);
            }
            else if (30 == tick)
            {
                RawCounts = SpinDisk.Meter.run_scan();
                // Boron is computed first but appended after copper and before SHOCK.
                TestResult borBead = runBORBeadTest(9, 11, new double[] { -10.994, 32.138, 6.3945 });
                var hardCoConstants = new Dictionary<int, double[]>(5);
                results.Add(runHARDCOTest(4, 11, new double[] { -10.243, 354.03, -307.03, 202.8 }));
                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(3, 11, new double[] { 0, 8.633, -0.4238 }));
                results.Add(borBead);
                results.Add(runSHOCKTest(6, 11, new double[] { 0, 100.921778433 }));
                writeAbsGridToLog(RawCounts);
                // The meter stops after the tick 30 scan.
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
    }
}
