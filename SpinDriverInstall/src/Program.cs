/*
 * Runs two driver installers one after the other, NORRIMEX first and then SpinTouch. Each
 * installer's path is built from this executable's own location, a folder chosen by Windows
 * version, and an Install64 or Install86 file chosen by OS bitness. The first installer must exit
 * before the second one starts.
 */
using System;

namespace SpinDriverInstall
{
    class Program
    {
        static void Main(string[] args)
        {

            

            OperatingSystem os = Environment.OSVersion;
          

            System.Diagnostics.Process installProcess = new System.Diagnostics.Process();
            
            installProcess.StartInfo.Arguments = "/SW /SE";
            
            // Location is the running exe's full path, and Replace swaps its file name for a
            // driver folder, so C:\App\SpinDriverInstall.exe becomes
            // C:\App\Drivers\NORRIMEX\Vista\Driver.
            string dir = System.Reflection.Assembly.GetExecutingAssembly().Location;
          

            // Only version 6.0 takes the Vista folder; any other version, such as 6.1 or 5.1,
            // takes the XP-Win7 folder.
            if (6 == os.Version.Major && os.Version.Minor == 0)//vista
            {
                
            
                installProcess.StartInfo.WorkingDirectory = dir.Replace("SpinDriverInstall.exe","Drivers\\NORRIMEX\\Vista\\Driver");
                // FileName holds just the folder for now; the installer's file name is appended
                // below, so WorkingDirectory ends up as the folder that holds the installer.
                installProcess.StartInfo.FileName = dir.Replace("SpinDriverInstall.exe","Drivers\\NORRIMEX\\Vista\\Driver");
                
            }
            else //XP or win 7
            {
               
                installProcess.StartInfo.WorkingDirectory = dir.Replace("SpinDriverInstall.exe", "Drivers\\NORRIMEX\\XP-Win7\\Driver");
                installProcess.StartInfo.FileName = dir.Replace("SpinDriverInstall.exe", "Drivers\\NORRIMEX\\XP-Win7\\Driver");
            }

            // This tests the operating system's bitness, not this process's, so a 32-bit build on
            // 64-bit Windows still runs Install64.exe.
            if (System.Environment.Is64BitOperatingSystem)
            {
               
                installProcess.StartInfo.FileName += "\\Install64.exe";
            }
            else
            {
               
                installProcess.StartInfo.FileName += "\\Install86.exe";
            }


            installProcess.Start();

      

            //check if install process finished before continuing with next part
            while (!installProcess.HasExited)
            {
             
                // The one-second poll keeps the two installers from running together; if the first
                // installer never exits, this loop never ends.
                System.Threading.Thread.Sleep(1000);
            }

          




            // The second installer is built the same way as the first, but from the SpinTouch
            // folders.
            System.Diagnostics.Process installProcess2 = new System.Diagnostics.Process();
            installProcess2.StartInfo.Arguments = "/SW /SE";

          


            if (6 == os.Version.Major && os.Version.Minor == 0)//vista
            {
                installProcess2.StartInfo.WorkingDirectory = dir.Replace("SpinDriverInstall.exe", "Drivers\\SpinTouch\\Vista\\Driver");
                installProcess2.StartInfo.FileName = dir.Replace("SpinDriverInstall.exe", "Drivers\\SpinTouch\\Vista\\Driver");
               
                
            }
            else //XP or win 7
            {
               
                installProcess2.StartInfo.WorkingDirectory = dir.Replace("SpinDriverInstall.exe", "Drivers\\SpinTouch\\XP-Win7\\Driver");
                installProcess2.StartInfo.FileName = dir.Replace("SpinDriverInstall.exe", "Drivers\\SpinTouch\\XP-Win7\\Driver");
            }
            if (System.Environment.Is64BitOperatingSystem)
            {
               
                installProcess2.StartInfo.FileName += "\\Install64.exe";
            }
            else
            {
               
                installProcess2.StartInfo.FileName += "\\Install86.exe";
            }




            // This installer is not waited on: Main returns right after Start, so the program can
            // end while it is still running.
            installProcess2.Start();

           

        }
    }
}
