/*
 * Base for spin-disk test series: a subclass's runTestSeries is called with a tick number, drives
 * the shared static Meter's spin speed and, at scan ticks, replaces RawCounts with a fresh scan
 * before calling the run*Test helpers. Each helper turns one well's count and the blank well's
 * count at one wavelength into an absorbance with abs, maps that through the polynomial in polly,
 * and returns a TestResult. The range is "=" in range, "+" above the test's upper limit, "-" when
 * pH is clamped at its low end, and "#" when no number could be made. Some results feed later
 * ones, alkalinity into pH and free chlorine into total chlorine, so callers run them in that
 * order. writeAbsGridToLog records every well's absorbance through the Meter.
 */
using System;
using System.Collections.Generic;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
	public abstract class SpinDisk
    {
        #region "static"
        /// <summary>
        /// Shared by every disk instance; runTestSeries and writeAbsGridToLog call through it, so
        /// it must be set before the first tick.
        /// </summary>
        public static SpinMeter Meter { get; set; }
        /// <summary>
        /// Static, so one value applies to every disk at once.
        /// </summary>
        public static int CurrentSample { get; set; }

        #endregion

        #region ticks and wells
        // Series ticks and well numbers by the names that Disk301, 400, 401, 501QC and 601QC use.
        protected const int START_SPIN = 0, blank = 1, conditioning = 2, blankDrop = 5, dropSpeed = 9, sample = 15, spindown = 30;
        /// <summary>
        /// Several names share a well: FCLhot and BIG are both 2, and TCLhot and SHOCK are both 6.
        /// </summary>
        protected const int PH = 1, FCLhot = 2, BIG = 2, CU = 3, HARD = 4, TCLhot = 6, SHOCK = 6, ALK = 7, FE = 8, BOR = 9, CYA = 10, BLANK_WELL = 11;
        #endregion

        public int length { get; set; }
        public abstract void runTestSeries(int tick, List<TestResult> results);
        
        #region raw counts
        /// <summary>
        /// Keyed by wavelength in nm, then by well number, holding that well's raw count; every
        /// test indexes it as RawCounts[wavelength][well], so a scan missing a wavelength or well
        /// makes the lookup throw KeyNotFoundException.
        /// </summary>
        public Dictionary<int, Dictionary<int, int>> RawCounts { get; set; }
        #endregion raw counts

        #region constructor and math

        /// <summary>
        /// Prefills wavelengths 428, 525, 568 and 635 with wells 1 to 12 at zero, so lookups
        /// succeed before the first scan; with every count zero, abs divides 0.1 by 0.1 and gives
        /// an absorbance of zero.
        /// </summary>
        public SpinDisk()
        {
            RawCounts = new Dictionary<int, Dictionary<int, int>>();

            RawCounts.Add(428, new Dictionary<int, int>());
            for (int i = 1; i <= 12; i++)
                RawCounts[428].Add(i, 0);

            RawCounts.Add(525, new Dictionary<int, int>());
            for (int i = 1; i <= 12; i++)
                RawCounts[525].Add(i, 0);

            RawCounts.Add(568, new Dictionary<int, int>());
            for (int i = 1; i <= 12; i++)
                RawCounts[568].Add(i, 0);

            RawCounts.Add(635, new Dictionary<int, int>());
            for (int i = 1; i <= 12; i++)
                RawCounts[635].Add(i, 0);

            // The series here act on ticks up to 30, and 31 counts ticks 0 through 30.
            this.length = 31;
        }

        ////returns Absorbance for use in polynomials
        public double abs(int sample, int blank)
        {
            // Counts of zero or below become 0.1, so neither side of the ratio is zero, and the
            // 0.1 makes the division floating point. Sample 500 and blank 1000 give 0.5 and an
            // absorbance of about 0.301, while a sample brighter than its blank gives a negative
            // absorbance.
            double ratio = ((sample > 0) ? sample : 0.1) / ((blank > 0) ? blank : 0.1);
            if (ratio <= 0)
                ratio = .00000000001;
            return - Math.Log10(ratio);
        }

        //run constant vector polynomial on data
        public double polly(double[] constants, double x)
        {
            // Evaluates constants[0] + constants[1]·x + constants[2]·x² and so on, so the array
            // index is the power. For {0, 8.633, -0.4238} at x = 0.2: 0 + 1.7266 - 0.016952 =
            // 1.709648. An empty array gives 0.
            double y = 0;

            for (int i = 0; i < constants.Length; i++)
            {
                y = y + constants[i] * Math.Pow(x, i);
            }

            return y;
        }

        #endregion constructor and math

        /// <summary>
        /// Reads 525 nm. A nonzero wedge only renames the result. With isBromine the curve output
        /// is scaled by 0.225 and renamed, replacing any wedge name, and the 15 ppm over-range test
        /// then applies to the scaled value.
        /// </summary>
        public TestResult runFCLTest(int sampleWell, int blankWell, double[] constants, bool isBromine = false, int wedge = 0, bool reportNegative = false)
        {
            var y = new TestResult() { name = "Free Cl", decimals = 2, units = "ppm", value = -1, range = "#" };

            if (wedge != 0)
            {
                y.name = string.Format("Free Cl - {0}", wedge);
            }

            var absorbance = abs(RawCounts[525][sampleWell], RawCounts[525][blankWell]);

            y.value = Convert.ToDecimal(polly(constants, absorbance));

            if (isBromine)
            {
                y.value = y.value * 0.225m;
                y.name = "Bromine";
            }

            // A negative value becomes 0 unless reportNegative is set, in which case it is kept
            // and marked "="; above 15 the number is kept and only flagged "+".
            if (0 > y.value && !reportNegative)
            {
                y.value = 0;
                y.range = "=";
            }
            else
            {
                y.range = (15 < y.value) ? "+" : "=";
            }

            return y;
        }

        /// <summary>
        /// Uses the same 525 nm absorbance as free chlorine. With useFCl, a reading below fcl is
        /// raised to fcl before the negative check, so when fcl comes from runFCLTest, which is
        /// already 0 or more, total chlorine is never below free chlorine.
        /// </summary>
        public TestResult runTCLTest(int sampleWell, int blankWell, double[] constants, decimal fcl, bool useFCl = true, int wedge = 0, bool reportNegative = false)
        {
            var y = new TestResult() { name = "Total Cl", decimals = 2, units = "ppm", value = -1, range = "#" };

            if (wedge != 0)
            {
                y.name = string.Format("Total Cl - {0}", wedge);
            }

            var absorbance = abs(RawCounts[525][sampleWell], RawCounts[525][blankWell]);

            y.value = Convert.ToDecimal(polly(constants, absorbance));

            if (useFCl && y.value < fcl)
                y.value = fcl;

            if (0 > y.value && !reportNegative)
            {
                y.value = 0;
                y.range = "=";
            }
            else
            {
                y.range = (15 < y.value) ? "+" : "=";
            }

            return y;
        }

        /// <summary>
        /// Single-curve pH at 568 nm, clamped to 6.3 to 8.6: a reading of 6.1 is reported as 6.3
        /// with "-", and 8.9 as 8.6 with "+". Virtual, so a subclass may replace it.
        /// </summary>
        public virtual TestResult runpHTest(int sampleWell, int blankWell, double[] constants, int? index = null)
        {
            var y = new TestResult() { name = "pH", decimals = 1, units = "", value = -1, range = "#" };

            if (index != null)
            {
                y.name = "pH - " + index;
            }

            var absorbance = abs(RawCounts[568][sampleWell], RawCounts[568][blankWell]);

            y.value = Convert.ToDecimal(polly(constants, absorbance));

            if (6.3m > y.value)
            {
                y.range = "-";
                y.value = 6.3m;
            }
            else if (8.6m < y.value)
            {
                y.range = "+";
                y.value = 8.6m;
            }
            else
            {
                y.range = "=";
            }

            return y;
        }

        /// <summary>
        /// Chooses curves by alkalinity band, all at 568 nm: up to 55 averages curves 40 and 120,
        /// above 55 to 100 averages 80 and 120, above 100 to 160 uses 120 alone, and above 160
        /// averages 200 and 120. For alk 70 the value is (curve80 + curve120) / 2. Only the keys of
        /// the chosen band must be present. The result is clamped as in runpHTest.
        /// </summary>
        public TestResult runpHavgTest(int sampleWell, int blankWell, Dictionary<int, double[]> constants, decimal alk, int wedge = 0)
        {
            var y = new TestResult() { name = "pH", decimals = 1, units = "", value = -1, range = "#" };

            if (wedge != 0)
            {
                y.name = string.Format("pH - {0}", wedge);
            }

            var absorbance = abs(RawCounts[568][sampleWell], RawCounts[568][blankWell]);

            y.value = (alk <= 55) ? Convert.ToDecimal((polly(constants[40], absorbance) + polly(constants[120], absorbance)) / 2)
                      : ((alk > 55 && alk <= 100) ? Convert.ToDecimal((polly(constants[80], absorbance) + polly(constants[120], absorbance)) / 2)
                      : ((alk > 100 && alk <= 160) ? Convert.ToDecimal(polly(constants[120], absorbance))
                      : Convert.ToDecimal((polly(constants[200], absorbance) + polly(constants[120], absorbance)) / 2)));

            if (6.3m > y.value)
            {
                y.range = "-";
                y.value = 6.3m;
            }
            else if (8.6m < y.value)
            {
                y.range = "+";
                y.value = 8.6m;
            }
            else
            {
                y.range = "=";
            }

            return y;
        }

        /// <summary>
        /// Chooses between three estimates. If the alkalinity-averaged pH is from 6.75 to 8 it is
        /// used as is. Above 8 the high-range ratio curve is used, and below 6.75 the low-range
        /// curve, which takes the natural log of the 568/428 ratio. The result is neither clamped
        /// nor flagged "+" or "-"; a chosen curve that gives no number leaves it "#".
        /// </summary>
        public TestResult runpHTest(int prSample, int blankWell, Dictionary<int, double[]> prConstants, int lrSample, double[] lrConstants, int hrSample, double[] hrConstants, decimal alk)
        {
            var y = new TestResult() { name = "pH", decimals = 1, units = "", value = -1, range = "#" };

            double davg;

            var absorbance = abs(RawCounts[568][prSample], RawCounts[568][blankWell]);

            // Uses the same alkalinity bands as runpHavgTest, but is kept as an unclamped double;
            // exactly 6.75 and 8 count as in range below.
            davg =  alk <= 55 ? (polly(prConstants[40], absorbance) + polly(prConstants[120], absorbance)) / 2
                   : (alk > 55 && alk <= 100 ? (polly(prConstants[80], absorbance) + polly(prConstants[120], absorbance)) / 2
                   : (alk > 100 && alk <= 160 ? polly(prConstants[120], absorbance)
                   : (polly(prConstants[200], absorbance) + polly(prConstants[120], absorbance)) / 2));

            

            // A zero 428 nm absorbance makes this division infinite, and a ratio of zero or less
            // makes Math.Log return NaN or -infinity.
            var llr = polly(lrConstants, Math.Log(abs(RawCounts[568][lrSample], RawCounts[568][blankWell]) / abs(RawCounts[428][lrSample], RawCounts[428][blankWell])));
            // The high-range curve takes the plain 568/428 absorbance ratio, with no log. Both
            // this and llr are computed whichever estimate is chosen.
            var lhr = polly(hrConstants, abs(RawCounts[568][hrSample], RawCounts[568][blankWell]) / abs(RawCounts[428][hrSample], RawCounts[428][blankWell]));

            // If the curve chosen gives NaN or an infinity, the result stays "#".
            var ph = (davg >= 6.75) ? (davg <= 8 ? davg : lhr) : llr;
            if (double.IsNaN(ph) || double.IsInfinity(ph))
                return y;
            y.value = Convert.ToDecimal(ph);
            y.range = "=";
            return y;
        }

        /// <summary>
        /// Subtracts 0.75 of the nitWell absorbance from the sample's, both at 525 nm against the
        /// blank, before the curve. Negatives become 0, and above 40 ppm is flagged "+"; there is
        /// no reportNegative option.
        /// </summary>
        public TestResult runNITRATETest(int sampleWell, int nitWell, int blankWell, double[] constants)
        {
            var y = new TestResult() { name = "Nitrate", decimals = 0, units = "ppm", value = -1, range = "#" };

            var absorbance = abs(RawCounts[525][sampleWell], RawCounts[525][blankWell]) - 0.75 * abs(RawCounts[525][nitWell], RawCounts[525][blankWell]);


            y.value = Convert.ToDecimal(polly(constants, absorbance));

            if (0 > y.value)
            {
                y.value = 0;
                y.range = "=";
            }
            else
            {
                y.range = (40 < y.value) ? "+" : "=";
            }

            return y;
        }

        /// <summary>
        /// A single 525 nm curve; negatives become 0 and values above 5 ppm are flagged "+" without
        /// being clamped.
        /// </summary>
        public TestResult runNITRITETest(int sampleWell, int blankWell, double[] constants)
        {
            var y = new TestResult() { name = "Nitrite", decimals = 2, units = "ppm", value = -1, range = "#" };

            var absorbance = abs(RawCounts[525][sampleWell], RawCounts[525][blankWell]);


            y.value = Convert.ToDecimal(polly(constants, absorbance));

            if (0 > y.value)
            {
                y.value = 0;
                y.range = "=";
            }
            else
            {
                y.range = (5 < y.value) ? "+" : "=";
            }

            return y;
        }

        /// <summary>
        /// Same pattern as runNITRITETest but at 568 nm, with "+" above 3 ppm.
        /// </summary>
        public TestResult runAMMONIATest(int sampleWell, int blankWell, double[] constants)
        {
            var y = new TestResult() { name = "Ammonia", decimals = 2, units = "ppm", value = -1, range = "#" };

            var absorbance = abs(RawCounts[568][sampleWell], RawCounts[568][blankWell]);


            y.value = Convert.ToDecimal(polly(constants, absorbance));

            if (0 > y.value)
            {
                y.value = 0;
                y.range = "=";
            }
            else
            {
                y.range = (3 < y.value) ? "+" : "=";
            }

            return y;
        }

        /// <summary>
        /// Reads 635 nm. The curve output is shifted by a banded offset below, then negatives
        /// become 0 and values above 250 ppm are flagged "+". Virtual, so a subclass may replace
        /// it.
        /// </summary>
        public virtual TestResult runALKTest(int sampleWell, int blankWell, double[] constants, int wedge = 0)
        {
            var y = new TestResult() { name = "Alkalinity", decimals = 0, units = "ppm", value = -1, range = "#" };

            if (wedge != 0)
            {
                y.name = string.Format("Alkalinity - {0}", wedge);
            }

            // This is already a concentration in ppm. It goes through the banded offsets below.
            var ppm = polly(constants, abs(RawCounts[635][sampleWell], RawCounts[635][blankWell]));

            // Offsets peak in the middle: 0–5 and 40–45 add 2, 5–10 and 35–40 add 4, 10–15 and
            // 30–35 add 6, 15–20 and 25–30 add 8, and 20–25 falls through to the last branch and
            // adds 10. Values below 0 or from 45 up are unchanged. Each band includes its lower
            // bound, so 22 becomes 32 and 4.9 becomes 6.9.
            var yy = (ppm < 45 && ppm >= 40) ? ppm + 2
                : ((ppm < 5 && ppm >= 0) ? ppm + 2
                : ((ppm < 40 && ppm >= 35) ? ppm + 4
                : ((ppm < 10 && ppm >= 5) ? ppm + 4
                : ((ppm < 35 && ppm >= 30) ? ppm + 6
                : ((ppm < 15 && ppm >= 10) ? ppm + 6
                : ((ppm < 30 && ppm >= 25) ? ppm + 8
                : ((ppm < 20 && ppm >= 15) ? ppm + 8
                : ((ppm >= 25 || ppm < 20) ? ppm
                : ppm + 10))))))));

            y.value = Convert.ToDecimal(yy);


            if (0 > y.value)
            {
                y.value = 0;
                y.range = "=";
            }
            else
            {
                y.range = (250 < y.value) ? "+" : "=";
            }

            return y;
        }

        /// <summary>
        /// Stabilizer at 635 nm; negatives become 0 and values above 150 ppm are flagged "+".
        /// </summary>
        public TestResult runCYATest(int sampleWell, int blankWell, double[] constants)
        {
            var y = new TestResult() { name = "Stabilizer", decimals = 0, units = "ppm", value = -1, range = "#" };

            var absorbance = abs(RawCounts[635][sampleWell], RawCounts[635][blankWell]);

            y.value = Convert.ToDecimal(polly(constants, absorbance));

            if (0 > y.value)
            {
                y.value = 0;
                y.range = "=";
            }
            else
            {
                y.range = (150 < y.value) ? "+" : "=";
            }

            return y;
        }

        /// <summary>
        /// Iron at 525 nm with one decimal; "+" above 3 ppm.
        /// </summary>
        public TestResult runFETest(int sampleWell, int blankWell, double[] constants)
        {
            var y = new TestResult() { name = "Iron", decimals = 1, units = "ppm", value = -1, range = "#" };

            var absorbance = abs(RawCounts[525][sampleWell], RawCounts[525][blankWell]);

            y.value = Convert.ToDecimal(polly(constants, absorbance));

            if (0 > y.value)
            {
                y.value = 0;
                y.range = "=";
            }
            else
            {
                y.range = (3 < y.value) ? "+" : "=";
            }

            return y;
        }

        /// <summary>
        /// Copper at 568 nm with one decimal; "+" above 3 ppm.
        /// </summary>
        public TestResult runCUTest(int sampleWell, int blankWell, double[] constants)
        {
            var y = new TestResult() { name = "Copper", decimals = 1, units = "ppm", value = -1, range = "#" };

            var absorbance = abs(RawCounts[568][sampleWell], RawCounts[568][blankWell]);

            y.value = Convert.ToDecimal(polly(constants, absorbance));

            if (0 > y.value)
            {
                y.value = 0;
                y.range = "=";
            }
            else
            {
                y.range = (3 < y.value) ? "+" : "=";
            }

            return y;
        }

        /// <summary>
        /// Biguanide at 568 nm; "+" above 70 ppm.
        /// </summary>
        public TestResult runBIGTest(int sampleWell, int blankWell, double[] constants)
        {
            var y = new TestResult() { name = "Biguanide", decimals = 0, units = "ppm", value = -1, range = "#" };

            var absorbance = abs(RawCounts[568][sampleWell], RawCounts[568][blankWell]);

            y.value = Convert.ToDecimal(polly(constants, absorbance));

            if (0 > y.value)
            {
                y.value = 0;
                y.range = "=";
            }
            else
            {
                y.range = (70 < y.value) ? "+" : "=";
            }

            return y;
        }

        /// <summary>
        /// Unlike runBIGTest this reads 428 nm; "+" above 250 ppm.
        /// </summary>
        public TestResult runSHOCKTest(int sampleWell, int blankWell, double[] constants)
        {
            var y = new TestResult() { name = "Biguanide Shock", decimals = 0, units = "ppm", value = -1, range = "#" };

            var absorbance = abs(RawCounts[428][sampleWell], RawCounts[428][blankWell]);

            y.value = Convert.ToDecimal(polly(constants, absorbance));

            if (0 > y.value)
            {
                y.value = 0;
                y.range = "=";
            }
            else
            {
                y.range = (250 < y.value) ? "+" : "=";
            }

            return y;
        }

        /// <summary>
        /// Phosphate at 635 nm, reported in ppb, with "+" above 1750. Virtual, so a subclass may
        /// replace it.
        /// </summary>
        public virtual TestResult runPHOSTest(int sampleWell, int blankWell, double[] constants)
        {
            var y = new TestResult() { name = "Phosphate", decimals = 0, units = "ppb", value = -1, range = "#" };

            var absorbance = abs(RawCounts[635][sampleWell], RawCounts[635][blankWell]);

            y.value = Convert.ToDecimal(polly(constants, absorbance));

            if (0 > y.value)
            {
                y.value = 0;
                y.range = "=";
            }
            else
            {
                y.range = (1750 < y.value) ? "+" : "=";
            }

            return y;
        }

        /// <summary>
        /// Borate from a single 568 nm curve with "+" above 60 ppm; runBORBeadTest uses a
        /// two-wavelength ratio instead.
        /// </summary>
        public TestResult runBORTest(int sampleWell, int blankWell, double[] constants)
        {
            var y = new TestResult() { name = "Borate", decimals = 0, units = "ppm", value = -1, range = "#" };

            var absorbance = abs(RawCounts[568][sampleWell], RawCounts[568][blankWell]);

            y.value = Convert.ToDecimal(polly(constants, absorbance));

            if (0 > y.value)
            {
                y.value = 0;
                y.range = "=";
            }
            else
            {
                y.range = (60 < y.value) ? "+" : "=";
            }

            return y;
        }

        /// <summary>
        /// The curve takes A428 / A525 of the same well. A525 is zero when the sample and blank
        /// counts at 525 nm are equal, or both zero or below.
        /// </summary>
        public TestResult runBORBeadTest(int sampleWell, int blankWell, double[] constants)
        {
            var y = new TestResult() { name = "Borate", decimals = 0, units = "ppm", value = -1, range = "#" };

            // If A525 is zero the ratio is infinite or NaN, and the result stays "#".
            var A428 = abs(RawCounts[428][sampleWell], RawCounts[428][blankWell]);
            var A525 = abs(RawCounts[525][sampleWell], RawCounts[525][blankWell]);

            var absorbance = A428 / A525;
            if (double.IsNaN(absorbance) || double.IsInfinity(absorbance))
                return y;

            y.value = Convert.ToDecimal(polly(constants, absorbance));

            if (0 > y.value)
            {
                y.value = 0;
                y.range = "=";
            }
            else
            {
                y.range = (60 < y.value) ? "+" : "=";
            }

            return y;
        }

        /// <summary>
        /// Follows runBORBeadTest's pattern with a different denominator; negatives become 0 and
        /// values above 5000 ppm are flagged "+".
        /// </summary>
        public TestResult runSALTTest(int sampleWell, int blankWell, double[] constants)
        {
            var y = new TestResult() { name = "Salt", decimals = 0, units = "ppm", value = -1, range = "#" };

            // The ratio used is 428 over 568 nm; if A568 is zero it is infinite or NaN, and the
            // result stays "#".
            var A428 = abs(RawCounts[428][sampleWell], RawCounts[428][blankWell]);
            var A568 = abs(RawCounts[568][sampleWell], RawCounts[568][blankWell]);

            var absorbance = A428 / A568;
            if (double.IsNaN(absorbance) || double.IsInfinity(absorbance))
                return y;

            y.value = Convert.ToDecimal(polly(constants, absorbance));

            if (0 > y.value)
            {
                y.value = 0;
                y.range = "=";
            }
            else
            {
                y.range = (5000 < y.value) ? "+" : "=";
            }

            return y;
        }

        /// <summary>
        /// The 568 nm absorbance is corrected by subtracting 1.3 times the same well's 635 nm
        /// absorbance before the curve; negatives become 0 and "+" is set above 810 ppm.
        /// </summary>
        public TestResult runHARDCOTest(int sampleWell, int blankWell, double[] constants)
        {
            var y = new TestResult() { name = "Hardness", decimals = 0, units = "ppm", value = -1, range = "#" };

            // calculate the corrected calcium absorbance
            var absorbance = abs(RawCounts[568][sampleWell], RawCounts[568][blankWell]) - (1.3 * abs(RawCounts[635][sampleWell], RawCounts[635][blankWell]));

            y.value = Convert.ToDecimal(polly(constants, absorbance));

            if (0 > y.value)
            {
                y.value = 0;
                y.range = "=";
            }
            else
            {
                y.range = (810 < y.value) ? "+" : "=";
            }

            return y;
        }

        /// <summary>
        /// Makes two estimates at 568 nm against blankWell: val from sampleWell through a curve
        /// chosen or blended by borate, and hradj from sampleHigh through constantsHigh. The
        /// dictionary needs the band's keys: bor of 0 or below uses 0, above 80 uses 80, and in
        /// between the two multiples of 20 around it.
        /// </summary>
        public TestResult runHARDTest(int sampleWell, int blankWell, Dictionary<int, double[]> constants, int sampleHigh, double[] constantsHigh, decimal bor = 0m)
        {
            var y = new TestResult() { name = "Hardness", decimals = 0, units = "ppm", value = -1, range = "#" };

            var absorbance = abs(RawCounts[568][sampleWell], RawCounts[568][blankWell]);
            int lowestKey;
            int highestKey;

            if (bor <= 0)
            {
                lowestKey = 0;
                highestKey = 0;
            }
            else if (20 >= bor)
            {
                lowestKey = 0;
                highestKey = 20;
            }
            else if (40 >= bor)
            {
                lowestKey = 20;
                highestKey = 40;
            }
            else if (60 >= bor)
            {
                lowestKey = 40;
                highestKey = 60;
            }
            else if (80 >= bor)
            {
                lowestKey = 60;
                highestKey = 80;
            }
            else
            {
                lowestKey = 80;
                highestKey = 80;
            }

            decimal val;
            decimal hradj;

            if (lowestKey == highestKey)
            {
                // lower is using the same constants
                val = Convert.ToDecimal(polly(constants[lowestKey], absorbance));
            }
            else
            {
                // interpolate
                var md = highestKey - lowestKey;
                var ld = Convert.ToDouble(bor) - lowestKey;
                // Linear blend by the borate's place in its band. Bor 30 gives md 20 and ld 10, so
                // each curve is weighted 0.5. Bor 20 falls in the 0–20 band and weights curve 20
                // fully.
                val = Convert.ToDecimal(((highestKey - Convert.ToDouble(bor)) / md) * polly(constants[lowestKey], absorbance)
                    + (ld / md) * polly(constants[highestKey], absorbance));
            }

            hradj = Convert.ToDecimal(polly(constantsHigh, (abs(RawCounts[568][sampleHigh], RawCounts[568][blankWell]))));

            // An hradj above 400 is reported as is, flagged "+" above 1200. Otherwise val is used
            // when from 0 to below 450, a negative val becomes 0, and a val of 450 or more reports
            // hradj instead, flagged "+".
            if (400 < hradj)
            {
                if (1200 < hradj)
                {
                    y.value = hradj;
                    y.range = "+";
                }
                else
                {
                    y.value = hradj;
                    y.range = "=";
                }
            }
            else
            {
                if (0 > val)
                {
                    y.value = 0;
                    y.range = "=";
                }
                else if (450 > val)
                {
                    y.value = val;
                    y.range = "=";
                }
                else
                {
                    y.value = hradj;
                    y.range = "+";
                }
            }





            return y;
        }

        /// <summary>
        /// Logs one row per wavelength, in the dictionary's order, with wells 1 to 10 as absorbance
        /// against well 11. The last column is well 11 against itself and is always zero, and well
        /// 12 is not written. Each inner dictionary needs keys 1 to 11. Virtual, so a subclass may
        /// log differently.
        /// </summary>
        public virtual void writeAbsGridToLog(Dictionary<int, Dictionary<int, int>> rawCounts)
        {
            var logMessage = new System.Text.StringBuilder();

            logMessage.Append("Absorbance,\n");
            logMessage.Append("Wavelength, Well 1, Well 2, Well 3, Well 4, Well 5, Well 6, Well 7, Well 8, Well 9, Well 10, Blank, \n");
            foreach (KeyValuePair<int, Dictionary<int, int>> ch in rawCounts)
                logMessage.Append(string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11},\n",
                    ch.Key, abs(ch.Value[1], ch.Value[11]), abs(ch.Value[2], ch.Value[11]), abs(ch.Value[3], ch.Value[11]), abs(ch.Value[4], ch.Value[11]), abs(ch.Value[5], ch.Value[11]), abs(ch.Value[6], ch.Value[11]), abs(ch.Value[7], ch.Value[11]), abs(ch.Value[8], ch.Value[11]), abs(ch.Value[9], ch.Value[11]), abs(ch.Value[10], ch.Value[11]), abs(ch.Value[11], ch.Value[11])));
            Meter.write_log(logMessage.ToString());
        }
    }

    /// <summary>
    /// A series whose chlorine, hardness, salt and stabilizer tests depend on CurrentSample. It
    /// sets spin 5000 at tick 0 and 300 at tick 9, and scans at ticks 15 and 30.
    /// </summary>
    class Disk_303:SpinDisk
    {

        public override void runTestSeries(int tick, List<TestResult>results)
        {
            if (0 == tick)
            {
                Meter.set_spin_speed(5000);
            }
            else if (9 == tick)
            {
                Meter.set_spin_speed(300);
            }
            else if (15 == tick)
            {
                RawCounts = Meter.run_scan();
                TestResult alk;
                TestResult fcl;
                TestResult tcl;

                // Samples 0 and 1 use the same chlorine curves and report free, total and combined
                // chlorine. Sample 2 reports bromine from its own curve, and any other value adds
                // no chlorine result.
                switch (CurrentSample)
                {
                    case 0:
                        //Free Cl
                        fcl = runFCLTest(2, 11, new double[] { -0.020295, 4.055, 0.36527, 0.34468 });

                        //Total Cl
                        tcl = runTCLTest(7, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, fcl.value);

                        results.Add(fcl);
                        results.Add(tcl);
                        // Combined is total minus free. runTCLTest raises total to at least
                        // fcl.value, which is already 0 or more, so this is never negative.
                        results.Add(new TestResult() { name="Combined Cl", units="ppm", range="=", value= tcl.value - fcl.value, decimals=2 });


                        break;
                    case 1:
                        //Free Cl
                        fcl = runFCLTest(2, 11, new double[] { -0.020295, 4.055, 0.36527, 0.34468 });

                        //Total Cl
                        tcl = runTCLTest(7, 11, new double[] { -0.14978, 4.2288, -0.1445, 0.31963 }, fcl.value);

                        results.Add(fcl);
                        results.Add(tcl);
                        results.Add(new TestResult() { name = "Combined Cl", units = "ppm", range = "=", value = tcl.value - fcl.value, decimals = 2 });

                        break;
                    case 2:

                        //Bromine
                        results.Add(runFCLTest(2, 11, new double[] { 0.037128, 14.159, -1.0963, 0.55932 }, true));
                        break;
                }

                // These are the same band curves as in DISC_D101; the averaged pH chooses among
                // them by the alkalinity just read from well 3.
                Dictionary<int, double[]> pHConstants = new Dictionary<int, double[]>(4);
                pHConstants.Add(40, new double[4] { 6.22949, 4.83038, -4.0049, 1.34407 });
                pHConstants.Add(80, new double[4] { 6.28081, 2.9239, -1.15137, 0.19121 });
                pHConstants.Add(120, new double[4] { 6.23477, 3.23593, -1.78586, 0.46703 });
                pHConstants.Add(200, new double[4] { 6.29424, 2.80984, -1.4919, 0.41843 });

                //Alkalinity  
                alk = runALKTest(3, 11, new double[] { -25.57, 506.3, -728.7, 452 });
                results.Add(alk);

                results.Add(runpHavgTest(1, 11, pHConstants, alk.value));


            }
            else if (30 == tick)
            {
                //run measurements
                RawCounts = Meter.run_scan();

                // Hardness uses the 635 nm-corrected curve, with one set of constants for samples
                // 0 and 2 and another for sample 1, which also adds salt from well 4; any other
                // value adds no hardness result.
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

                //do measurements

                //Iron
                results.Add(runFETest(8, 11, new double[] { -0.02386, 2.4810, 0.19 }));

                //Copper
                results.Add(runCUTest(5, 11, new double[] { 0, 8.633, -0.4238 }));

                // Stabilizer is skipped for sample 2, the bromine case.
                if (2 != CurrentSample)
                    results.Add(runCYATest(10, 11, new double[] { 1.5111, 78.656, -16.793, 27.120 }));


                // Borate uses the 428/525 ratio, which leaves the result "#" when the 525 nm
                // absorbance is zero.
                results.Add(runBORBeadTest(9, 11, new double[] { -10.994, 32.138, 6.3945 }));
 
            }

        }
    }
}
