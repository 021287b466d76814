/*
 * Drives one disc run as a schedule keyed on exact tick numbers. Tick 0 spins up and tick 9 slows
 * down. Ticks 15, 30 and 60 each take a fresh scan into RawCounts and then compute tests from it,
 * appending TestResult objects to the caller's list. The test helpers read RawCounts (runUreaTest
 * here indexes it directly), so each scan must come before that tick's tests, and a later scan
 * replaces the earlier one. SpinDisk.CurrentSample picks the calibration constants and which tests
 * run. Tick 60 adds urea and then stops the spin.
 */
using System.Collections.Generic;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class DiscUreaDemo : SpinDisk
    {
        public DiscUreaDemo()
        {
            // Set to 61; the highest tick this class acts on is 60.
            length = 61;
        }

        /// <summary>
        /// Ticks are matched by exact value. A tick number that is never passed in means its step
        /// never runs, and any unlisted tick does nothing.
        /// </summary>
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
                var alk = runALKTest(7, 11, new[] { -25.570000, 506.300000, -728.700000, 452.000000 });

                // Alkalinity is computed before this switch because runpHavgTest needs alk.value,
                // yet it is appended after the chlorine results. For samples 0 and 1 the list
                // order is therefore free Cl, total Cl, combined Cl, alkalinity, pH.
                switch (SpinDisk.CurrentSample)
                {
                    case 0:
                        freecl = runFCLTest(2, 11, new[] { -0.05311, 4.25893, 0.20859, 0.36556 }, false);
                        // runTCLTest takes freecl.value, so free Cl must be computed first.
                        totalcl = runTCLTest(6, 11, new[] { -0.03803, 4.08110, 0.08890, 0.19548 }, freecl.value, true);
                        results.Add(freecl);
                        results.Add(totalcl);
                        // Combined Cl is total minus free with no clamping. Total 2.50 and free
                        // 1.20 give 1.30, and a free value above total gives a negative result
                        // still marked "=".
                        results.Add(new TestResult { name = "Combined Cl", units = "ppm", range = "=", value = totalcl.value - freecl.value, decimals = 2 });
                        break;
                    case 1:
                        freecl = runFCLTest(2, 11, new[] { -0.05311, 4.25893, 0.20859, 0.36556 }, false);
                        totalcl = runTCLTest(6, 11, new[] { -0.03803, 4.08110, 0.08890, 0.19548 }, freecl.value, true);
                        results.Add(freecl);
                        results.Add(totalcl);
                        results.Add(new TestResult { name = "Combined Cl", units = "ppm", range = "=", value = totalcl.value - freecl.value, decimals = 2 });
                        break;
                    case 2:
                        // Sample 2 passes true as the last argument and reports only free Cl. A
                        // sample outside 0 to 2 adds no chlorine results at all.
                        freecl = runFCLTest(2, 11, new[] { -0.05311, 4.25893, 0.20859, 0.36556 }, true); //quad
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
                
                // If CurrentSample is not 0, 1 or 2, pHconstants stays empty and constants stays a
                // zero-length array when both are passed to runHARDTest.
                var pHconstants = new Dictionary<int, double[]>(1);
                double[] constants = new double[0];
                switch (SpinDisk.CurrentSample)
                {
                    case 0:
                        pHconstants.Add(0, new[] { -4.7047000, 536.250000, -612.50000, 535.530000 });
                        constants = new[] { 0d, 1645, -1850.2, 1260.1 };
                        break;
                    case 1:
                        pHconstants.Add(0, new[] { -4.7047000, 536.250000, -612.50000, 535.530000 });
                        constants = new[] { 0d, 1450.7, -1087.9, 862.6 };
                        break;
                    case 2:
                        pHconstants.Add(0, new[] { -4.7047000, 536.250000, -612.50000, 535.530000 });
                        constants = new[] { 0d, 1645, -1850.2, 1260.1 };
                        break;
                }
                results.Add(runHARDTest(4, 11, pHconstants, 5, constants, 0));
                results.Add(runFETest(8, 11, new[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(3, 11, new[] { 0, 8.633, -0.42380 }));
                // Sample 2 gets no runCYATest result.
                if (SpinDisk.CurrentSample != 2)
                    results.Add(runCYATest(10, 11, new[] { 1.51110, 78.656, -16.793, 27.12 }));
                writeAbsGridToLog(RawCounts);
            }
            else if (60 == tick)
            {
                RawCounts = Meter.run_scan();
                results.Add(runUreaTest(9, 11, new[] { 28.214, -53.183, 33.396, -7.1959 }));
                writeAbsGridToLog(RawCounts);
                
                // The spin is stopped only after the last scan has been read and logged.
                Meter.set_spin_speed(0);
            }
        }

        /// <summary>
        /// Takes abs of the sample and blank wells at 525 and passes it through polly with the
        /// constants to get value. A negative value is clamped to 0 with "=", a value above 10 gets
        /// "+", and anything else gets "=". Example: 12.3 gives "+", -0.4 becomes 0 with "=", and
        /// exactly 10 stays "=". The initial "#" and -1 are replaced on every path that returns.
        /// </summary>
        private TestResult runUreaTest(int sampleWell, int blankWell, double[] constants)
        {
            TestResult t = new TestResult { name = "Urea", decimals = 1, units = "ppm", value = -1, range = "#" };
            //abs at 525
            double absorbance;
            
            // RawCounts is indexed by wavelength first and then by well, so the current scan must
            // hold a 525 entry.
            absorbance = abs(RawCounts[525][sampleWell], RawCounts[525][blankWell]);
            t.value = System.Convert.ToDecimal(polly(constants, absorbance));
            
            if (0 > t.value)
            {
                t.value = 0;
                t.range = "=";
            }
            else
                t.range = 10 < t.value ? "+" : "=";

            return t;
        }

    }
}
