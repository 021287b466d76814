// Stand-in for the programs that receive WaterLink Spin's results (they are not here): it serves
// the named pipe and the HTTP path that IOBundle.sendData writes to, on this machine, and prints
// what arrives.
// Usage: ResultsReceiver.exe [pipe name] [port]   (defaults: WaterLinkSpin 8080)
using System;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Threading;

namespace ResultsReceiver
{
    class Program
    {
        static void Main(string[] args)
        {
            string pipeName = args.Length > 0 ? args[0] : "WaterLinkSpin";
            string prefix = string.Format("http://127.0.0.1:{0}/Session/SendSpinLabTest/", args.Length > 1 ? args[1] : "8080");

            new Thread(() =>
            {
                while (true)
                {
                    using (var pipe = new NamedPipeServerStream(pipeName, PipeDirection.In))
                    {
                        pipe.WaitForConnection();
                        using (var reader = new StreamReader(pipe))
                        {
                            string line;
                            while ((line = reader.ReadLine()) != null)
                                Console.WriteLine("pipe: " + line);
                        }
                    }
                }
            }) { IsBackground = true }.Start();

            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Listening on pipe {0} and {1}", pipeName, prefix);
            while (true)
            {
                var context = listener.GetContext();
                using (var reader = new StreamReader(context.Request.InputStream))
                    Console.WriteLine("http {0} {1}: {2}", context.Request.HttpMethod, context.Request.Url.AbsolutePath, reader.ReadToEnd());
                context.Response.StatusCode = 200;
                context.Response.Close();
            }
        }
    }
}
