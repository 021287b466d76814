using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    /// <summary>
    /// Disk501: three wedges of four wells each, wells 1 to 3 holding samples and well 4 the blank.
    /// A blank scan records each wedge's state and a later scan decides which wedges get results.
    /// </summary>
    class Disk501 : SpinDisk
    {
        /// <summary>
        /// Array slots start as default Wedge values and are filled at the blank tick; the second
        /// scan compares against them.
        /// </summary>
        protected Wedge[] wedges = new Wedge[3];

        public Disk501()
        {
            // Series length is 19 ticks; the hard-coded ticks 13 and 18 must stay within this
            // length.
            length = 19;
        }

        /// <summary>
        /// Logs absorbance for every wavelength in rawCounts. Each wedge is referenced to its own
        /// blank, so each blank column is abs of a well against itself.
        /// </summary>
        public override void writeAbsGridToLog(Dictionary<int, Dictionary<int, int>> rawCounts)
        {
            StringBuilder b = new StringBuilder();
            b.Append("Absorbance,\n");
            b.Append("Wavelength, Well 1x1, Well 1x2, Well 1x3, Blank 1, Well 2x1, Well 2x2, Well 2x3, Blank 2, Well 3x1, Well 3x2, Well 3x3, Blank 3, \n");
            foreach (KeyValuePair<int, Dictionary<int, int>> k in rawCounts)
                b.Append(String.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, \n", k.Key,
                    abs(k.Value[1], k.Value[4]),
                    abs(k.Value[2], k.Value[4]),
                    abs(k.Value[3], k.Value[4]),
                    abs(k.Value[4], k.Value[4]),

                    abs(k.Value[5], k.Value[8]),
                    abs(k.Value[6], k.Value[8]),
                    abs(k.Value[7], k.Value[8]),
                    abs(k.Value[8], k.Value[8]),

                    abs(k.Value[9], k.Value[12]),
                    abs(k.Value[10], k.Value[12]),
                    abs(k.Value[11], k.Value[12]),
                    abs(k.Value[12], k.Value[12])
                )
            );

            Meter.write_log(b.ToString());
        }
        //new test series
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == START_SPIN)
            {
                //spin at 300 rpm
                SpinDisk.Meter.set_spin_speed(300);
            }
            else if (blank == tick) //first scan, blank scan to determine wedge presence
            {
                RawCounts = SpinDisk.Meter.run_scan();
                for (int i = 0; i < wedges.Length; i++)
                {
                    // Wedge i uses wells i*4+1 to i*4+4; e.g. wedge 1 reads well 5 against blank
                    // well 8. Baseline 428 and 568 absorbances are summed.
                    wedges[i].A428A548 = abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]);
                    wedges[i].A635 = abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]);
                }
                writeAbsGridToLog(RawCounts);

            }
            else if (conditioning == tick)
            {
                SpinDisk.Meter.set_spin_speed(3500);
            }
            else if (13 == tick) //ramp down for blank reading
            {
                SpinDisk.Meter.set_spin_speed(300);
            }
            else if (18 == tick) //second scan
            {
                RawCounts = SpinDisk.Meter.run_scan();

                writeAbsGridToLog(RawCounts);
                for (int i = 0; i < wedges.Length; i++)
                {
                    // A wedge counts as run if the summed 428/568 absorbance rose past 0.9, or if
                    // 635 fell below 0.15 while 428/568 was already above 0.9. Otherwise the wedge
                    // gives no results.
                    if ((wedges[i].A428A548 < 0.9 && abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]) > 0.9) ||
                        wedges[i].A635 > 0.15 && abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]) < 0.15 && wedges[i].A428A548 > 0.9)  // Normal wedge sample
                    {
                        TestResult resRegion40_fc = new TestResult();
                        TestResult resRegion40_tc = new TestResult();

                        // Samples 0 and 1 give free and total chlorine; sample 2 gives hot free
                        // chlorine only. Every wedge passes region 0 here.
                        if (SpinDisk.CurrentSample == 0)
                        {
                            //run chlorine test for wedge
                            TestResult resRegion40 = runFCLTest(
                                               i * 4 + 2,  //sample well index
                                               i * 4 + 4,  //blank well index
                                               new double[] { -0.078126, 4.1945, 0.22148, 0.52763 },  //constants for fc cl equation
                                               false,  //is this hot chlorine
                                               0,  //which region does this wedge test
                                               false);
                            TestResult resRegion40_c = runTCLTest(
                                               i * 4 + 3,  //sample well index
                                               i * 4 + 4,  //blank well index
                                               new double[] { -0.11627, 3.8137, 0.19298, 0.32262 },  //constants for ft cl equation
                                               resRegion40.value, //fc chlorine value
                                               false,  //is this hot cl
                                               0,  //which region does this wedge test
                                               false);

                            results.Add(resRegion40);  //add fc cl result to result list
                            results.Add(resRegion40_c);  //add tc cl result to result list
                    
                        }

                        else if (SpinDisk.CurrentSample == 1)
                        {
                            //run chlorine test for wedge
                            TestResult resRegion200 = runFCLTest(
                                               i * 4 + 2,  //sample well index
                                               i * 4 + 4,  //blank well index
                                               new double[] { -0.078126, 4.1945, 0.22148, 0.52763 },  //constants for fc cl equation
                                               false,  //is this hot chlorine
                                               0,  //which region does this wedge test
                                               false);
                            TestResult resRegion200_c = runTCLTest(
                                               i * 4 + 3,  //sample well index
                                               i * 4 + 4,  //blank well index
                                               new double[] { -0.11627, 3.8137, 0.19298, 0.32262 },  //constants for ft cl equation
                                               resRegion200.value, //fc chlorine value
                                               false,  //is this hot cl
                                               0,  //which region does this wedge test
                                               false);

                            results.Add(resRegion200);  //add fc cl result to result list
                            results.Add(resRegion200_c);  //add tc cl result to result list
                      
                        }

                        else if (SpinDisk.CurrentSample == 2)
                        {
                            //run chlorine test for wedge
                            TestResult resRegion200 = runFCLTest(
                                               i * 4 + 2,  //sample well index
                                               i * 4 + 4,  //blank well index
                                               new double[] { -0.078126, 4.1945, 0.22148, 0.52763 },  //constants for fc cl equation
                                               true,  //is this hot chlorine
                                               0,  //which region does this wedge test
                                               false);
                            results.Add(resRegion200);  //add fc cl result to result list
                        }

                        //run pH for wedge
                        results.Add(runpHTest(
                                           i * 4 + 1,  //sample well index
                                           i * 4 + 4,  //blank well index
                                           new double[] { 6.23477, 3.23593, -1.78586, 0.46703 }
                                           ));

                    }

                }

                //spin down at the end of the test
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
    }
}
