/*
 * Runs NORRIMEXTestUIForm as the main window on an STA thread, with visual styles enabled.
 */
using System;
using System.Windows.Forms;

namespace WaterLink_Spin {
	static class Program {
		[STAThread]
		static void Main() {
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new NORRIMEXTestUIForm());
		}
	}
}
