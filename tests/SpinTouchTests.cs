/*
 * Runs SpinTouchDevice against result files written to a temporary path that the STDLL_INPUT
 * environment variable points to. The constructor sets the static report callbacks of
 * AllaTecMeter. Those callbacks copy the results or error code into fields and signal one event,
 * so each test starts an operation and then waits on that event. The results file must be written
 * before the device is created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using PeldaLor.DeviceAPI;
using PeldaLor.Devices.SpinTouchMeter;
using Xunit;

namespace Tests
{
    /// <summary>SpinTouchDevice driven through the STDLL stand-in, with result files written here.</summary>
    public class SpinTouchTests
    {
        /// <summary>
        /// Stays null until the results callback fires, which lets the error test check that no
        /// results arrived.
        /// </summary>
        List<TestResult> results;
        int error;
        /// <summary>
        /// Both the results callback and the error callback set this event, so one wait covers
        /// either outcome.
        /// </summary>
        readonly ManualResetEventSlim done = new ManualResetEventSlim();

        public SpinTouchTests()
        {
            // These callbacks are static, so each test instance rebinds all four to its own
            // fields; the no-op callbacks keep progress and firmware reports from failing.
            AllaTecMeter.ReportProgressCallback = p => { };
            AllaTecMeter.ReportresultsCallback = r => { results = r; done.Set(); };
            AllaTecMeter.ReportErrorCallback = e => { error = e; done.Set(); };
            AllaTecMeter.reportFirmwareUpdateresultCallback = r => { };
        }

        static void ResultFile(params string[] lines)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            Environment.SetEnvironmentVariable("STDLL_INPUT", path);
        }

        [Fact]
        public void WaterTestMapsTheMetersResults()
        {
            // Each line gives a test, a decimal count and a value: 1.234 with 2 decimals becomes
            // Free Cl 1.23, 7.44 with 1 becomes pH 7.4, and 95.4 with 0 becomes 95.
            ResultFile("1 2 1.234", "6 1 7.44", "7 0 95.4");
            var meter = new SpinTouchDevice();
            Assert.Equal(0, meter.connectMeter());
            Assert.True(meter.GetInfo().Connected);

            meter.BeginWaterTest(0, 0);
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)), "no results");
            Assert.Equal(new[] { "Free Cl", "pH", "Alkalinity" }, results.Select(r => r.name));
            Assert.Equal(new[] { 1.23m, 7.4m, 95m }, results.Select(r => r.value));
            Assert.Equal(new[] { "ppm", "", "ppm" }, results.Select(r => r.units));
            Assert.All(results, r => Assert.Equal("=", r.range));

            // Without this reset, the wait below would return at once on the first test's signal.
            done.Reset();
            meter.BeginWaterTest(0, 0);
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)), "no results from the second test");
            // A second test still leaves three results, so results are replaced rather than
            // appended.
            Assert.Equal(3, meter.GetResults().Count);
        }

        [Fact]
        public void FirmwareUpdateBootloadsAMeterThatNeedsIt()
        {
            // The meter reports firmware 1 while version 2 is on offer, so it needs an update.
            ResultFile("firmware 1", "bootloader 2");
            var meter = new SpinTouchDevice();
            int result = -1;
            AllaTecMeter.reportFirmwareUpdateresultCallback = r => { result = r; done.Set(); };
            // The meter reads as connected without a call to connectMeter.
            Assert.True(meter.GetInfo().Connected);
            Assert.True(meter.NeedsUpdate());

            meter.beginFirmwareUpdate();
            Assert.True(done.Wait(TimeSpan.FromSeconds(10)), "no update result");
            Assert.False(meter.NeedsUpdate());
            Assert.Equal(2, meter.GetInfo().FirmwareVersion);

            // A meter that is already current reports 0: no update ran.
            Thread.Sleep(500);
            // Resetting the event lets the wait below see only the second update's report.
            done.Reset();
            meter.beginFirmwareUpdate();
            Assert.True(done.Wait(TimeSpan.FromSeconds(10)), "no result for a current meter");
            Assert.Equal(0, result);
        }

        [Fact]
        public void ErrorCodeIsReportedAndAMissingMeterIsNotFound()
        {
            // An error line makes the meter send its code to the error callback instead of
            // results.
            ResultFile("error 2002");
            var meter = new SpinTouchDevice();
            meter.BeginWaterTest(0, 0);
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)), "no error");
            Assert.Equal(2002, error);
            Assert.Null(results);

            // With no results file, connectMeter returns -2 and the meter reads as disconnected.
            Environment.SetEnvironmentVariable("STDLL_INPUT", null);
            Assert.Equal(-2, meter.connectMeter());
            Assert.False(meter.GetInfo().Connected);
        }
    }
}
