/*
 * Uses the same spin-up, slow-down and length choice as DiskRDabs, but scans and logs on every
 * even tick from 10 onward instead of at fixed ticks. No test results are produced.
 */
using System.Collections.Generic;
using PeldaLor.DeviceAPI;
using System.Web.Script.Serialization;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class DiskRDabs2 : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results )
        {
            if (tick == 0)
            {
                // Samples 5 to 8 set length to 16, 31, 61 or 91. Other samples keep the existing
                // length.
                switch (SpinDisk.CurrentSample)
                {
                    case 5:
                        length = 16;
                        break;
                    case 6:
                        length = 31;
                        break;
                    case 7:
                        length = 61;
                        break;
                    case 8:
                        length = 91;
                        break;
                }

                Meter.set_spin_speed(5000);
            }
            else if (tick == 9)
            {
                Meter.set_spin_speed(300);
            }
            else if (tick >= 10 && tick % 2 == 0) 
            { RawCounts = Meter.run_scan();
              // Logs the scan taken just above on ticks 10, 12, 14 and so on. Odd ticks after 9 do
              // nothing.
              writeAbsGridToLog(RawCounts);
            }        
        }
    }    
}
