using System;
using System.Windows.Forms;
using LanneZo;

namespace NorvavanReporter
{
	/// <summary>
	/// Asks for a design-view zoom in percent, showing each value on the report control as it is
	/// chosen. Percent changes only on OK, so after Cancel it still holds the value it was given.
	/// </summary>
	public class DlgSetZoom : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label LabelPercent;
		private System.Windows.Forms.NumericUpDown NumericUpDownPercent;
		private System.Windows.Forms.Button ButtonOK;
		private System.Windows.Forms.Button ButtonCancel;

		/// <summary>
		/// May be null; the dialog then only picks a value, with no preview.
		/// </summary>
		private CReportControl ReportControl = null;
		private int m_nPercent = 100;

		public DlgSetZoom(CReportControl ReportControl)
		{
			InitializeComponent();

			this.ReportControl = ReportControl;
		}

		/// <summary>
		/// The control takes 50 to 1000 percent, as CReportControl.SetDesignViewZoom does.
		/// </summary>
		public int Percent
		{
			get { return m_nPercent; }
			set
			{
				m_nPercent = value;
				// The box is clamped to 50..1000 but the field is not, so e.g. 20 shows as 50
				// while Percent returns 20 until OK.
				NumericUpDownPercent.Value = Math.Max(NumericUpDownPercent.Minimum, Math.Min(NumericUpDownPercent.Maximum, value));
			}
		}

		private void NumericUpDownPercent_ValueChanged(object sender, System.EventArgs e)
		{
			// Also fires when the Percent setter changes the box, not only on user edits.
			if (ReportControl != null) ReportControl.SetDesignViewZoom(false, (int)NumericUpDownPercent.Value);
		}

		private void ButtonOK_Click(object sender, System.EventArgs e)
		{
			m_nPercent = (int)NumericUpDownPercent.Value;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.LabelPercent = new System.Windows.Forms.Label();
			this.NumericUpDownPercent = new System.Windows.Forms.NumericUpDown();
			this.ButtonOK = new System.Windows.Forms.Button();
			this.ButtonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.NumericUpDownPercent)).BeginInit();
			this.SuspendLayout();
			// 
			// LabelPercent
			// 
			this.LabelPercent.Location = new System.Drawing.Point(8, 12);
			this.LabelPercent.Name = "LabelPercent";
			this.LabelPercent.Size = new System.Drawing.Size(88, 16);
			this.LabelPercent.TabIndex = 0;
			this.LabelPercent.Text = "Zoom (%) :";
			// 
			// NumericUpDownPercent
			// 
			this.NumericUpDownPercent.Location = new System.Drawing.Point(96, 8);
			this.NumericUpDownPercent.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this.NumericUpDownPercent.Minimum = new decimal(new int[] {50, 0, 0, 0});
			this.NumericUpDownPercent.Name = "NumericUpDownPercent";
			this.NumericUpDownPercent.Size = new System.Drawing.Size(72, 20);
			this.NumericUpDownPercent.TabIndex = 1;
			this.NumericUpDownPercent.Value = new decimal(new int[] {100, 0, 0, 0});
			this.NumericUpDownPercent.ValueChanged += new System.EventHandler(this.NumericUpDownPercent_ValueChanged);
			// 
			// ButtonOK
			// 
			this.ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ButtonOK.Location = new System.Drawing.Point(8, 40);
			this.ButtonOK.Name = "ButtonOK";
			this.ButtonOK.TabIndex = 2;
			this.ButtonOK.Text = "OK";
			this.ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
			// 
			// ButtonCancel
			// 
			this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ButtonCancel.Location = new System.Drawing.Point(92, 40);
			this.ButtonCancel.Name = "ButtonCancel";
			this.ButtonCancel.TabIndex = 3;
			this.ButtonCancel.Text = "Cancel";
			// 
			// DlgSetZoom
			// 
			this.AcceptButton = this.ButtonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.ButtonCancel;
			this.ClientSize = new System.Drawing.Size(176, 72);
			this.Controls.Add(this.LabelPercent);
			this.Controls.Add(this.NumericUpDownPercent);
			this.Controls.Add(this.ButtonOK);
			this.Controls.Add(this.ButtonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetZoom";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Set Zoom";
			((System.ComponentModel.ISupportInitialize)(this.NumericUpDownPercent)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
