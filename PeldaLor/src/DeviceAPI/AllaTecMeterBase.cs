/*
 * Defines the contract a water-test meter must implement, along with the plain data types it
 * exchanges with callers. DeviceInfo carries status, DeviceRequest and DeviceResponce carry a test
 * request and its reply, and TestResult holds one measured value. Meters report progress, results
 * and errors through static delegate fields, so one assignment serves every meter instance. The
 * constructor gives each meter an empty DeviceInfo and empty option lists.
 */
using System;
using System.Collections.Generic;

namespace PeldaLor.DeviceAPI
{
    public class DeviceInfo
    {
        public int Progress { get; set; }

        public bool Busy { get; set; }

        public bool Connected { get; set; }

        public int Error { get; set; }

        public int FirmwareVersion { get; set; }

        public List<APIOption> SupportedSampleTypes { get; set; }

        public List<APIOption> SupportedReagentTypes { get; set; }

        public string SeriealNumber { get; set; }
    }

    public class DeviceRequest
    {
        public int sample { get; set; }

        public int reagent { get; set; }
    }

    public class DeviceResponce
    {
        public ResponceCode status { get; set; }

        public List<TestResult> results { get; set; }
    }

    public abstract class AllaTecMeter
    {
        protected DeviceInfo info;

        #region Call backs
        /// <summary>
        /// These callbacks are static, so they are shared by all meters. Invoking one that was
        /// never assigned throws NullReferenceException.
        /// </summary>
        public static Action<int> ReportProgressCallback;

        public static Action<List<TestResult>> ReportresultsCallback;

        public static Action<int> ReportErrorCallback;

        public static Action<int> reportFirmwareUpdateresultCallback;
        #endregion

        #region Abstract Funtions
        public abstract bool NeedsUpdate();

        public abstract DeviceInfo GetInfo();

        public abstract void BeginWaterTest(int sample, int reagent, int use = 0);

        public abstract List<TestResult> GetResults();

        public abstract int connectMeter();

        public abstract void disconnectMeter();

        public abstract void beginFirmwareUpdate();
        #endregion

        public List<APIOption> SampleTypes { get; set; }

        public List<APIOption> ReagentTypes { get; set; }

        public AllaTecMeter()
        {
            info = new DeviceInfo();
            SampleTypes = new List<APIOption>();
            ReagentTypes = new List<APIOption>();
        }
    }

    public class TestResult
    {
        public string name;
        public decimal value;
        public int decimals;
        public string range;
        public string units;

        public override string ToString()
        {
            // Rounding uses decimal banker's rounding, and no space separates the value from the
            // units. For example, range "=", name "Free Cl", value 1.245, decimals 2 and units
            // "ppm" give "= Free Cl: 1.24ppm".
            return string.Format("{0} {1}: {2}{3}", this.range, this.name, Math.Round(value, decimals), this.units);
        }
    }
}
