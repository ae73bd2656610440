/*
 * A modal dialog lets the user pick a table, one of its fields, and one distinct value of that
 * field, using the report's metadata and its database connection. The choice is written back into
 * the CSelectData object passed in. The constructor fills the table and field lists while loading
 * is flagged, then queries the values once. Changing the table refills the fields, and changing
 * the field reloads the values. ShowDialog returns Cancel without showing anything when no
 * connection string was obtained, and OK copies the selections into the shared object.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;

namespace LanneZo
{
	/// <summary>
	/// Summary description for CDlgSelectData.
	/// </summary>
	internal class CDlgSelectData : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelTable;
		private System.Windows.Forms.ComboBox comboTable;
		private System.Windows.Forms.Label labelField;
		private System.Windows.Forms.ComboBox comboField;
		private System.Windows.Forms.Label labelData;
		private System.Windows.Forms.ComboBox comboData;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;
		
		private LanneZo.Report.CReport	m_report = null;
		private CSelectData					m_data = null;
		private string						m_sConnection = "";
		/// <summary>
		/// Set while the constructor fills the combos, so that selection-change events raised
		/// during filling make FillComboData return at once instead of querying.
		/// </summary>
		private bool						m_bLoading = false;

		internal CDlgSelectData(LanneZo.Report.CReport report, CSelectData data)
		{
			InitializeComponent();

			m_report = report;
			m_data = data;

			// Test the metadata database is already connected.
			if (m_report.GetConnectionString(out m_sConnection))
			{
				m_bLoading = true;

				FillCombo.FillTables(m_report.metadata, comboTable);
				// A stored name that is not in the list leaves the index at -1, so the selection
				// falls back to the first entry.
				comboTable.SelectedItem = m_data.sTable;
				if (comboTable.SelectedIndex < 0)
					comboTable.SelectedIndex = 0;

				FillCombo.FillFields(m_report.metadata, comboTable.SelectedItem.ToString(), comboField);
				comboField.SelectedItem = m_data.sField;
				if (comboField.SelectedIndex < 0)
					comboField.SelectedIndex = 0;

				m_bLoading = false;

				// Runs after the flag is cleared because any query triggered during loading was
				// skipped.
				FillComboData();
			}
		}
		/// <summary>
		/// This hides the base method, so the connection check applies only when the dialog is
		/// called through this type.
		/// </summary>
		public DialogResult	ShowDialog(IWin32Window owner)
		{
			// If the connection is not available then don't show the dialog
			if (m_sConnection == null || m_sConnection.Length == 0)
				return DialogResult.Cancel;

			return base.ShowDialog(owner);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelTable = new System.Windows.Forms.Label();
			this.comboTable = new System.Windows.Forms.ComboBox();
			this.labelField = new System.Windows.Forms.Label();
			this.comboField = new System.Windows.Forms.ComboBox();
			this.labelData = new System.Windows.Forms.Label();
			this.comboData = new System.Windows.Forms.ComboBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelTable
			// 
			this.labelTable.Location = new System.Drawing.Point(8, 8);
			this.labelTable.Name = "labelTable";
			this.labelTable.TabIndex = 0;
			this.labelTable.Text = "Table";
			// 
			// comboTable
			// 
			this.comboTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboTable.Location = new System.Drawing.Point(8, 32);
			this.comboTable.Name = "comboTable";
			this.comboTable.Size = new System.Drawing.Size(121, 21);
			this.comboTable.TabIndex = 1;
			this.comboTable.SelectedIndexChanged += new System.EventHandler(this.comboTable_SelectedIndexChanged);
			// 
			// labelField
			// 
			this.labelField.Location = new System.Drawing.Point(160, 8);
			this.labelField.Name = "labelField";
			this.labelField.TabIndex = 2;
			this.labelField.Text = "Field";
			// 
			// comboField
			// 
			this.comboField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboField.Location = new System.Drawing.Point(152, 32);
			this.comboField.Name = "comboField";
			this.comboField.Size = new System.Drawing.Size(121, 21);
			this.comboField.TabIndex = 3;
			this.comboField.SelectedIndexChanged += new System.EventHandler(this.comboField_SelectedIndexChanged);
			// 
			// labelData
			// 
			this.labelData.Location = new System.Drawing.Point(8, 64);
			this.labelData.Name = "labelData";
			this.labelData.TabIndex = 4;
			this.labelData.Text = "Data";
			// 
			// comboData
			// 
			this.comboData.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboData.Location = new System.Drawing.Point(8, 88);
			this.comboData.Name = "comboData";
			this.comboData.Size = new System.Drawing.Size(264, 21);
			this.comboData.TabIndex = 5;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(51, 128);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 6;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(155, 128);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 7;
			this.buttonCancel.Text = "Cancel";
			// 
			// CDlgSelectData
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(280, 166);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.comboData);
			this.Controls.Add(this.labelData);
			this.Controls.Add(this.comboField);
			this.Controls.Add(this.labelField);
			this.Controls.Add(this.comboTable);
			this.Controls.Add(this.labelTable);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "CDlgSelectData";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Data";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Wraps each raw column value so the combo shows its text while OK can return the original
		/// object.
		/// </summary>
		private class CListData
		{
			public object	oData = null;
			public CListData(object o)
			{
				oData = o;
			}
			public override string ToString()
			{
				return oData.ToString();
			}
		}
		private void FillComboData()
		{
			if (m_bLoading)
				return;

			using (new Common.CWaitCursor())
			{
				OleDbConnection		conn = null;
				OleDbDataReader		reader = null;

				comboData.BeginUpdate();
				try
				{
					conn = new OleDbConnection(m_sConnection);
					conn.Open();

					OleDbCommand		cmd = conn.CreateCommand();
					// Doubling ']' keeps a name inside its brackets, so a]b becomes [a]]b].
					// DISTINCT with ORDER BY gives one sorted entry per value.
					cmd.CommandText = "SELECT DISTINCT [" + comboField.SelectedItem.ToString().Replace("]", "]]")
						+ "] FROM [" + comboTable.SelectedItem.ToString().Replace("]", "]]") + "] ORDER BY [" + comboField.SelectedItem.ToString().Replace("]", "]]") + "];";

					reader = cmd.ExecuteReader();

					comboData.Items.Clear();
					while (reader.Read())
						comboData.Items.Add(new CListData(reader.GetValue(0)));
					if (comboData.Items.Count > 0)
						comboData.SelectedIndex = 0;
				}
				catch (OleDbException e)
				{
					// Only OleDbException is caught; other exceptions still run the finally block
					// and then propagate.
					MessageBox.Show("Failed to load data\n\n" + e.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally
				{
					// EndUpdate always pairs with BeginUpdate, and the reader is closed before its
					// connection.
					comboData.EndUpdate();
					if (reader != null)
						reader.Close();
					if (conn != null)
						conn.Close();
				}
			}
		}

		private void comboTable_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			FillCombo.FillFields(m_report.metadata, comboTable.SelectedItem.ToString(), comboField);
			comboField.SelectedIndex = 0;
		}

		private void comboField_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			FillComboData();
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Resetting first means any combo with no selection leaves an empty string, including
			// for oData.
			m_data.sTable = "";
			m_data.sField = "";
			m_data.oData = "";
			if (comboTable.SelectedItem != null)
				m_data.sTable = comboTable.SelectedItem.ToString();
			if (comboField.SelectedItem != null)
				m_data.sField = comboField.SelectedItem.ToString();
			if (comboData.SelectedItem != null)
				m_data.oData = ((CListData) comboData.SelectedItem).oData;
		}
	}
}
