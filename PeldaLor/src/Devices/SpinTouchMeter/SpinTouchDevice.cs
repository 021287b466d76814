using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.SpinTouchMeter
{
    public class SpinTouchDevice : AllaTecMeter
    {
        #region DLL calls
        /// <summary>
        /// StdCall has to match the convention the DLL uses when it calls back. On x86 a mismatch
        /// leaves the stack unbalanced after every callback.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void NORRIMEXCallback(Int32 cbCode, Int32 cbVal);


        //Initialize the NORRIMEX device and search for inserted Spin Meter. Must be called before pressing the Spin Meter button wil light the device.
        [DllImport("libs\\STDLL.dll")]
        static extern int st_initDevice();

        //Stops the sxx thread and releases USB.
        [DllImport("libs\\STDLL.dll")]
        static extern int st_destroyDevice();

        //Searches for inserted tablet.Returns 0 for sucess,  < 0 for failure.Failure codes are as follows:
        //    -1:Unspecified failure.
        //    -2 : Insert the tablet.
        //    -3:Failed Descriptor check.
        //    -4 : Failed to register board with device.
        //    -5:Failed to get HID report version.
        //    -6 : Failed to clear support flags.
        //    -7 : Failed to set support flags.
        //    -8 : Failed to set EEPROM version.
        //    -9 : Failed to force Zero file and Spin Meter screen.
        //    -10 : Failed to set callback function pointer.
        //    -11 : NORRIMEX start test command failed.
        //    -12 : Failed to HID Read.
        //    -13 : Float calc failure.
        //    -14 : Failed to HID and then USB Read test.

        //    -16 : Failed to HID and then USB Read bootload because screen to show Meter was busy.
        [DllImport("libs\\STDLL.dll")]
        static extern int st_findNorrimex();

        //Returns Bootloader file version as string.Will fail if st_findNorrimex() has not been called first.
        [DllImport("libs\\STDLL.dll")]
        static extern int st_rptFWVersion();

        //    Executes a test sequence by trying 3 times to start the next function in a fail through sequnce.Sometimes the norrimex device is still calibrating when the test starts.Optimal test state is when they button is blinking but not bright on the NORRIMEX device.USB read failures sometimes occur when the Spin Meter is busy or about to close. This function defines the following return ints that are passed back through callback function.
        //   0: Good.
        //   1: Failure to ready spinner position.
        //   2: Number of retries to determine rotor position exceded.
        //   3:  Spinner encoder failed XOR compare.
        //   4:  Failure to calculate absorbance.
        //   5:  Measurement stopped.
        //   6:  Spinner did not get to Speed Lock.
        //   7:  Spinner position not Ready.
        //   8:  Bad or Corrupt data transfer.
        //   9:  Bad RS232 status.
        //   256: Optical force was above margin.    
        [DllImport("libs\\STDLL.dll")]
        static extern int st_startTestSequence(int DiscType, int SampleType);

        //   Highest available  cancel instruction. Always returns zero.
        [DllImport("libs\\STDLL.dll")]
        static extern int st_cancelTestSequence();

        //Sets callback function pointer in DLL.Callback functions defined as follows :
        //   NORRIMEX_CALLBACK_TEST - Test complete.
        //       VAL:
        //       0 = GOOD
        //       else = error code

        //   NORRIMEX_CALLBACK_STEP - Test phase increment.
        //       VAL: Increment of test ~0 - 11

        //   NORRIMEX_CALLBACK_PROG - Test progress value.
        //       VAL: Percentage of test complete estimation.

        //   NORRIMEX_CALLBACK_BL_PROG - Bootload progress value.
        //       VAL: Percentage of bootload progress estimation.

        //   NORRIMEX_CALLBACK_BL_DONE - Bootload updated.
        //       VAL:
        //       0 = Good
        //       else= bad
        [DllImport("libs\\STDLL.dll")]
        static extern int st_setCallBackFunc(NORRIMEXCallback TwlsCallBack);

        //Returns the seralize data claask in C# format. Note:If needed this function can be rewriteen with Int32 returned with serialize data size in bytes. Defines test results.If st_srtStructInitSendCallbackRecv returns anything but ST_RECV_GOOD( <Int32 Tresults.cresult> <UInt8 Tresults.testType> <Single Tresults.measValue> <UInt8 Tresults.red1> <UInt8 Tresults.red2> <UInt8 Tresults.blue1> <UInt8 Tresults.blue2> <UInt8 Tresults.green1> <UInt8 Tresults.green2> <UInt8 Tresults.tempK> <UInt8[2] Tresults.check> <UInt8[8] Tresults.filler>x6 )             
        [DllImport("libs\\STDLL.dll")]
        static extern IntPtr st_getTestData();

        //splash screen to comfirm NORRIMEX found (optional)
        [DllImport("libs\\STDLL.dll")]
        static extern int st_setSpashScreen();

        //   Software reboots NORRIMEX device. Necessary to update firmware without NORRIMEX app. Should be last call after all others complete.
        [DllImport("libs\\STDLL.dll")]
        static extern int st_reboot();

        [DllImport("libs\\STDLL.dll")]
        static extern int st_startBootload();

        [DllImport("libs\\STDLL.dll")]
        static extern int st_rptBootloadVersion();

        [DllImport("libs\\STDLL.dll")]
        static extern int st_updateZeroEEPROM();
        #endregion

        /// <summary>
        /// Kept in a field so the delegate stays reachable for the life of this object, because the
        /// DLL holds only a raw function pointer and a collected delegate would leave it dangling.
        /// It targets a static method because a field initializer cannot refer to instance members.
        /// </summary>
        private NORRIMEXCallback callback = new NORRIMEXCallback(updateTestStatus);

        /// <summary>
        /// Static, so it holds the last value from any instance. Test and bootload percentages
        /// overwrite each other here.
        /// </summary>
        public static int progress;

        /// <summary>
        /// Static and shared by every instance because the static callback fills it. Each
        /// constructor call swaps in a new list, and lists handed out earlier stop receiving
        /// results.
        /// </summary>
        static List<TestResult> results;

        /// <summary>
        /// Negative like the DLL's own failure codes (-1 to -16) but in a separate range, so the
        /// two sets cannot collide.
        /// </summary>
        public const int NORRIMEX_ERR_TEST_IN_PROGRESS = -501;
        public const int NORRIMEX_ERR_BAD_DISC_NUM = -502;
        public const int NORRIMEX_ERR_BAD_SERIES = -503;
        public const int NORRIMEX_ERR_NO_DEVICE_OR_NO_NORRIMEX = -999;
        /// <summary>
        /// Values of cbCode in updateTestStatus. TEST_STEP has no case there, so step increments
        /// are dropped.
        /// </summary>
        public const int NORRIMEX_CALLBACK_TEST_DONE = 0;
        public const int NORRIMEX_CALLBACK_TEST_STEP = 1;
        public const int NORRIMEX_CALLBACK_TEST_PROG = 2;
        public const int NORRIMEX_CALLBACK_BL_PROG = 3;
        public const int NORRIMEX_CALLBACK_BL_DONE = 4;
        /// <summary>
        /// Values of cbVal that arrive with TEST_DONE, matching the list above
        /// st_startTestSequence.
        /// </summary>
        public const int DO_ADC_RESULT_GOOD = 0;
        public const int DO_ADC_RESULT_CALC_FAIL = 1;
        public const int DO_ADC_RESULT_MAX_RETRIES = 2;
        public const int DO_ADC_RESULT_ROT_ENC_FAIL = 3;
        public const int DO_ADC_RESULT_CALC_ERR = 4;
        public const int DO_ADC_RESULT_STOPPED = 5;
        public const int DO_ADC_RESULT_NO_SPEED_LOCK = 6;
        public const int DO_ADC_RESULT_NOT_READY = 7;
        public const int DO_ADC_RESULT_BAD_XFER = 8;
        public const int DO_ADC_RESULT_BAD_STATUS = 9;
        public const int DO_ADC_RESULT_GOOD_OF = 256;

        /// <summary>
        /// Runs the bootload off the caller's thread. Its result goes through
        /// reportFirmwareUpdateresultCallback, the same callback BL_DONE uses.
        /// </summary>
        public BackgroundWorker firmwareUpdateWorker { get; set; }

        public SpinTouchDevice()
        {
            // Each value is the disc number handed to st_startTestSequence as DiscType. Values do
            // not follow list order (0, 1, 17, 25, 2, ...), so a position in this list is not a
            // disc number.
            ReagentTypes = new List<APIOption>
            {
                new APIOption
                {
                    name = "101 Series Cl/Br Disk",
                    value = 0,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to   
                    }
                },
                new APIOption
                {
                    name = "102 Series Cl/Br Disk",
                    value = 1,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to   
                    }
                },
                new APIOption
                {
                    name = "103 Series Cl/Br Disk",
                    value = 17,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to   
                    }
                },
                new APIOption
                {
                    name = "104 Series Cl/Br Disk",
                    value = 25,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to  
                    }
                },
                new APIOption
                {
                    name = "201 Series Cl/Br + Phosphate Disk",
                    value = 2,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to  
                    }
                },
                new APIOption
                {
                    name = "202 Series Cl/Br + Phosphate Disk",
                    value = 3,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to  
                    }
                },
                new APIOption
                {
                    name = "203 Series Cl/Br + Phosphate Disk",
                    value = 18,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to  
                    }
                },
                new APIOption
                {
                    name = "204 Series Cl/Br + Phosphate Disk",
                    value = 26,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to  
                    }
                },
                new APIOption
                {
                    name = "301 Series Cl/Br + Borate Disk",
                    value = 4,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to  
                    }
                },
                new APIOption
                {
                    name = "302 Series Cl/Br + Borate Disk",
                    value = 5,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to  
                    }
                },
                new APIOption
                {
                    name = "303 Series Cl/Br + Borate Disk",
                    value = 19,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to  
                    }
                },
                new APIOption
                {
                    name = "304 Series Cl/Br + Borate Disk",
                    value = 27,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to  
                    }
                },
                new APIOption
                {
                    name = "401 Series Bg + Borate Disk",
                    value = 6,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "biguanide", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to  
                    }
                },
                new APIOption
                {
                    name = "402 Series Bg + Borate Disk",
                    value = 7,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "biguanide", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to  
                    }
                },
                new APIOption
                {
                    name = "501 Series 3-Way Disk",
                    value = 8,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "3x3", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to  
                    }
                },
                new APIOption
                {
                    name = "503 Series 3-Way Disk",
                    value = 20,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "3x3", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to   
                    }
                },
                new APIOption
                {
                    name = "601 Series 3-Way Disk",
                    value = 9,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "3x3", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to  
                    }
                },
                new APIOption
                {
                    name = "603 Series 3-Way Disk",
                    value = 21,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "3x3", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true } //where server forwards test to  
                    }
                },
                new APIOption
                {
                    name = "Meter Check Disk",
                    value = 16,
                    tags = new Dictionary<string, bool>
                    {
                        { "disc", true }, //what meter handles samples and reagents
                        { "pool", true }, //type of sample
                        { "spa", true }, //type of sample
                        { "chlorine", true }, //what is being tested for
                        { "allatec", true }, //brandname
                        { "internalrd", true }, //where server forwards test to  
                        { "metercheck", true }
                    }
                },
            };

            // Each value is the SampleType for st_startTestSequence. Salt (1) is listed after
            // Bromine (2), so list order is not value order here either.
            SampleTypes = new List<APIOption>
            {
                new APIOption
                {
                    name = "Chlorine",
                    value = 0,
                    tags = new Dictionary<string, bool>
                    {
                        { "sanitizer", true }, //kind of sample
                        { "pool", true }, //kind of sample
                        { "spa", true }, //kind of sample
                        { "chlorine", true },
                        { "allatec", true },
                        { "internalrd", true }
                    }
                },
                new APIOption
                {
                    name = "Bromine",
                    value = 2,
                    tags = new Dictionary<string, bool>
                    {
                        { "sanitizer", true }, //kind of sample
                        { "pool", true }, //kind of sample
                        { "spa", true }, //kind of sample
                        { "chlorine", true },
                        { "allatec", true },
                        { "internalrd", true }
                    }
                },
                new APIOption
                {
                    name = "Salt",
                    value = 1,
                    tags = new Dictionary<string, bool>
                    {
                        { "sanitizer", true }, //kind of sample
                        { "pool", true }, //kind of sample
                        { "spa", true }, //kind of sample
                        { "chlorine", true },
                        { "allatec", true },
                        { "internalrd", true }
                    }
                },
                new APIOption
                {
                    name = "Biguanide",
                    value = 3,
                    tags = new Dictionary<string, bool>
                    {
                        { "sanitizer", true }, //kind of sample
                        { "pool", true }, //kind of sample
                        { "spa", true }, //kind of sample
                        { "biguanide", true },
                        { "allatec", true },
                        { "internalrd", true }
                    }
                },
                new APIOption
                {
                    name = "Treated",
                    value = 4,
                    tags = new Dictionary<string, bool>
                    {
                        { "sample", true }, //kind of sample
                        { "drinkingwater", true }, //kind of sample
                        { "domwat", true }, //kind of sample
                        { "internalrd", true }
                    }
                }
            };

            // Replaces the static list that every instance shares.
            results = new List<TestResult>();
            firmwareUpdateWorker = new BackgroundWorker();
            firmwareUpdateWorker.WorkerReportsProgress = true;
            firmwareUpdateWorker.DoWork += firmwareUpdateWorker_DoWork;
            firmwareUpdateWorker.RunWorkerCompleted += firmwareUpdateWorker_RunWorkerCompleted;

            // The DLL is initialised before the callback is set or the meter is searched for.
            // Return codes are not checked here; connectMeter registers the callback again and
            // does check.
            st_initDevice();
            st_setCallBackFunc(callback);
        }

        public static void updateTestStatus(Int32 cbCode, Int32 cbVal)
        {
            // Invoked by the DLL through the registered pointer. Codes without a case, such as
            // TEST_STEP, do nothing.
            switch (cbCode)
            {
                case NORRIMEX_CALLBACK_TEST_DONE:
                    // Only 0 counts as success. Every other value, 256 included, goes to the error
                    // callback.
                    if (cbVal == DO_ADC_RESULT_GOOD)
                    {
                        // Results are fetched only after a good TEST_DONE. The pointer from
                        // st_getTestData is read here, not freed.
                        TTest resultsBuffer = (TTest)Marshal.PtrToStructure(st_getTestData(), typeof(TTest));

                        byte[] buffer = resultsBuffer.buffer;

                        // Record i starts at 3 + 6*i: bytes +1 and +2 are the two bytes given to
                        // TouchResult, and bytes +3 to +6 are a float. For i = 0 that is bytes 4,
                        // 5 and 6..9; for i = 1 it is bytes 10, 11 and 12..15.
                        int indexMark = 3;
                        // The count is one byte (0 to 255) at offset 84. Thirteen records (i =
                        // 0..12) end at byte 81, and a fourteenth would cover 82..87, overlapping
                        // the count byte. Any count that needs bytes past the buffer length throws
                        // while reading.
                        int NumberOfResutls = buffer[84];

                        for (int i = 0; i < NumberOfResutls; i++)
                        {
                            // BitConverter reads the float in the host's byte order.
                            TouchResult tr = new TouchResult(buffer[indexMark + (i * 6) + 1],
                                buffer[indexMark + (i * 6) + 2],
                                BitConverter.ToSingle(buffer, indexMark + (i * 6) + 3));
                            results.Add(tr);
                        }

                        // Hands over the shared list itself, not a copy.
                        ReportresultsCallback(results);
                    }
                    else
                    {
                        ReportErrorCallback(cbVal);
                    }
                    break;
                // Test and bootload progress share one field and one callback, so a listener
                // cannot tell which it is seeing.
                case NORRIMEX_CALLBACK_TEST_PROG:
                    progress = cbVal;
                    ReportProgressCallback(progress);
                    break;
                case NORRIMEX_CALLBACK_BL_PROG:
                    progress = cbVal;
                    ReportProgressCallback(progress);
                    break;
                case NORRIMEX_CALLBACK_BL_DONE:
                    // Here 0 means the bootload went well. The worker's completion handler sends 1
                    // after running an update and 0 when none was needed, so the same value means
                    // different things by path.
                    reportFirmwareUpdateresultCallback(cbVal);
                    break;
            }
        }

        /// <summary>
        /// Clearing first empties any list a caller already holds from GetResults. The DLL takes
        /// disc type first, so reagent and sample swap places here. The start return code and use
        /// are not read, and failures arrive only through the callback.
        /// </summary>
        public override void BeginWaterTest(int sample, int reagent, int use = 0)
        {
            results.Clear();
            st_startTestSequence(reagent, sample);
        }

        /// <summary>
        /// Returns the live shared list, which later tests clear and refill.
        /// </summary>
        public override List<TestResult> GetResults()
        {
            return results;
        }

        public override DeviceInfo GetInfo()
        {
            // Has to run before st_rptFWVersion, which fails unless st_findNorrimex has been
            // called; GetConnectionState makes that call.
            info.Connected = GetConnectionState();
            info.FirmwareVersion = st_rptFWVersion();
            info.SeriealNumber = "meter 123";
            info.SupportedReagentTypes = ReagentTypes;
            info.SupportedSampleTypes = SampleTypes;
            return info;
        }

        public override int connectMeter()
        {
            // Any search failure maps to -2, whatever DLL code (-1 to -16) caused it.
            if (st_findNorrimex() != 0)
                return -2;



            //Set the callbacks
            if (st_setCallBackFunc(callback) != 0)
                return -1;


            // Its return code has no effect on the result.
            st_setSpashScreen();

            //Every potential setup failure would happen here so report it
            return 0;
        }

        public override void disconnectMeter()
        {
            // Reboot is sent while USB is still held. st_destroyDevice then stops the DLL thread
            // and releases USB.
            st_reboot();
            st_destroyDevice();
        }

        /// <summary>
        /// Probes the hardware on every call and, when the meter is found, shows the splash screen
        /// again. Each GetInfo therefore does both.
        /// </summary>
        public bool GetConnectionState()
        {
            if (st_findNorrimex() != 0)
            {
                return false;
            }
            else
            {
                st_setSpashScreen();
                return true;
            }
        }


        /// <summary>
        /// BackgroundWorker throws InvalidOperationException if a run is already in progress.
        /// DoWork does not read the argument passed here.
        /// </summary>
        public override void beginFirmwareUpdate()
        {
            firmwareUpdateWorker.RunWorkerAsync(this);
        }

        void firmwareUpdateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If DoWork threw, reading e.Result throws. Otherwise it is 1 when an update ran and 0
            // when none was needed.
            reportFirmwareUpdateresultCallback((int)e.Result);
        }

        void firmwareUpdateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Versions compare as plain ints. An update runs only when the bootload version is
            // strictly higher, so equal versions do nothing.
            if (st_rptBootloadVersion() > st_rptFWVersion())
            {
                // Order is bootload, zero EEPROM, then splash. Their return codes are not read, so
                // e.Result is 1 once these run, whatever they return.
                st_startBootload();
                st_updateZeroEEPROM();
                st_setSpashScreen();
                e.Result = 1;
            }
            else
                e.Result = 0;
        }

        public override bool NeedsUpdate()
        {
            // Same test the worker uses, without starting anything.
            return st_rptBootloadVersion() > st_rptFWVersion();
        }
    }
}
