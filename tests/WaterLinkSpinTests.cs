/*
 * Checks IOBundle.sendData and the result string formats. sendData is driven by the shared
 * Settings.Default object, which each test changes before it runs. In the first test, a named-pipe
 * server and an HTTP listener run on background tasks to capture what sendData writes. The test
 * then compares the pipe text, the output file, the CSV log and the HTTP body to find which
 * results reach each one.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using PeldaLor;
using WaterLink_Spin;
using WaterLink_Spin.Properties;
using Xunit;

namespace Tests
{
    public class WaterLinkSpinTests
    {
        /// <summary>
        /// Builds one result record for the tests below.
        /// </summary>
        static APITestReslut Result(string range, string name, decimal value, int decimals, string units)
        {
            return new APITestReslut { range = range, name = name, value = value, decimals = decimals, units = units };
        }

        [Fact]
        public void SendDataFansTheResultsOutToEveryOutput()
        {
            // A fresh temporary directory holds both the log and the output file, so the log
            // search below finds only this run's file.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            var settings = Settings.Default;
            settings.SendToPipe = settings.SendToHTTP = settings.WriteLog = settings.SendToFile = true;
            settings.ShowOnScreen = false;
            settings.NamedPipeServername = ".";
            settings.NamedPipeName = "wls-test-" + Path.GetRandomFileName();
            settings.URL = "http://127.0.0.1:18080";
            settings.HTTPToken = "tok-42";
            settings.LogDirectoryName = dir;
            settings.LogFileName = "log";
            settings.FileDirectoiryName = Path.Combine(dir, "out");

            // The pipe server exists before sendData runs so its client can connect; ReadToEnd
            // returns once the client closes.
            var pipe = new NamedPipeServerStream(settings.NamedPipeName, PipeDirection.In);
            var pipeLines = Task.Run(() =>
            {
                pipe.WaitForConnection();
                using (var reader = new StreamReader(pipe))
                    return reader.ReadToEnd();
            });
            // The listener prefix is the configured URL plus /Session/SendSpinLabTest/, so the
            // post is only caught at that path; it handles exactly one request.
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:18080/Session/SendSpinLabTest/");
            listener.Start();
            var body = Task.Run(() =>
            {
                var context = listener.GetContext();
                string text = new StreamReader(context.Request.InputStream).ReadToEnd();
                context.Response.Close();
                return text;
            });

            var meter = new SpinMeter("libs", "");
            // The log is set up before write_log so the header line is the first line of the file.
            meter.initalizeLog();
            meter.write_log("Mensurment,1,Raw Counts");
            new IOBundle(meter).sendData(new List<APITestReslut>
            {
                Result("=", "Free Cl", 2.345m, 2, "ppm"),
                Result("+", "pH", 7.5m, 1, ""),
                Result("=", "Iron", -1m, 1, "ppm"),
                Result("#", "Copper", 0.4m, 1, "ppm"),
            });
            // sendData has returned by now, so its one HTTP request has already been taken.
            listener.Stop();

            // Only Free Cl and pH reach the file and pipe: Iron's -1 and Copper's "#" range keep
            // them out, and 2.345 is rounded to 2 decimals.
            var expected = new[] { "=Free Cl:2.35ppm", "+pH:7.5" };
            Assert.Equal(expected, File.ReadAllLines(Path.Combine(dir, "out", "results.txt")));
            Assert.Equal(expected, pipeLines.Result.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
            string log = File.ReadAllText(Directory.GetFiles(dir, "log_*.csv").Single());
            // The log keeps every result, including Iron and Copper, with unrounded values and
            // units, and with a trailing empty field.
            Assert.Equal("Mensurment,1,Raw Counts\nFree Cl,2.345,ppm,\npH,7.5,,\nIron,-1,ppm,\nCopper,0.4,ppm,\n", log);
            Assert.Contains("\"token\":\"tok-42\"", body.Result);
            Assert.Contains("\"name\":\"Free Cl\"", body.Result);
            Assert.Contains("\"name\":\"pH\"", body.Result);
            // The HTTP body leaves out the same two results as the file and pipe.
            Assert.DoesNotContain("Iron", body.Result);
            Assert.DoesNotContain("Copper", body.Result);
        }

        [Fact]
        public void SendDataGoesOnWhenNoPipeServerAnswers()
        {
            var settings = Settings.Default;
            settings.SendToPipe = true;
            settings.SendToHTTP = settings.WriteLog = settings.SendToFile = settings.ShowOnScreen = false;
            settings.NamedPipeServername = ".";
            settings.NamedPipeName = "wls-test-" + Path.GetRandomFileName();

            // No server listens on this pipe name; running sendData on a task lets a hang fail the
            // 30-second wait instead of stalling the run.
            var send = Task.Run(() => new IOBundle(new SpinMeter("libs", "")).sendData(new List<APITestReslut> { Result("=", "pH", 7.5m, 1, "") }));
            Assert.True(send.Wait(30000), "sendData still waits for the pipe");
        }

        [Fact]
        public void ResultFormatsRoundHalvesAwayFromZero()
        {
            var free = Result("=", "Free Cl", 2.345m, 2, "ppm");
            // Rounding is away from zero: 2.345 to 2 decimals gives 2.35, where round-to-even
            // would give 2.34.
            Assert.Equal("=Free Cl:2.35ppm", free.ToDisplayString());
            Assert.Equal("=Free Cl:2.35ppm", free.ToAPIString());
            // The API string drops trailing zeros, so 0 with 2 decimals is written "0", not
            // "0.00".
            Assert.Equal("=Free Cl:0ppm", Result("=", "Free Cl", 0m, 2, "ppm").ToAPIString());

            var pH = Result("=", "pH", 7.500m, 3, "");
            Assert.Equal("=pH:7.500", pH.ToDisplayString());
            Assert.Equal("=pH:7.5", pH.ToAPIString());
            // The CSV fields are range, name, value and units, four by default; ToCSV(6) pads the
            // line to six fields with empty ones.
            Assert.Equal("=,pH,7.5,\n", pH.ToCSV());
            Assert.Equal("=,pH,7.5,,,\n", pH.ToCSV(6));
        }

        [Fact]
        public void DoSeriesSavesTheSeriesAndToken()
        {
            new JavaScriptHandler().doSeries("Bromine", "tok-7");
            // Reload rereads the stored settings, so these checks prove doSeries saved the values
            // rather than only setting them in memory.
            Settings.Default.Reload();
            Assert.Equal("Bromine", Settings.Default.DefaultSanitizer);
            Assert.Equal("tok-7", Settings.Default.HTTPToken);
        }
    }
}
