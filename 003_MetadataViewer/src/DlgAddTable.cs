using System;
using System.Windows.Forms;

namespace MetadataViewer
{
	/// <summary>
	/// Asks for the name of a table to add.
	/// </summary>
	public class DlgAddTable : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label LabelTable;
		private System.Windows.Forms.TextBox TextBoxTable;
		private System.Windows.Forms.Button ButtonOK;
		private System.Windows.Forms.Button ButtonCancel;
		private System.ComponentModel.Container components = null;

		public DlgAddTable()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The text as typed; it may be empty, and nothing here trims it or checks whether the
		/// table already exists.
		/// </summary>
		public string Table { get { return this.TextBoxTable.Text; } }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.LabelTable = new System.Windows.Forms.Label();
			this.TextBoxTable = new System.Windows.Forms.TextBox();
			this.ButtonOK = new System.Windows.Forms.Button();
			this.ButtonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// LabelTable
			// 
			this.LabelTable.Location = new System.Drawing.Point(16, 16);
			this.LabelTable.Name = "LabelTable";
			this.LabelTable.Size = new System.Drawing.Size(48, 20);
			this.LabelTable.TabIndex = 0;
			this.LabelTable.Text = "Table";
			// 
			// TextBoxTable
			// 
			this.TextBoxTable.Location = new System.Drawing.Point(72, 16);
			this.TextBoxTable.Name = "TextBoxTable";
			this.TextBoxTable.Size = new System.Drawing.Size(200, 20);
			this.TextBoxTable.TabIndex = 1;
			this.TextBoxTable.Text = "";
			// 
			// ButtonOK
			// 
			this.ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ButtonOK.Location = new System.Drawing.Point(116, 56);
			this.ButtonOK.Name = "ButtonOK";
			this.ButtonOK.TabIndex = 2;
			this.ButtonOK.Text = "OK";
			// 
			// ButtonCancel
			// 
			this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ButtonCancel.Location = new System.Drawing.Point(200, 56);
			this.ButtonCancel.Name = "ButtonCancel";
			this.ButtonCancel.TabIndex = 3;
			this.ButtonCancel.Text = "Cancel";
			// 
			// DlgAddTable
			// 
			this.AcceptButton = this.ButtonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.ButtonCancel;
			this.ClientSize = new System.Drawing.Size(290, 94);
			this.Controls.Add(this.ButtonCancel);
			this.Controls.Add(this.ButtonOK);
			this.Controls.Add(this.TextBoxTable);
			this.Controls.Add(this.LabelTable);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgAddTable";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add Table";
			this.ResumeLayout(false);

		}
	}
}
