/*
 * Lets the user pick the table and field for a section pair. The constructor fills the table list
 * from the report metadata plus the report's algorithms. It selects the stored table or else the
 * first entry, and then fills and selects the field the same way. Changing the table refreshes the
 * field list, and OK passes both combo texts to the section pair.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using LanneZo.Metadata;
using LanneZo.Report;

namespace LanneZo
{
	/// <summary>
	/// Summary description for CDlgSectionPair.
	/// </summary>
	internal class CDlgSectionPair : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox cbField;
		private System.Windows.Forms.Label lblField;
		private System.Windows.Forms.ComboBox cbTable;
		private System.Windows.Forms.Label lblTable;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;

		private CSectionPair m_sectionPair = null;
		private CReport m_report = null;
		private CMetadata m_metadata = null;
	
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.HelpProvider HelpProvider = new HelpProvider();

		public CDlgSectionPair(CSectionPair sp, CReport r)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			HelpProvider.HelpNamespace = Global.gHelpNamespace;
			HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
			HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.SectionPair.htm");

			//
			// Get data sources
			//
			m_sectionPair = sp;
			m_report = r;
			m_metadata = m_report.metadata;

			//
			// fill combo-boxes
			//
			FillCombo.FillTables(m_metadata, cbTable);
			// Algorithms are appended to the same list as the tables, so the selected entry may
			// name an algorithm rather than a table.
			FillCombo.AddAlgorithms(m_report, cbTable);

			cbTable.SelectedItem = m_sectionPair.sTable;
			// If the stored table was not found, the first entry is taken. With an empty list,
			// SelectedIndex = 0 throws ArgumentOutOfRangeException.
			if (cbTable.SelectedItem == null)
				cbTable.SelectedIndex = 0;

			if (cbTable.SelectedItem != null)
			{
				// Selecting a table already raised cbTable_SelectedIndexChanged. Filling again
				// here before restoring the stored field keeps the field list in step with the
				// final table.
				FillCombo.FillFields(m_report, cbTable.SelectedItem.ToString(), cbField);
				cbField.SelectedItem = m_sectionPair.sField;
				if (cbField.SelectedItem == null)
					cbField.SelectedIndex = 0;
			}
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
			this.cbField.TabIndex = 7;
			// 
			// lblField
			// 
			this.lblField.Location = new System.Drawing.Point(208, 16);
			this.lblField.Name = "lblField";
			this.lblField.TabIndex = 6;
			this.lblField.Text = "Field";
			// 
			// cbTable
			// 
			this.cbTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTable.Location = new System.Drawing.Point(16, 40);
			this.cbTable.Name = "cbTable";
			this.cbTable.Size = new System.Drawing.Size(184, 21);
			this.cbTable.TabIndex = 5;
			this.cbTable.SelectedIndexChanged += new System.EventHandler(this.cbTable_SelectedIndexChanged);
			// 
			// lblTable
			// 
			this.lblTable.Location = new System.Drawing.Point(16, 16);
			this.lblTable.Name = "lblTable";
			this.lblTable.Size = new System.Drawing.Size(80, 23);
			this.lblTable.TabIndex = 4;
			this.lblTable.Text = "Table";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(219, 88);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 10;
			this.btnCancel.Text = "Cancel";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(115, 88);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 9;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// CDlgSectionPair
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(408, 128);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.cbField);
			this.Controls.Add(this.lblField);
			this.Controls.Add(this.cbTable);
			this.Controls.Add(this.lblTable);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "CDlgSectionPair";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Section Pair Properties";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Replaces the field list whenever the table changes, so any earlier field choice is lost.
		/// </summary>
		private void cbTable_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			FillCombo.FillFields(m_report, cbTable.SelectedItem.ToString(), cbField);
		}

		/// <summary>
		/// Both combos use DropDownList style, so their Text is the selected item, or empty when
		/// nothing is selected.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			m_sectionPair.SetTableField(cbTable.Text, cbField.Text);
		}
	}
}
