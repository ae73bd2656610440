/*
 * Edits one report section through a modal dialog. The constructor copies the section's height,
 * back colour, grid, page-break, record-suppression and format-algorithm settings into the
 * controls, and btnOK_Click writes them back. Nothing reaches the section on Cancel, and the
 * colour button only changes the preview panel until OK is pressed. Choosing the language fills
 * the algorithm list from the section's report, so the language has to be set before the algorithm
 * name.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using LanneZo.Metadata;
using LanneZo.Report;

namespace LanneZo
{
	/// <summary>
	/// Summary description for CDlgSection.
	/// </summary>
	internal class CDlgSection : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblHeight;
		private System.Windows.Forms.NumericUpDown udHeight;
		private System.Windows.Forms.Label lblBackColour;
		private System.Windows.Forms.Button btnBackColour;
		private System.Windows.Forms.Panel pnlBackColour;
		private System.Windows.Forms.CheckBox cbGrid;
		private System.Windows.Forms.Label lblGridX;
		private System.Windows.Forms.NumericUpDown udGridX;
		private System.Windows.Forms.Label lblGridY;
		private System.Windows.Forms.NumericUpDown udGridY;
		private System.Windows.Forms.CheckBox cbPageBreakBefore;
		private System.Windows.Forms.CheckBox cbPageBreakAfter;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.CheckBox cbDontPrintFirstRecord;
		private System.Windows.Forms.CheckBox cbDontPrintLastRecord;
		private System.Windows.Forms.ComboBox comboAlgorithmLanguage;
		private System.Windows.Forms.Label labelAlgorithm;
		private System.Windows.Forms.ComboBox comboAlgorithmName;

		/// <summary>
		/// The section being edited. btnOK_Click changes it in place, so the caller sees the new
		/// values through its own reference.
		/// </summary>
		private LanneZo.Report.CSection m_section = null;
	
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.HelpProvider HelpProvider = new HelpProvider();

		public CDlgSection(CSection s)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			HelpProvider.HelpNamespace = Global.gHelpNamespace;
			HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
			HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.Section.htm");

			//
			// Copy sections data to dialog
			//
			m_section = s;

			// NumericUpDown throws ArgumentOutOfRangeException when Value is outside
			// Minimum..Maximum, so a stored height outside 0 to 100000 stops the dialog from
			// opening.
			udHeight.Value = m_section.iHeight;
			pnlBackColour.BackColor = m_section.backColour;

			cbGrid.Checked = m_section.grid.bShowGrid;
			// Grid spacing must lie between the designer minimum of 2 and the default maximum of
			// 100. A stored spacing of 1 would throw here.
			udGridX.Value = m_section.grid.X;
			udGridY.Value = m_section.grid.Y;

			cbPageBreakBefore.Checked = m_section.bPageBreakBefore;
			cbPageBreakAfter.Checked = m_section.bPageBreakAfter;

			cbDontPrintFirstRecord.Checked = m_section.bDontPrintFirstRecord;
			cbDontPrintLastRecord.Checked = m_section.bDontPrintLastRecord;

			// Setting SelectedIndex raises comboAlgorithmLanguage_SelectedIndexChanged, which
			// loads the matching algorithm names. Index 0 is CSharp and 1 is VBasic, following the
			// item order given in InitializeComponent.
			switch (m_section.eFormatLanguage)
			{
				case (eLanguage.eCSharp):
					comboAlgorithmLanguage.SelectedIndex = 0;
					break;
				case (eLanguage.eVBasic):
					comboAlgorithmLanguage.SelectedIndex = 1;
					break;
				default:
					Debug.Assert(false);
					break;
			}
			// This runs after the language switch has filled the list, so a stored name can be
			// matched against the items.
			comboAlgorithmName.SelectedItem = m_section.sFormatAlgorithm;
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
			this.cbGrid = new System.Windows.Forms.CheckBox();
			this.lblGridX = new System.Windows.Forms.Label();
			this.lblGridY = new System.Windows.Forms.Label();
			this.udGridX = new System.Windows.Forms.NumericUpDown();
			this.udGridY = new System.Windows.Forms.NumericUpDown();
			this.cbPageBreakBefore = new System.Windows.Forms.CheckBox();
			this.cbPageBreakAfter = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblHeight = new System.Windows.Forms.Label();
			this.udHeight = new System.Windows.Forms.NumericUpDown();
			this.lblBackColour = new System.Windows.Forms.Label();
			this.btnBackColour = new System.Windows.Forms.Button();
			this.pnlBackColour = new System.Windows.Forms.Panel();
			this.cbDontPrintFirstRecord = new System.Windows.Forms.CheckBox();
			this.cbDontPrintLastRecord = new System.Windows.Forms.CheckBox();
			this.comboAlgorithmLanguage = new System.Windows.Forms.ComboBox();
			this.labelAlgorithm = new System.Windows.Forms.Label();
			this.comboAlgorithmName = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.udGridX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udGridY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udHeight)).BeginInit();
			this.SuspendLayout();
			// 
			// cbGrid
			// 
			this.cbGrid.Location = new System.Drawing.Point(16, 88);
			this.cbGrid.Name = "cbGrid";
			this.cbGrid.Size = new System.Drawing.Size(56, 24);
			this.cbGrid.TabIndex = 5;
			this.cbGrid.Text = "Grid";
			// 
			// lblGridX
			// 
			this.lblGridX.Location = new System.Drawing.Point(72, 88);
			this.lblGridX.Name = "lblGridX";
			this.lblGridX.Size = new System.Drawing.Size(32, 23);
			this.lblGridX.TabIndex = 6;
			this.lblGridX.Text = "X";
			this.lblGridX.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblGridY
			// 
			this.lblGridY.Location = new System.Drawing.Point(176, 88);
			this.lblGridY.Name = "lblGridY";
			this.lblGridY.Size = new System.Drawing.Size(24, 23);
			this.lblGridY.TabIndex = 8;
			this.lblGridY.Text = "Y";
			this.lblGridY.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// udGridX
			// 
			this.udGridX.Location = new System.Drawing.Point(104, 88);
			this.udGridX.Minimum = new decimal(new int[] {
															 2,
															 0,
															 0,
															 0});
			this.udGridX.Name = "udGridX";
			this.udGridX.Size = new System.Drawing.Size(56, 20);
			this.udGridX.TabIndex = 7;
			this.udGridX.Value = new decimal(new int[] {
														   8,
														   0,
														   0,
														   0});
			// 
			// udGridY
			// 
			this.udGridY.Location = new System.Drawing.Point(200, 88);
			this.udGridY.Minimum = new decimal(new int[] {
															 2,
															 0,
															 0,
															 0});
			this.udGridY.Name = "udGridY";
			this.udGridY.Size = new System.Drawing.Size(56, 20);
			this.udGridY.TabIndex = 9;
			this.udGridY.Value = new decimal(new int[] {
														   8,
														   0,
														   0,
														   0});
			// 
			// cbPageBreakBefore
			// 
			this.cbPageBreakBefore.Location = new System.Drawing.Point(16, 128);
			this.cbPageBreakBefore.Name = "cbPageBreakBefore";
			this.cbPageBreakBefore.Size = new System.Drawing.Size(120, 24);
			this.cbPageBreakBefore.TabIndex = 10;
			this.cbPageBreakBefore.Text = "Page break before";
			// 
			// cbPageBreakAfter
			// 
			this.cbPageBreakAfter.Location = new System.Drawing.Point(16, 160);
			this.cbPageBreakAfter.Name = "cbPageBreakAfter";
			this.cbPageBreakAfter.Size = new System.Drawing.Size(120, 24);
			this.cbPageBreakAfter.TabIndex = 11;
			this.cbPageBreakAfter.Text = "Page break after";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(52, 272);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 17;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(156, 272);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 18;
			this.btnCancel.Text = "Cancel";
			// 
			// lblHeight
			// 
			this.lblHeight.Location = new System.Drawing.Point(32, 16);
			this.lblHeight.Name = "lblHeight";
			this.lblHeight.Size = new System.Drawing.Size(48, 23);
			this.lblHeight.TabIndex = 0;
			this.lblHeight.Text = "Height";
			// 
			// udHeight
			// 
			this.udHeight.Location = new System.Drawing.Point(80, 16);
			this.udHeight.Maximum = new decimal(new int[] {
															  100000,
															  0,
															  0,
															  0});
			this.udHeight.Name = "udHeight";
			this.udHeight.Size = new System.Drawing.Size(80, 20);
			this.udHeight.TabIndex = 1;
			// 
			// lblBackColour
			// 
			this.lblBackColour.Location = new System.Drawing.Point(32, 48);
			this.lblBackColour.Name = "lblBackColour";
			this.lblBackColour.Size = new System.Drawing.Size(80, 16);
			this.lblBackColour.TabIndex = 2;
			this.lblBackColour.Text = "Back Colour";
			// 
			// btnBackColour
			// 
			this.btnBackColour.Location = new System.Drawing.Point(224, 48);
			this.btnBackColour.Name = "btnBackColour";
			this.btnBackColour.Size = new System.Drawing.Size(32, 23);
			this.btnBackColour.TabIndex = 4;
			this.btnBackColour.Text = "...";
			this.btnBackColour.Click += new System.EventHandler(this.btnBackColour_Click);
			// 
			// pnlBackColour
			// 
			this.pnlBackColour.Location = new System.Drawing.Point(112, 48);
			this.pnlBackColour.Name = "pnlBackColour";
			this.pnlBackColour.Size = new System.Drawing.Size(112, 24);
			this.pnlBackColour.TabIndex = 3;
			// 
			// cbDontPrintFirstRecord
			// 
			this.cbDontPrintFirstRecord.Location = new System.Drawing.Point(152, 128);
			this.cbDontPrintFirstRecord.Name = "cbDontPrintFirstRecord";
			this.cbDontPrintFirstRecord.Size = new System.Drawing.Size(120, 24);
			this.cbDontPrintFirstRecord.TabIndex = 12;
			this.cbDontPrintFirstRecord.Text = "Don\'t print first time";
			// 
			// cbDontPrintLastRecord
			// 
			this.cbDontPrintLastRecord.Location = new System.Drawing.Point(152, 160);
			this.cbDontPrintLastRecord.Name = "cbDontPrintLastRecord";
			this.cbDontPrintLastRecord.Size = new System.Drawing.Size(120, 24);
			this.cbDontPrintLastRecord.TabIndex = 13;
			this.cbDontPrintLastRecord.Text = "Don\'t print last time";
			// 
			// comboAlgorithmLanguage
			// 
			this.comboAlgorithmLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboAlgorithmLanguage.Items.AddRange(new object[] {
																		"CSharp",
																		"VBasic"});
			this.comboAlgorithmLanguage.Location = new System.Drawing.Point(96, 200);
			this.comboAlgorithmLanguage.Name = "comboAlgorithmLanguage";
			this.comboAlgorithmLanguage.Size = new System.Drawing.Size(152, 21);
			this.comboAlgorithmLanguage.TabIndex = 15;
			this.comboAlgorithmLanguage.SelectedIndexChanged += new System.EventHandler(this.comboAlgorithmLanguage_SelectedIndexChanged);
			// 
			// labelAlgorithm
			// 
			this.labelAlgorithm.Location = new System.Drawing.Point(32, 200);
			this.labelAlgorithm.Name = "labelAlgorithm";
			this.labelAlgorithm.Size = new System.Drawing.Size(56, 23);
			this.labelAlgorithm.TabIndex = 14;
			this.labelAlgorithm.Text = "Algorithm";
			// 
			// comboAlgorithmName
			// 
			this.comboAlgorithmName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboAlgorithmName.Location = new System.Drawing.Point(32, 232);
			this.comboAlgorithmName.Name = "comboAlgorithmName";
			this.comboAlgorithmName.Size = new System.Drawing.Size(216, 21);
			this.comboAlgorithmName.TabIndex = 16;
			// 
			// CDlgSection
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(282, 312);
			this.Controls.Add(this.comboAlgorithmLanguage);
			this.Controls.Add(this.labelAlgorithm);
			this.Controls.Add(this.comboAlgorithmName);
			this.Controls.Add(this.lblBackColour);
			this.Controls.Add(this.btnBackColour);
			this.Controls.Add(this.pnlBackColour);
			this.Controls.Add(this.udHeight);
			this.Controls.Add(this.lblHeight);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.cbPageBreakAfter);
			this.Controls.Add(this.cbPageBreakBefore);
			this.Controls.Add(this.udGridX);
			this.Controls.Add(this.lblGridX);
			this.Controls.Add(this.cbGrid);
			this.Controls.Add(this.lblGridY);
			this.Controls.Add(this.udGridY);
			this.Controls.Add(this.cbDontPrintFirstRecord);
			this.Controls.Add(this.cbDontPrintLastRecord);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CDlgSection";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Section Properties";
			((System.ComponentModel.ISupportInitialize)(this.udGridX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udGridY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udHeight)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Only the preview panel colour changes here, and btnOK_Click copies it to the section.
		/// Cancelling the colour picker keeps the previous colour.
		/// </summary>
		private void btnBackColour_Click(object sender, System.EventArgs e)
		{
			using (ColorDialog dlg = new ColorDialog())
			{
				dlg.Color = pnlBackColour.BackColor;
				if (dlg.ShowDialog() != DialogResult.OK)
					return;

				pnlBackColour.BackColor = dlg.Color;		
			}
		}

		/// <summary>
		/// Reloads comboAlgorithmName from the report's algorithm set for the chosen language, so
		/// switching language replaces the whole list.
		/// </summary>
		private void comboAlgorithmLanguage_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch (comboAlgorithmLanguage.SelectedIndex)
			{
				case (0):
					FillCombo.FillFormatSectionAlgorithms(m_section.report.CSharpAlgorithms, comboAlgorithmName);
					break;
				case (1):
					FillCombo.FillFormatSectionAlgorithms(m_section.report.VBasicAlgorithms, comboAlgorithmName);
					break;
				default:
					Debug.Assert(false);
					comboAlgorithmName.Items.Clear();
					break;
			}
		}

		/// <summary>
		/// Runs before the form closes with DialogResult.OK and copies every control back onto the
		/// section. The int casts lose nothing because the up-down controls show no decimal places.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			m_section.iHeight = (int) udHeight.Value;
			m_section.backColour = pnlBackColour.BackColor;

			m_section.grid.bShowGrid = cbGrid.Checked;
			m_section.grid.X = (int) udGridX.Value;
			m_section.grid.Y = (int) udGridY.Value;

			m_section.bPageBreakBefore = cbPageBreakBefore.Checked;
			m_section.bPageBreakAfter = cbPageBreakAfter.Checked;

			m_section.bDontPrintFirstRecord = cbDontPrintFirstRecord.Checked;
			m_section.bDontPrintLastRecord = cbDontPrintLastRecord.Checked;

			switch (comboAlgorithmLanguage.SelectedIndex)
			{
				case (0):
					m_section.eFormatLanguage = eLanguage.eCSharp;
					break;
				case (1):
					m_section.eFormatLanguage = eLanguage.eVBasic;
					break;
				default:
					Debug.Assert(false);
					break;
			}

			m_section.sFormatAlgorithm = comboAlgorithmName.Text;
			if (comboAlgorithmName.Text == "<none>")
				m_section.sFormatAlgorithm = "";
		}
	}
}
