using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    /// <summary>
    /// Disk501QC: three four-well wedges; the blank scan flags a wedge as usable, and the sample
    /// scan confirms it reacted.
    /// </summary>
    class Disk501QC : SpinDisk
    {
        protected bool[] wedges = new bool[3];

        public Disk501QC()
        {
            // The series is 16 ticks long; every tick field used below must be under 16.
            length = 16;
        }

        //this is a special overload for a single ph test that is sent using a single well instead of the 4 well group.
        //need to use the wedge to know which constants to pull.  We still need to pass the wedge number to the runPhTest method for this to work.
        public TestResult runpHTest(int sampleWell, int blankWell, double[] constants, int wedge = 0)
        {
            TestResult res = new TestResult()
            {
                name = String.Format("pH - {0}", wedge),  //only used for logging - this will have a 0-2 in it
                decimals = 2,
                units = "",
                value = -1,
                range = "#"
            };

            //RawCounts is grid data from uController - no special functions should have been run on it.
            double a = abs(RawCounts[568][sampleWell], RawCounts[568][blankWell]);
            //defined in SpinDisk - basic polynomial evaluation
            res.value = Convert.ToDecimal(polly(constants, a));


            // For example, a polynomial result of 6.1 is reported as 6.3 with range "-".
            if (6.3M > res.value)
            {
                res.value = 6.3M;
                res.range = "-";
            }
            else if (8.6M < res.value)
            {
                res.value = 8.6M;
                res.range = "+";
            }
            else
                res.range = "=";

            return res;
        }


        /// <summary>
        /// Same 12-well absorbance log as Disk501; each blank column is abs of a well against
        /// itself.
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
            else if (blank == tick)
            {
                RawCounts = SpinDisk.Meter.run_scan();

                //determine if wedges are present
                for (int i = 0; i < wedges.Length; i++)
                    wedges[i] = abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]) < 0.5 &&
                        abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]) > -0.1;

                writeAbsGridToLog(RawCounts);

            }
            else if (conditioning == tick)
                SpinDisk.Meter.set_spin_speed(3500);
            else if (blankDrop == tick) //ramp down for blank reading
            {
                SpinDisk.Meter.set_spin_speed(300);
            }
            else if (sample == tick)
            {
                RawCounts = SpinDisk.Meter.run_scan();
                //this is a real test run.
                for (int i = 0; i < wedges.Length; i++)
                {
                    // Results are produced only if the wedge was present at the blank scan and its
                    // summed 428/568 absorbance now exceeds 0.5.
                    if (wedges[i] && abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]) > 0.5)
                    {
                        TestResult resFcl = new TestResult();
                        TestResult resTcl = new TestResult();

                        if (SpinDisk.CurrentSample == 0)
                        {
                            //run chlorine test for wedge
                            TestResult resWedge_fc = runFCLTest(
                                               i * 4 + 2,  //sample well index
                                               i * 4 + 4,  //blank well index
                                               new double[] { -0.078126, 4.1945, 0.22148, 0.52763 },  //constants for fc cl equation
                                               false,  //is this hot chlorine
                                               i,  //which region does this wedge test
                                               false);
                            // Total chlorine here is passed 0 rather than the free chlorine value,
                            // with the hot flag set, and the wedge index as region.
                            TestResult resWedge_tc = runTCLTest(
                                               i * 4 + 3,  //sample well index
                                               i * 4 + 4,  //blank well index
                                               new double[] { -0.11627, 3.8137, 0.19298, 0.32262 },  //constants for tc cl equation
                                               0,  //fc chlorine value
                                               true,  //is this hot cl
                                               i,  //which region does this wedge test
                                               false);
                            results.Add(resWedge_fc);
                            results.Add(resWedge_tc);
                            // Combined chlorine is total minus free, with no clamping.
                            results.Add(new TestResult()
                            {
                                name = "Combined Cl",
                                decimals = 2,
                                value = resWedge_tc.value - resWedge_fc.value,
                                range = "=",
                                units = "ppm"
                            });
                        }

                        else if (SpinDisk.CurrentSample == 1)
                        {
                            //run chlorine test for wedge
                            TestResult resWedge_fc = runFCLTest(
                                               i * 4 + 2,  //sample well index
                                               i * 4 + 4,  //blank well index
                                               new double[] { -0.078126, 4.1945, 0.22148, 0.52763 },  //constants for fc cl equation
                                               false,  //is this hot chlorine
                                               i,  //which region does this wedge test
                                               false);
                            TestResult resWedge_tc = runTCLTest(
                                               i * 4 + 3,  //sample well index
                                               i * 4 + 4,  //blank well index
                                               new double[] { -0.11627, 3.8137, 0.19298, 0.32262 },  //constants for tc cl equation
                                               0,  //fc chlorine value
                                               true,  //is this hot cl
                                               i,  //which region does this wedge test
                                               false);
                            results.Add(resWedge_fc);
                            results.Add(resWedge_tc);
                            results.Add(new TestResult()
                            {
                                name = "Combined Cl",
                                decimals = 2,
                                value = resWedge_tc.value - resWedge_fc.value,
                                range = "=",
                                units = "ppm"
                            });
                        }

                        else if (SpinDisk.CurrentSample == 2)
                        {
                            //run chlorine test for wedge
                            results.Add(runFCLTest(
                                               i * 4 + 2,  //sample well index
                                               i * 4 + 4,  //blank well index
                                               new double[] { -0.078126, 4.1945, 0.22148, 0.52763 },  //constants for fc cl equation
                                               true,  //is this hot chlorine
                                               i,  //which region does this wedge test
                                               false));
                        }

                        //run pH for wedge
                        results.Add(runpHTest(
                            i * 4 + 1,
                            i * 4 + 4,
                            new double[] { 6.23477, 3.23593, -1.78586, 0.46703 },
                            i));
                    }
                }

                //add log grid data
                writeAbsGridToLog(RawCounts);

                //spin down at the end of the test
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
    }
}
