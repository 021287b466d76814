/*
 * Collects raw scans without producing any test results. It spins up at tick 0 and slows at tick
 * 9, then at ticks 10, 15, 30, 60 and 90 it scans and writes the absorbance grid to the log.
 * CurrentSample chooses length at tick 0.
 */
using System.Collections.Generic;
using PeldaLor.DeviceAPI;
using System.Web.Script.Serialization;


namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    class DiskRDabs : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results )
        {
            if (tick == 0)
            {
                // Samples 5 to 8 set length to 16, 31, 61 and 91, each one past a scan tick (15,
                // 30, 60, 90). Any other sample leaves length unchanged.
                switch (SpinDisk.CurrentSample)
                {
                    case 5: length = 16;
                        break;
                    case 6: length = 31;
                        break;
                    case 7: length = 61;
                        break;
                    case 8: length = 91;
                        break;
                }

                Meter.set_spin_speed(5000);
            }
            else if (tick == 9)
            {
                Meter.set_spin_speed(300);
            }
            else if (tick == 10)
            {
                // Each scan replaces RawCounts and is logged at once; the results list is never
                // touched.
                RawCounts = Meter.run_scan();
                writeAbsGridToLog(RawCounts);
            }
            else if (tick == 15)
            {
                RawCounts = Meter.run_scan();
                writeAbsGridToLog(RawCounts);
            }
            else if (tick == 30)
            {
                RawCounts = Meter.run_scan();
                writeAbsGridToLog(RawCounts);
            }
            else if (tick == 60)
            {
                RawCounts = Meter.run_scan();
                writeAbsGridToLog(RawCounts);
            }
            else if (tick == 90)
            {
                RawCounts = Meter.run_scan();
                writeAbsGridToLog(RawCounts);          
            }             
        }
    }    
}
