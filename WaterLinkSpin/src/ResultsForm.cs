/*
 * Adds each result's ToDisplayString to a list box, in list order. OK, or Enter, closes the dialog
 * with DialogResult.OK.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WaterLink_Spin {
	/// <summary>
	/// Shows each result of a test, one a line, and closes with OK.
	/// </summary>
	public class ResultsForm: Form {
		private ListBox resultsListBox;
		private Button okButton;

		public ResultsForm(List<APITestReslut> results) {
			InitializeComponent();
			foreach(APITestReslut result in results)
				resultsListBox.Items.Add(result.ToDisplayString());
		}
		private void InitializeComponent() {
			this.resultsListBox = new ListBox();
			this.okButton = new Button();
			this.resultsListBox.Location = new Point(12, 12);
			this.resultsListBox.Size = new Size(336, 260);
			this.resultsListBox.BackColor = Color.White;
			this.okButton.Location = new Point(273, 280);
			this.okButton.Size = new Size(75, 28);
			this.okButton.Text = "OK";
			this.okButton.BackColor = Color.FromArgb(0, 168, 255);
			this.okButton.ForeColor = Color.White;
			this.okButton.DialogResult = DialogResult.OK;
			this.AcceptButton = this.okButton;
			this.BackColor = Color.FromArgb(38, 53, 82);
			this.ClientSize = new Size(360, 320);
			this.Controls.Add(this.resultsListBox);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowIcon = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Results";
			this.TopMost = true;
		}
	}
}
