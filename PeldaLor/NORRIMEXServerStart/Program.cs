using System;

namespace PeldaLor.ServerAPI
{
    /// <summary>
    /// Starts NORRIMEXServer and keeps it running until standard input ends.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            var server = new NORRIMEXServer();
            Console.WriteLine("NORRIMEXServer is serving http://localhost/norrimex/LocalSpin/GetInfo/ and .../RunTest/; it stops when the input ends.");
            while (Console.ReadLine() != null) { }
            server.StopServer();
        }
    }
}
