/*
 * Runs a sample-independent tick schedule: spin up at 0, slow down at 9, scan and test at 15 and
 * 30, then stop the spin. Tick 15 appends BIG, alkalinity and pH in that order. Tick 30 appends
 * hardness, FE, CU, borate bead and SHOCK. Each scan replaces RawCounts before that tick's helpers
 * read it.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.WLSmeter.SpinDisks
{
    internal class Disk26744BIO : SpinDisk
    {
        public override void runTestSeries(int tick, List<TestResult> results)
        {
            if (tick == 0)
            {
                //spin to 5000
                Meter.set_spin_speed(5000);
            }
            else if (9 == tick)
            {
                //decel to 300
                Meter.set_spin_speed(300);
            }
            else if (15 == tick)
            {
                RawCounts = Meter.run_scan();
                var ph = new TestResult();                
                var pHconstants = new Dictionary<int, double[]>(4){
                    {40, new[]{6.22949,4.83038,-4.00490,1.34407}},
                    {80, new[]{6.28081,2.92390,-1.15137,0.19121}},
                    {120, new[]{6.23477,3.23593,-1.78586,0.46703}},
                    {200, new[]{6.29424,2.80984,-1.49190,0.41843}}
                };

                // runpHavgTest below needs alk.value, so alkalinity must be computed first; this
                // call passes an extra trailing 0.
                var alk = runALKTest(4, 11, new[] { -44.179 , 403.75998 , -435.83857 , 276.62664 }, 0);
                results.Add(runBIGTest(2, 11, new[] { -54.1129810662, 510.8065195049, -963.1149142844, 855.493753729 }));
                results.Add(alk);
                results.Add(runpHavgTest(1, 11, pHconstants, alk.value, 0));
                
            }
            else if (30 == tick)
            {
                RawCounts = Meter.run_scan();                
                // The borate result is computed first but appended after CU, so the list order is
                // unchanged.
                var boratebeadTest =  runBORBeadTest(9, 11, new[] { -10.994, 32.138, 6.39450 });                
                var phconstantsObj = new Dictionary<int,double[]>(5);
                results.Add(runHARDCOTest(7, 11, new[] { -10.243, 354.03, -307.03, 202.8 })); 
                results.Add(runFETest(8, 11, new[] { -0.02386, 2.481, 0.19 }));
                results.Add(runCUTest(3, 11, new[] { 0, 8.633, -0.42380 }));
                results.Add(boratebeadTest);
                results.Add(runSHOCKTest(6, 11, new[] { 0.00000000, 100.921778433 }));
                
                // The spin stops only after every result from the last scan has been added.
                Meter.set_spin_speed(0);
            }
        }       
    }
}
