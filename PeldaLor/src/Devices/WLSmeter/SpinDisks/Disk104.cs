/*
 * Runs this disk's schedule one tick at a time: spin up at tick 0, slow down at 9, then at ticks
 * 15 and 30 take a scan into RawCounts and append results to the caller's list. Tick 15 reports
 * chlorine, alkalinity and pH. Tick 30 reports runHARDTest, runFETest, runCUTest and runCYATest
 * results, plus runSALTTest for sample 1. CurrentSample selects the constants. The helpers read
 * RawCounts, so each scan must come first. In this schedule no scan is logged and the spin speed
 * is never set to 0.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    internal class Disk104 : SpinDisk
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
                // For samples 0 and 1, free Cl is computed first because runTCLTest takes
                // freecl.value. Combined Cl is total minus free, unclamped: 3.10 - 2.40 = 0.70.
                switch(CurrentSample)
                {
                    case 0:
                        freecl = runFCLTest(2, 11, new[] { -0.02029500, 4.05500000, 0.36527000, 0.34468000 },false);
                        totalcl = runTCLTest(8, 11, new[] { -0.14978000, 4.22880000, -0.14450000, 0.31963000 }, freecl.value, true);
                        results.Add(freecl);
                        results.Add(totalcl);
                        results.Add(new TestResult { name = "Combined Cl", units = "ppm", range = "=", value = totalcl.value - freecl.value, decimals = 2 });
                        break;
                    case 1:
                        freecl = runFCLTest(2, 11, new[] { -0.02029500, 4.05500000, 0.36527000, 0.34468000 }, false);
                        totalcl = runTCLTest(8, 11, new[] { -0.14978000, 4.22880000, -0.14450000, 0.31963000 }, freecl.value, true);
                        results.Add(freecl);
                        results.Add(totalcl);
                        results.Add(new TestResult { name = "Combined Cl", units = "ppm", range = "=", value = totalcl.value - freecl.value, decimals = 2 });
                        break;
                    case 2:
                        // Sample 2 uses its own free Cl constants with the true flag and gets no
                        // total or combined Cl. Any other unlisted sample gets no chlorine
                        // results.
                        freecl = runFCLTest(2, 11, new[] { 0.037128, 14.159, -1.0963, 0.55932 }, true); //quad
                        results.Add(freecl);
                        break;
                }                
                //alk before adding reagents
                var alk = runALKTest(3, 11, new[] { -25.570000, 506.300000, -728.700000, 452.000000 });
                // Alkalinity is computed after the chlorine switch but before pH, since
                // runpHavgTest takes alk.value.
                results.Add(alk);
                results.Add(runpHavgTest(1, 11, pHconstants, alk.value, 0));                
            }
            else if (30 == tick)
            {
                RawCounts = Meter.run_scan();
                var pHconstants = new Dictionary<int, double[]>(1);
                double[] constants = new double[0];
                // Each sample gets one pH constants set under key 0 plus a second constants array
                // for runHARDTest. Samples 0 and 2 share both. An unlisted sample leaves the
                // dictionary empty and the array zero-length.
                switch (CurrentSample)
                {
                    case 0:
                        pHconstants.Add(0, new[] { 0.268950000, 681.710000, -609.090000, 465.680000 });
                        constants = new[] { 0d, 1645, -1850.2, 1260.1 };
                        break;
                    case 1:
                        pHconstants.Add(0, new[] { -12.545000, 1013.700000, -1032.200000, 813.660000 });
                        constants = new[] { 0d, 1450.7, -1087.9, 862.6 };
                        // The salt result is appended before hardness, so for sample 1 the order
                        // is salt, hardness, FE, CU, CYA.
                        results.Add(runSALTTest(4, 11, new[] { -1016.300000, 2054.000000 }));
                        break;
                    case 2:
                        pHconstants.Add(0, new[] { 0.268950000, 681.710000, -609.090000, 465.680000 });
                        constants = new[] { 0d, 1645, -1850.2, 1260.1 };
                        break;
                }
                results.Add(runHARDTest(6, 11, pHconstants, 7, constants, 0));
                results.Add(runFETest(9, 11, new[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(5, 11, new[] { 0, 8.633, -0.42380 }));
                // Sample 2 gets no CYA result.
                if (CurrentSample != 2)
                    results.Add(runCYATest(10, 11, new[] { 1.51110, 78.656, -16.793, 27.12 }));
            }
        }
    }
}
