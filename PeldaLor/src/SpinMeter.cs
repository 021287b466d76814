using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Threading;
using PeldaLor.Devices.WLSmeter.SpinDisks;

namespace PeldaLor
{
	/// <summary>
	/// class SpinMeter drives devices based on the WaterLink Spin meter.
	/// Methods:
	/// connectMeter           connects the software to the NORRIMEX device
	/// disconnectMeter        
	/// initalizeMeter         Does the actual work of connecting to the device
	/// BeginWaterTest         runs the test series of the selected disc
	/// </summary>
	/// <example>
	/// SpinMeter device = new SpinMeter("directory_where_the_WLSDLL_normally_is", "url_of_base_station");
	/// device.BeginWaterTest(0, 0);
	/// </example>
	public class SpinMeter : PeldaLor.DeviceAPI.AllaTecMeter, IDisposable
	{
		public const int NORRIMEX_ERR_TEST_IN_PROGRESS = -501;
		public const int NORRIMEX_ERR_BAD_DISC_NUM = -502;
		public const int NORRIMEX_ERR_BAD_SERIES = -503;
		public const int NORRIMEX_ERR_NO_DEVICE_OR_NO_NORRIMEX = -999;
		public const int NORRIMEX_ERR_LID_OPEN = -1;
		/// <summary>
		/// The codes that updateTestStatus switches on. NORRIMEX_CALLBACK_TEST_STEP falls through
		/// to default and is ignored.
		/// </summary>
		public const int NORRIMEX_CALLBACK_TEST_DONE = 0;
		public const int NORRIMEX_CALLBACK_TEST_STEP = 1;
		public const int NORRIMEX_CALLBACK_TEST_PROG = 2;
		public const int NORRIMEX_CALLBACK_BL_PROG = 3;
		public const int NORRIMEX_CALLBACK_BL_DONE = 4;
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

		private StringBuilder logBuffer = new StringBuilder();

		/// <summary>
		/// This is static and shared by all meters. It is written from updateTestStatus on whatever
		/// thread the DLL calls back on.
		/// </summary>
		public static int progress = 0;
		/// <summary>
		/// results is static, so all meters share one list and each constructor replaces it. It is
		/// written both by the completed test worker and by updateTestStatus from the DLL's
		/// callback.
		/// </summary>
		[MarshalAs(UnmanagedType.LPArray, SizeConst = 4)]
		private static List<DeviceAPI.TestResult> results;

		/// <summary>
		/// Path to the DLLs and some other stuff.
		/// </summary>
		private string ModuleDir;
		private SpinDisk CurrentDisk { get; set; }
		private BackgroundWorker testSeriesWorker, firmwareUpdateWorker;
		private int mesurementCount;

