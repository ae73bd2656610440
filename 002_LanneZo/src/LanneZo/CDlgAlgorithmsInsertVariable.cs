using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LanneZo.Report;

namespace LanneZo
{
	/// <summary>
	/// Chooses a data field or an aggregate of the report and the name of the variable that the
	/// editor declares for it. The CInsertVariable is filled only on OK.
	/// </summary>
	internal class CDlgAlgorithmsInsertVariable : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton radioData;
		private System.Windows.Forms.RadioButton radioAggregate;
		private System.Windows.Forms.Label labelTable;
		private System.Windows.Forms.ComboBox cbTable;
		private System.Windows.Forms.Label labelField;
		private System.Windows.Forms.ComboBox cbField;
		private System.Windows.Forms.Label labelAggregate;
		private System.Windows.Forms.ComboBox comboAggregate;
		private System.Windows.Forms.Label labelLevel;
		private System.Windows.Forms.ComboBox comboLevel;
		private System.Windows.Forms.Label labelVariableName;
		private System.Windows.Forms.TextBox textVariableName;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.HelpProvider HelpProvider = new System.Windows.Forms.HelpProvider();

		private CReport m_report = null;
		private CAlgorithms m_algorithms = null;
		private CInsertVariable m_insert = null;

		public CDlgAlgorithmsInsertVariable(CReport r, CAlgorithms a, CInsertVariable insert)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			HelpProvider.HelpNamespace = Global.gHelpNamespace;
			HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
			HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.InsertVariable.htm");

			m_report = r;
			m_algorithms = a;
			m_insert = insert;

			// Algorithm results are listed as tables too, as in the data and aggregate dialogs.
			// Selecting a table fires cbTable_SelectedIndexChanged, which fills the fields.
			FillCombo.FillTables(m_report.metadata, cbTable);
			FillCombo.AddAlgorithms(m_report, cbTable);
			cbTable.SelectedItem = m_insert.sTable;
			if (cbTable.SelectedIndex == -1)
				cbTable.SelectedIndex = 0;
			// Runs after the table is chosen, because choosing a table refills the field list and
			// selects its first item. A stored field that is not in that list keeps the first
			// item.
			cbField.SelectedItem = m_insert.sField;
			if (cbField.SelectedIndex == -1 && cbField.Items.Count > 0)
				cbField.SelectedIndex = 0;

