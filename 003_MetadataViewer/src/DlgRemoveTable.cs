using System;
using System.Collections;
using System.Windows.Forms;
using LanneZo.Metadata;

namespace MetadataViewer
{
	/// <summary>
	/// Picks one of the metadata's tables to remove.
	/// </summary>
	public class DlgRemoveTable : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label LabelTable;
		private System.Windows.Forms.ComboBox ComboBoxTable;
		private System.Windows.Forms.Button ButtonOK;
		private System.Windows.Forms.Button ButtonCancel;
		private System.ComponentModel.Container components = null;

		private CMetadata m_Metadata;

		public DlgRemoveTable(CMetadata Metadata)
		{
			InitializeComponent();

			m_Metadata = Metadata;

			// Sorted by name, so the list is alphabetical whatever order the metadata's Tables
			// keys come in.
			ArrayList Names = new ArrayList(Metadata.Tables.Keys);
			Names.Sort();
			this.ComboBoxTable.Items.AddRange(Names.ToArray());
			// OK needs a table, so it is enabled only when there is one to pick.
			if (Names.Count > 0) this.ComboBoxTable.SelectedIndex = 0;
			this.ButtonOK.Enabled = Names.Count > 0;
		}

		/// <summary>
		/// Looked up by the selected name at each read, so it reflects the metadata when read, not
		/// when the dialog opened.
		/// </summary>
		public TableInfo Table { get { return m_Metadata.GetTable((string)this.ComboBoxTable.SelectedItem); } }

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
			this.ComboBoxTable = new System.Windows.Forms.ComboBox();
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
			// ComboBoxTable
			// 
			this.ComboBoxTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ComboBoxTable.Location = new System.Drawing.Point(72, 16);
			this.ComboBoxTable.Name = "ComboBoxTable";
			this.ComboBoxTable.Size = new System.Drawing.Size(200, 21);
			this.ComboBoxTable.TabIndex = 1;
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
			// DlgRemoveTable
			// 
			this.AcceptButton = this.ButtonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.ButtonCancel;
			this.ClientSize = new System.Drawing.Size(290, 94);
			this.Controls.Add(this.ButtonCancel);
			this.Controls.Add(this.ButtonOK);
			this.Controls.Add(this.ComboBoxTable);
			this.Controls.Add(this.LabelTable);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgRemoveTable";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Remove Table";
			this.ResumeLayout(false);

		}
	}
}
