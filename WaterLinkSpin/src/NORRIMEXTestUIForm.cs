/*
 * Runs a meter test session in a Windows Forms window: it finds a meter, lets the user pick a
 * sample type and a reagent disc, starts the test, passes the results on through IOBundle and then
 * ends the process. On load it starts ConnectMeterWorker, which polls two device types in the
 * background; its completion handler stores the meter, fills both combo boxes from the meter's
 * info, restores the saved defaults, and then either starts a firmware update or moves to Ready.
 * Control visibility is driven by one static setControls delegate taking a UIState, always called
 * through Invoke. Meter progress, results and errors come back through static callbacks on
 * AllaTecMeter, which the constructor points at this form. A separate update path reads a version
 * list, stores the installer path in Settings.UpdateFrom, downloads the installer and launches it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;

using PeldaLor;
using PeldaLor.DeviceAPI;
using PeldaLor.Devices.SpinTouchMeter;
using WaterLink_Spin.Properties;

namespace WaterLink_Spin {
	public class NORRIMEXTestUIForm: Form {
		/// <summary>
		/// Each value selects one layout in setControlsMethed: which of start button, update panel,
		/// progress bar and status label are visible, and whether the combo boxes are enabled.
		/// </summary>
		public enum UIState {
			CheckingUpdates,
			Updating,
			FirmwareUpdate,
			Connecting,
			Waiting,
			Ready,
			Running,
		}
		/// <summary>
		/// Lets a caller read the window handle as an int through the get_handle field.
		/// </summary>
		public delegate int get_handle_delegate(NORRIMEXTestUIForm self);
		public AllaTecMeter meter {get; set;}
		public IOBundle api {get; set;}
		delegate void updateProgressDelegate(NORRIMEXTestUIForm self, int progress);
		public delegate void setControlesDelegate(NORRIMEXTestUIForm self, UIState state);
		private delegate void closeWindowDelegate(NORRIMEXTestUIForm self);

		/// <summary>
		/// Set from meter.GetInfo().Connected once connection finishes; Ready shows the start
		/// button only when this is true and both combo boxes have a selection.
		/// </summary>
		private bool meterReady;
		private bool isUpdateready;

		public get_handle_delegate get_handle = new get_handle_delegate(get_handle_method);
		/// <summary>
		/// Static, so one delegate serves every instance; calling it through this.Invoke runs it on
		/// the form's UI thread, which lets background code such as ConnectMeterWorker_DoWork
		/// change controls.
		/// </summary>
		static public setControlesDelegate setControls = new setControlesDelegate(setControlsMethed);
		private updateProgressDelegate updateprogress = new updateProgressDelegate(updateProgressmethod);
		private closeWindowDelegate closeWindow = new closeWindowDelegate(closeWndowMethod);
		public NORRIMEXTestUIForm() {
			InitializeComponent();
			// versionCode is lower-cased, so "SmartLab" also matches; any other code keeps the
			// colors set in InitializeComponent.
			switch(Settings.Default.versionCode.ToLower()) {
				case "smartlab":
					logoBox.Image = new Bitmap(Resources.SmartLab_Logo);
					this.BackColor = Color.FromArgb(57, 68, 121);
					this.ForeColor = Color.Black;
					sanitizerComboBox.ForeColor = Color.Black;
					discComboBox.ForeColor = Color.Black;
					banerpanel.BackColor = Color.White;
					settingsButton.BackgroundImage = new Bitmap(Resources.settings_gear_solid_gray);
					break;
			}

			// These callbacks are static on AllaTecMeter, so the form constructed most recently
			// receives every meter report.
			AllaTecMeter.ReportProgressCallback = reportProgress;
			AllaTecMeter.ReportresultsCallback = reportResults;
			AllaTecMeter.ReportErrorCallback = reportError;
			AllaTecMeter.reportFirmwareUpdateresultCallback = reportBootLoadresult;
			// When the setting is false the title bar has no control box.
			this.ControlBox = Settings.Default.Controls;
		}
		static public void setControlsMethed(NORRIMEXTestUIForm self, UIState state) {
			switch(state) {
				case UIState.CheckingUpdates:
					self.startTestButton.Visible = false;
					self.updateControlPanel.Visible = false;
					self.progressBar1.Visible = false;
					self.meterStatusLabel.Visible = true;
					self.meterStatusLabel.Text = "Checking for updates.";
					self.discComboBox.Enabled = false;
					self.sanitizerComboBox.Enabled = false;
				break;
				case UIState.Updating:
					self.startTestButton.Visible = false;
					self.updateControlPanel.Visible = true;
					self.progressBar1.Visible = false;
					self.meterStatusLabel.Visible = false;
					self.discComboBox.Enabled = false;
					self.sanitizerComboBox.Enabled = false;
				break;
				case UIState.FirmwareUpdate:
					self.startTestButton.Visible = false;
					self.updateControlPanel.Visible = false;
					self.progressBar1.Visible = true;
					self.meterStatusLabel.Visible = true;
					self.meterStatusLabel.Text = "Updating meter Firmware. Do not disconnect your meter.";
					self.discComboBox.Enabled = false;
					self.sanitizerComboBox.Enabled = false;
				break;
				case UIState.Connecting:
					self.startTestButton.Visible = false;
					self.updateControlPanel.Visible = false;
					self.progressBar1.Visible = false;
					self.meterStatusLabel.Visible = true;
					self.meterStatusLabel.Text = "Connecting to meter.";
					// While connecting, the user can already choose unless the matching Lock
					// setting pins that box.
					self.discComboBox.Enabled = !Settings.Default.LockDisc;
					self.sanitizerComboBox.Enabled = !Settings.Default.LockSample;
				break;
				case UIState.Waiting:
					self.startTestButton.Visible = false;
					self.updateControlPanel.Visible = false;
					self.progressBar1.Visible = false;
					self.meterStatusLabel.Visible = false;
					self.meterStatusLabel.Text = "";
					self.discComboBox.Enabled = !Settings.Default.LockDisc;
					self.sanitizerComboBox.Enabled = !Settings.Default.LockSample;
				break;
				// Ready is the only conditional state: with a sample, a disc and a connected meter
				// it shows the start button or starts the test; otherwise it falls back to the
				// Waiting layout.
				case UIState.Ready:
					if(self.discComboBox.SelectedItem != null
					   && self.sanitizerComboBox.SelectedItem != null
					   && self.meterReady) {
						self.updateControlPanel.Visible = false;
						self.progressBar1.Visible = false;
						self.meterStatusLabel.Visible = false;
						self.meterStatusLabel.Text = "";
						self.discComboBox.Enabled = !Settings.Default.LockDisc;
						self.sanitizerComboBox.Enabled = !Settings.Default.LockSample;

						// With both locks set the user has nothing to choose, so the test starts
						// on its own. With only LockDisc set, the disc box is disabled, the sample
						// box stays enabled and the start button shows.
						if(Settings.Default.LockDisc && Settings.Default.LockSample) {
							self.startTestButton.Visible = false;
							// Runs on the UI thread through Invoke, so the window does not respond
							// during this second.
							System.Threading.Thread.Sleep(1000);
							self.doTest();
						}
						else
							self.startTestButton.Visible = true;
					}
					else {
						self.startTestButton.Visible = false;
						self.updateControlPanel.Visible = false;
						self.progressBar1.Visible = false;
						self.meterStatusLabel.Visible = false;
						self.meterStatusLabel.Text = "";
						self.discComboBox.Enabled = !Settings.Default.LockDisc;
						self.sanitizerComboBox.Enabled = !Settings.Default.LockSample;
					}
				break;
				case UIState.Running:
					self.startTestButton.Visible = false;
					self.updateControlPanel.Visible = false;
					self.progressBar1.Visible = true;
					self.meterStatusLabel.Visible = false;
					self.meterStatusLabel.Text = "";
					self.sanitizerComboBox.Enabled = false;
					self.discComboBox.Enabled = false;
				break;
			}
		}
		static private int get_handle_method(NORRIMEXTestUIForm self) {
			// Handle is an IntPtr; the cast keeps only an int.
			return (int)self.Handle;
		}
		/// <summary>
		/// Items added here are removed whenever filterDiscs rebuilds the list.
		/// </summary>
		public void add_disc(APIOption disc) {
			this.discComboBox.Items.Add(disc);
		}
		/// <summary>
		/// Items added here are removed whenever filterSampleTypes rebuilds the list.
		/// </summary>
		public void add_series(APIOption series) {
			this.sanitizerComboBox.Items.Add(series);
		}
		private void testUIForm_Load(object sender, EventArgs e) {
			this.Invoke(setControls, this, UIState.Waiting);
			System.Reflection.Assembly CurrentAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			System.Version CurrentVersion = CurrentAssembly.GetName().Version;
			this.Text = string.Format("{0}.{1}", CurrentVersion.Major, CurrentVersion.Minor);

			Settings.Default.UpdateFrom = string.Empty;
			Settings.Default.Save();
			isUpdateready = true;
			this.Invoke(setControls, new object[] { this, UIState.Connecting });
			ConnectMeterWorker.RunWorkerAsync(this);
		}
		/// <summary>
		/// Needs an APIOption selected in both boxes, or the casts below give null; Ready only
		/// shows the button or calls this when both SelectedItem values are non-null.
		/// </summary>
		private void doTest() {
			this.startTestButton.Visible = false;
			this.sanitizerComboBox.Enabled = false;
			this.discComboBox.Enabled = false;

			// The chosen texts are saved so the next ConnectMeterWorker_RunWorkerCompleted can
			// restore them as defaults.
			Settings.Default.DefaultSpinDisc = discComboBox.Text;
			Settings.Default.DefaultSanitizer = sanitizerComboBox.Text;
			Settings.Default.Save();

			progressBar1.Visible = true;
			progressBar1.Maximum = 100;
			meter.BeginWaterTest((sanitizerComboBox.SelectedItem as APIOption).value, (discComboBox.SelectedItem as APIOption).value, 0);
		}
		private void startTestButton_Click(object sender, EventArgs e) {
			this.doTest();
		}
		/// <summary>
		/// Re-checks Ready, which starts the test at once when both Lock settings are on.
		/// </summary>
		private void discComboBox_SelectedIndexChanged(object sender, EventArgs e) {
			this.Invoke(setControls, this, UIState.Ready);
		}
		private void NORRIMEXTestUIForm_FormClosing(object sender, FormClosingEventArgs e) {
		}

		private void exitButton_Click(object sender, EventArgs e) {
			this.Close();
		}

		private void settingsButton_Click(object sender, EventArgs e) {
			new ProgramSettingsForm().ShowDialog();
		}

		private void button1_Click(object sender, EventArgs e) {
			this.Close();
		}

		/// <summary>
		/// Deletes any earlier WLCupdate.exe first so the file in CommonAppDataPath comes from this
		/// download.
		/// </summary>
		private void downloadUpdateWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
			try {
				if(System.IO.File.Exists(System.IO.Path.Combine(Application.CommonAppDataPath, "WLCupdate.exe")))
					System.IO.File.Delete(System.IO.Path.Combine(Application.CommonAppDataPath, "WLCupdate.exe"));
				using(WebClient wc = new WebClient()) {
					// The address is URL and UpdateFrom joined by a slash: URL "A" and UpdateFrom
					// "B/c.exe" give "A/B/c.exe".
					string updateFileurl = string.Format("{0}/{1}", Settings.Default.URL, Settings.Default.UpdateFrom);
					wc.DownloadFile(new Uri(updateFileurl), System.IO.Path.Combine(Application.CommonAppDataPath, "WLCupdate.exe"));
				}
				// UpdateFrom is cleared only after a successful download; on failure the message
				// box shows and RunWorkerCompleted still runs.
				Settings.Default.UpdateFrom = String.Empty;
				Settings.Default.Save();
			}
			catch(Exception) {
				MessageBox.Show(string.Format(Resources.DownloadFailure, string.Format("<a href={0}>{1}</a>", "https://www.meterapp.example/Downloads/Application", "www.meterapp.example")));
			}
		}

		private void checkUpdateWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
			try {
				string url = Settings.Default.URL + "/Meter/MeterSoftwareVersion";
				var httpWebrequest = System.Net.WebRequest.Create(url);
				var httpResponse = httpWebrequest.GetResponse();
				var stream = httpResponse.GetResponseStream();
				Dictionary<string, VersionBundle> VersionsList;
				using(var sr = new System.IO.StreamReader(stream)) {
					var javaScriptSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
					VersionsList = javaScriptSerializer.Deserialize<Dictionary<string, VersionBundle>>(sr.ReadToEnd());
				}
				var latestVersion = VersionsList[Settings.Default.versionCode];
				System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
				if(version < System.Version.Parse(latestVersion.version))
					e.Result = latestVersion.path;
				else
					e.Result = string.Empty;
			}
			catch(Exception) {
				e.Result = string.Empty;
				(new UpdateError()).ShowDialog();
			}
		}

		/// <summary>
		/// Empty result means no update, so connection begins; a path shows the install and ignore
		/// buttons.
		/// </summary>
		private void checkUpdateWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) {
			Settings.Default.UpdateFrom = (e.Result as string);
			Settings.Default.Save();
			isUpdateready = true;
			if(string.Empty == (e.Result as string)) {
				this.Invoke(setControls, this, UIState.Connecting);
				ConnectMeterWorker.RunWorkerAsync(this);
			}
			else {
				this.Invoke(setControls, this, UIState.Updating);
			}
		}

		/// <summary>
		/// The panel is hidden so neither button can be pressed again during the download.
		/// </summary>
		private void installUpdateButton_Click(object sender, EventArgs e) {
			downloadUpdateWorker.RunWorkerAsync(this);
			updateControlPanel.Visible = false;
		}

		/// <summary>
		/// UpdateFrom keeps the pending path in settings; only connection continues.
		/// </summary>
		private void ignoreUpdateButton_Click(object sender, EventArgs e) {
			this.Invoke(setControls, this, UIState.Connecting);
			ConnectMeterWorker.RunWorkerAsync(this);
		}

		/// <summary>
		/// Launches the downloaded file through updateProcess, whose Verb is "runas", and closes
		/// the form; if the file is missing or launch fails, DownloadErrorForm is shown and the
		/// form stays open.
		/// </summary>
		private void downloadUpdateWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) {
			try {
				updateProcess.StartInfo.FileName = System.IO.Path.Combine(Application.CommonAppDataPath, "WLCupdate.exe");
				updateProcess.Start();
				this.Close();
			}
			catch(Exception) {
				(new DownloadErrorForm()).ShowDialog();
			}
		}

		private void logoBox_Click(object sender, EventArgs e) {

		}

		/// <summary>
		/// Discs are refiltered first, which clears the disc selection, so this Ready call keeps
		/// the start button hidden until a disc is picked.
		/// </summary>
		private void sanitizerComboBox_SelectedIndexChanged(object sender, EventArgs e) {
			filterDiscs();
			this.Invoke(setControls, this, UIState.Ready);
		}
		/// <summary>
		/// The match on versionCode is case-sensitive here, unlike the constructor. Codes not
		/// listed, including "smartlab", use the "sanitizer" tag; "domwat" maps to "drinkingwater".
		/// </summary>
		private void filterSampleTypes() {
			string tagFilter;
			switch(Settings.Default.versionCode) {
				case "aquarium":
					tagFilter = "aquarium";
					break;
				case "internalrd":
					tagFilter = "internalrd";
					break;
				case "domwat":
					tagFilter = "drinkingwater";
					break;
				default:
					tagFilter = "sanitizer";
					break;
			}
			// Only sample types whose tags contain tagFilter are kept.
			this.sanitizerComboBox.Items.Clear();
			foreach(APIOption opt in this.meter.GetInfo().SupportedSampleTypes) {
				if(opt.tags.ContainsKey(tagFilter))
					this.sanitizerComboBox.Items.Add(opt);
			}
		}
		/// <summary>
		/// The first matching tag of the selected sample wins, checked in the order chlorine,
		/// biguanide, aquarium, drinkingwater, variable; with none it stays "disc". A sample tagged
		/// sanitizer and chlorine under versionCode "SmartLab" keeps reagents tagged both
		/// "chlorine" and "smartlab".
		/// </summary>
		private void filterDiscs() {
			string SampleTag = "disc";
			if(this.sanitizerComboBox.SelectedItem != null) {
				if((this.sanitizerComboBox.SelectedItem as APIOption).tags.ContainsKey("chlorine"))
					SampleTag = "chlorine";
				else if((this.sanitizerComboBox.SelectedItem as APIOption).tags.ContainsKey("biguanide"))
					SampleTag = "biguanide";
				else if((this.sanitizerComboBox.SelectedItem as APIOption).tags.ContainsKey("aquarium"))
					SampleTag = "aquarium";
				else if((this.sanitizerComboBox.SelectedItem as APIOption).tags.ContainsKey("drinkingwater"))
					SampleTag = "drinkingwater";
				else if((this.sanitizerComboBox.SelectedItem as APIOption).tags.ContainsKey("variable"))
					SampleTag = "variable";
				
				// Clearing Text and Items also drops the old disc selection.
				this.discComboBox.Text = string.Empty;
				this.discComboBox.Items.Clear();
				foreach(APIOption opt in meter.GetInfo().SupportedReagentTypes) {
					if(opt.tags.ContainsKey(SampleTag) && opt.tags.ContainsKey(Settings.Default.versionCode.ToLower()))
						this.discComboBox.Items.Add(opt);
				}
			}
			else {
				this.discComboBox.Text = string.Empty;
				this.discComboBox.Items.Clear();
			}
		}
		/// <summary>
		/// Resets the bar, copies each result field into an APITestReslut, sends the list through
		/// api and then ends the whole process with code 0.
		/// </summary>
		public void reportResults(List<TestResult> results) {
			this.Invoke(updateprogress, this, 0);
			List<APITestReslut> resultInfo = new List<APITestReslut>();
			foreach(TestResult i in results) {
				resultInfo.Add(new APITestReslut() {name = i.name, value = i.value, units = i.units, decimals = i.decimals, range = i.range});
			}

			api.sendData(resultInfo);
			Environment.Exit(0);
		}
		public void reportProgress(int progress) {
			this.Invoke(updateprogress, this, progress);
		}

		/// <summary>
		/// Maps known meter codes to messages; any other code shows as "Error Code: n". ShowDialog
		/// blocks until the user dismisses it.
		/// </summary>
		public void reportError(int errorCode) {
			var _errorForm = new ErrorMessage();
			switch(errorCode) {
				case 2001:
					_errorForm.SetContent("The test was canceled. If this problem persists, please contact technical support.");
					break;
				case 2002:
					_errorForm.SetContent("This test was canceled because the meter lid is open. Ensure the lid is closed before testing again.");
					break;
				case 2003:
					_errorForm.SetContent("This test was canceled because the motor stopped. If this problem persists, please contact support.");
					break;
				case 2004:
					_errorForm.SetContent("There was an issue resolving test results from the meter. If this problem persists, please contact technical support.");
					break;
				case 2005:
					_errorForm.SetContent("The test was canceled. There is no disk in the meter. Please fill the disk, place it in the meter, and place the disk cover on it before testing again.");
					break;
				case 2006:
					_errorForm.SetContent("The test was canceled. No disk was detected. Please fill a disk, place it within the meter, and place the disk cover on it before testing again.");
					break;
				case 2007:
					_errorForm.SetContent("The test was canceled. No disk cover was detected. Please place the disk cover on the disk before testing again.");
					break;
					case 2008:
					_errorForm.SetContent("WARNING: A previously used disk was detected within the meter. Results will reflect this disk.");
					break;
				case 2009:
					_errorForm.SetContent("WARNING: The Meter Check Disk was detected within the meter.Results will reflect this disk.");
					break;
				default:
					_errorForm.SetContent(string.Format("Error Code: {0}", errorCode));
					break;
			}

			_errorForm.ShowDialog();
			// Ready comes after the dialog, as with LockDisc and LockSample it starts the next test.
			this.Invoke(setControls, this, UIState.Ready);
		}
		/// <summary>
		/// Any result code returns the form to Ready.
		/// </summary>
		public void reportBootLoadresult(int resultCode) {
			this.Invoke(setControls, this, UIState.Ready);
		}
		/// <summary>
		/// Values under 100 are shown with the status label visible; 100 or more clamp the bar to
		/// 100 and hide the label, so 140 shows as 100.
		/// </summary>
		static private void updateProgressmethod(NORRIMEXTestUIForm self, int progress) {
			if(100 > progress) {
				self.progressBar1.Value = progress;
				self.meterStatusLabel.Visible = true;
			}
			else {
				self.progressBar1.Value = 100;
				self.meterStatusLabel.Visible = false;
			}
		}
		/// <summary>
		/// Exits the process instead of only closing the form.
		/// </summary>
		static private void closeWndowMethod(NORRIMEXTestUIForm self) {
			Environment.Exit(0);
		}

		/// <summary>
		/// Both device types are created and retried every 100 ms for as long as neither reports
		/// Connected. If both connect, SpinTouchDevice is preferred.
		/// </summary>
		private void ConnectMeterWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
			this.Invoke(setControls, e.Argument as NORRIMEXTestUIForm, UIState.Connecting);
			SpinMeter meter = new SpinMeter("libs", "http://{0}/wlc/localspin/");
			SpinTouchDevice spinTouch = new SpinTouchDevice();
			while(!spinTouch.GetInfo().Connected && !meter.GetInfo().Connected) {
				System.Threading.Thread.Sleep(100);
				meter.connectMeter();
				spinTouch.connectMeter();
			}
			if(spinTouch.GetInfo().Connected)
				e.Result = spinTouch;
			else
				e.Result = meter;
		}

		/// <summary>
		/// e.Result is cast to AllaTecMeter, and api is built around it before any result can
		/// arrive.
		/// </summary>
		private void ConnectMeterWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) {
			this.meter = e.Result as AllaTecMeter;
			this.api = new IOBundle(this.meter);
			string sampleSelection;
			sampleSelection = Settings.Default.DefaultSanitizer.ToLower();
			// Sample types must be filled before FindString; FindString matches a case-insensitive
			// prefix and returns -1 when nothing matches, which leaves no selection.
			this.filterSampleTypes();
			// Setting SelectedIndex fires sanitizerComboBox_SelectedIndexChanged; meterReady is
			// still false here, so that Ready call cannot start a test yet.
			this.sanitizerComboBox.SelectedIndex = this.sanitizerComboBox.FindString(sampleSelection);
					this.filterDiscs();
			this.discComboBox.Text = Settings.Default.DefaultSpinDisc;
			this.meterReady = this.meter.GetInfo().Connected;


			// After the modal popup the firmware update starts, and reportBootLoadresult moves the
			// form to Ready when the meter reports back.
			if(Settings.Default.UpdateFirmware && this.meter.NeedsUpdate()) {
				this.Invoke(setControls, new object[] { this, NORRIMEXTestUIForm.UIState.FirmwareUpdate });
				UpdatePopup popup = new UpdatePopup();
				popup.ShowDialog();
				this.meter.beginFirmwareUpdate();
			}
			else
				this.Invoke(setControls, new object[] { this, NORRIMEXTestUIForm.UIState.Ready });

		}

		/// <summary>
		/// Holds designer components and is disposed with the form.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout and wires the event handlers for the buttons, both combo boxes, all
		/// three workers and the form's Load and FormClosing. The form is TopMost, hidden from the
		/// taskbar and fixed in size, and updateProcess runs with the "runas" verb.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NORRIMEXTestUIForm));
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.startTestButton = new System.Windows.Forms.Button();
			this.discComboBox = new System.Windows.Forms.ComboBox();
			this.sanitizerComboBox = new System.Windows.Forms.ComboBox();
			this.logoBox = new System.Windows.Forms.PictureBox();
			this.settingsButton = new System.Windows.Forms.Button();
			this.banerpanel = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.disclabel = new System.Windows.Forms.Label();
			this.sampleLabel = new System.Windows.Forms.Label();
			this.meterStatusLabel = new System.Windows.Forms.Label();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.updateControlPanel = new System.Windows.Forms.Panel();
			this.installUpdateButton = new System.Windows.Forms.Button();
			this.ignoreUpdateButton = new System.Windows.Forms.Button();
			this.firmwareUpdatePanel = new System.Windows.Forms.Panel();
			this.updateFirmwareLabel = new System.Windows.Forms.Label();
			this.downloadUpdateWorker = new System.ComponentModel.BackgroundWorker();
			this.checkUpdateWorker = new System.ComponentModel.BackgroundWorker();
			this.updateProcess = new System.Diagnostics.Process();
			this.ConnectMeterWorker = new System.ComponentModel.BackgroundWorker();
			((System.ComponentModel.ISupportInitialize)(this.logoBox)).BeginInit();
			this.banerpanel.SuspendLayout();
			this.panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.flowLayoutPanel1.SuspendLayout();
			this.updateControlPanel.SuspendLayout();
			this.firmwareUpdatePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			resources.ApplyResources(this.progressBar1, "progressBar1");
			this.progressBar1.Name = "progressBar1";
			// 
			// startTestButton
			// 
			this.startTestButton.BackColor = Color.FromArgb(0, 168, 255);
			resources.ApplyResources(this.startTestButton, "startTestButton");
			this.startTestButton.ForeColor = Color.White;
			this.startTestButton.Image = Resources.Test_Triangle;
			this.startTestButton.Name = "startTestButton";
			this.startTestButton.UseVisualStyleBackColor = false;
			this.startTestButton.Click += new System.EventHandler(this.startTestButton_Click);
			// 
			// discComboBox
			// 
			resources.ApplyResources(this.discComboBox, "discComboBox");
			this.discComboBox.ForeColor = Color.Black;
			this.discComboBox.FormattingEnabled = true;
			this.discComboBox.Name = "discComboBox";
			this.discComboBox.SelectedIndexChanged += new System.EventHandler(this.discComboBox_SelectedIndexChanged);
			// 
			// sanitizerComboBox
			// 
			resources.ApplyResources(this.sanitizerComboBox, "sanitizerComboBox");
			this.sanitizerComboBox.FormattingEnabled = true;
			this.sanitizerComboBox.Name = "sanitizerComboBox";
			this.sanitizerComboBox.SelectedIndexChanged += new System.EventHandler(this.sanitizerComboBox_SelectedIndexChanged);
			// 
			// logoBox
			// 
			this.logoBox.Image = Resources.WL_connect_app_logo_final_without_background_50;
			resources.ApplyResources(this.logoBox, "logoBox");
			this.logoBox.Name = "logoBox";
			this.logoBox.TabStop = false;
			this.logoBox.Click += new System.EventHandler(this.logoBox_Click);
			// 
			// settingsButton
			// 
			this.settingsButton.BackColor = Color.Transparent;
			resources.ApplyResources(this.settingsButton, "settingsButton");
			this.settingsButton.FlatAppearance.BorderSize = 0;
			this.settingsButton.ForeColor = Color.White;
			this.settingsButton.Name = "settingsButton";
			this.settingsButton.UseVisualStyleBackColor = false;
			this.settingsButton.Click += new System.EventHandler(this.settingsButton_Click);
			// 
			// banerpanel
			// 
			this.banerpanel.BackColor = Color.Transparent;
			this.banerpanel.Controls.Add(this.logoBox);
			this.banerpanel.Controls.Add(this.settingsButton);
			resources.ApplyResources(this.banerpanel, "banerpanel");
			this.banerpanel.Name = "banerpanel";
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.BackColor = Color.White;
			this.panel2.Name = "panel2";
			// 
			// panel3
			// 
			this.panel3.BackColor = Color.Transparent;
			this.panel3.Controls.Add(this.pictureBox2);
			this.panel3.Controls.Add(this.pictureBox1);
			this.panel3.Controls.Add(this.disclabel);
			this.panel3.Controls.Add(this.sampleLabel);
			this.panel3.Controls.Add(this.sanitizerComboBox);
			this.panel3.Controls.Add(this.discComboBox);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = Resources.Bucket;
			resources.ApplyResources(this.pictureBox2, "pictureBox2");
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.TabStop = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = Resources.SpinDisc;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// disclabel
			// 
			resources.ApplyResources(this.disclabel, "disclabel");
			this.disclabel.ForeColor = Color.White;
			this.disclabel.Name = "disclabel";
			// 
			// sampleLabel
			// 
			resources.ApplyResources(this.sampleLabel, "sampleLabel");
			this.sampleLabel.ForeColor = Color.White;
			this.sampleLabel.Name = "sampleLabel";
			// 
			// meterStatusLabel
			// 
			resources.ApplyResources(this.meterStatusLabel, "meterStatusLabel");
			this.meterStatusLabel.BackColor = Color.Transparent;
			this.meterStatusLabel.ForeColor = Color.White;
			this.meterStatusLabel.Name = "meterStatusLabel";
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Controls.Add(this.banerpanel);
			this.flowLayoutPanel1.Controls.Add(this.panel2);
			this.flowLayoutPanel1.Controls.Add(this.panel3);
			this.flowLayoutPanel1.Controls.Add(this.startTestButton);
			this.flowLayoutPanel1.Controls.Add(this.updateControlPanel);
			this.flowLayoutPanel1.Controls.Add(this.firmwareUpdatePanel);
			this.flowLayoutPanel1.Controls.Add(this.progressBar1);
			this.flowLayoutPanel1.Controls.Add(this.meterStatusLabel);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// updateControlPanel
			// 
			resources.ApplyResources(this.updateControlPanel, "updateControlPanel");
			this.updateControlPanel.Controls.Add(this.installUpdateButton);
			this.updateControlPanel.Controls.Add(this.ignoreUpdateButton);
			this.updateControlPanel.Name = "updateControlPanel";
			// 
			// installUpdateButton
			// 
			this.installUpdateButton.BackColor = Color.FromArgb(0, 168, 255);
			resources.ApplyResources(this.installUpdateButton, "installUpdateButton");
			this.installUpdateButton.ForeColor = Color.White;
			this.installUpdateButton.Name = "installUpdateButton";
			this.installUpdateButton.UseVisualStyleBackColor = false;
			this.installUpdateButton.Click += new System.EventHandler(this.installUpdateButton_Click);
			// 
			// ignoreUpdateButton
			// 
			this.ignoreUpdateButton.BackColor = Color.DarkRed;
			resources.ApplyResources(this.ignoreUpdateButton, "ignoreUpdateButton");
			this.ignoreUpdateButton.ForeColor = Color.White;
			this.ignoreUpdateButton.Name = "ignoreUpdateButton";
			this.ignoreUpdateButton.UseVisualStyleBackColor = false;
			this.ignoreUpdateButton.Click += new System.EventHandler(this.ignoreUpdateButton_Click);
			// 
			// firmwareUpdatePanel
			// 
			this.firmwareUpdatePanel.BackColor = Color.Chocolate;
			this.firmwareUpdatePanel.Controls.Add(this.updateFirmwareLabel);
			this.firmwareUpdatePanel.ForeColor = Color.White;
			resources.ApplyResources(this.firmwareUpdatePanel, "firmwareUpdatePanel");
			this.firmwareUpdatePanel.Name = "firmwareUpdatePanel";
			// 
			// updateFirmwareLabel
			// 
			resources.ApplyResources(this.updateFirmwareLabel, "updateFirmwareLabel");
			this.updateFirmwareLabel.ForeColor = Color.White;
			this.updateFirmwareLabel.Name = "updateFirmwareLabel";
			// 
			// downloadUpdateWorker
			// 
			this.downloadUpdateWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.downloadUpdateWorker_DoWork);
			this.downloadUpdateWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.downloadUpdateWorker_RunWorkerCompleted);
			// 
			// checkUpdateWorker
			// 
			this.checkUpdateWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.checkUpdateWorker_DoWork);
			this.checkUpdateWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.checkUpdateWorker_RunWorkerCompleted);
			// 
			// updateProcess
			// 
			this.updateProcess.StartInfo.Domain = "";
			this.updateProcess.StartInfo.FileName = "update.exe";
			this.updateProcess.StartInfo.LoadUserProfile = false;
			this.updateProcess.StartInfo.Password = null;
			this.updateProcess.StartInfo.StandardErrorEncoding = null;
			this.updateProcess.StartInfo.StandardOutputEncoding = null;
			this.updateProcess.StartInfo.UserName = "";
			this.updateProcess.StartInfo.Verb = "runas";
			this.updateProcess.SynchronizingObject = this;
			// 
			// ConnectMeterWorker
			// 
			this.ConnectMeterWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.ConnectMeterWorker_DoWork);
			this.ConnectMeterWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.ConnectMeterWorker_RunWorkerCompleted);
			// 
			// NORRIMEXTestUIForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = Color.FromArgb(38, 53, 82);
			this.Controls.Add(this.flowLayoutPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "NORRIMEXTestUIForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NORRIMEXTestUIForm_FormClosing);
			this.Load += new System.EventHandler(this.testUIForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.logoBox)).EndInit();
			this.banerpanel.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.updateControlPanel.ResumeLayout(false);
			this.firmwareUpdatePanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Button startTestButton;
		private System.Windows.Forms.ComboBox discComboBox;
		private System.Windows.Forms.ComboBox sanitizerComboBox;
		private System.Windows.Forms.PictureBox logoBox;
		private System.Windows.Forms.Button settingsButton;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel banerpanel;
		private System.Windows.Forms.Label sampleLabel;
		private System.Windows.Forms.Label disclabel;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label meterStatusLabel;
		private System.Windows.Forms.Panel updateControlPanel;
		private System.Windows.Forms.Button installUpdateButton;
		private System.Windows.Forms.Button ignoreUpdateButton;
		/// <summary>
		/// Each worker's DoWork runs on a background thread, and its RunWorkerCompleted continues
		/// the flow.
		/// </summary>
		private System.ComponentModel.BackgroundWorker downloadUpdateWorker;
		private System.ComponentModel.BackgroundWorker checkUpdateWorker;
		private System.Diagnostics.Process updateProcess;
		private System.Windows.Forms.Panel firmwareUpdatePanel;
		private System.Windows.Forms.Label updateFirmwareLabel;
		private System.ComponentModel.BackgroundWorker ConnectMeterWorker;
	}
}
