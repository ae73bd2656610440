using System;
using System.Drawing;
using System.Windows.Forms;
using LanneZo.Metadata;
using LanneZo.Report;

namespace LanneZo
{
	/// <summary>
	/// Edits an extra field of the report in place. The field changes only in btnOK_Click, so
	/// Cancel leaves it untouched.
	/// </summary>
	internal class CDlgExtraField : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox cbField;
		private System.Windows.Forms.Label lblField;
		private System.Windows.Forms.ComboBox cbTable;
		private System.Windows.Forms.Label lblTable;
		private System.Windows.Forms.TextBox textAlias;
		private System.Windows.Forms.Label lblAlias;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;

		private CExtraField m_extraField = null;
		private CMetadata m_metadata = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.HelpProvider HelpProvider = new HelpProvider();

		public CDlgExtraField(CMetadata metadata, CExtraField extraField)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			HelpProvider.HelpNamespace = Global.gHelpNamespace;
			HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
			HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.ExtraField.htm");

			m_metadata = metadata;
			m_extraField = extraField;

			// Selecting the table fires cbTable_SelectedIndexChanged, which fills the fields. A new
			// field (empty table) or a table no longer in the metadata starts on the first table.
			FillCombo.FillTables(m_metadata, cbTable);
			cbTable.SelectedItem = m_extraField.Table;
			if (cbTable.SelectedIndex == -1 && cbTable.Items.Count > 0)
				cbTable.SelectedIndex = 0;
			// Set after the table, since selecting a table refills the fields and picks the first
			// one. A stored field missing from the list keeps that first one.
			cbField.SelectedItem = m_extraField.Field;
			if (cbField.SelectedIndex == -1 && cbField.Items.Count > 0)
				cbField.SelectedIndex = 0;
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
			this.cbField = new System.Windows.Forms.ComboBox();
			this.lblField = new System.Windows.Forms.Label();
			this.cbTable = new System.Windows.Forms.ComboBox();
			this.lblTable = new System.Windows.Forms.Label();
			this.textAlias = new System.Windows.Forms.TextBox();
			this.lblAlias = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// cbField
			// 
			this.cbField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbField.Location = new System.Drawing.Point(208, 40);
			this.cbField.Name = "cbField";
			this.cbField.Size = new System.Drawing.Size(184, 21);
			this.cbField.TabIndex = 3;
			this.cbField.SelectedIndexChanged += new System.EventHandler(this.cbField_SelectedIndexChanged);
			// 
			// lblField
			// 
			this.lblField.Location = new System.Drawing.Point(208, 16);
			this.lblField.Name = "lblField";
			this.lblField.TabIndex = 2;
			this.lblField.Text = "Field";
			// 
			// cbTable
			// 
			this.cbTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTable.Location = new System.Drawing.Point(16, 40);
			this.cbTable.Name = "cbTable";
			this.cbTable.Size = new System.Drawing.Size(184, 21);
			this.cbTable.TabIndex = 1;
			this.cbTable.SelectedIndexChanged += new System.EventHandler(this.cbTable_SelectedIndexChanged);
			// 
			// lblTable
			// 
			this.lblTable.Location = new System.Drawing.Point(16, 16);
			this.lblTable.Name = "lblTable";
			this.lblTable.Size = new System.Drawing.Size(80, 23);
			this.lblTable.TabIndex = 0;
			this.lblTable.Text = "Table";
			// 
			// textAlias
			// 
			this.textAlias.Location = new System.Drawing.Point(16, 96);
			this.textAlias.Name = "textAlias";
			this.textAlias.ReadOnly = true;
			this.textAlias.Size = new System.Drawing.Size(376, 20);
			this.textAlias.TabIndex = 5;
			this.textAlias.Text = "";
			// 
			// lblAlias
			// 
			this.lblAlias.Location = new System.Drawing.Point(16, 72);
			this.lblAlias.Name = "lblAlias";
			this.lblAlias.TabIndex = 4;
			this.lblAlias.Text = "Alias";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(219, 136);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(115, 136);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// CDlgExtraField
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(408, 176);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.textAlias);
			this.Controls.Add(this.lblAlias);
			this.Controls.Add(this.cbField);
			this.Controls.Add(this.lblField);
			this.Controls.Add(this.cbTable);
			this.Controls.Add(this.lblTable);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "CDlgExtraField";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Extra Field";
			this.ResumeLayout(false);

		}
		#endregion

		private void cbTable_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Drops the earlier field choice. The new table's first field is selected, which also
			// refreshes the alias.
			FillCombo.FillFields(m_metadata, cbTable.SelectedItem.ToString(), cbField);
			if (cbField.Items.Count > 0)
				cbField.SelectedIndex = 0;
		}

		/// <summary>
		/// A temporary CExtraField is built so the alias shown is derived the same way as the
		/// field's own Alias. The box is read-only.
		/// </summary>
		private void cbField_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The alias is the column name the report's algorithms find the field under.
			textAlias.Text = new CExtraField(cbTable.Text, cbField.Text).Alias;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Both combos are DropDownList, so each value is a listed name, or empty when its list
			// has no selection.
			m_extraField.Table = cbTable.Text;
			m_extraField.Field = cbField.Text;
		}
	}
}
