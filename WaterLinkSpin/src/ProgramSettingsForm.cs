/*
 * Shows the shared Settings.Default instance in a property grid, which edits it in place. Save
 * writes the edits. Cancel reloads the stored values, because the live instance already holds the
 * edits.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WaterLink_Spin.Properties;

namespace WaterLink_Spin {
	/// <summary>
	/// Edits Settings.Default; Save writes the settings, Cancel drops the edits.
	/// </summary>
	public class ProgramSettingsForm: Form {
		private PropertyGrid settingsGrid;
		private Button saveButton;
		private Button cancelButton;

		public ProgramSettingsForm() {
			InitializeComponent();
			settingsGrid.SelectedObject = Settings.Default;
		}
		private void saveButton_Click(object sender, EventArgs e) {
			Settings.Default.Save();
			this.Close();
		}
		private void cancelButton_Click(object sender, EventArgs e) {
			Settings.Default.Reload();
			this.Close();
		}
		private void InitializeComponent() {
			this.settingsGrid = new PropertyGrid();
			this.saveButton = new Button();
			this.cancelButton = new Button();
			this.settingsGrid.Location = new Point(12, 12);
			this.settingsGrid.Size = new Size(376, 400);
			this.settingsGrid.ToolbarVisible = false;
			this.saveButton.Location = new Point(232, 420);
			this.saveButton.Size = new Size(75, 28);
			this.saveButton.Text = "Save";
			this.saveButton.Click += new EventHandler(this.saveButton_Click);
			this.cancelButton.Location = new Point(313, 420);
			this.cancelButton.Size = new Size(75, 28);
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
			this.ClientSize = new Size(400, 460);
			this.Controls.Add(this.settingsGrid);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowIcon = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Settings";
			this.TopMost = true;
		}
	}
}