			// The items of comboAggregate follow eAggregate up to eSum (the editor writes no
			// average), and FillLevels numbers the levels from 0, so both indexes are the values.
			comboAggregate.SelectedIndex = (int)m_insert.eAggregate;
			FillCombo.FillLevels(m_report, comboLevel);
			comboLevel.SelectedIndex = m_insert.iLevel;
			// Checking a radio fires radioData_CheckedChanged, which enables the aggregate lists.
			radioAggregate.Checked = m_insert.eInsertVariable == eInsertVariable.eAggregate;
			radioData.Checked = m_insert.eInsertVariable == eInsertVariable.eData;
			// Set last, because selecting a field overwrote the text with the field's name. An
			// empty stored name keeps that default.
			if (m_insert.sVariableName != "")
				textVariableName.Text = m_insert.sVariableName;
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
			this.radioData = new System.Windows.Forms.RadioButton();
			this.radioAggregate = new System.Windows.Forms.RadioButton();
			this.labelTable = new System.Windows.Forms.Label();
			this.cbTable = new System.Windows.Forms.ComboBox();
			this.labelField = new System.Windows.Forms.Label();
			this.cbField = new System.Windows.Forms.ComboBox();
			this.labelAggregate = new System.Windows.Forms.Label();
			this.comboAggregate = new System.Windows.Forms.ComboBox();
			this.labelLevel = new System.Windows.Forms.Label();
			this.comboLevel = new System.Windows.Forms.ComboBox();
			this.labelVariableName = new System.Windows.Forms.Label();
			this.textVariableName = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// radioData
			// 
			this.radioData.Location = new System.Drawing.Point(16, 8);
			this.radioData.Name = "radioData";
			this.radioData.Size = new System.Drawing.Size(184, 24);
			this.radioData.TabIndex = 0;
			this.radioData.Text = "Data";
			this.radioData.CheckedChanged += new System.EventHandler(this.radioData_CheckedChanged);
			// 
			// radioAggregate
			// 
			this.radioAggregate.Location = new System.Drawing.Point(208, 8);
			this.radioAggregate.Name = "radioAggregate";
			this.radioAggregate.Size = new System.Drawing.Size(184, 24);
			this.radioAggregate.TabIndex = 1;
			this.radioAggregate.Text = "Aggregate";
			// 
			// labelTable
			// 
			this.labelTable.Location = new System.Drawing.Point(16, 40);
			this.labelTable.Name = "labelTable";
			this.labelTable.TabIndex = 2;
			this.labelTable.Text = "Table";
			// 
			// cbTable
			// 
			this.cbTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTable.Location = new System.Drawing.Point(16, 64);
			this.cbTable.Name = "cbTable";
			this.cbTable.Size = new System.Drawing.Size(184, 21);
			this.cbTable.TabIndex = 3;
			this.cbTable.SelectedIndexChanged += new System.EventHandler(this.cbTable_SelectedIndexChanged);
			// 
			// labelField
			// 
			this.labelField.Location = new System.Drawing.Point(208, 40);
			this.labelField.Name = "labelField";
			this.labelField.TabIndex = 4;
			this.labelField.Text = "Field";
			// 
			// cbField
			// 
			this.cbField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbField.Location = new System.Drawing.Point(208, 64);
			this.cbField.Name = "cbField";
			this.cbField.Size = new System.Drawing.Size(184, 21);
			this.cbField.TabIndex = 5;
			this.cbField.SelectedIndexChanged += new System.EventHandler(this.cbField_SelectedIndexChanged);
			// 
			// labelAggregate
			// 
			this.labelAggregate.Location = new System.Drawing.Point(16, 96);
			this.labelAggregate.Name = "labelAggregate";
			this.labelAggregate.TabIndex = 6;
			this.labelAggregate.Text = "Aggregate";
			// 
			// comboAggregate
			// 
			this.comboAggregate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboAggregate.Items.AddRange(new object[] {
																"Count Of Records",
																"Count Of Data",
																"Count Of Null",
																"Minimum",
																"Maximum",
																"Sum"});
			this.comboAggregate.Location = new System.Drawing.Point(16, 120);
			this.comboAggregate.Name = "comboAggregate";
			this.comboAggregate.Size = new System.Drawing.Size(184, 21);
			this.comboAggregate.TabIndex = 7;
			// 
			// labelLevel
			// 
			this.labelLevel.Location = new System.Drawing.Point(208, 96);
			this.labelLevel.Name = "labelLevel";
			this.labelLevel.TabIndex = 8;
			this.labelLevel.Text = "Level";
			// 
			// comboLevel
			// 
			this.comboLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboLevel.Location = new System.Drawing.Point(208, 120);
			this.comboLevel.Name = "comboLevel";
			this.comboLevel.Size = new System.Drawing.Size(184, 21);
			this.comboLevel.TabIndex = 9;
			// 
			// labelVariableName
			// 
			this.labelVariableName.Location = new System.Drawing.Point(16, 152);
			this.labelVariableName.Name = "labelVariableName";
			this.labelVariableName.TabIndex = 10;
			this.labelVariableName.Text = "Variable name";
			// 
			// textVariableName
			// 
			this.textVariableName.Location = new System.Drawing.Point(16, 176);
			this.textVariableName.Name = "textVariableName";
			this.textVariableName.Size = new System.Drawing.Size(376, 20);
			this.textVariableName.TabIndex = 11;
			this.textVariableName.Text = "";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(115, 216);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 12;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(219, 216);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 13;
			this.buttonCancel.Text = "Cancel";
			// 
			// CDlgAlgorithmsInsertVariable
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(408, 256);
			this.Controls.Add(this.radioData);
			this.Controls.Add(this.radioAggregate);
			this.Controls.Add(this.labelTable);
			this.Controls.Add(this.cbTable);
			this.Controls.Add(this.labelField);
			this.Controls.Add(this.cbField);
			this.Controls.Add(this.labelAggregate);
			this.Controls.Add(this.comboAggregate);
			this.Controls.Add(this.labelLevel);
			this.Controls.Add(this.comboLevel);
			this.Controls.Add(this.labelVariableName);
			this.Controls.Add(this.textVariableName);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CDlgAlgorithmsInsertVariable";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Insert Variable";
			this.ResumeLayout(false);

		}
		#endregion

		private void radioData_CheckedChanged(object sender, System.EventArgs e)
		{
			// The aggregate and level keep their selection while disabled, and OK still writes
			// them in data mode.
			comboAggregate.Enabled = !radioData.Checked;
			comboLevel.Enabled = !radioData.Checked;
		}

		private void cbTable_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// A table with no fields (or algorithms that do not compile) leaves the list empty.
			// The algorithms being edited list the methods of the editor's copy.
			if (cbTable.SelectedItem.ToString() == m_algorithms.Table)
				FillCombo.FillFields(m_algorithms, cbField);
			else
				FillCombo.FillFields(m_report, cbTable.SelectedItem.ToString(), cbField);
			if (cbField.Items.Count > 0)
				cbField.SelectedIndex = 0;
		}

		/// <summary>
		/// Any change of table or field replaces a name the user typed.
		/// </summary>
		private void cbField_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The field's name is offered as the variable's name.
			textVariableName.Text = cbField.Text;
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Every value is written whatever the mode. The dialog closes after this handler,
			// because buttonOK carries DialogResult.OK.
			m_insert.eInsertVariable = radioAggregate.Checked ? eInsertVariable.eAggregate : eInsertVariable.eData;
			m_insert.sVariableName = textVariableName.Text;
			m_insert.sTable = cbTable.Text;
			m_insert.sField = cbField.Text;
			m_insert.eAggregate = (eAggregate)comboAggregate.SelectedIndex;
			m_insert.iLevel = comboLevel.SelectedIndex;
		}
	}
}
