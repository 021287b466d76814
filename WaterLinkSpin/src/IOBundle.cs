/*
 * Sends a batch of meter test results to each output that the application settings turn on, in
 * this order: a named pipe, an HTTP JSON post, a timestamped CSV log, a results.txt file and a
 * modal results window. IOBundle keeps the meter and a pipe that is created on demand and is
 * opened and closed around each pipe write. APITestReslut gives one result as rounded text, CSV
 * and JSON. JavaScriptHandler saves a token to settings, and the HTTP post reads that token later.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.IO.Ports;
using System.Web.Script.Serialization;
using System.Net;
using System.IO.Pipes;
using System.Windows.Forms;
using PeldaLor.DeviceAPI;
using WaterLink_Spin.Properties;
using PeldaLor;

namespace WaterLink_Spin
{
    public class IOBundle
    {
        public StringBuilder LogBuffer;
        /// <summary>
        /// Used only by the log step, which adds the meter's own log when its exact type is
        /// SpinMeter.
        /// </summary>
        private AllaTecMeter device;
        /// <summary>
        /// Null until openPipe runs, and set back to null by closePipe, so each batch gets a new
        /// client.
        /// </summary>
        private NamedPipeClientStream pipe;

        public IOBundle(AllaTecMeter d)
        {
            LogBuffer = new StringBuilder();
            device = d;
        }

        /// <summary>
        /// Reuses an existing pipe object and returns early if it is already connected; any other
        /// connect failure is passed to the caller.
        /// </summary>
        public void openPipe()
        {
            if (pipe == null)
                pipe = new NamedPipeClientStream(Settings.Default.NamedPipeServername, Settings.Default.NamedPipeName, PipeDirection.Out, PipeOptions.Asynchronous);

            if (pipe.IsConnected) return;
            // With no pipe server this throws TimeoutException after five seconds.
            pipe.Connect(5000);
        }

        public void closePipe()
        {
            // The StreamWriter in sendData has already disposed the pipe, and nulling it here
            // makes the next openPipe build a new one.
            pipe.Close();
            pipe = null;
        }

        /// <summary>
        /// The pipe, HTTP and results.txt outputs receive only results whose range is not "#" and
        /// whose value is not -1, while the log and the screen receive every result.
        /// </summary>
        public void sendData(List<APITestReslut> results)
        {
            List<string> textLines = new List<string>();

            foreach (APITestReslut res in results)
            {
                if(res.range != "#" && res.value != -1)
                    textLines.Add(res.ToAPIString());
            }

            if (Settings.Default.SendToPipe)
            {
                // A pipe that no server opens in time is skipped, so the other outputs still run.
                try
                {
                    openPipe();
                    // Disposing the writer also closes the pipe, which flushes the lines to the
                    // server.
                    using (var sw = new StreamWriter(pipe))
                    {
                        foreach (string line in textLines)
                            sw.WriteLine(line);
                    }
                }
                catch (TimeoutException)
                { }
                closePipe();
            }

            if (Settings.Default.SendToHTTP)
            {
                List<APITestReslut> tmp = new List<APITestReslut>();
                foreach (APITestReslut res in results)
                {
                    if (res.range != "#" && res.value != -1)
                        tmp.Add(res);
                }

                var encoding = new UTF8Encoding();
                var serializer = new JavaScriptSerializer();

                // The JSON body has the form {"token":…,"meter":{"norrimex":true},"results":[…]},
                // where results holds the filtered result objects with their public properties.
                var data = new Dictionary<string, object>()
                    {
                        { "token" , Settings.Default.HTTPToken },
                        { "meter" , new Dictionary<string,bool>() { { "norrimex",true } } },
                        { "results" , tmp }
                    };

                string dataString = serializer.Serialize(data);

                var byteArray = encoding.GetBytes(dataString);    // UTF8 encode

                // Errors raised while the request is built or its body is written are not caught
                // here; only failures on the response below are ignored.
                var request = WebRequest.Create(Settings.Default.URL + "/Session/SendSpinLabTest/");
                request.Method = "POST";
                request.ContentType = "application/json";
                request.ContentLength = byteArray.Length;

                // Write stream
                var dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();

                // Send it
                try
                {
                    var response = request.GetResponse();
                    response.Close();
                }
                catch (Exception)
                { }
            }


            if (Settings.Default.WriteLog)
            {
                StringBuilder sb = new StringBuilder();
                // This is an exact type check, so a subclass of SpinMeter does not add its log.
                if (device.GetType() == typeof(SpinMeter))
                    sb.Append((device as SpinMeter).GetLog());

                foreach (APITestReslut res in results)
                    sb.Append(string.Format("{0},{1},{2},\n", res.name, res.value, res.units));

                DateTime n = DateTime.Now;

                // The time parts are not zero-padded, so a run at 9:05:03 ends in "_9-5-3.csv";
                // two runs within the same second overwrite the same file.
                File.WriteAllText(
                    Path.Combine(Settings.Default.LogDirectoryName,
                        string.Format("{0}_{1}-{2}-{3}_{4}-{5}-{6}.csv",
                            Settings.Default.LogFileName,
                            n.Year,
                            n.Month,
                            n.Day,
                            n.Hour,
                            n.Minute,
                            n.Second)),
                    sb.ToString()
                    );
            }

            if (Settings.Default.SendToFile)
            {
                try
                {
                    if (Directory.Exists(Settings.Default.FileDirectoiryName))
                    {
                        if (File.Exists(Settings.Default.FileDirectoiryName + "\\results.txt"))
                            File.Delete(Settings.Default.FileDirectoiryName + "\\results.txt");
                    }
                    else
                        Directory.CreateDirectory(Settings.Default.FileDirectoiryName);

                    // WriteAllLines would overwrite the file anyway, and any error in this block
                    // is ignored.
                    File.WriteAllLines(Settings.Default.FileDirectoiryName+"\\results.txt", textLines.ToArray());
                }
                catch (Exception)
                {
                    
                }
            }

            if (Settings.Default.ShowOnScreen)
            {
                ResultsForm resultsForm = new ResultsForm(results);
                // This call blocks the caller until the user closes the window.
                resultsForm.ShowDialog();
            }
        }
    }
   
    public class APITestReslut : TestResult
    {
        public string name { get; set; }
        public decimal value { get; set; }
        public string units { get; set; }
        public string range { get; set; }
        public int decimals { get; set; }

        private decimal getRoundedvalue()
        {
            // Rounds half away from zero, so 2.345 with two decimals gives 2.35; decimals outside
            // 0 to 28 makes Math.Round throw.
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        public string ToDisplayString()
        {
            return string.Format("{0}{1}:{2}{3}", range, name, getRoundedvalue(), units);
        }

        public string ToAPIString()
        {
            // "###0.###" shows at least one integer digit and at most three decimals, with no
            // trailing zeros, so a rounded 7.20 named "pH" with empty range and units gives
            // "pH:7.2".
            return string.Format("{0}{1}:{2:###0.###}{3}", range, name, getRoundedvalue(), units);
        }

        public string ToCSV(int rowCount = 4)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("{0},{1},{2:###0.###},{3}", range, name, getRoundedvalue(), units));
            // Adds one comma for each column past four, so rowCount 6 adds two; a value of 4 or
            // less adds none.
            for(int i = 4; i < rowCount; i++)
                sb.Append(",");
            sb.Append("\n");
            return sb.ToString();
        }

        public string toJson()
        {
            // Units are not included in the JSON.
            return new JavaScriptSerializer().Serialize(new { name, value = getRoundedvalue(), range });
        }
    }

    /// <summary>
    /// COM-visible, so COM-based callers can reach its public methods.
    /// </summary>
    [ComVisible(true)]
    public class JavaScriptHandler
    {
        public void doSeries(string _series, string _token)
        {
            // The token saved here is the one that sendData later posts as "token".
            Settings.Default.DefaultSanitizer = _series;
            Settings.Default.HTTPToken = _token;
            Settings.Default.Save();
        }

        public Boolean isWindows()
        {
            return true;
        }
    }
}
