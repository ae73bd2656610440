/*
 * Holds the choices made in the algorithm editor's insert dialogs and shows the dialog that picks
 * which kind of algorithm to insert. CInsertVariable is passed to the variable dialog, and the
 * editor reads its fields after that dialog returns OK. The kind dialog stores the checked radio
 * button in eInsertAlgorithm when OK is clicked, before the form closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LanneZo.Report;

namespace LanneZo
{
	/// <summary>
	/// Defaults are a data insert, empty names, a record-count aggregate and level 0; the editor
	/// reads these fields only after an OK result.
	/// </summary>
	internal class CInsertVariable
	{
		public eInsertVariable eInsertVariable = LanneZo.eInsertVariable.eData;

		public string sVariableName = "";
		public string sTable = "";
		public string sField = "";

		public eAggregate eAggregate = LanneZo.eAggregate.eCountRecords;
		public int iLevel = 0;		
	}

	internal class CDlgAlgorithmsInsertAlgorithm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.RadioButton RadioData;
		private System.Windows.Forms.RadioButton RadioFormatSection;
		private System.Windows.Forms.RadioButton RadioFormatControl;
		private System.Windows.Forms.RadioButton RadioOnSetConnection;
		private System.Windows.Forms.RadioButton RadioOnBeginPrint;
		private System.Windows.Forms.RadioButton RadioOnEndPrint;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.HelpProvider HelpProvider = new System.Windows.Forms.HelpProvider();

		/// <summary>
		/// Read by the editor after ShowDialog returns OK; it stays Data unless buttonOK_Click
		/// finds another radio checked.
		/// </summary>
		public CDlgAlgorithmsEdit.EInsertAlgorithm eInsertAlgorithm = CDlgAlgorithmsEdit.EInsertAlgorithm.Data;

		public CDlgAlgorithmsInsertAlgorithm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			HelpProvider.HelpNamespace = Global.gHelpNamespace;
			HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
			HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.InsertAlgorithm.htm");
			// Pre-checking Data means OK always has a selection to map.
			RadioData.Checked = true;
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
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.RadioData = new System.Windows.Forms.RadioButton();
			this.RadioFormatSection = new System.Windows.Forms.RadioButton();
			this.RadioFormatControl = new System.Windows.Forms.RadioButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.RadioOnSetConnection = new System.Windows.Forms.RadioButton();
			this.RadioOnBeginPrint = new System.Windows.Forms.RadioButton();
			this.RadioOnEndPrint = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(124, 192);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 8;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(28, 192);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 7;
			this.buttonCancel.Text = "Cancel";
			// 
			// RadioData
			// 
			this.RadioData.Location = new System.Drawing.Point(16, 8);
			this.RadioData.Name = "RadioData";
			this.RadioData.Size = new System.Drawing.Size(200, 24);
			this.RadioData.TabIndex = 0;
			this.RadioData.Text = "Insert Data Algorithm";
			// 
			// RadioFormatSection
			// 
			this.RadioFormatSection.Location = new System.Drawing.Point(16, 32);
			this.RadioFormatSection.Name = "RadioFormatSection";
			this.RadioFormatSection.Size = new System.Drawing.Size(200, 24);
			this.RadioFormatSection.TabIndex = 1;
			this.RadioFormatSection.Text = "Insert Format Section Algorithm";
			// 
			// RadioFormatControl
			// 
			this.RadioFormatControl.Location = new System.Drawing.Point(16, 56);
			this.RadioFormatControl.Name = "RadioFormatControl";
			this.RadioFormatControl.Size = new System.Drawing.Size(200, 24);
			this.RadioFormatControl.TabIndex = 2;
			this.RadioFormatControl.Text = "Insert Format Control Algorithm";
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Location = new System.Drawing.Point(16, 88);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(192, 8);
			this.panel1.TabIndex = 3;
			// 
			// RadioOnSetConnection
			// 
			this.RadioOnSetConnection.Location = new System.Drawing.Point(16, 104);
			this.RadioOnSetConnection.Name = "RadioOnSetConnection";
			this.RadioOnSetConnection.Size = new System.Drawing.Size(200, 24);
			this.RadioOnSetConnection.TabIndex = 4;
			this.RadioOnSetConnection.Text = "Insert OnSetConnection Algorithm";
			// 
			// RadioOnBeginPrint
			// 
			this.RadioOnBeginPrint.Location = new System.Drawing.Point(16, 128);
			this.RadioOnBeginPrint.Name = "RadioOnBeginPrint";
			this.RadioOnBeginPrint.Size = new System.Drawing.Size(200, 24);
			this.RadioOnBeginPrint.TabIndex = 5;
			this.RadioOnBeginPrint.Text = "Insert OnBeginPrint Algorithm";
			// 
			// RadioOnEndPrint
			// 
			this.RadioOnEndPrint.Location = new System.Drawing.Point(16, 152);
			this.RadioOnEndPrint.Name = "RadioOnEndPrint";
			this.RadioOnEndPrint.Size = new System.Drawing.Size(200, 24);
			this.RadioOnEndPrint.TabIndex = 6;
			this.RadioOnEndPrint.Text = "Insert OnEndPrint Algorithm";
			// 
			// CDlgAlgorithmsInsertAlgorithm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(226, 236);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.RadioData);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.RadioFormatSection);
			this.Controls.Add(this.RadioFormatControl);
			this.Controls.Add(this.RadioOnSetConnection);
			this.Controls.Add(this.RadioOnBeginPrint);
			this.Controls.Add(this.RadioOnEndPrint);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CDlgAlgorithmsInsertAlgorithm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Insert Algorithm";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs before the OK button closes the form. The radio buttons share one parent, so at
		/// most one is checked and only one assignment applies; with none checked, the field keeps
		/// its previous value.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			if (this.RadioData.Checked == true)
				eInsertAlgorithm = CDlgAlgorithmsEdit.EInsertAlgorithm.Data;
			if (this.RadioFormatSection.Checked == true)
				eInsertAlgorithm = CDlgAlgorithmsEdit.EInsertAlgorithm.FormatSection;
			if (this.RadioFormatControl.Checked == true)
				eInsertAlgorithm = CDlgAlgorithmsEdit.EInsertAlgorithm.FormatControl;
			if (this.RadioOnSetConnection.Checked == true)
				eInsertAlgorithm = CDlgAlgorithmsEdit.EInsertAlgorithm.OnSetConnection;
			if (this.RadioOnBeginPrint.Checked == true)
				eInsertAlgorithm = CDlgAlgorithmsEdit.EInsertAlgorithm.OnBeginPrint;
			if (this.RadioOnEndPrint.Checked == true)
				eInsertAlgorithm = CDlgAlgorithmsEdit.EInsertAlgorithm.OnEndPrint;
		}
	}
}
