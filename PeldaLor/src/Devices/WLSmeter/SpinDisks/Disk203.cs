/*
 * Runs this disk's tick schedule: spin up at 0, slow down at 9, then scan, test and log the
 * absorbance grid at ticks 15 and 30. Tick 15 reports chlorine, alkalinity and pH. Tick 30 reports
 * runHARDCOTest per sample, FE, CU, CYA except for sample 2, and PHOS, plus salt for sample 1.
 * Every helper reads the RawCounts set by that tick's scan, and CurrentSample picks the constants.
 * The spin is never set to 0 in this schedule.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    internal class Disk203 : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
            {
                //spin to 5000
                Meter.set_spin_speed(5000);
            }
            else if (9 == tick)
            {
                //decel to 300
                Meter.set_spin_speed(300);
            }
            else if (15 == tick)
            {
                RawCounts = Meter.run_scan();
                var freecl = new TestResult();
                var totalcl = new TestResult();
                var pHconstants = new Dictionary<int, double[]>(4){
                    {40, new[]{6.22949,4.83038,-4.00490,1.34407}},
                    {80, new[]{6.28081,2.92390,-1.15137,0.19121}},
                    {120, new[]{6.23477,3.23593,-1.78586,0.46703}},
                    {200, new[]{6.29424,2.80984,-1.49190,0.41843}}
                };
                //alk before adding reagents
                var alk = runALKTest(3, 11, new[] { -25.570000, 506.300000, -728.700000, 452.000000 });
                
                // Alkalinity is computed before the switch because runpHavgTest needs alk.value,
                // but it is appended after the chlorine results.
                switch (CurrentSample)
                {
                    case 0:
                        // These constants have three terms with a leading 0, and free Cl must come
                        // first because runTCLTest takes freecl.value.
                        freecl = runFCLTest(2, 11, new[] { 0, 3.6416, 1.6166 }, false);
                        totalcl = runTCLTest(7, 11, new[] { 0, 3.0851, 1.2056 }, freecl.value, true);
                        results.Add(freecl);
                        results.Add(totalcl);
                        // Combined Cl is total minus free with no clamping, e.g. 1.80 - 1.50 =
                        // 0.30.
                        results.Add(new TestResult { name = "Combined Cl", units = "ppm", range = "=", value = totalcl.value - freecl.value, decimals = 2 });
                        break;
                    case 1:
                        freecl = runFCLTest(2, 11, new[] { 0, 3.6416, 1.6166 }, false);
                        totalcl = runTCLTest(7, 11, new[] { 0, 3.0851, 1.2056 }, freecl.value, true);
                        results.Add(freecl);
                        results.Add(totalcl);
                        results.Add(new TestResult {name="Combined Cl",units="ppm",range="=",value= totalcl.value-freecl.value,decimals=2});
                        break;
                    case 2:
                        // Sample 2 reports free Cl alone, with the true flag.
                        freecl = runFCLTest(2, 11, new[] { 0, 3.6416, 1.6166 }, true); //quad
                        results.Add(freecl);
                        break;
                }                
                results.Add(alk);
                results.Add(runpHavgTest(1, 11, pHconstants, alk.value, 0));
                writeAbsGridToLog(RawCounts);
            }
            else if (30 == tick)
            {
                RawCounts = Meter.run_scan();
                var pHconstants = new Dictionary<int, double[]>(1);
                // Samples 0 and 2 share hardness constants and sample 1 has its own. Only sample 1
                // appends a salt result, after hardness.
                switch (CurrentSample)
                {
                    case 0:
                        results.Add(runHARDCOTest(6, 11, new[] { -10.243, 354.03, -307.03, 202.8 }));
                        break;
                    case 1:
                        results.Add(runHARDCOTest(6, 11, new[] { -6.9602, 358.95, -203.6, 159.05 }));
                        results.Add(runSALTTest(4, 11, new[] { -816.71, 1800d }));
                        break;
                    case 2:
                        results.Add(runHARDCOTest(6, 11, new[] { -10.243, 354.03, -307.03, 202.8 }));
                        break;
                }                                
                results.Add(runFETest(8, 11, new[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(5, 11, new[] { 0, 8.633, -0.42380 }));
                // Sample 2 gets no CYA result.
                if(CurrentSample != 2)
                    results.Add(runCYATest(10, 11, new[] { 1.51110, 78.656, -16.793, 27.12 }));
                // PHOS is added for every sample, last before the grid is logged.
                results.Add(runPHOSTest(9, 11, new[] { -321.1, 6345.6 }));
                writeAbsGridToLog(RawCounts);
            }
        }        
    }
}
