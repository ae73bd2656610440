using System;
using System.Collections;
using System.Windows.Forms;
using LanneZo.Metadata;

namespace MetadataViewer
{
	/// <summary>
	/// Picks the primary key table and the foreign key table of a new foreign key.
	/// </summary>
	public class DlgAddForeignKey : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label LabelPrimaryTable;
		private System.Windows.Forms.ComboBox ComboBoxPrimaryTable;
		private System.Windows.Forms.Label LabelForeignTable;
		private System.Windows.Forms.ComboBox ComboBoxForeignTable;
		private System.Windows.Forms.Button ButtonOK;
		private System.Windows.Forms.Button ButtonCancel;
		private System.ComponentModel.Container components = null;

		private CMetadata m_Metadata;

		public DlgAddForeignKey(CMetadata Metadata)
		{
			InitializeComponent();

			m_Metadata = Metadata;

			// The keys are copied and sorted so both lists show the tables by name in the same
			// order, whatever order the metadata's Tables keys come in.
			ArrayList Names = new ArrayList(Metadata.Tables.Keys);
			Names.Sort();
			this.ComboBoxPrimaryTable.Items.AddRange(Names.ToArray());
			this.ComboBoxForeignTable.Items.AddRange(Names.ToArray());
			// OK needs both tables, so it is enabled only when there are tables to pick.
			if (Names.Count > 0) this.ComboBoxPrimaryTable.SelectedIndex = this.ComboBoxForeignTable.SelectedIndex = 0;
			this.ButtonOK.Enabled = Names.Count > 0;
		}

		/// <summary>
		/// Both tables are looked up by the selected name at each read, so callers get what the
		/// metadata holds when they read, not when the dialog opened.
		/// </summary>
		public TableInfo PrimaryTable { get { return m_Metadata.GetTable((string)this.ComboBoxPrimaryTable.SelectedItem); } }
		public TableInfo ForeignTable { get { return m_Metadata.GetTable((string)this.ComboBoxForeignTable.SelectedItem); } }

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
			this.LabelPrimaryTable = new System.Windows.Forms.Label();
			this.ComboBoxPrimaryTable = new System.Windows.Forms.ComboBox();
			this.LabelForeignTable = new System.Windows.Forms.Label();
			this.ComboBoxForeignTable = new System.Windows.Forms.ComboBox();
			this.ButtonOK = new System.Windows.Forms.Button();
			this.ButtonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// LabelPrimaryTable
			// 
			this.LabelPrimaryTable.Location = new System.Drawing.Point(16, 16);
			this.LabelPrimaryTable.Name = "LabelPrimaryTable";
			this.LabelPrimaryTable.Size = new System.Drawing.Size(80, 20);
			this.LabelPrimaryTable.TabIndex = 0;
			this.LabelPrimaryTable.Text = "Primary Table";
			// 
			// ComboBoxPrimaryTable
			// 
			this.ComboBoxPrimaryTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ComboBoxPrimaryTable.Location = new System.Drawing.Point(104, 16);
			this.ComboBoxPrimaryTable.Name = "ComboBoxPrimaryTable";
			this.ComboBoxPrimaryTable.Size = new System.Drawing.Size(200, 21);
			this.ComboBoxPrimaryTable.TabIndex = 1;
			// 
			// LabelForeignTable
			// 
			this.LabelForeignTable.Location = new System.Drawing.Point(16, 48);
			this.LabelForeignTable.Name = "LabelForeignTable";
			this.LabelForeignTable.Size = new System.Drawing.Size(80, 20);
			this.LabelForeignTable.TabIndex = 2;
			this.LabelForeignTable.Text = "Foreign Table";
			// 
			// ComboBoxForeignTable
			// 
			this.ComboBoxForeignTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ComboBoxForeignTable.Location = new System.Drawing.Point(104, 48);
			this.ComboBoxForeignTable.Name = "ComboBoxForeignTable";
			this.ComboBoxForeignTable.Size = new System.Drawing.Size(200, 21);
			this.ComboBoxForeignTable.TabIndex = 3;
			// 
			// ButtonOK
			// 
			this.ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ButtonOK.Location = new System.Drawing.Point(148, 88);
			this.ButtonOK.Name = "ButtonOK";
			this.ButtonOK.TabIndex = 4;
			this.ButtonOK.Text = "OK";
			// 
			// ButtonCancel
			// 
			this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ButtonCancel.Location = new System.Drawing.Point(232, 88);
			this.ButtonCancel.Name = "ButtonCancel";
			this.ButtonCancel.TabIndex = 5;
			this.ButtonCancel.Text = "Cancel";
			// 
			// DlgAddForeignKey
			// 
			this.AcceptButton = this.ButtonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.ButtonCancel;
			this.ClientSize = new System.Drawing.Size(322, 126);
			this.Controls.Add(this.ButtonCancel);
			this.Controls.Add(this.ButtonOK);
			this.Controls.Add(this.ComboBoxForeignTable);
			this.Controls.Add(this.LabelForeignTable);
			this.Controls.Add(this.ComboBoxPrimaryTable);
			this.Controls.Add(this.LabelPrimaryTable);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgAddForeignKey";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add Foreign Key";
			this.ResumeLayout(false);

		}
	}
}
