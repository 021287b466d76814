/*
 * Runs a disk with no per-sample branching: the same spin, scan and result steps happen whatever
 * CurrentSample is. At the sample tick it appends BIG, alkalinity and pH results. At the spindown
 * tick it rescans and appends hardness, iron, copper, borate and shock results, then stops the
 * disk.
 */
using System.Collections.Generic;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class Disk400 : SpinDisk
    {
        #region run test series
        //new test series
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == START_SPIN)
            {
                //start spin at 5000 rpm
                SpinDisk.Meter.set_spin_speed(5000);
            }
            else if (dropSpeed == tick)
            {
                //spin at 300 rpm
                SpinDisk.Meter.set_spin_speed(300);
            }
            else if (sample == tick)
            {

                // Stored before the test calls, which get only well indices and coefficients.
                RawCounts = SpinDisk.Meter.run_scan();

                TestResult resAlk = new TestResult();

                Dictionary<int, double[]> dictPhCoefsRegions = new Dictionary<int, double[]>(4){
                    {40, new double[] {6.22949, 4.83038, -4.0049, 1.34407} },
                    {80, new double[] {6.28081, 2.9239, -1.15137, 0.19121 } },
                    {120, new double[] {6.23477, 3.23593, -1.78586, 0.46703 } },
                    {200, new double[] {6.29424, 2.80984, -1.4919, 0.41843 } }
                };

                // Alkalinity is computed before the pH call because its value is an input there,
                // even though it is appended to the results after BIG.
                resAlk = runALKTest(ALK, BLANK_WELL, new double[] { -44.179, 403.75998, -435.83857, 276.62664 }, 0);

                //get bignannide result
                results.Add(runBIGTest(BIG, BLANK_WELL, new double[] { -54.1129810662, 510.8065195049, -963.1149142844, 855.493753729 }));

                //add the alkalinity results
                results.Add(resAlk);

                //get pH for all of the regions
                results.Add(runpHavgTest(PH, BLANK_WELL, dictPhCoefsRegions, resAlk.value, 0));

                //add log grid data
                writeAbsGridToLog(RawCounts);
            }
            else if (spindown == tick)
            {

                // The second scan replaces the sample-tick counts, which were already logged.
                // Borate then comes from runBORTest with four coefficients. It is computed first
                // because its value is the last argument to runHARDTest, and it is still appended
                // later, after copper.
                RawCounts = SpinDisk.Meter.run_scan();
                //get borate bead result

                TestResult resBORbead = runBORTest(BOR, BLANK_WELL, new double[] { 193.7777958738, -654.5586997556, 847.4521906134, -410.9225996854 });

                // A single fixed hardness table keyed by 0, 20, 40, 60 and 80, with four
                // coefficients each. The capacity of 5 matches the five entries.
                Dictionary<int, double[]> dictHardCoefsRegions = new Dictionary<int, double[]>(5);

                    dictHardCoefsRegions.Add(0, new double[] { -4.7047, 536.25, -612.5, 535.53 });
                    dictHardCoefsRegions.Add(20, new double[] { -3.0351, 472.37, -183.84, 240.76 });
                    dictHardCoefsRegions.Add(40, new double[] { -5.1576, 668.95, -808.17, 886.57 });
                    dictHardCoefsRegions.Add(60, new double[] { -2.7553, 642.75, -425.78, 542.28 });
                    dictHardCoefsRegions.Add(80, new double[] { 1.6889, 720.17, -652.62, 1027.9 });

                // Fixed offsets, with the same values as the CurrentSample 1 offsets in the
                // Disk301 series.
                double[] hardHotColdOffests = new double[] { 0, 1450.7, -1087.9, 862.6 };

                // Unlike Disk301, hardness receives the borate value instead of 0 as its last
                // argument.
                results.Add(runHARDTest(HARD, BLANK_WELL, dictHardCoefsRegions, 5, hardHotColdOffests, resBORbead.value));

                //get iron
                results.Add(runFETest(FE, BLANK_WELL, new double[] { -0.02386, 2.481, 0.19 }));

                //get copper
                results.Add(runCUTest(CU, BLANK_WELL, new double[] { 0, 8.633, -0.4238 }));

                //add borate bead results
                results.Add(resBORbead);

                //get shock
                results.Add(runSHOCKTest(SHOCK, BLANK_WELL, new double[] {0, 100.921778433 }));

                //add log grid data
                writeAbsGridToLog(RawCounts);

                //stop spinning
                SpinDisk.Meter.set_spin_speed(0);
            }
        }
        #endregion
    }
}
