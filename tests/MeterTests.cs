/*
 * Drives SpinMeter and NORRIMEXServer from end to end. Each test writes a scan file and puts its
 * path in WLSDLL_INPUT before making a meter. It then blocks on the done event until one of the
 * static AllaTecMeter callbacks, set in the constructor, releases it. Results and error codes come
 * back only through those callbacks. Because the callbacks are static and shared, each test
 * instance points them at its own fields again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web.Script.Serialization;
using PeldaLor;
using PeldaLor.DeviceAPI;
using PeldaLor.ServerAPI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// SpinMeter and NORRIMEXServer driven through the WLSDLL stand-in, with scan files written here.
    /// </summary>
    public class MeterTests
    {
        /// <summary>
        /// Stays null until a result list reaches the callback, which the failed-scan test relies
        /// on.
        /// </summary>
        List<TestResult> results;
        /// <summary>
        /// Locked because the callback may run on a thread other than the test's.
        /// </summary>
        readonly List<int> errors = new List<int>();
        /// <summary>
        /// Tests always wait on it with a timeout, so a hung meter fails the test instead of
        /// blocking it.
        /// </summary>
        readonly ManualResetEventSlim done = new ManualResetEventSlim();

        public MeterTests()
        {
            // A callback left over from an earlier test would write into that test's fields, so
            // all four are reassigned here.
            AllaTecMeter.ReportProgressCallback = p => { };
            AllaTecMeter.ReportresultsCallback = r => { results = r; done.Set(); };
            // Code 42 also releases done, so a failing series ends the wait without any results.
            AllaTecMeter.ReportErrorCallback = e => { lock (errors) errors.Add(e); if (e == 42) done.Set(); };
            AllaTecMeter.reportFirmwareUpdateresultCallback = r => { };
        }

        /// <summary>Writes the lines to a new scan file and names it to the WLSDLL stand-in.</summary>
        static void ScanFile(params string[] lines)
        {
            // A fresh temp file on each call, so files from earlier calls are left as they are.
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            // The variable is process-wide and each call replaces it, so a later ScanFile affects
            // any meter created after it.
            Environment.SetEnvironmentVariable("WLSDLL_INPUT", path);
        }

        /// <summary>
        /// Space-separated counts for one row, for example Row(1, 2, 3) gives "1 2 3". The scans
        /// here use twelve wells per row and four rows per scan.
        /// </summary>
        static string Row(params int[] wells) { return string.Join(" ", wells); }

        /// <summary>
        /// Disk501 wedges: wedge 0 is clear at the blank scan and coloured at the second scan, so it
        /// alone gives results; wedges 1 and 2 are coloured from the start.
        /// </summary>
        static void Disk501ScanFile()
        {
            // The first scan is the blank. In the second scan, well 0 of rows 0 and 2 drops from
            // 2000 to 200, and wells 1 and 2 of row 1 drop to 1000 and 800. Firmware 7 is read
            // back by the server test.
            ScanFile("firmware 7", "bootloader 7", "scan",
                Row(2000, 2000, 2000, 2000, 200, 2000, 2000, 2000, 200, 2000, 2000, 2000),
                Row(2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000),
                Row(2000, 2000, 2000, 2000, 200, 2000, 2000, 2000, 200, 2000, 2000, 2000),
                Row(2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000),
                "scan",
                Row(200, 2000, 2000, 2000, 200, 2000, 2000, 2000, 200, 2000, 2000, 2000),
                Row(2000, 1000, 800, 2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000),
                Row(200, 2000, 2000, 2000, 200, 2000, 2000, 2000, 200, 2000, 2000, 2000),
                Row(2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000));
        }

        /// <summary>
        /// Evaluates the cubic c0 + c1·a + c2·a² + c3·a³ in double, then converts it to decimal. c
        /// needs at least four entries.
        /// </summary>
        static decimal Curve(double a, params double[] c)
        {
            return Convert.ToDecimal(c[0] + c[1] * a + c[2] * a * a + c[3] * a * a * a);
        }

        [Fact]
        public void WaterTestOnDisk501ReportsTheWedgeResultsFromTheScans()
        {
            Disk501ScanFile();
            var meter = new SpinMeter("libs", "");
            var info = meter.GetInfo();
            Assert.True(info.Connected);
            // Index 14 is the disc that BeginWaterTest(0, 14) runs below.
            Assert.Equal("501 Series 3-Way Disk", info.SupportedReagentTypes[14].name);
            Assert.Equal("", meter.GetLog());

            meter.BeginWaterTest(0, 14);
            // BeginWaterTest returns before any results exist.
            Assert.Null(meter.GetResults());
            Assert.True(done.Wait(TimeSpan.FromSeconds(90)), "no results");

            Assert.Equal(new[] { "Free Cl", "Total Cl", "pH" }, results.Select(r => r.name));
            // The inputs are log10(2000/1000), log10(2000/800) and log10(2000/200) = 1. For pH,
            // Curve(1, …) = 6.23477 + 3.23593 − 1.78586 + 0.46703 = 8.15187, which rounds to 8.2.
            Assert.Equal(Math.Round(Curve(Math.Log10(2), -0.078126, 4.1945, 0.22148, 0.52763), 2), results[0].value);
            Assert.Equal(Math.Round(Curve(Math.Log10(2.5), -0.11627, 3.8137, 0.19298, 0.32262), 2), results[1].value);
            Assert.Equal(Math.Round(Curve(1, 6.23477, 3.23593, -1.78586, 0.46703), 1), results[2].value);
            Assert.Empty(errors);
            Assert.Contains("Mensurment,2,Raw Counts", meter.GetLog());
            // Assert.Same needs GetResults to return the very list the callback received. The
            // pause gives the meter time to finish after the callback.
            Thread.Sleep(100);
            Assert.Same(results, meter.GetResults());
        }

        [Fact]
        public void EachDiscsValueIsItsListPositionSoBeginWaterTestRunsThatDisc()
        {
            var discs = new SpinMeter("libs", "").GetInfo().SupportedReagentTypes;
            // Value i must sit at list position i, so a list index can be passed straight to
            // BeginWaterTest.
            Assert.Equal(Enumerable.Range(0, discs.Count), discs.Select(d => d.value));
            Assert.Equal("Urea Demo Disc", discs[33].name);
        }

        [Fact]
        public void FailedScanIsReportedAndEndsTheSeries()
        {
            // No GetInfo is called before BeginWaterTest here.
            ScanFile("scan failed 3");
            // Straight after construction, with no GetInfo, as the class example does.
            var meter = new SpinMeter("libs", "");
            meter.BeginWaterTest(0, 14);
            Assert.True(done.Wait(TimeSpan.FromSeconds(60)), "series did not end");
            // Scan error 3 comes first, then 42 ends the series.
            Assert.Equal(new[] { 3, 42 }, errors);
            Assert.Null(results);
        }

        [Fact]
        public void RunScanPutsTheDefaultBlankInPlaceOfALowWell11()
        {
            // Well 11 is low in every row (150, 100, 150, 101), while well 10 holds 1500, 1500,
            // 1700 and 1699.
            string scan = "scan\n" + Row(1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1500, 150) + "\n" + Row(1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1500, 100)
                + "\n" + Row(1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1700, 150) + "\n" + Row(1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1699, 101);
            ScanFile("blanks 2000 2000 2000 2000", scan);
            var meter = new SpinMeter("libs", "");
            // run_scan is called directly, with no BeginWaterTest, so the log is set up by hand
            // first.
            meter.initalizeLog();
            var counts = meter.run_scan();
            Assert.Equal(2000, counts[428][11]);
            Assert.Equal(1500, counts[525][11]);
            Assert.Equal(1700, counts[568][11]);
            Assert.Equal(2000, counts[635][11]);

            // Only the fourth blank changes, and the count under key 428 moves from 2000 to 1500.
            ScanFile("blanks 2000 2000 2000 1000", scan);
            meter = new SpinMeter("libs", "");
            meter.initalizeLog();
            Assert.Equal(1500, meter.run_scan()[428][11]);
        }

        [Fact]
        public void FirmwareUpdateBootloadsAMeterThatNeedsIt()
        {
            // Firmware 1 against bootloader 2 makes NeedsUpdate true. After the update,
            // FirmwareVersion reads 2.
            ScanFile("firmware 1", "bootloader 2");
            var meter = new SpinMeter("libs", "");
            var progress = new List<int>();
            var updateResults = new List<int>();
            AllaTecMeter.ReportProgressCallback = p => progress.Add(p);
            // One update gives two results, so done waits for the second.
            AllaTecMeter.reportFirmwareUpdateresultCallback = r => { lock (updateResults) updateResults.Add(r); if (updateResults.Count == 2) done.Set(); };
            Assert.True(meter.NeedsUpdate());

            meter.beginFirmwareUpdate();
            Assert.True(done.Wait(TimeSpan.FromSeconds(10)), "no update result");
            Assert.Equal(100, progress.Last());
            Assert.False(meter.NeedsUpdate());
            Assert.Equal(2, meter.GetInfo().FirmwareVersion);
            // The meter's bootload-done callback reports 0 (good), the update worker 1 (updated).
            Assert.Equal(new[] { 0, 1 }, updateResults);

            // A meter that is already current reports 0 alone: no update ran.
            updateResults.Clear();
            // Without this reset, the next wait would pass at once on the event that is still set.
            done.Reset();
            // A meter that is already current gives one result, so the first one releases done.
            AllaTecMeter.reportFirmwareUpdateresultCallback = r => { lock (updateResults) updateResults.Add(r); done.Set(); };
            meter.beginFirmwareUpdate();
            Assert.True(done.Wait(TimeSpan.FromSeconds(10)), "no result for a current meter");
            Assert.Equal(new[] { 0 }, updateResults);
        }

        [Fact]
        public void NorrimexServerAnswersGetInfoAndRunTest()
        {
            Disk501ScanFile();
            var server = new NORRIMEXServer();
            var js = new JavaScriptSerializer();
            using (var client = new WebClient())
            {
                var info = js.Deserialize<Dictionary<string, object>>(client.DownloadString("http://localhost/norrimex/LocalSpin/GetInfo/"));
                Assert.Equal(true, info["Connected"]);
                Assert.Equal(7, info["FirmwareVersion"]);
                // The same 34 discs that SpinMeter.GetInfo lists.
                Assert.Equal(34, ((System.Collections.ArrayList)info["SupportedReagentTypes"]).Count);

                // A body that is not a request, or a reagent that names no disc, gets ERROR.
                foreach (string bad in new[] { "", "not json", "{\"sample\":0,\"reagent\":99}" })
                    Assert.Equal(ResponceCode.ERROR, js.Deserialize<DeviceResponce>(client.UploadString("http://localhost/norrimex/LocalSpin/RunTest/", bad)).status);

                // Runs on its own WebClient, because one WebClient instance cannot serve two
                // requests at once.
                var test = new WebClient().UploadStringTaskAsync("http://localhost/norrimex/LocalSpin/RunTest/", "{\"sample\":0,\"reagent\":14}");
                // Polls GetInfo until Busy is true, so the next request surely arrives while the
                // test runs.
                while (!(bool)js.Deserialize<Dictionary<string, object>>(client.DownloadString("http://localhost/norrimex/LocalSpin/GetInfo/"))["Busy"])
                    Thread.Sleep(100);
                // A request while the test runs is answered at once.
                Assert.Equal(ResponceCode.Buisy, js.Deserialize<DeviceResponce>(client.UploadString("http://localhost/norrimex/LocalSpin/RunTest/", "{\"sample\":0,\"reagent\":14}")).status);
                // The first test is still running, so the Buisy reply did not wait for it.
                Assert.False(test.IsCompleted);

                // test.Result blocks until the running test ends and the server answers it.
                var response = js.Deserialize<DeviceResponce>(test.Result);
                Assert.Equal(ResponceCode.GOOD, response.status);
                Assert.Equal(new[] { "Free Cl", "Total Cl", "pH" }, response.results.Select(r => r.name));

                server.StopServer();
                // Once StopServer has run, the endpoint no longer answers and the download throws.
                Assert.Throws<WebException>(() => client.DownloadString("http://localhost/norrimex/LocalSpin/GetInfo/"));
            }
        }

        [Fact]
        public void RawWellArrayMarshalsFourRowsOfTwelveWells()
        {
            // The struct must marshal to exactly 4 × 12 × 4 = 192 bytes.
            Assert.Equal(4 * 12 * sizeof(int), System.Runtime.InteropServices.Marshal.SizeOf(typeof(TRawWellArray)));
        }

        [Fact]
        public void NorrimexResultNamesTheNativeRecord()
        {
            var free = new NORRIMEXResult(new Tresults { testType = TTestConstants.FCL, measValue = 1.234 });
            Assert.Equal("Free Cl", free.name);
            // 1.234 ppm rounds to two decimals, giving 1.23.
            Assert.Equal(1.23m, free.value);
            Assert.Equal("ppm", free.units);
            Assert.Equal("=", free.range);

            var phosphate = new NORRIMEXResult(new Tresults { testType = TTestConstants.PHOS, measValue = 120.6 });
            Assert.Equal("Phosphate", phosphate.name);
            // 120.6 ppb rounds to a whole number, giving 121.
            Assert.Equal(121m, phosphate.value);
            Assert.Equal("ppb", phosphate.units);

            // A BLANK record gets range "#", value −1 and no name.
            var blank = new NORRIMEXResult(new Tresults { testType = TTestConstants.BLANK, measValue = 5 });
            Assert.Equal("#", blank.range);
            Assert.Equal(-1m, blank.value);
            Assert.Null(blank.name);
        }
    }
}
