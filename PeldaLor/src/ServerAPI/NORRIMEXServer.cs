/*
 * Runs two HTTP endpoints on localhost in front of a SpinMeter. GetInfo returns the meter's
 * DeviceInfo as JSON. RunTest reads a JSON DeviceRequest, runs a test, and replies with a JSON
 * DeviceResponce. Each BeginGetContext serves only one request, so each handler re-arms its own
 * listener: the status handler does so after replying, and the test handler before doing its work.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Timers;
using PeldaLor.DeviceAPI;
using System.Threading;
using System.Web.Script.Serialization;
using System.Collections.Generic;

namespace PeldaLor.ServerAPI
{
    public class NORRIMEXServer
    {
        HttpListener waterTestListner;
        HttpListener statusRequestListener;
        SpinMeter norrimexMeter;

        public NORRIMEXServer()
        {
            // The callbacks must be set before the meter is built, since they are static on
            // AllaTecMeter. Their bodies are empty, so the test handler learns the meter's state
            // only by polling GetInfo.
            AllaTecMeter.ReportErrorCallback = ReportErrorCallback;
            AllaTecMeter.ReportProgressCallback = ReportProgressCallback;
            AllaTecMeter.ReportresultsCallback = ReportResultsCallback;
            norrimexMeter = new SpinMeter("libs", "http://{0}/wlc/localspin/");

            #region Water Test
            waterTestListner = new HttpListener();
            // No port is given, so this listens on port 80. HttpListener requires prefixes to end
            // with a slash.
            waterTestListner.Prefixes.Add(string.Format("http://{0}/norrimex/LocalSpin/RunTest/", "localhost"));
            waterTestListner.Start();
            waterTestListner.BeginGetContext(WaterTestrequest, waterTestListner);
            #endregion

            #region Device Info
            statusRequestListener = new HttpListener();
            statusRequestListener.Prefixes.Add(string.Format("http://{0}/norrimex/LocalSpin/GetInfo/", "localhost"));
            statusRequestListener.Start();
            statusRequestListener.BeginGetContext(StatusRequest, statusRequestListener);
            #endregion
        }

        public void ReportProgressCallback(int progress)
        {
        }

        public void ReportResultsCallback(List<TestResult> results)
        {
        }

        public void ReportErrorCallback(int error)
        {
        }

        public void StatusRequest(IAsyncResult result)
        {
            var listner = (HttpListener)result.AsyncState;
            // StopServer closes the listener, which ends the pending call with no request.
            if (!listner.IsListening)
                return;

            var context = listner.EndGetContext(result);
            var resp = context.Response;

            // This header lets pages from any origin read the response.
            resp.AddHeader("Access-Control-Allow-Origin", "*");


            var js = new JavaScriptSerializer();

            // GetInfo is called on every request, so the reply reflects the meter at that moment.
            var buffer = Encoding.UTF8.GetBytes(js.Serialize(norrimexMeter.GetInfo()));
            resp.ContentLength64 = buffer.Length;
            var outstream = resp.OutputStream;

            outstream.Write(buffer, 0, buffer.Length);
            outstream.Close();
            // Re-arming only after the reply is written means status requests are answered one at
            // a time.
            statusRequestListener.BeginGetContext(StatusRequest, statusRequestListener);
        }

        public void WaterTestrequest(IAsyncResult result)
        {
            var listner = (HttpListener)result.AsyncState;
            // StopServer closes the listener, which ends the pending call with no request.
            if (!listner.IsListening)
                return;

            var context = listner.EndGetContext(result);
            // Listening again at once, so a request that comes while a test runs is answered Buisy.
            waterTestListner.BeginGetContext(WaterTestrequest, waterTestListner);
            var req = context.Request;
            var resp = context.Response;

            resp.AddHeader("Access-Control-Allow-Origin", "*");


            var js = new JavaScriptSerializer();
            var responce = new DeviceResponce();

            string contents;
            using (var sr = new StreamReader(req.InputStream))
            {
                contents = sr.ReadToEnd();
            }

            DeviceRequest devreq = null;
            try
            {
                // Malformed JSON throws, and the exception is swallowed, leaving devreq null.
                // Fields missing from the body stay 0, so "{}" asks for sample 0 and reagent 0.
                devreq = js.Deserialize<DeviceRequest>(contents);
            }
            catch (Exception)
            { }

            // An empty or malformed body, or a reagent that names no disc, gets ERROR.
            if (devreq == null || devreq.reagent < 0 || devreq.reagent >= norrimexMeter.ReagentTypes.Count)
            {
                responce.status = ResponceCode.ERROR;
            }
            else if (norrimexMeter.GetInfo().Busy)
            {
                responce.status = ResponceCode.Buisy;
            }
            else
            {

                // Both values pass through unchanged. Only reagent was checked above, as an index
                // against the count of ReagentTypes.
                norrimexMeter.BeginWaterTest(devreq.sample, devreq.reagent);
                do
                {
                    // Busy is polled once a second on this request's thread, and the loop has no
                    // limit. The reply waits for as long as Busy stays true.
                    Thread.Sleep(1000);
                } while (norrimexMeter.GetInfo().Busy);

                if (norrimexMeter.GetInfo().Error == 0)
                {
                    responce.status = ResponceCode.GOOD;
                    // The response holds the list returned by GetResults, and that list is
                    // serialized below.
                    responce.results = norrimexMeter.GetResults();
                }
                else
                    responce.status = ResponceCode.ERROR;
            }

            // On ERROR or Buisy, results stays null and is serialized as null.
            var buffer = Encoding.UTF8.GetBytes(js.Serialize(responce));
            resp.ContentLength64 = buffer.Length;
            var outstream = resp.OutputStream;

            outstream.Write(buffer, 0, buffer.Length);
            // Closing the output stream completes the response sent to the client.
            outstream.Close();
        }

        private static void OnBrodcastTimerElapsed(Object source, ElapsedEventArgs e)
        {
        }

        public void StopServer()
        {
            // The listeners are closed before the meter disconnects, so no new request can reach
            // the meter while it shuts down.
            waterTestListner.Close();
            statusRequestListener.Close();
            norrimexMeter.disconnectMeter();
        }
    }
}