		/// <summary>
		/// This callback is defined in the NORRIMEX dll it gets called every time a test
		/// function is performed and updates the software progress bar for tests
		/// </summary>
		private NORRIMEXCallback callback = updateTestStatus;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="directory">The name of the directory where the WaterLink .dlls live.</param>
		/// <param name="url">The url of the base station. (Not used)</param>
		public SpinMeter(string directory, string url)
		{
			ModuleDir = directory;
			// SpinDisk.Meter is static, so the most recently constructed meter is the one every
			// disc definition and the test worker talk to.
			SpinDisk.Meter = this;
			testSeriesWorker = new BackgroundWorker();
			testSeriesWorker.WorkerReportsProgress = true;
			testSeriesWorker.DoWork += testSeriesWorker_DoWork;
			testSeriesWorker.ProgressChanged += testSeriesWorker_ProgressChanged;
			testSeriesWorker.RunWorkerCompleted += testSeriesWorker_RunWorkerCompleted;


			firmwareUpdateWorker = new BackgroundWorker();
			firmwareUpdateWorker.WorkerReportsProgress = true;
			firmwareUpdateWorker.DoWork += firmwareUpdateWorker_DoWork;
			firmwareUpdateWorker.ProgressChanged += firmwareUpdateWorker_ProgressChanged;
			firmwareUpdateWorker.RunWorkerCompleted += firmwareUpdateWorker_RunWorkerCompleted;

			// The device is initialised before the callback is set and before the hardware is
			// searched for. connectMeter registers the same callback again.
			norrimex_initDevice();
			// The delegate comes from the callback field, so it stays reachable as long as this
			// meter does. The DLL keeps only a raw function pointer, and a delegate created inline
			// here could be collected while the DLL still calls it.
			norrimex_setCallBackFunc(callback);
			connectMeter();
			ReagentTypes = new List<DeviceAPI.APIOption>();
			SampleTypes = new List<DeviceAPI.APIOption>();


			/*All metadata for the discs the meter currently supports lives here.*/
			Disc x = new Disc();
			/* 101 SERIES Cl/Br DISK INFO */
			x.name = "101 Series Cl/Br Disk";
			x.value = 0;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk101();
			ReagentTypes.Add(x);
			/* 101 SERIES Cl/Br DISK INFO */



			/* 102 SERIES Cl/Br DISK INFO */
			x = new Disc();
			x.name = "102 Series Cl/Br Disk";
			x.value = 1;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk102();
			ReagentTypes.Add(x);
			/* 102 SERIES Cl/Br DISK INFO */



			/* 103 SERIES Cl/Br DISK INFO */
			x = new Disc();
			x.name = "103 Series Cl/Br Disk";
			x.value = 2;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk_103();
			ReagentTypes.Add(x);
			/* 103 SERIES Cl/Br DISK INFO */

			/* 104 SERIES Cl/Br DISK INFO */
			x = new Disc();
			x.name = "104 Series Cl/Br Disk";
			x.value = 3;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk104();
			ReagentTypes.Add(x);
			/* 104 SERIES Cl/Br DISK INFO */


			/* 201 SERIES Cl/Br DISK INFO */
			x = new Disc();
			x.name = "201 Series Cl/Br + Phosphate Disk";
			x.value = 4;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk201();
			ReagentTypes.Add(x);
			/* 201 SERIES Cl/Br DISK INFO */



			/* 202 SERIES Cl/Br DISK INFO */
			x = new Disc();
			x.name = "202 Series Cl/Br + Phosphate Disk";
			x.value = 5;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk202();
			ReagentTypes.Add(x);
			/* 202 SERIES Cl/Br DISK INFO */



			/* 203 SERIES Cl/Br DISK INFO */
			x = new Disc();
			x.name = "203 Series Cl/Br + Phosphate Disk";
			x.value = 6;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk203();
			ReagentTypes.Add(x);
			/* 203 SERIES Cl/Br DISK INFO */

			/* 204 SERIES Cl/Br DISK INFO */
			x = new Disc();
			x.name = "204 Series Cl/Br Disk";
			x.value = 7;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk204();
			ReagentTypes.Add(x);
			/* 204 SERIES Cl/Br DISK INFO */



			/* 301 SERIES Cl/Br DISK INFO */
			x = new Disc();
			x.name = "301 Series Cl/Br + Borate Disk";
			x.value = 8;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk301();
			ReagentTypes.Add(x);
			/* 301 SERIES Cl/Br DISK INFO */



			/* 302 SERIES Cl/Br DISK INFO */
			x = new Disc();
			x.name = "302 Series Cl/Br + Borate Disk";
			x.value = 9;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk302();
			ReagentTypes.Add(x);
			/* 302 SERIES Cl/Br DISK INFO */

			/* 303 SERIES Cl/Br DISK INFO */
			x = new Disc();
			x.name = "303 Series Cl/Br Disk";
			x.value = 10;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk_303();
			ReagentTypes.Add(x);
			/* 303 SERIES Cl/Br DISK INFO */

			/* 304 SERIES Cl/Br DISK INFO */
			x = new Disc();
			x.name = "304 Series Cl/Br Disk";
			x.value = 11;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk304();
			ReagentTypes.Add(x);



			/* 401 SERIES Bg + Borate DISK INFO */
			x = new Disc();
			x.name = "401 Series Bg + Borate Disk";
			x.value = 12;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "biguanide", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk401();
			ReagentTypes.Add(x);
			/* 401 SERIES Bg + Borate DISK INFO */



			/* 402 SERIES Bg + Borate DISK INFO */
			x = new Disc();
			x.name = "402 Series Bg + Borate Disk";
			x.value = 13;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "biguanide", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk402();
			ReagentTypes.Add(x);
			/* 402 SERIES Bg + Borate DISK INFO */



			/* 501 SERIES 3-Way DISK INFO */
			x = new Disc();
			x.name = "501 Series 3-Way Disk";
			x.value = 14;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk501();
			ReagentTypes.Add(x);
			/* 501 SERIES 3-Way DISK INFO */

			/* 503 SERIES 3-Way DISK INFO */
			x = new Disc();
			x.name = "503 Series 3-Way Disk";
			x.value = 15;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk503();
			ReagentTypes.Add(x);
			/* 503 SERIES 3-Way DISK INFO */

			/* 601 SERIES 3-Way DISK INFO */
			x = new Disc();
			x.name = "601 Series 3-Way Disk";
			x.value = 16;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk601();
			ReagentTypes.Add(x);



			/* 603 SERIES 3-Way DISK INFO */
			x = new Disc();
			x.name = "603 Series 3-Way Disk";
			x.value = 17;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "allatec", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk603();
			ReagentTypes.Add(x);
			/* 603 SERIES 3-Way DISK INFO */


			/* ???-QC-3500 QC DISK INFO */
			x = new Disc();
			x.name = "501 QC 3500 RPM";
			x.value = 18;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "internalrd", true }, { "internalqc", true } };
			x.DiscDefenition = new Disk501QC3500();
			ReagentTypes.Add(x);
			/* ???-QC-3500 QC DISK INFO */


