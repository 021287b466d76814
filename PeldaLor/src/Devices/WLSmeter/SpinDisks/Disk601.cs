/*
 * Treats the disk as three wedges of four columns each. The fourth column of each wedge (4, 8 or
 * 12) is its blank, and tests run only on wedges that pass a check at two different scans. Tick 1
 * scans at speed 300 and records in wedges which wedges show a low summed absorbance. Ticks 2 and
 * 5 spin up to 3500 and back down to 300. Tick 15 rescans and, for each recorded wedge whose sum
 * has since risen, runs runFCLTest, runALKTest and runpHavgTest. Both scans are written to the log
 * as an absorbance grid. Because wedges carries state from tick 1 to tick 15, tick 15 relies on
 * tick 1 having run on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class Disk601 : SpinDisk
    {
        /// <summary>
        /// Holds one flag per wedge, where index i covers columns i*4+1 to i*4+4; tick 1 rewrites
        /// all three flags.
        /// </summary>
        protected bool[] wedges = new bool[3]; 

        public Disk601()
        {
            // 16 is one past tick 15, the last tick this class acts on.
            length = 16;
        }

        /// <summary>
        /// Each inner dictionary must hold columns 1 to 12, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public override void writeAbsGridToLog(Dictionary<int, Dictionary<int, int>> rawCounts)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("Absorbance,\n");
            builder.Append("Wavelength, Well 1x1, Well 1x2, Well 1x3, Blank 1, " +
                                        "Well 2x1, Well 2x2, Well 2x3, Blank 2, " +
                                        "Well 3x1, Well 3x2, Well 3x3, Blank 3, \n");
            // Writes one row per outer key, in dictionary enumeration order. Every column is
            // passed through abs with its wedge's blank, so each blank column is measured against
            // itself.
            foreach (KeyValuePair<int, Dictionary<int, int>> pair in rawCounts)
            {
                builder.Append(String.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, \n",
                    pair.Key,
                    abs(pair.Value[1], pair.Value[4]),
                    abs(pair.Value[2], pair.Value[4]),
                    abs(pair.Value[3], pair.Value[4]),
                    abs(pair.Value[4], pair.Value[4]),
                    abs(pair.Value[5], pair.Value[8]),
                    abs(pair.Value[6], pair.Value[8]),
                    abs(pair.Value[7], pair.Value[8]),
                    abs(pair.Value[8], pair.Value[8]),
                    abs(pair.Value[9], pair.Value[12]),
                    abs(pair.Value[10], pair.Value[12]),
                    abs(pair.Value[11], pair.Value[12]),
                    abs(pair.Value[12], pair.Value[12])));
            }
            // The whole grid is sent in one write_log call after every row is built.
            Meter.write_log(builder.ToString());
        }

        public override void runTestSeries(int tick, List<TestResult> results )
        {
            if (tick == 0)
            {
                Meter.set_spin_speed(300);
            }
            else if (tick == 1)
            {
               RawCounts = Meter.run_scan();
               for (int i = 0; i < wedges.Length; i++)
               {
                   // For example, i = 1 compares column 5 against blank 8. The sums at keys 428
                   // and 568 must stay under 0.5, and the value at key 635 must exceed -0.1. All
                   // three keys must be present in the scan.
                   wedges[i] = abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]) < 0.5
                       && abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]) > -0.1;
               }
               writeAbsGridToLog(RawCounts);
            }
            else if (tick == 2)
            {
                Meter.set_spin_speed(3500);
            }
            else if (tick == 5)
            {
                Meter.set_spin_speed(300);
            }
            else if (tick == 15)
            {
                RawCounts = Meter.run_scan();
                for (int i = 0; i < wedges.Length; i++)
                {
                    // A wedge qualifies only if it passed at tick 1 and its sum at keys 428 and
                    // 568 is now above 0.5. A sum of exactly 0.5 fails at both ticks.
                    if (wedges[i] && abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]) > 0.5)
                    {
                        Dictionary<int, double[]> pHavgPoly1 = new Dictionary<int, double[]>(4);

                        pHavgPoly1.Add(40, new double[4] { 6.22949, 4.83038, -4.0049, 1.34407 });
                        pHavgPoly1.Add(80, new double[4] { 6.28081, 2.9239, -1.15137, 0.19121 });
                        pHavgPoly1.Add(120, new double[4] { 6.23477, 3.23593, -1.78586, 0.46703 });
                        pHavgPoly1.Add(200, new double[4] { 6.29424, 2.80984, -1.4919, 0.41843 });
                        
                        // Samples 0 and 1 are identical and sample 2 passes true. For any other
                        // value no FCL result is added, but ALK and pHavg still run.
                        switch (SpinDisk.CurrentSample)
                        {
                            case 0:
                                results.Add(runFCLTest(i * 4 + 2, i * 4 + 4, new double[] { 0.0078638, 3.7568, 0.67645, 0.40245 }, false, 0, false));
                                break;

                            case 1:
                                results.Add(runFCLTest(i * 4 + 2, i * 4 + 4, new double[] { 0.0078638, 3.7568, 0.67645, 0.40245 }, false, 0, false));
                                break;

                            case 2:
                                results.Add(runFCLTest(i * 4 + 2, i * 4 + 4, new double[] { 0.0078638, 3.7568, 0.67645, 0.40245 }, true, 0, false));
                                break;

                        }

                        // Example for i = 2: runFCLTest above read column 10, this call reads
                        // column 11, and runpHavgTest reads column 9, all against blank 12.
                        TestResult ALKresult = runALKTest(i * 4 + 3, i * 4 + 4, new double[] { -25.57, 506.3, -728.7, 452.0 }, 0);

                        // pHavg is appended before ALK here, which is the reverse of the order the
                        // BIO disks use.
                        results.Add(runpHavgTest(i * 4 + 1, i * 4 + 4, pHavgPoly1, ALKresult.value, 0));                        
                        results.Add(ALKresult);
                    }
                }

                writeAbsGridToLog(RawCounts);

                Meter.set_spin_speed(0);
            }
        }
    }
}
