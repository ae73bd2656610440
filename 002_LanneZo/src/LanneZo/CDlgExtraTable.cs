using System;
using System.Drawing;
using System.Windows.Forms;
using LanneZo.Metadata;

namespace LanneZo
{
	/// <summary>
	/// Picks a table of the metadata for the report's extra tables. The choice comes back in
	/// sTable, which changes only on OK.
	/// </summary>
	internal class CDlgExtraTable : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox cbTable;
		private System.Windows.Forms.Label lblTable;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;

		public string sTable = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.HelpProvider HelpProvider = new HelpProvider();

		public CDlgExtraTable(CMetadata metadata, string s)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			HelpProvider.HelpNamespace = Global.gHelpNamespace;
			HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
			HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.ExtraTable.htm");

			sTable = s;
			FillCombo.FillTables(metadata, cbTable);
			// A new table (null) or one no longer in the metadata starts on the first table.
			cbTable.SelectedItem = sTable;
			if (cbTable.SelectedIndex == -1 && cbTable.Items.Count > 0)
				cbTable.SelectedIndex = 0;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbTable = new System.Windows.Forms.ComboBox();
			this.lblTable = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// cbTable
			// 
			this.cbTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTable.Location = new System.Drawing.Point(16, 40);
			this.cbTable.Name = "cbTable";
			this.cbTable.Size = new System.Drawing.Size(184, 21);
			this.cbTable.TabIndex = 1;
			// 
			// lblTable
			// 
			this.lblTable.Location = new System.Drawing.Point(16, 16);
			this.lblTable.Name = "lblTable";
			this.lblTable.Size = new System.Drawing.Size(80, 23);
			this.lblTable.TabIndex = 0;
			this.lblTable.Text = "Table";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(112, 80);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(24, 80);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// CDlgExtraTable
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(216, 120);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.cbTable);
			this.Controls.Add(this.lblTable);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "CDlgExtraTable";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Extra Table";
			this.ResumeLayout(false);

		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// With DropDownList style, Text is the selected table.
			sTable = cbTable.Text;
		}
	}
}