			/* ???-QC-2250 QC DISK INFO */
			x = new Disc();
			x.name = "501 QC 2250 RPM";
			x.value = 19;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "internalrd", true }, { "internalqc", true } };
			x.DiscDefenition = new Disk501QC2250();
			ReagentTypes.Add(x);
			/* ???-QC-2250 QC DISK INFO */


			/* BIO 26722BIO DISK INFO */
			x = new Disc();
			x.name = "26722BIO Series Halogen (CL/BR)";
			x.value = 20;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "smartlab", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk26722BIO();
			ReagentTypes.Add(x);
			/* BIO 26722BIO DISK INFO */


			/* BIO 26724BIO DISK INFO */
			x = new Disc();
			x.name = "26724BIO Biguanide Disk";
			x.value = 21;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "biguanide", true }, { "smartlab", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk26724BIO();
			ReagentTypes.Add(x);
			/* BIO 26724BIO DISK INFO */


			/* BIO 26723BIO DISK INFO */
			x = new Disc();
			x.name = "26723BIO Series Halogen (CL/BR) Disk II";
			x.value = 22;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "smartlab", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk26723BIO();
			ReagentTypes.Add(x);
			/* BIO 26723BIO DISK INFO */


			/* BIO 26725BIO DISK INFO */
			x = new Disc();
			x.name = "26725BIO Biguanide Disk II";
			x.value = 23;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "biguanide", true }, { "smartlab", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk26725BIO();
			ReagentTypes.Add(x);
			/* BIO 26725BIO DISK INFO */


			/* BIO 26742BIO DISK INFO */
			x = new Disc();
			x.name = "26742BIO Series Halogen (CL/BR) Disk III";
			x.value = 24;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "bromine", true }, { "smartlab", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk26742BIO();
			ReagentTypes.Add(x);
			/* BIO 26742BIO DISK INFO */


			/* BIO 26744BIO DISK INFO */
			x = new Disc();
			x.name = "26744BIO Biguanide Disk III";
			x.value = 25;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "biguanide", true }, { "smartlab", true }, { "internalrd", true } };
			x.DiscDefenition = new Disk26744BIO();
			ReagentTypes.Add(x);
			/* BIO 26744BIO DISK INFO */

			/* D101 SERIES DISK INFO */
			x = new Disc();
			x.name = "D101 Series Disk";
			x.value = 26;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "drinkingwater", true }, { "domwat", true }, { "internalrd", true } };
			x.DiscDefenition = new DISC_D101();
			ReagentTypes.Add(x);
			/* D101 SERIES DISK INFO */

			/* D201 SERIES DISK INFO */
			x = new Disc();
			x.name = "D201 Series Disk";
			x.value = 27;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "drinkingwater", true }, { "domwat", true }, { "internalrd", true } };
			x.DiscDefenition = new DISC_D201();
			ReagentTypes.Add(x);
			/* D201 SERIES DISK INFO */


			/* CAL CHECK DISK INFO */
			x = new Disc();
			x.name = "Meter Check Disk";
			x.value = 28;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "biguanide", true }, { "allatec", true }, { "smartlab", true }, { "internalrd", true } };
			x.DiscDefenition = new DiskCalCheck();
			ReagentTypes.Add(x);
			/* CAL CHECK DISK INFO */


			/* AQUARIUM TEST */
			x = new Disc();
			x.name = "Q101 Series Aquarium Disk";
			x.value = 29;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "aquarium", true }, { "internalrd", true } };
			x.DiscDefenition = new DiscQ101();
			ReagentTypes.Add(x);
			/* AQUARIUM TEST */

			x = new Disc();
			x.name = "Aquarium Demo Disk";
			x.value = 30;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "aquarium", true }, { "internalrd", true } };
			x.DiscDefenition = new DiscAquariumDemo();
			ReagentTypes.Add(x);

			x = new Disc();
			x.name = "R&D absorbance only variable duration disc";
			x.value = 31;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "internalrd", true }, { "variable", true } };
			x.DiscDefenition = new DiskRDabs();
			ReagentTypes.Add(x);

			x = new Disc();
			x.name = "R&D absorbance only 2: Electric Boogaloo";
			x.value = 32;
			x.tags = new Dictionary<string, bool>() { { "disc", true }, { "internalrd", true }, { "variable", true } };
			x.DiscDefenition = new DiskRDabs2();
			ReagentTypes.Add(x);

			ReagentTypes.Add(new Disc() { name = "Urea Demo Disc", value = 33, tags = new Dictionary<string, bool>() { { "disc", true }, { "pool", true }, { "spa", true }, { "chlorine", true }, { "internalrd", true } }, DiscDefenition = new DiscUreaDemo() });



			// Sample values are not in list order: Bromine is 2 and Salt is 1. The sample number
			// given to BeginWaterTest goes to SpinDisk.CurrentSample as is, with no lookup in this
			// list.
			Sample sample = new Sample();
			sample.name = "Chlorine";
			sample.value = 0;
			sample.tags = new Dictionary<string, bool>() { { "sanitizer", true }, { "pool", true }, { "spa", true }, { "internalrd", true }, { "chlorine", true } };
			SampleTypes.Add(sample);

			sample = new Sample();
			sample.name = "Bromine";
			sample.value = 2;
			sample.tags = new Dictionary<string, bool>() { { "sanitizer", true }, { "pool", true }, { "spa", true }, { "internalrd", true }, { "chlorine", true } };
			SampleTypes.Add(sample);


			sample = new Sample();
			sample.name = "Salt";
			sample.value = 1;
			sample.tags = new Dictionary<string, bool>() { { "sanitizer", true }, { "pool", true }, { "spa", true }, { "internalrd", true }, { "chlorine", true } };
			SampleTypes.Add(sample);

			sample = new Sample();
			sample.name = "Biguanide";
			sample.value = 3;
			sample.tags = new Dictionary<string, bool>() { { "sanitizer", true }, { "pool", true }, { "spa", true }, { "internalrd", true }, { "biguanide", true } };
			SampleTypes.Add(sample);

			sample = new Sample();
			sample.name = "Aquarium";
			sample.value = 4;
			sample.tags = new Dictionary<string, bool>() { { "aquarium", true }, { "internalrd", true } };
			SampleTypes.Add(sample);

			sample = new Sample();
			sample.name = "abs 30 seconds";
			sample.value = 5;
			sample.tags = new Dictionary<string, bool>() { { "internalrd", true }, { "variable", true } };
			SampleTypes.Add(sample);

			sample = new Sample();
			sample.name = "abs 1 minute";
			sample.value = 6;
			sample.tags = new Dictionary<string, bool>() { { "internalrd", true }, { "variable", true } };
			SampleTypes.Add(sample);

			sample = new Sample();
			sample.name = "abs 2 minute";
			sample.value = 7;
			sample.tags = new Dictionary<string, bool>() { { "internalrd", true }, { "variable", true } };
			SampleTypes.Add(sample);

			sample = new Sample();
			sample.name = "abs 3 minute";
			sample.value = 8;
			sample.tags = new Dictionary<string, bool>() { { "internalrd", true }, { "variable", true } };
			SampleTypes.Add(sample);

			sample = new Sample();
			sample.name = "Drinking Water";
			sample.value = 9;
			sample.tags = new Dictionary<string, bool>() { { "internalrd", true } };
			SampleTypes.Add(sample);



			info.Progress = 0;
			info.Busy = false;
			results = new List<DeviceAPI.TestResult>();
		}


		public override DeviceAPI.DeviceInfo GetInfo()
		{
			info.Connected = GetConnectionState();
			info.FirmwareVersion = norrimex_rptFWVersion();
			info.SeriealNumber = "meter 123";
			info.SupportedReagentTypes = ReagentTypes;
			info.SupportedSampleTypes = SampleTypes;
			// Bit 0x04 of Switches sets Error to NORRIMEX_ERR_LID_OPEN. GetInfo never clears it.
			// Only BeginWaterTest resets Error to 0, and GetResults returns null while it is
			// non-zero.
			if ((norrimex_getStatusStruct().Switches & 0x04) != 0)
			{
				info.Error = NORRIMEX_ERR_LID_OPEN;
			}
			return info;
		}

		public override List<DeviceAPI.TestResult> GetResults()
		{
			return info.Busy || info.Error != 0 ? null : results;

		}


		public string GetLog()
		{
			return logBuffer.ToString();
		}



		public override void BeginWaterTest(int sample, int reagent, int use = 0)
		{
			initalizeLog();
			results.Clear();
			// Busy is set before the worker starts, so GetResults returns null from here until the
			// completion handler clears it.
			info.Busy = true;
			info.Error = 0;
			// The reagent argument is a position in ReagentTypes, the list that GetInfo reports as
			// SupportedReagentTypes, not a Disc value. An index past the end throws
			// ArgumentOutOfRangeException.
			beginNORRIMEXTest(sample, (ReagentTypes[reagent] as Disc).DiscDefenition);
		}

		public static TDLLStatusData norrimex_getStatusStruct()
		{
			// Each call marshals a new copy of the status, and its fields do not change after the
			// call.
			return (TDLLStatusData)Marshal.PtrToStructure(norrimex_getMotorData(), typeof(TDLLStatusData));
		}

		public void testSeriesWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// This local list is separate from the static field. It reaches the field through
			// e.Result in testSeriesWorker_RunWorkerCompleted.
			List<DeviceAPI.TestResult> results = new List<DeviceAPI.TestResult>();

			TDLLStatusData Status;
			// The status is reread, with no sleep between reads, until bit 0x04 clears; only then
			// does the first step start.
			do
			{
				Status = norrimex_getStatusStruct();
			} while ((Status.Switches & 0x04) != 0);

			// Each step takes at least two seconds. A step that finishes in 600 ms is followed by
			// a 1400 ms sleep, and a step longer than 2000 ms gets no sleep.
			int minMiliseconds = 2000;
			for (int step = 0; step < ((SpinDisk)e.Argument).length; ++step)
			{
				// In this method the flag is set only by the catch below, so a failed step still
				// reports progress and waits out its two seconds before the loop ends.
				if (e.Cancel)
					break;
				int st = Environment.TickCount;
				Status = norrimex_getStatusStruct();
				// If bit 0x04 is set during a series, -11 is reported and the loop ends. The motor
				// is stopped after the loop.
				if ((Status.Switches & 0x04) != 0)
				{
					e.Cancel = true;
					ReportErrorCallback(-11);


					break;
				}
				try
				{
					((SpinDisk)e.Argument).runTestSeries(step, results);
				}
				catch (Exception)
				{
					// Any exception from a step stops the motor and ends the series. The exception
					// itself is not passed on.
					SpinDisk.Meter.set_spin_speed(0);
					e.Cancel = true;
				}
				// This runs on the worker thread, not through ReportProgress. The percent is taken
				// before the step counts as done: with length 4 the steps report 0, 25, 50 and 75,
				// never 100.
				ReportProgressCallback(step * 100 / ((SpinDisk)e.Argument).length);
				// TickCount is a wrapping int. The subtraction still gives the right elapsed time
				// across a wrap, because C# arithmetic is unchecked by default.
				int elapsedMiliseconds = Environment.TickCount - st;
				if (elapsedMiliseconds < minMiliseconds) 
					Thread.Sleep(minMiliseconds - elapsedMiliseconds);
			}
			// This runs on every exit from the loop, so the motor is stopped after success, cancel
			// and error alike.
			SpinDisk.Meter.set_spin_speed(0);
			e.Result = results;
		}

		private void testSeriesWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			ReportProgressCallback(e.ProgressPercentage);

		}

		private void testSeriesWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Reading e.Result when e.Cancelled is true throws InvalidOperationException, so the
			// worker's list is only read in the else branch. Code 42 is reported for every
			// cancellation, even after -11 has already been reported for the same run.
			if (e.Cancelled)
			{
				ReportErrorCallback(42);
			}
			else
			{
				results = (List<DeviceAPI.TestResult>)e.Result;
				foreach (DeviceAPI.TestResult result in results)
					result.value = Math.Round(result.value, result.decimals);
				ReportresultsCallback(results);
			}
			// Busy is cleared only after ReportresultsCallback returns, so a handler that calls
			// GetResults from inside that callback still gets null.
			info.Busy = false;

		}

		/// <summary>
		/// Check for ability and if ability exists..
		/// Run the firmware update public function as BACKGROUND PROCESS.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void firmwareUpdateWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// Versions compare as plain integers. A bootload starts only when the bootloader
			// reports a higher number than the running firmware.
			if (norrimex_rptBootloadVersion() > norrimex_rptFWVersion())
			{
				norrimex_startBootload();
				e.Result = 1;
			}
			else
				e.Result = 0;
		}

		private void firmwareUpdateWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{

		}

		private void firmwareUpdateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			reportFirmwareUpdateresultCallback((int)e.Result);
		}

		/// <summary>
		/// Static method to relay statys info from the unmanaged meter.
		/// </summary>
		/// <param name="cbCode">Relay code.</param>
		/// <param name="cbVal">data to relay.</param>
		public static void updateTestStatus(int cbCode, int cbVal)
		{
			switch (cbCode)
			{
				case NORRIMEX_CALLBACK_TEST_DONE:
					if (cbVal == DO_ADC_RESULT_GOOD)
					{
						// The results are marshalled from the DLL's buffer into a managed copy.
						TTestResults testResults = (TTestResults)Marshal.PtrToStructure(norrimex_reportTestResults(), typeof(TTestResults));
						foreach (Tresults r in testResults.results)
						{
							// Entries with a null or empty name are skipped.
							if (r.name != null && string.Empty != Convert.ToString(r.name))
							{
								NORRIMEXResult result = new NORRIMEXResult(r);
								// This appends to the static list without clearing it. Only
								// BeginWaterTest and beginNORRIMEXTest clear it.
								results.Add(result);
							}
						}
						ReportresultsCallback(results);
					}
					else
						ReportErrorCallback(cbVal);
					break;
				case NORRIMEX_CALLBACK_TEST_PROG:
					// Integer division drops the fraction, so 4550 becomes 45, not rounded.
					progress = cbVal / 100;
					ReportProgressCallback(progress);
					break;
				case NORRIMEX_CALLBACK_BL_PROG:
					progress = cbVal;
					ReportProgressCallback(progress);
					break;
				case NORRIMEX_CALLBACK_BL_DONE:
					reportFirmwareUpdateresultCallback(cbVal);
					break;
				default:
					break;
			}
		}


		/// <summary>
		/// Testing method to update the firmware on the device.
		/// </summary>
		public override void beginFirmwareUpdate()
		{
			firmwareUpdateWorker.RunWorkerAsync();
		}

		public void beginNORRIMEXTest(int SampleType, SpinDisk DiscType)
		{
			results.Clear();
			// CurrentSample is static and read by the disc definitions. It is set before the
			// worker starts, so the whole series sees it.
			SpinDisk.CurrentSample = SampleType;

			// RunWorkerAsync throws InvalidOperationException while a previous series is still
			// running. By then BeginWaterTest has already cleared results and set Busy.
			testSeriesWorker.RunWorkerAsync(DiscType);
		}

		/// <summary>
		/// Connects the C# code to the NORRIMEX device.
		/// </summary>
		/// <returns></returns>
		public override int connectMeter()
		{
			// Returns -2 when no hardware is found, -1 when the callback cannot be set and 0 on
			// success. The hardware check runs first.
			if (norrimex_findNorrimex() != 0) return -2;
			if (norrimex_setCallBackFunc(callback) != 0) return -1;
			return 0;
		}

		public bool GetConnectionState()
		{
			// A non-zero speed counts as connected without probing again. Otherwise norrimex_findNorrimex
			// decides.
			if (0 < norrimex_rptSpeed())
				return true;
			if (norrimex_findNorrimex() == 0)
				return true;
			return false;
		}

		public override void disconnectMeter()
		{
			norrimex_destroyDevice();
		}

		/// <summary>
		/// Initialized the NORRIMEX device.
		/// </summary>
		/// <returns></returns>
		public int initalizeMeter()
		{
			norrimex_initDevice();
			norrimex_setCallBackFunc(callback);

			return connectMeter();

		}

		/// <summary>
		/// Sets the spin speed
		/// </summary>
		/// <param name="speed"></param>

		public void set_spin_speed(int speed)
		{
			// A speed of zero goes to norrimex_stop rather than norrimex_spin(0).
			if (speed == 0)
				norrimex_stop();
			else
				norrimex_spin(speed);
		}

		/// <summary>
		/// Takes a scan of all wells with the LEDs on and returns the readings per wavelength
		/// </summary>
		/// <returns>Dictionary{int, Dictionary{int, int}} the readings at 428, 525, 568, 635 for wells 1 to 12</returns>
		public Dictionary<int, Dictionary<int, int>> run_scan()
		{
			// The capacity is 4, one entry per wavelength.
			Dictionary<int, Dictionary<int, int>> dark_readings = new Dictionary<int, Dictionary<int, int>>(4);

			/* NORRIMEX Variables */
			WellExplodedArray wellData;
			wellData = new WellExplodedArray();
			/* End of NORRIMEX Variables */

			norrimex_setLEDs(0x0f);
			// Up to five attempts are made. The loop predecrements, so retries goes 4, 3, 2, 1, 0
			// and stops after the fifth. Each attempt sleeps one second and re-reads the well
			// data, so only the last attempt's data is kept.
			int retries = 5;
			int result;
			do
			{
				result = norrimex_fullSingle();
				Thread.Sleep(1000);

				wellData = (WellExplodedArray)Marshal.PtrToStructure(norrimex_getWellData(), typeof(WellExplodedArray));
			} while ((--retries) > 0 && result != 0);

			// The LEDs are switched off whether or not a reading succeeded.
			norrimex_setLEDs(0);

			if (result == 0)
			{
				// good reading, place in expected place
				dark_readings.Add(428, new Dictionary<int, int>(12));
				dark_readings[428].Add(1, wellData.wells[0]);
				dark_readings[428].Add(2, wellData.wells[1]);
				dark_readings[428].Add(3, wellData.wells[2]);
				dark_readings[428].Add(4, wellData.wells[3]);
				dark_readings[428].Add(5, wellData.wells[4]);
				dark_readings[428].Add(6, wellData.wells[5]);
				dark_readings[428].Add(7, wellData.wells[6]);
				dark_readings[428].Add(8, wellData.wells[7]);
				dark_readings[428].Add(9, wellData.wells[8]);
				dark_readings[428].Add(10, wellData.wells[9]);
				dark_readings[428].Add(11, wellData.wells[10]);
				dark_readings[428].Add(12, wellData.wells[11]);

				dark_readings.Add(525, new Dictionary<int, int>(12));
				dark_readings[525].Add(1, wellData.wells[12]);
				dark_readings[525].Add(2, wellData.wells[13]);
				dark_readings[525].Add(3, wellData.wells[14]);
				dark_readings[525].Add(4, wellData.wells[15]);
				dark_readings[525].Add(5, wellData.wells[16]);
				dark_readings[525].Add(6, wellData.wells[17]);
				dark_readings[525].Add(7, wellData.wells[18]);
				dark_readings[525].Add(8, wellData.wells[19]);
				dark_readings[525].Add(9, wellData.wells[20]);
				dark_readings[525].Add(10, wellData.wells[21]);
				dark_readings[525].Add(11, wellData.wells[22]);
				dark_readings[525].Add(12, wellData.wells[23]);

				dark_readings.Add(568, new Dictionary<int, int>(12));
				dark_readings[568].Add(1, wellData.wells[24]);
				dark_readings[568].Add(2, wellData.wells[25]);
				dark_readings[568].Add(3, wellData.wells[26]);
				dark_readings[568].Add(4, wellData.wells[27]);
				dark_readings[568].Add(5, wellData.wells[28]);
				dark_readings[568].Add(6, wellData.wells[29]);
				dark_readings[568].Add(7, wellData.wells[30]);
				dark_readings[568].Add(8, wellData.wells[31]);
				dark_readings[568].Add(9, wellData.wells[32]);
				dark_readings[568].Add(10, wellData.wells[33]);
				dark_readings[568].Add(11, wellData.wells[34]);
				dark_readings[568].Add(12, wellData.wells[35]);

				dark_readings.Add(635, new Dictionary<int, int>(12));
				dark_readings[635].Add(1, wellData.wells[36]);
				dark_readings[635].Add(2, wellData.wells[37]);
				dark_readings[635].Add(3, wellData.wells[38]);
				dark_readings[635].Add(4, wellData.wells[39]);
				dark_readings[635].Add(5, wellData.wells[40]);
				dark_readings[635].Add(6, wellData.wells[41]);
				dark_readings[635].Add(7, wellData.wells[42]);
				dark_readings[635].Add(8, wellData.wells[43]);
				dark_readings[635].Add(9, wellData.wells[44]);
				dark_readings[635].Add(10, wellData.wells[45]);
				dark_readings[635].Add(11, wellData.wells[46]);
				dark_readings[635].Add(12, wellData.wells[47]);
			}
			else
			{
				/* bad reading, kill motor, report error */
				norrimex_stop();
				ReportErrorCallback(result);
			}


			TDefaultBlanks defaultBlanks = (TDefaultBlanks)Marshal.PtrToStructure(norrimex_getDefaultBlanks(), typeof(TDefaultBlanks));
			// Substitution only runs on a good reading and when all four default blanks exceed
			// 1000. Example: a led428 blank of 2000 gives a threshold of 1700, so a well 11 count
			// of 1500 with well 12 at 150 becomes 2000.
			if (result == 0 && defaultBlanks.led428 > 1000 && defaultBlanks.led525 > 1000 && defaultBlanks.led568 > 1000 && defaultBlanks.led635 > 1000)
			{
				// if well 12 is above 100 and well 11 is below 85% of the default blank, replace well 11 with the default blank
				if (dark_readings[428][12] > 100 && dark_readings[428][11] < 0.85 * defaultBlanks.led428)
				{
					dark_readings[428][11] = defaultBlanks.led428;
				}

				if (dark_readings[525][12] > 100 && dark_readings[525][11] < 0.85 * defaultBlanks.led525)
				{
					dark_readings[525][11] = defaultBlanks.led525;
				}

				if (dark_readings[568][12] > 100 && dark_readings[568][11] < 0.85 * defaultBlanks.led568)
				{
					dark_readings[568][11] = defaultBlanks.led568;
				}

				if (dark_readings[635][12] > 100 && dark_readings[635][11] < 0.85 * defaultBlanks.led635)
				{
					dark_readings[635][11] = defaultBlanks.led635;
				}
			}

			// logBuffer starts empty and initalizeLog, which BeginWaterTest calls, starts it again.
			// The counter starts at 1 there and counts scans since that call.
			write_log(String.Format("Mensurment,{0},Raw Counts", mesurementCount));
			write_log(String.Format("Wavelength,Well 1,Well 2,Well 3,Well 4, Well 5, Well 6, Well 7, Well 8, Well 9, Well 10, Well 11, Well 12"));
			mesurementCount++;

			StringBuilder line = new StringBuilder();

			foreach (KeyValuePair<int, Dictionary<int, int>> wavelength in dark_readings)
			{
				line.Append(String.Format("{0}, ", wavelength.Key));
				// Wells are keyed 1 to 12, so they are read by key in that order rather than by
				// enumeration.
				for (int well = 1; well <= wavelength.Value.Count; well++)
					line.Append(String.Format("{0}, ", wavelength.Value[well]));
				// write_log appends another newline, so each scan's block ends with a blank line.
				line.Append("\n");
			}
			write_log(line.ToString());

			return dark_readings;
		}




		public void write_log(string log)
		{
			logBuffer.Append(log);
			logBuffer.Append("\n");
		}

		public void initalizeLog()
		{
			// This is called at the start of each test and discards the previous log.
			logBuffer = new StringBuilder();
			mesurementCount = 1;
		}

		public void add_result(string _name, float _value, string _units, string _range, float _decimals)
		{
			// Convert.ToInt32 rounds a float to the nearest integer, with halves going to even, so
			// 2.5 decimals becomes 2. Convert.ToDecimal keeps at most seven significant digits of
			// a float.
			results.Add(new DeviceAPI.TestResult { name = _name, value = decimal.Round(Convert.ToDecimal(_value), Convert.ToInt32(_decimals)), units = _units, range = _range, decimals = Convert.ToInt32(_decimals) });
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		void Dispose(bool disposing)
		{
			// Clean up any resources.
			norrimex_destroyDevice();
		}

		public override bool NeedsUpdate()
		{
			// This is the same comparison the firmware worker makes before starting a bootload.
			return (norrimex_rptBootloadVersion() > norrimex_rptFWVersion());
		}

		// WLSDLL.dll bindings.
		// Methods that link to the equivalent prototypes in the WaterLink API.
		#region DLL bindings
		/// <summary>
		/// The callback should be a public static method with the following signature:
		/// 0 - "GetTestResults"
		/// 2 - "GetTestProgress"
		/// 3 - "GetSpinSpeed"
		/// 4 - "GetFirmwareUpdateResult";
		/// access_modifier static void YourStaticMethodName(int code, int data)
		/// {
		/// // do something
		/// }
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate void NORRIMEXCallback(int cbCode, int cbVal);

		/* Called to perform initial software startup */
		[DllImport("libs\\WLSDLL.dll")]
		static extern int norrimex_initDevice();

		/* Called to perform final software shutdown */
		[DllImport("libs\\WLSDLL.dll")]
		static extern int norrimex_destroyDevice();

		/* Called to verify hardware presence */
		[DllImport("libs\\WLSDLL.dll")]
		static extern int norrimex_findNorrimex();

		/* Called to retreive the current firmware version */
		[DllImport("libs\\WLSDLL.dll")]
		static extern int norrimex_rptFWVersion();

		/* Called to start a requested test sequence */
		[DllImport("libs\\WLSDLL.dll")]
		static extern int norrimex_startTestSequence(TDiscNums DiscType, TTestSanitizers SampleType);

		/* May be called to cancel the current test sequence */
		[DllImport("libs\\WLSDLL.dll")]
		static extern int norrimex_cancelTestSequence();

		/* Called to establish the callback function to use for tracking progress */
		[DllImport("libs\\WLSDLL.dll")]
		static extern int norrimex_setCallBackFunc(NORRIMEXCallback TwlsCallBack);

		/* Called by softwre to fill calling process' data list with test results */
		[DllImport("libs\\WLSDLL.dll")]
		static extern IntPtr norrimex_reportTestResults();

		/* Spin the centrifuge to speed */
		[DllImport("libs\\WLSDLL.dll")]
		static extern int norrimex_spin(Int32 speed);

		/* Stop the centrifuge  */
		[DllImport("libs\\WLSDLL.dll")]
		static extern int norrimex_stop();

		/* Get the current speed in rotions per minute (RPM) from the instrument */
		[DllImport("libs\\WLSDLL.dll")]
		static extern int norrimex_rptSpeed();

		/* Turn LED on or off */
		[DllImport("libs\\WLSDLL.dll")]
		static extern int norrimex_setLEDs(Int32 leds);

		/* Acquire a 12 position image stream */
		[DllImport("libs\\WLSDLL.dll")]
		static extern int norrimex_fullSingle();

		[DllImport("libs\\WLSDLL.dll")]
		static extern IntPtr norrimex_getWellData();

		/* Start firmware update */
		[DllImport("libs\\WLSDLL.dll")]
		static extern int norrimex_startBootload();

		/* Get the version that the bootloader code thinks we are running */
		[DllImport("libs\\WLSDLL.dll")]
		static extern int norrimex_rptBootloadVersion();

		[DllImport("libs\\WLSDLL.dll")]
		static extern IntPtr norrimex_getMotorData();
		
		[DllImport("libs\\WLSDLL.dll")]
		static extern IntPtr norrimex_getEEPROMData();
		
        [DllImport("libs\\WLSDLL.dll")]
        static extern IntPtr norrimex_getDefaultBlanks();
        #endregion
    }
}
