/*
 * A fixed-size dialog that stays on top, with a message label and an OK button that ends it with
 * DialogResult.OK, also on Enter. The subclasses below only pick the message, by calling
 * SetContent from their constructors.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WaterLink_Spin {
	/// <summary>
	/// A message and an OK button; the message dialogs below set their own text.
	/// </summary>
	public class ErrorMessage: Form {
		private Label messageLabel;
		private Button okButton;

		public ErrorMessage() {
			InitializeComponent();
		}
		/// <summary>
		/// The base constructor has run InitializeComponent before any subclass constructor calls
		/// this, so the label already exists.
		/// </summary>
		public void SetContent(string content) {
			messageLabel.Text = content;
		}
		private void InitializeComponent() {
			this.messageLabel = new Label();
			this.okButton = new Button();
			this.messageLabel.Location = new Point(12, 12);
			this.messageLabel.Size = new Size(336, 80);
			this.messageLabel.ForeColor = Color.White;
			this.okButton.Location = new Point(273, 100);
			this.okButton.Size = new Size(75, 28);
			this.okButton.Text = "OK";
			this.okButton.BackColor = Color.FromArgb(0, 168, 255);
			this.okButton.ForeColor = Color.White;
			this.okButton.DialogResult = DialogResult.OK;
			this.AcceptButton = this.okButton;
			this.BackColor = Color.FromArgb(38, 53, 82);
			this.ClientSize = new Size(360, 140);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowIcon = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "WaterLink Spin";
			this.TopMost = true;
		}
	}

	public class UpdatePopup: ErrorMessage {
		public UpdatePopup() {
			SetContent("Your meter's firmware is about to be updated. Do not disconnect your meter until the update is done.");
		}
	}

	public class UpdateError: ErrorMessage {
		public UpdateError() {
			SetContent("Could not check for updates. Please check your internet connection.");
		}
	}

	public class DownloadErrorForm: ErrorMessage {
		public DownloadErrorForm() {
			SetContent("The update could not be installed. Please download it again.");
		}
	}
}
