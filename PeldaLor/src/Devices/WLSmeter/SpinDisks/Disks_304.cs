/*
 * Defines disk test sequences that a meter runs one tick at a time. Each runTestSeries override
 * switches on the tick number. At some ticks it changes the spin speed through Meter; at scan
 * ticks it replaces RawCounts with Meter.run_scan and appends calibrated TestResults to the
 * caller's list. Which tests run, and with which coefficient arrays, depends on CurrentSample. The
 * three-wedge disks store per-wedge dye readings from a scan at tick 1, then compare them with a
 * later scan to decide wedge by wedge whether to report, so tick 1 must run on the same instance
 * before the final scan tick. Each wedge i uses wells i*4+1 to i*4+3 with blank i*4+4, which
 * matches the log header.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PeldaLor.DeviceAPI;
namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    /// <summary>
    /// Acts only at ticks 0, 9, 15 and 30; any other tick matches no case and does nothing. Every
    /// test here reads against well 11 as the blank, and unlike the three-wedge disks this class
    /// sets no length.
    /// </summary>
    class Disk304 : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            switch (tick)
            {
                case 0:
                    //recover disk samples
                    Meter.set_spin_speed(5000);
                    break;
                case 9:
                    //spindown
                    Meter.set_spin_speed(300);
                    break;
                case 15:
                    // Each scan replaces RawCounts, so the tests at this tick see only this scan,
                    // and the tick-30 tests see only the later one.
                    RawCounts = Meter.run_scan();

                    // Samples 0 and 1 share the FCL/TCL path. TCL receives fc.value, so FCL must
                    // run first. Combined Cl is tc.value minus fc.value; for example 1.50 and 1.20
                    // give 0.30. A CurrentSample outside 0 to 2 skips this block entirely.
                    switch (CurrentSample)
                    {
                        case 0:
                        case 1:
                            var fc = runFCLTest(2, 11, new double[] { -0.020295, 4.055, 0.36527, 0.34468 }, false);
                            var tc = runTCLTest(8, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, fc.value, true);
                            results.Add(fc);
                            results.Add(tc);
                            results.Add(new TestResult { name = "Combined Cl", units = "ppm", range = "=", value = tc.value - fc.value, decimals = 2 });
                            break;
                        case 2:
                            // Sample 2 uses different FCL constants and passes true, and it adds
                            // no TCL or Combined Cl result.
                            results.Add(runFCLTest(2, 11, new double[] { 0.037128, 14.159, -1.0963, 0.55932 }, true));
                            break;
                    }

                    //runs in all samples
                    var iPH = new Dictionary<int, double[]>(4);
                    iPH.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                    iPH.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                    iPH.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                    iPH.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });
                    var alkTest = runALKTest(3, 11, new double[] { -25.57, 506.3, -728.7, 452 });
                    results.Add(alkTest);
                    results.Add(runpHavgTest(1, 11, iPH, alkTest.value));
                    break;
                case 30:
                    RawCounts = Meter.run_scan();
                    // calli550 and hardCal start empty. If CurrentSample is not 0, 1 or 2,
                    // runHARDTest still runs, with an empty dictionary and a zero-length array.
                    Dictionary<int, double[]> calli550 = new Dictionary<int, double[]>(1);
                    double[] hardCal = new double[0];
                    switch (CurrentSample)
                    {
                        case 0:
                        case 2:
                            // Samples 0 and 2 share the same hardness calibration. Sample 1 has
                            // its own and is the only sample that also adds runSALTTest.
                            calli550.Add(0, new double[] { 0.26895, 681.71, -609.09, 465.68 });
                            hardCal = new double[] { 0, 1645, -1850.2, 1260.1 };
                            break;
                        case 1:
                            calli550.Add(0, new double[] { -12.545, 1013.7, -1032.2, 813.66 });
                            hardCal = new double[] { 0, 1450.7, -1087.9, 862.6 };
                            results.Add(runSALTTest(4, 11, new double[] { -1016.3, 2054 }));
                            break;
                    }
                    // Each case puts a single entry under key 0 in calli550, which is passed along
                    // with the matching hardCal array.
                    var har = runHARDTest(6, 11, calli550, 7, hardCal);
                    results.Add(har);
                    results.Add(runBORBeadTest(9, 11, new double[] { -10.994, 32.138, 6.3945 }));

                    //runs on all samples
                    results.Add(runCUTest(5, 11, new double[] { 0, 8.633, -0.4238 }));
                    // runCYATest is skipped only when CurrentSample is 2; every other value,
                    // including values outside 0 to 2, gets it.
                    if (CurrentSample != 2)
                    {
                        results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Holds one wedge's readings from the first scan, for comparison with the final scan. Because
    /// the field is an array, wedges[i].A635 = ... writes into the element itself; the same
    /// assignment through a List&lt;Wedge&gt; indexer would not compile, because that indexer
    /// returns a copy.
    /// </summary>
    struct Wedge
    {
        /// <summary>
        /// The wedge's first well read against its blank at 428, plus the same at 568. The final
        /// check compares this sum with 0.9.
        /// </summary>
        public double A428A548 { get; set; }
        /// <summary>
        /// The wedge's first well read against its blank at 635. The final check compares this with
        /// 0.15.
        /// </summary>
        public double A635 { get; set; }
    }

    /// <summary>
    /// Three-wedge disk with this schedule: 300 at tick 0, baseline scan at tick 1, 2250 at tick 2,
    /// back to 300 at tick 13, then the final scan and stop at tick 18. It differs from
    /// Disk501QC3500 only in the tick-2 speed.
    /// </summary>
    class Disk501QC2250 : SpinDisk
    {
        /// <summary>
        /// Filled at tick 1 and read at tick 18. If tick 1 never ran, every entry keeps its default
        /// of zero, and the first branch of the final check then passes whenever the final 428+568
        /// sum exceeds 0.9.
        /// </summary>
        protected Wedge[] wedges = new Wedge[3];

        public Disk501QC2250()
        {
            // The last tick this class handles, 18, equals length minus one.
            length = 19;
        }

        /// <summary>
        /// Reads only the 568 row and maps the absorbance through polly with the given constants.
        /// It then clamps the result to 6.3 to 8.6: a raw 6.1 becomes 6.3 with range "-", 9.0
        /// becomes 8.6 with "+", and 7.4 stays with "=". One of the three branches always runs, so
        /// the starting value -1 and range "#" never survive.
        /// </summary>
        public override TestResult runpHTest(int sampleWell, int blankWell, double[] constants, int? index = null)
        {
            TestResult test = new TestResult { name = "pH", decimals = 2, units = "", value = -1, range = "#" };
            if (index != null)
            {
                // With index 2 the name becomes "pH - 2"; this is how the three wedges' pH results
                // are told apart.
                test.name += " - " + index;
            }
            double abs = this.abs(RawCounts[568][sampleWell], RawCounts[568][blankWell]);

            // Convert.ToDecimal throws OverflowException if polly returns NaN, an infinity or a
            // value outside decimal's range.
            test.value = Convert.ToDecimal(polly(constants, abs));
            // The comparisons are strict, so exactly 6.3 or exactly 8.6 falls to the last branch
            // and gets "=".
            if (6.3M > test.value)
            {
                // hard limits minimum pH
                test.value = 6.3M;
                test.range = "-";
            }
            else if (8.6M < test.value)
            {
                // hard limit maximum pH
                test.value = 8.6M;
                test.range = "+";
            }
            else
            {
                test.range = "=";
            }
            return test;

        }

        /// <summary>
        /// Builds a CSV block with one row per wavelength key, in the dictionary's enumeration
        /// order. Each row has the wavelength followed by twelve well columns. Every well is read
        /// against the blank of its own wedge (4, 8 or 12), and the blank columns are computed
        /// against themselves. Each wavelength entry must hold wells 1 to 12, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public override void writeAbsGridToLog(Dictionary<int, Dictionary<int, int>> rawCounts)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Absorbance,\n");
            sb.Append("Wavelength, Well 1x1, Well 1x2, Well 1x3, Blank 1, Well 2x1, Well 2x2, Well 2x3, Blank 2, Well 3x1, Well 3x2, Well 3x3, Blank 3, \n");
            foreach (KeyValuePair<int, Dictionary<int, int>> wl in rawCounts)
            {
                // Each row ends with a comma and a space before the newline, the same as the
                // header line.
                sb.Append(String.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, \n",
                    wl.Key,
                    abs(wl.Value[1], wl.Value[4]),
                    abs(wl.Value[2], wl.Value[4]),
                    abs(wl.Value[3], wl.Value[4]),
                    abs(wl.Value[4], wl.Value[4]),
                    abs(wl.Value[5], wl.Value[8]),
                    abs(wl.Value[6], wl.Value[8]),
                    abs(wl.Value[7], wl.Value[8]),
                    abs(wl.Value[8], wl.Value[8]),
                    abs(wl.Value[9], wl.Value[12]),
                    abs(wl.Value[10], wl.Value[12]),
                    abs(wl.Value[11], wl.Value[12]),
                    abs(wl.Value[12], wl.Value[12])));
            }
            // The whole grid goes out in a single write_log call.
            Meter.write_log(sb.ToString());
        }

        public override void runTestSeries(int tick, List<TestResult> results)
        {
            switch (tick)
            {
                case 0:
                    //spin to 300RPM
                    Meter.set_spin_speed(300);
                    break;
                case 1:
                    // do Absorbance scan
                    RawCounts = Meter.run_scan();
                    // Baseline taken at low speed before the spin-up. For example, i = 1 reads
                    // sample well 5 against blank well 8 at 428, 568 and 635.
                    for (int i = 0; i < wedges.Length; i++)
                    {
                        // yellow dye proportion for calculating pH adjustment
                        wedges[i].A428A548 = abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]);
                        // red dye proportion to see if it failed to dissolve
                        wedges[i].A635 = abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]);
                    }
                    // Logs the baseline grid so it can be compared with the final grid logged at
                    // tick 18.
                    writeAbsGridToLog(RawCounts);
                    break;
                case 2:
                    // Spin-up speed; this is the only line that differs from the Disk501QC3500
                    // schedule.
                    Meter.set_spin_speed(2250);
                    break;
                case 13:
                    Meter.set_spin_speed(300);
                    break;
                case 18:
                    RawCounts = Meter.run_scan();
                    writeAbsGridToLog(RawCounts);
                    // A wedge is reported in either of two cases. The first is a tick-1 428+568
                    // sum below 0.9 that now exceeds 0.9, for example 0.4 rising to 1.2. The
                    // second is a tick-1 635 reading above 0.15 that has dropped below 0.15 while
                    // the baseline sum was above 0.9, for example 0.3 falling to 0.1 with a
                    // baseline of 1.1. A baseline of exactly 0.9 fails both branches, so that
                    // wedge is skipped.
                    for (int i = 0; i < wedges.Length; i++)
                    {
                        // apply our factory checks if we need to report results
                        if (!((wedges[i].A428A548 < 0.9 &&
                            (abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4])) > 0.9) ||
                            (wedges[i].A635 > 0.15 &&
                            abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]) < 0.15 && wedges[i].A428A548 > 0.9)))
                        {
                            // don't run test because dye concentrate check had a failure
                            // don't run test because yellow dye check is expired
                            continue;
                        }

                        // Both start as empty results. For a CurrentSample outside 0 to 2 the
                        // switch leaves them unused, and only pH is added for that wedge.
                        var fc = new TestResult();
                        var tc = new TestResult();

                        switch (CurrentSample)
                        {
                            case 0:
                            case 1:
                                // FCL reads well i*4+2 and TCL reads well i*4+3, both against
                                // blank i*4+4, and each is tagged with wedge number i+1. TCL takes
                                // fc.value, so FCL must come first. This disk adds no Combined Cl
                                // result.
                                fc = runFCLTest((i * 4) + 2, (i * 4) + 4, new double[] { -0.078126, 4.1945, 0.22148, 0.52763 }, false, i + 1, true);
                                tc = runTCLTest((i * 4) + 3, (i * 4) + 4, new double[] { -0.11627, 3.8137, 0.19298, 0.32262 }, fc.value, false, i + 1, true);
                                results.Add(fc);
                                results.Add(tc);
                                break;
                            case 2:
                                // Same FCL constants as samples 0 and 1, but with the fourth
                                // argument true, and no TCL.
                                fc = runFCLTest((i * 4) + 2, (i * 4) + 4, new double[] { -0.078126, 4.1945, 0.22148, 0.52763 }, true, i + 1, true);
                                results.Add(fc);
                                break;
                        }

                        // pH from well i*4+1 through the clamping override above. It is added for
                        // every wedge that passes the check, whatever the sample.
                        results.Add(runpHTest((i * 4) + 1, (i * 4) + 4, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 }, i + 1));
                    }

                    //spindown
                    Meter.set_spin_speed(0);
                    break;
            }
        }
    }

    /// <summary>
    /// Same wells, checks, pH clamping and log format as Disk501QC2250, with a spin-up speed of
    /// 3500 at tick 2.
    /// </summary>
    class Disk501QC3500 : SpinDisk
    {
        /// <summary>
        /// Baseline per wedge, written at tick 1 and compared at tick 18. Entries stay zero if tick
        /// 1 did not run first.
        /// </summary>
        protected Wedge[] wedges = new Wedge[3];

        public Disk501QC3500()
        {
            length = 19;
        }

        /// <summary>
        /// Clamps pH to 6.3 to 8.6 from the 568 reading, as Disk501QC2250 does, and appends the
        /// wedge number to the name when index is given.
        /// </summary>
        public override TestResult runpHTest(int sampleWell, int blankWell, double[] constants, int? index = null)
        {
            TestResult test = new TestResult { name = "pH", decimals = 2, units = "", value = -1, range = "#" };
            if (index != null)
            {
                test.name += " - " + index;
            }
            double abs = this.abs(RawCounts[568][sampleWell], RawCounts[568][blankWell]);

            test.value = Convert.ToDecimal(polly(constants, abs));
            if (6.3M > test.value)
            {
                // hard limits minimum pH
                test.value = 6.3M;
                test.range = "-";
            }
            else if (8.6M < test.value)
            {
                // hard limit maximum pH
                test.value = 8.6M;
                test.range = "+";
            }
            else
            {
                test.range = "=";
            }
            return test;

        }

        /// <summary>
        /// Each well is read against the blank of its own wedge (4, 8 or 12). Every wavelength
        /// entry needs wells 1 to 12 present.
        /// </summary>
        public override void writeAbsGridToLog(Dictionary<int, Dictionary<int, int>> rawCounts)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Absorbance,\n");
            sb.Append("Wavelength, Well 1x1, Well 1x2, Well 1x3, Blank 1, Well 2x1, Well 2x2, Well 2x3, Blank 2, Well 3x1, Well 3x2, Well 3x3, Blank 3, \n");
            foreach (KeyValuePair<int, Dictionary<int, int>> wl in rawCounts)
            {
                sb.Append(String.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, \n",
                    wl.Key,
                    abs(wl.Value[1], wl.Value[4]),
                    abs(wl.Value[2], wl.Value[4]),
                    abs(wl.Value[3], wl.Value[4]),
                    abs(wl.Value[4], wl.Value[4]),
                    abs(wl.Value[5], wl.Value[8]),
                    abs(wl.Value[6], wl.Value[8]),
                    abs(wl.Value[7], wl.Value[8]),
                    abs(wl.Value[8], wl.Value[8]),
                    abs(wl.Value[9], wl.Value[12]),
                    abs(wl.Value[10], wl.Value[12]),
                    abs(wl.Value[11], wl.Value[12]),
                    abs(wl.Value[12], wl.Value[12])));
            }
            Meter.write_log(sb.ToString());
        }
         
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            switch (tick)
            {
                case 0:
                    //spin to 300RPM
                    Meter.set_spin_speed(300);
                    break;
                case 1:
                    // do Absorbance scan
                    RawCounts = Meter.run_scan();
                    for (int i = 0; i < wedges.Length; i++)
                    {
                        // yellow dye proportion for calculating pH adjustment
                        wedges[i].A428A548 = abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]);
                        // red dye proportion to see if it failed to dissolve
                        wedges[i].A635 = abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]);
                    }
                    writeAbsGridToLog(RawCounts);
                    break;
                case 2:
                    // Spin-up speed for this variant; tick 13 returns to 300 before the final scan
                    // at tick 18.
                    Meter.set_spin_speed(3500);
                    break;
                case 13:
                    Meter.set_spin_speed(300);
                    break;
                case 18:
                    RawCounts = Meter.run_scan();
                    writeAbsGridToLog(RawCounts);
                    // A wedge reports either when its baseline 428+568 sum rises from below 0.9 to
                    // above 0.9, or when its 635 reading drops from above 0.15 to below 0.15 and
                    // its baseline sum was above 0.9. Otherwise continue skips it.
                    for (int i = 0; i < wedges.Length; i++)
                    {
                        // apply our factory checks if we need to report results
                        if (!((wedges[i].A428A548 < 0.9 &&
                            (abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4])) > 0.9) ||
                            (wedges[i].A635 > 0.15 &&
                            abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]) < 0.15 && wedges[i].A428A548 > 0.9)))
                        {
                            // don't run test because dye concentrate check had a failure
                            // don't run test because yellow dye check is expired
                            continue;
                        }

                        var fc = new TestResult();
                        var tc = new TestResult();

                        switch (CurrentSample)
                        {
                            case 0:
                            case 1:
                                // TCL takes fc.value, so the FCL call has to come first. Both
                                // results carry wedge number i+1.
                                fc = runFCLTest((i * 4) + 2, (i * 4) + 4, new double[] { -0.078126, 4.1945, 0.22148, 0.52763 }, false, i + 1, true);
                                tc = runTCLTest((i * 4) + 3, (i * 4) + 4, new double[] { -0.11627, 3.8137, 0.19298, 0.32262 }, fc.value, false, i + 1, true);
                                results.Add(fc);
                                results.Add(tc);
                                break;
                            case 2:
                                fc = runFCLTest((i * 4) + 2, (i * 4) + 4, new double[] { -0.078126, 4.1945, 0.22148, 0.52763 }, true, i + 1, true);
                                results.Add(fc);
                                break;
                        }

                        // Added for each passing wedge, whether or not the CurrentSample switch
                        // produced chlorine results.
                        results.Add(runpHTest((i * 4) + 1, (i * 4) + 4, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 }, i + 1));
                    }

                    //spindown
                    Meter.set_spin_speed(0);
                    break;
            }
        }
    }

    /// <summary>
    /// Uses the same tick-1 baseline and final check as the 501 disks, but with length 16: 3500 at
    /// tick 2, back to 300 at tick 5, and the final scan at tick 15, which is length minus one. It
    /// never writes the absorbance log and does not override runpHTest.
    /// </summary>
    class Disk503 : SpinDisk
    {
        protected Wedge[] wedges = new Wedge[3];

        public Disk503()
        {
            length = 16;
        }

        public override void runTestSeries(int tick, List<TestResult> results)
        {
            switch (tick)
            {
                case 0:
                    //spin to 300RPM
                    Meter.set_spin_speed(300);
                    break;
                case 1:
                    // do Absorbance scan
                    RawCounts = Meter.run_scan();
                    // Baseline per wedge, read at tick 15. The entries stay zero if this tick was
                    // skipped.
                    for (int i = 0; i < wedges.Length; i++)
                    {
                        // yellow dye proportion for calculating pH adjustment
                        wedges[i].A428A548 = abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]);
                        // red dye proportion to see if it failed to dissolve
                        wedges[i].A635 = abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]);
                    }
                    break;
                case 2:
                    Meter.set_spin_speed(3500);
                    break;
                case 5:
                    Meter.set_spin_speed(300);
                    break;
                case 15:
                    RawCounts = Meter.run_scan();
                    // Same pass rule as the 501 disks, written as a positive condition rather than
                    // a skip. A baseline sum of exactly 0.9 passes neither branch.
                    for (int i = 0; i < wedges.Length; i++)
                    {
                        // apply our factory checks if we need to report results
                        if ((wedges[i].A428A548 < 0.9 &&
                            (abs(RawCounts[428][i * 4 + 1],RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4])) > 0.9) ||
                            (wedges[i].A635 > 0.15 && 
                            abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]) < 0.15 && wedges[i].A428A548 > 0.9))
                        {
                            var fc = new TestResult();
                            var tc = new TestResult();
                            switch (CurrentSample)
                            {
                                // Cases 0 and 1 run the same code: FCL, then TCL fed with
                                // fc.value, then Combined Cl as their difference.
                                case 0:
                                    fc = runFCLTest((i * 4) + 2, (i * 4) + 4, new double[] { 0, 3.8459, 1.5838, 0.40245 });
                                    tc = runTCLTest((i * 4) + 3, (i * 4) + 4, new double[] { -0.17471, 3.7939, 1.0887, 0.32262 }, fc.value, true);
                                    results.Add(fc);
                                    results.Add(tc);
                                    results.Add(new TestResult { name = "Combined Cl", decimals = 2, value = (tc.value - fc.value), range = "=", units = "ppm" });
                                    break;
                                case 1:
                                    fc = runFCLTest((i * 4) + 2, (i * 4) + 4, new double[] { 0, 3.8459, 1.5838, 0.40245 });
                                    tc = runTCLTest((i * 4) + 3, (i * 4) + 4, new double[] { -0.17471, 3.7939, 1.0887, 0.32262 }, fc.value, true);
                                    results.Add(fc);
                                    results.Add(tc);
                                    results.Add(new TestResult { name = "Combined Cl", decimals = 2, value = (tc.value - fc.value), range = "=", units = "ppm" });
                                    break;
                                case 2:
                                    // Sample 2 uses its own FCL constants with true and reports no
                                    // TCL.
                                    fc = runFCLTest((i * 4) + 2, (i * 4) + 4, new double[] { 0.087541, 14.279, -2.2989, 1.183 }, true);
                                    results.Add(fc);
                                    break;
                            }

                            // No index is passed, so the three wedges' pH calls carry no wedge
                            // number.
                            var prphRes = runpHTest((i*4) + 1, (i*4) + 4, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });

                            results.Add(prphRes);
                        }
                    }
                    //spindown
                    Meter.set_spin_speed(0);
                    break;
            }
        }
    }

    /// <summary>
    /// Same timing and pass rule as Disk503. It logs the grid after both scans and, for each
    /// passing wedge, reports FCL, an averaged pH and ALK instead of TCL.
    /// </summary>
    class Disk603 : SpinDisk
    {
        protected Wedge[] wedges = new Wedge[3];

        public Disk603()
        {
            length = 16;
        }

        public override void writeAbsGridToLog(Dictionary<int, Dictionary<int, int>> rawCounts)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Absorbance,\n");
            sb.Append("Wavelength, Well 1x1, Well 1x2, Well 1x3, Blank 1, Well 2x1, Well 2x2, Well 2x3, Blank 2, Well 3x1, Well 3x2, Well 3x3, Blank 3, \n");
            foreach (KeyValuePair<int, Dictionary<int, int>> wl in rawCounts)
            {
                sb.Append(String.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, \n",
                    wl.Key,
                    abs(wl.Value[1], wl.Value[4]),
                    abs(wl.Value[2], wl.Value[4]),
                    abs(wl.Value[3], wl.Value[4]),
                    abs(wl.Value[4], wl.Value[4]),
                    abs(wl.Value[5], wl.Value[8]),
                    abs(wl.Value[6], wl.Value[8]),
                    abs(wl.Value[7], wl.Value[8]),
                    abs(wl.Value[8], wl.Value[8]),
                    abs(wl.Value[9], wl.Value[12]),
                    abs(wl.Value[10], wl.Value[12]),
                    abs(wl.Value[11], wl.Value[12]),
                    abs(wl.Value[12], wl.Value[12])));
            }
            Meter.write_log(sb.ToString());
        }

        public override void runTestSeries(int tick, List<TestResult> results)
        {
            switch (tick)
            {
                case 0:
                    //spin to 300RPM
                    Meter.set_spin_speed(300);
                    break;
                case 1:
                    // do Absorbance scan
                    RawCounts = Meter.run_scan();
                    for (int i = 0; i < wedges.Length; i++)
                    {
                        // yellow dye proportion for calculating pH adjustment
                        wedges[i].A428A548 = abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]);
                        // red dye proportion to see if it failed to dissolve
                        wedges[i].A635 = abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]);
                    }
                    writeAbsGridToLog(RawCounts);
                    break;
                case 2:
                    Meter.set_spin_speed(3500);
                    break;
                case 5:
                    Meter.set_spin_speed(300);
                    break;
                case 15:
                    RawCounts = Meter.run_scan();
                    for (int i = 0; i < wedges.Length; i++)
                    {
                        // apply our factory checks if we need to report results
                        if ((wedges[i].A428A548 < 0.9 &&
                            (abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4])) > 0.9) ||
                            (wedges[i].A635 > 0.15 &&
                            abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]) < 0.15 && wedges[i].A428A548 > 0.9))
                        {
                            // Rebuilt for each passing wedge, with the same four keys and
                            // coefficients as the iPH table in Disk304.
                            var calli550 = new Dictionary<int, double[]>(4);
                            calli550.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                            calli550.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                            calli550.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                            calli550.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });
                            switch (CurrentSample)
                            {
                                case 0:
                                case 1:
                                    // Samples 0 and 1 share one FCL calibration. Sample 2 uses its
                                    // own and passes true.
                                    results.Add(runFCLTest((i * 4) + 2, (i * 4) + 4, new double[] { 0, 3.8459, 1.5838, 0.40245 }));
                                    break;
                                case 2:
                                    results.Add(runFCLTest((i * 4) + 2, (i * 4) + 4, new double[] { 0.037128, 14.159, -1.0963, 0.55932 }, true));
                                    break;
                            }

                            // ALK from well i*4+3 is computed first because runpHavgTest needs its
                            // value. It is added after the pH result, so the order per wedge is
                            // FCL, averaged pH, ALK.
                            var alk = runALKTest((i * 4) + 3, (i * 4) + 4, new double[] { -25.57, 506.3, -728.7, 452 });

                            results.Add(runpHavgTest((i * 4) + 1, (i * 4) + 4, calli550, alk.value));
                            results.Add(alk);
                        }
                    }
                    // Logged after the loop, so the final grid is written whether or not any wedge
                    // passed.
                    writeAbsGridToLog(RawCounts);
                    //spindown
                    Meter.set_spin_speed(0);
                    break;
            }
        }
    }

    /// <summary>
    /// Same tick schedule and well-11 blank as Disk304. TCL reads well 7 instead of 8, and tick 30
    /// runs runHARDCOTest and runFETest in place of runHARDTest and runBORBeadTest.
    /// </summary>
    class Disk_103 : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            switch (tick)
            {
                case 0:
                    //recover disk samples
                    Meter.set_spin_speed(5000);
                    break;
                case 9:
                    //spindown
                    Meter.set_spin_speed(300);
                    break;
                case 15:
                    RawCounts = Meter.run_scan();

                    switch (CurrentSample)
                    {
                        case 0:
                        case 1:
                            // TCL receives fc.value, so FCL runs first. Combined Cl is their
                            // difference, added for samples 0 and 1 only.
                            var fc = runFCLTest(2, 11, new double[] { -0.020295, 4.055, 0.36527, 0.34468 }, false);
                            var tc = runTCLTest(7, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, fc.value, true);
                            results.Add(fc);
                            results.Add(tc);
                            results.Add(new TestResult { name = "Combined Cl", units = "ppm", range = "=", value = tc.value - fc.value, decimals = 2 });
                            break;
                        case 2:
                            results.Add(runFCLTest(2, 11, new double[] { 0.037128, 14.159, -1.0963, 0.55932 }, true));
                            break;
                    }

                    //runs in all samples
                    var alk = new TestResult();

                    var iPH = new Dictionary<int, double[]>(4);
                    iPH.Add(40, new double[] { 6.22949, 4.83038, -4.0049, 1.34407 });
                    iPH.Add(80, new double[] { 6.28081, 2.9239, -1.15137, 0.19121 });
                    iPH.Add(120, new double[] { 6.23477, 3.23593, -1.78586, 0.46703 });
                    iPH.Add(200, new double[] { 6.29424, 2.80984, -1.4919, 0.41843 });
                    // Must precede runpHavgTest, which takes alk.value as its last argument.
                    alk = runALKTest(3, 11, new double[] { -25.57, 506.3, -728.7, 452 });
                    results.Add(alk);
                    results.Add(runpHavgTest(1, 11, iPH, alk.value));
                    break;
                case 30:
                    RawCounts = Meter.run_scan();
                    // Samples 0 and 2 use the same runHARDCOTest constants. Sample 1 has its own
                    // and also adds runSALTTest. Any other sample value gets no hardness result.
                    switch (CurrentSample)
                    {
                        case 0:
                            results.Add(runHARDCOTest(6, 11, new double[] { -10.243, 354.03, -307.03, 202.8 }));
                            break;
                        case 1:
                            results.Add(runHARDCOTest(6, 11, new double[] { -6.9602, 358.95, -203.6, 159.05 }));
                            results.Add(runSALTTest(4, 11, new double[] { -1016.3, 2054 }));
                            break;
                        case 2:
                            results.Add(runHARDCOTest(6, 11, new double[] { -10.243, 354.03, -307.03, 202.8 }));
                            break;
                    }
                    // Runs for every CurrentSample, after the sample-specific hardness and salt
                    // results.
                    results.Add(runFETest(8, 11, new double[] { -0.02386, 2.481, 0.19 }));

                    //runs on all samples
                    results.Add(runCUTest(5, 11, new double[] { 0, 8.633, -0.4238 }));
                    // runCYATest is skipped only for sample 2.
                    if (CurrentSample != 2)
                    {
                        results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.12 }));
                    }
                    break;
            }
        }
    }
}
