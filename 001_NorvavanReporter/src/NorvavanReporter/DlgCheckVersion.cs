using System;
using System.Net;
using System.Windows.Forms;

namespace NorvavanReporter
{
	/// <summary>
	/// Reads the latest version from Global.NorvavanReporterVersionURL and compares it with
	/// Global.Version. Get Newer Version opens Global.HomeLinkURL and ends the dialog with Abort.
	/// With ShowAlways false (start-up) the dialog shows itself only when a newer version exists.
	/// </summary>
	public class DlgCheckVersion : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label LabelMessage;
		private System.Windows.Forms.Button ButtonGet;
		private System.Windows.Forms.Button ButtonOK;

		private bool ShowAlways = true;

		public DlgCheckVersion(bool ShowAlways)
		{
			InitializeComponent();

			this.ShowAlways = ShowAlways;
		}

		/// <summary>
		/// The download runs on the UI thread while loading, so the dialog waits for the reply
		/// before it shows.
		/// </summary>
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);

			bool Newer = false;
			try
			{
				string Latest = new WebClient().DownloadString(Global.NorvavanReporterVersionURL).Trim();
				// Versions compare part by part, so 1.10 is newer than 1.9; text that is not a
				// version throws.
				Newer = new Version(Latest) > new Version(Global.Version);
				if (Newer) LabelMessage.Text = "NorvavanReporter v" + Latest + " is available.\n\nYou have v" + Global.Version + ".";
				else LabelMessage.Text = "You have the latest version, v" + Global.Version + ".";
			}
			catch (Exception ex)
			{
				// A failure leaves Newer false, so at start-up a failed check shows nothing.
				LabelMessage.Text = "Failed to check the version :\n\n" + ex.Message;
			}

			ButtonGet.Visible = Newer;
			// Setting DialogResult here closes the modal dialog at once with OK.
			if (!Newer && !ShowAlways) this.DialogResult = DialogResult.OK;
		}

		private void ButtonGet_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start(Global.HomeLinkURL);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.LabelMessage = new System.Windows.Forms.Label();
			this.ButtonGet = new System.Windows.Forms.Button();
			this.ButtonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// LabelMessage
			// 
			this.LabelMessage.Location = new System.Drawing.Point(8, 8);
			this.LabelMessage.Name = "LabelMessage";
			this.LabelMessage.Size = new System.Drawing.Size(304, 64);
			this.LabelMessage.TabIndex = 0;
			this.LabelMessage.Text = "Checking the version...";
			// 
			// ButtonGet
			// 
			this.ButtonGet.DialogResult = System.Windows.Forms.DialogResult.Abort;
			this.ButtonGet.Location = new System.Drawing.Point(88, 80);
			this.ButtonGet.Name = "ButtonGet";
			this.ButtonGet.Size = new System.Drawing.Size(136, 23);
			this.ButtonGet.TabIndex = 1;
			this.ButtonGet.Text = "Get Newer Version";
			this.ButtonGet.Click += new System.EventHandler(this.ButtonGet_Click);
			// 
			// ButtonOK
			// 
			this.ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ButtonOK.Location = new System.Drawing.Point(232, 80);
			this.ButtonOK.Name = "ButtonOK";
			this.ButtonOK.TabIndex = 2;
			this.ButtonOK.Text = "OK";
			// 
			// DlgCheckVersion
			// 
			this.AcceptButton = this.ButtonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.ButtonOK;
			this.ClientSize = new System.Drawing.Size(320, 112);
			this.Controls.Add(this.LabelMessage);
			this.Controls.Add(this.ButtonGet);
			this.Controls.Add(this.ButtonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgCheckVersion";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Check Version";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
