using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    /// <summary>
    /// Disk601QC: three four-well wedges giving free chlorine, alkalinity and pH per wedge, with
    /// presence detected the same way as Disk501QC.
    /// </summary>
    class Disk601QC : SpinDisk
    {
        //Breaking this down into 3 wedges of three wells.
        protected bool[] wedges = new bool[3];

        public Disk601QC()
        {
            length = 16;
        }

        //this is a special overload for a single ph test that is sent using a single well instead of the 4 well group.
        //need to use the wedge to know which constants to pull.  We still need to pass the wedge number to the runPhTest method for this to work.
        public TestResult runpHTest(int sampleWell, int blankWell, double[] constants, int wedge)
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
            else if (sample == tick) //second scan
            {
                RawCounts = SpinDisk.Meter.run_scan();


                for (int i = 0; i < wedges.Length; i++)
                {
                    // Only wedges flagged at the blank scan that now read above 0.5 produce
                    // results.
                    if (wedges[i] && abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]) > 0.5)
                    {
                        //Langelier coefficients
                        Dictionary<int, double[]> dictPhCoefsRegions = new Dictionary<int, double[]>(4){
                            {40, new double[] {6.22949, 4.83038, -4.0049, 1.34407} },
                            {80, new double[] {6.28081, 2.9239, -1.15137, 0.19121 } },
                            {120, new double[] {6.23477, 3.23593, -1.78586, 0.46703 } },
                            {200, new double[] {6.29424, 2.80984, -1.4919, 0.41843 } }
                        };


                        // Samples 0 and 1 are identical; sample 2 sets the hot chlorine flag.
                        if (SpinDisk.CurrentSample == 0)
                        {
                            //run chlorine test for wedge
                            results.Add(runFCLTest(
                                               i * 4 + 2,  //sample well index
                                               i * 4 + 4,  //blank well index
                                               new double[] { -0.078126, 4.1945, 0.22148, 0.52763 },  //constants for fc cl equation
                                               false,  //is this hot chlorine
                                               i,  //which region does this wedge test
                                               false));
                        }

                        else if (SpinDisk.CurrentSample == 1)
                        {
                            //run chlorine test for wedge
                            results.Add(runFCLTest(
                                               i * 4 + 2,  //sample well index
                                               i * 4 + 4,  //blank well index
                                               new double[] { -0.078126, 4.1945, 0.22148, 0.52763 },  //constants for fc cl equation
                                               false,  //is this hot chlorine
                                               i,  //which region does this wedge test
                                               false));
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

                        //get 3 alks
                        TestResult resAlk = runALKTest(i * 4 + 3, i * 4 + 4, new double[] { -25.57, 506.3, -728.7, 452 }, i);

                        //get 3 pHs
                        results.Add(runpHavgTest(
                            i * 4 + 1,
                            i * 4 + 4,
                            dictPhCoefsRegions,
                            resAlk.value, 
                            i));
                        //...And the alks
                        results.Add(resAlk);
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
