/*
 * A modal dialog that edits one CData report item: its source table and field, format string,
 * alignment, text direction, font, colours and format algorithm. The constructor copies the CData
 * values into the controls, filling the table and field lists from the report's metadata. Changing
 * a selection refills the lists that depend on it and shows the metadata descriptions. Nothing is
 * written to the CData until btnOK_Click runs. Until then, the font is kept in m_font and the
 * colours in the swatch panels' BackColor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LanneZo.Metadata;
using LanneZo.Controls;
using LanneZo.Report;

namespace LanneZo
{
	internal class CDlgData : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblTable;
		private System.Windows.Forms.ComboBox cbTable;
		private System.Windows.Forms.Label lblField;
		private System.Windows.Forms.ComboBox cbField;
		private System.Windows.Forms.Label lblFont;
		private System.Windows.Forms.TextBox tbFont;
		private System.Windows.Forms.Button btnFont;
		private System.Windows.Forms.Label lblBackColour;
		private System.Windows.Forms.Button btnBackColour;
		/// <summary>
		/// Shows the chosen back colour; its BackColor is the value saved on OK.
		/// </summary>
		private System.Windows.Forms.Panel pnlBackColour;
		private System.Windows.Forms.Label lblForeColour;
		private System.Windows.Forms.Button btnForeColour;
		private System.Windows.Forms.Panel pnlForeColour;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TextBox textTableDescription;
		private System.Windows.Forms.TextBox textFieldDescription;
		private System.Windows.Forms.ComboBox comboBoxHorizontalAlignment;
		private System.Windows.Forms.Label labelHorizontalAlignment;
		private System.Windows.Forms.ComboBox comboBoxVerticalAlignment;
		private System.Windows.Forms.CheckBox checkBoxVerticalText;
		private System.Windows.Forms.Label labelVerticalAlignment;
		private System.Windows.Forms.CheckBox checkBoxRightToLeft;
		private System.Windows.Forms.Label labelFormat;
		private System.Windows.Forms.TextBox textBoxFormat;
		private System.Windows.Forms.Button buttonFormat;
		private System.Windows.Forms.ComboBox comboAlgorithmLanguage;
		private System.Windows.Forms.Label labelAlgorithm;
		private System.Windows.Forms.ComboBox comboAlgorithmName;
		private System.Windows.Forms.CheckBox checkPrintBackground;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.HelpProvider HelpProvider = new System.Windows.Forms.HelpProvider();

		private LanneZo.Report.CReport m_report = null;
		private LanneZo.Metadata.CMetadata m_metadata = null;
		/// <summary>
		/// The item being edited; only btnOK_Click writes to it.
		/// </summary>
		private LanneZo.Controls.CData m_data = null;

		/// <summary>
		/// Working font. btnFont_Click replaces it, and btnOK_Click stores it as a new CFont.
		/// </summary>
		private System.Drawing.Font m_font = null;

		public CDlgData( CReport r, CData d )
		{
			InitializeComponent();
			this.HelpProvider.HelpNamespace = Global.gHelpNamespace;
			this.HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
			this.HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.Data.htm");
			m_report = r;
			m_metadata = r.metadata;
			m_data = d;
			m_font = (Font)m_data.font;

			// If no table is stored, pick the first one. The empty catch covers an empty table
			// list, where setting index 0 throws.
			FillCombo.FillTables( m_metadata, cbTable );
			if ( m_data.sTable == null )
			{
				try 
				{
					// Setting the index raises cbTable_SelectedIndexChanged, which lists that
					// table's fields and shows its description.
					cbTable.SelectedIndex = 0;
				} 
				catch
				{
				}
			}
			else
			{
				cbTable.SelectedItem = m_data.sTable;
			}
			
			// Fields are listed only when some table is selected. If none is, cbField stays empty
			// and the index 0 below falls into the catch.
			if ( cbTable.SelectedIndex != -1 ) FillCombo.FillFields( m_metadata, cbTable.SelectedItem.ToString(), cbField );
			if ( m_data.sField == null )
			{
				try 
				{
					cbField.SelectedIndex = 0;
				} 
				catch
				{
				}
			}
			else
			{
				cbField.SelectedItem = m_data.sField;
			}
			
			this.textBoxFormat.Text = m_data.sFormat;
			
			// The indexes follow the Left/Centre/Right item order. btnOK_Click maps them back in
			// the same order, so reordering the items means changing both places.
			if (m_data.horizontalAlignment==StringAlignment.Near ) this.comboBoxHorizontalAlignment.SelectedIndex = 0;
			if (m_data.horizontalAlignment==StringAlignment.Center ) this.comboBoxHorizontalAlignment.SelectedIndex = 1;
			if (m_data.horizontalAlignment==StringAlignment.Far ) this.comboBoxHorizontalAlignment.SelectedIndex = 2;
			
			if (m_data.verticalAlignment==StringAlignment.Near ) this.comboBoxVerticalAlignment.SelectedIndex = 0;
			if (m_data.verticalAlignment==StringAlignment.Center ) this.comboBoxVerticalAlignment.SelectedIndex = 1;
			if (m_data.verticalAlignment==StringAlignment.Far ) this.comboBoxVerticalAlignment.SelectedIndex = 2;

			this.checkBoxRightToLeft.Checked = m_data.bRightToLeft;
			this.checkBoxVerticalText.Checked = m_data.bVerticalText;
			
			this.SetTextBoxFont(m_font);

			this.checkPrintBackground.Checked = m_data.bPrintBackground;
			this.pnlBackColour.BackColor = m_data.backColour;
			this.pnlForeColour.BackColor = m_data.foreColour;

			// Index 0 is CSharp and 1 is VBasic, matching the combo's items. Setting the index
			// raises comboAlgorithmLanguage_SelectedIndexChanged, which fills comboAlgorithmName.
			// The stored algorithm name can only be selected after that, on the next line.
			switch ( m_data.eFormatLanguage )
			{
				case eLanguage.eCSharp:		this.comboAlgorithmLanguage.SelectedIndex = 0; break;
				case eLanguage.eVBasic:		this.comboAlgorithmLanguage.SelectedIndex = 1; break;
				default: System.Diagnostics.Debug.Assert(false);														break;
			}
			this.comboAlgorithmName.SelectedItem = m_data.sFormatAlgorithm;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null ) components.Dispose();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CDlgData));
			this.lblTable = new System.Windows.Forms.Label();
			this.cbTable = new System.Windows.Forms.ComboBox();
			this.lblField = new System.Windows.Forms.Label();
			this.cbField = new System.Windows.Forms.ComboBox();
			this.lblFont = new System.Windows.Forms.Label();
			this.tbFont = new System.Windows.Forms.TextBox();
			this.btnFont = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblBackColour = new System.Windows.Forms.Label();
			this.btnBackColour = new System.Windows.Forms.Button();
			this.pnlBackColour = new System.Windows.Forms.Panel();
			this.lblForeColour = new System.Windows.Forms.Label();
			this.btnForeColour = new System.Windows.Forms.Button();
			this.pnlForeColour = new System.Windows.Forms.Panel();
			this.textTableDescription = new System.Windows.Forms.TextBox();
			this.textFieldDescription = new System.Windows.Forms.TextBox();
			this.comboBoxHorizontalAlignment = new System.Windows.Forms.ComboBox();
			this.labelHorizontalAlignment = new System.Windows.Forms.Label();
			this.labelVerticalAlignment = new System.Windows.Forms.Label();
			this.comboBoxVerticalAlignment = new System.Windows.Forms.ComboBox();
			this.checkBoxVerticalText = new System.Windows.Forms.CheckBox();
			this.checkBoxRightToLeft = new System.Windows.Forms.CheckBox();
			this.labelFormat = new System.Windows.Forms.Label();
			this.textBoxFormat = new System.Windows.Forms.TextBox();
			this.buttonFormat = new System.Windows.Forms.Button();
			this.comboAlgorithmLanguage = new System.Windows.Forms.ComboBox();
			this.labelAlgorithm = new System.Windows.Forms.Label();
			this.comboAlgorithmName = new System.Windows.Forms.ComboBox();
			this.checkPrintBackground = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lblTable
			// 
			this.lblTable.Location = new System.Drawing.Point(24, 8);
			this.lblTable.Name = "lblTable";
			this.lblTable.Size = new System.Drawing.Size(80, 23);
			this.lblTable.TabIndex = 0;
			this.lblTable.Text = "Table";
			// 
			// cbTable
			// 
			this.cbTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTable.Location = new System.Drawing.Point(24, 32);
			this.cbTable.Name = "cbTable";
			this.cbTable.Size = new System.Drawing.Size(192, 21);
			this.cbTable.TabIndex = 1;
			this.cbTable.SelectedIndexChanged += new System.EventHandler(this.cbTable_SelectedIndexChanged);
			// 
			// lblField
			// 
			this.lblField.Location = new System.Drawing.Point(224, 8);
			this.lblField.Name = "lblField";
			this.lblField.TabIndex = 2;
			this.lblField.Text = "Field";
			// 
			// cbField
			// 
			this.cbField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbField.Location = new System.Drawing.Point(224, 32);
			this.cbField.Name = "cbField";
			this.cbField.Size = new System.Drawing.Size(192, 21);
			this.cbField.TabIndex = 3;
			this.cbField.SelectedIndexChanged += new System.EventHandler(this.cbField_SelectedIndexChanged);
			// 
			// lblFont
			// 
			this.lblFont.Location = new System.Drawing.Point(24, 232);
			this.lblFont.Name = "lblFont";
			this.lblFont.Size = new System.Drawing.Size(40, 23);
			this.lblFont.TabIndex = 15;
			this.lblFont.Text = "Font";
			// 
			// tbFont
			// 
			this.tbFont.Location = new System.Drawing.Point(64, 232);
			this.tbFont.Name = "tbFont";
			this.tbFont.ReadOnly = true;
			this.tbFont.Size = new System.Drawing.Size(320, 20);
			this.tbFont.TabIndex = 16;
			this.tbFont.Text = "tbFont";
			// 
			// btnFont
			// 
			this.btnFont.Image = ((System.Drawing.Image)(resources.GetObject("btnFont.Image")));
			this.btnFont.Location = new System.Drawing.Point(384, 232);
			this.btnFont.Name = "btnFont";
			this.btnFont.Size = new System.Drawing.Size(32, 23);
			this.btnFont.TabIndex = 17;
			this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(132, 352);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 28;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(236, 352);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 29;
			this.btnCancel.Text = "Cancel";
			// 
			// lblBackColour
			// 
			this.lblBackColour.Location = new System.Drawing.Point(24, 272);
			this.lblBackColour.Name = "lblBackColour";
			this.lblBackColour.Size = new System.Drawing.Size(72, 16);
			this.lblBackColour.TabIndex = 18;
			this.lblBackColour.Text = "Back Colour";
			// 
			// btnBackColour
			// 
			this.btnBackColour.Image = ((System.Drawing.Image)(resources.GetObject("btnBackColour.Image")));
			this.btnBackColour.Location = new System.Drawing.Point(184, 272);
			this.btnBackColour.Name = "btnBackColour";
			this.btnBackColour.Size = new System.Drawing.Size(32, 23);
			this.btnBackColour.TabIndex = 21;
			this.btnBackColour.Click += new System.EventHandler(this.btnBackColour_Click);
			// 
			// pnlBackColour
			// 
			this.pnlBackColour.Location = new System.Drawing.Point(112, 272);
			this.pnlBackColour.Name = "pnlBackColour";
			this.pnlBackColour.Size = new System.Drawing.Size(72, 24);
			this.pnlBackColour.TabIndex = 20;
			// 
			// lblForeColour
			// 
			this.lblForeColour.Location = new System.Drawing.Point(232, 272);
			this.lblForeColour.Name = "lblForeColour";
			this.lblForeColour.Size = new System.Drawing.Size(80, 16);
			this.lblForeColour.TabIndex = 22;
			this.lblForeColour.Text = "Fore Colour";
			// 
			// btnForeColour
			// 
			this.btnForeColour.Image = ((System.Drawing.Image)(resources.GetObject("btnForeColour.Image")));
			this.btnForeColour.Location = new System.Drawing.Point(384, 272);
			this.btnForeColour.Name = "btnForeColour";
			this.btnForeColour.Size = new System.Drawing.Size(32, 23);
			this.btnForeColour.TabIndex = 24;
			this.btnForeColour.Click += new System.EventHandler(this.btnForeColour_Click);
			// 
			// pnlForeColour
			// 
			this.pnlForeColour.Location = new System.Drawing.Point(312, 272);
			this.pnlForeColour.Name = "pnlForeColour";
			this.pnlForeColour.Size = new System.Drawing.Size(72, 24);
			this.pnlForeColour.TabIndex = 23;
			// 
			// textTableDescription
			// 
			this.textTableDescription.Location = new System.Drawing.Point(24, 64);
			this.textTableDescription.Multiline = true;
			this.textTableDescription.Name = "textTableDescription";
			this.textTableDescription.ReadOnly = true;
			this.textTableDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textTableDescription.Size = new System.Drawing.Size(192, 40);
			this.textTableDescription.TabIndex = 4;
			this.textTableDescription.TabStop = false;
			this.textTableDescription.Text = "textTableDescription";
			// 
			// textFieldDescription
			// 
			this.textFieldDescription.Location = new System.Drawing.Point(224, 64);
			this.textFieldDescription.Multiline = true;
			this.textFieldDescription.Name = "textFieldDescription";
			this.textFieldDescription.ReadOnly = true;
			this.textFieldDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textFieldDescription.Size = new System.Drawing.Size(192, 40);
			this.textFieldDescription.TabIndex = 5;
			this.textFieldDescription.TabStop = false;
			this.textFieldDescription.Text = "textFieldDescription";
			// 
			// comboBoxHorizontalAlignment
			// 
			this.comboBoxHorizontalAlignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxHorizontalAlignment.Items.AddRange(new object[] {
																			 "Left",
																			 "Centre",
																			 "Right"});
			this.comboBoxHorizontalAlignment.Location = new System.Drawing.Point(136, 128);
			this.comboBoxHorizontalAlignment.Name = "comboBoxHorizontalAlignment";
			this.comboBoxHorizontalAlignment.Size = new System.Drawing.Size(80, 21);
			this.comboBoxHorizontalAlignment.TabIndex = 7;
			// 
			// labelHorizontalAlignment
			// 
			this.labelHorizontalAlignment.Location = new System.Drawing.Point(24, 128);
			this.labelHorizontalAlignment.Name = "labelHorizontalAlignment";
			this.labelHorizontalAlignment.Size = new System.Drawing.Size(112, 16);
			this.labelHorizontalAlignment.TabIndex = 6;
			this.labelHorizontalAlignment.Text = "Horizontal Alignment";
			// 
			// labelVerticalAlignment
			// 
			this.labelVerticalAlignment.Location = new System.Drawing.Point(24, 160);
			this.labelVerticalAlignment.Name = "labelVerticalAlignment";
			this.labelVerticalAlignment.Size = new System.Drawing.Size(96, 16);
			this.labelVerticalAlignment.TabIndex = 8;
			this.labelVerticalAlignment.Text = "Vertical Alignment";
			// 
			// comboBoxVerticalAlignment
			// 
			this.comboBoxVerticalAlignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxVerticalAlignment.Items.AddRange(new object[] {
																		   "Top",
																		   "Centre",
																		   "Bottom"});
			this.comboBoxVerticalAlignment.Location = new System.Drawing.Point(136, 160);
			this.comboBoxVerticalAlignment.Name = "comboBoxVerticalAlignment";
			this.comboBoxVerticalAlignment.Size = new System.Drawing.Size(80, 21);
			this.comboBoxVerticalAlignment.TabIndex = 9;
			// 
			// checkBoxVerticalText
			// 
			this.checkBoxVerticalText.Location = new System.Drawing.Point(256, 160);
			this.checkBoxVerticalText.Name = "checkBoxVerticalText";
			this.checkBoxVerticalText.TabIndex = 11;
			this.checkBoxVerticalText.Text = "Vertical Text";
			// 
			// checkBoxRightToLeft
			// 
			this.checkBoxRightToLeft.Location = new System.Drawing.Point(256, 128);
			this.checkBoxRightToLeft.Name = "checkBoxRightToLeft";
			this.checkBoxRightToLeft.TabIndex = 10;
			this.checkBoxRightToLeft.Text = "Right To Left";
			// 
			// labelFormat
			// 
			this.labelFormat.Location = new System.Drawing.Point(24, 200);
			this.labelFormat.Name = "labelFormat";
			this.labelFormat.Size = new System.Drawing.Size(40, 23);
			this.labelFormat.TabIndex = 12;
			this.labelFormat.Text = "Format";
			// 
			// textBoxFormat
			// 
			this.textBoxFormat.Location = new System.Drawing.Point(64, 200);
			this.textBoxFormat.Name = "textBoxFormat";
			this.textBoxFormat.Size = new System.Drawing.Size(320, 20);
			this.textBoxFormat.TabIndex = 13;
			this.textBoxFormat.Text = "textBoxFormat";
			// 
			// buttonFormat
			// 
			this.buttonFormat.Image = ((System.Drawing.Image)(resources.GetObject("buttonFormat.Image")));
			this.buttonFormat.Location = new System.Drawing.Point(384, 200);
			this.buttonFormat.Name = "buttonFormat";
			this.buttonFormat.Size = new System.Drawing.Size(32, 23);
			this.buttonFormat.TabIndex = 14;
			this.buttonFormat.Click += new System.EventHandler(this.buttonFormat_Click);
			// 
			// comboAlgorithmLanguage
			// 
			this.comboAlgorithmLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboAlgorithmLanguage.Items.AddRange(new object[] {
																		"CSharp",
																		"VBasic"});
			this.comboAlgorithmLanguage.Location = new System.Drawing.Point(93, 312);
			this.comboAlgorithmLanguage.Name = "comboAlgorithmLanguage";
			this.comboAlgorithmLanguage.Size = new System.Drawing.Size(115, 21);
			this.comboAlgorithmLanguage.TabIndex = 26;
			this.comboAlgorithmLanguage.SelectedIndexChanged += new System.EventHandler(this.comboAlgorithmLanguage_SelectedIndexChanged);
			// 
			// labelAlgorithm
			// 
			this.labelAlgorithm.Location = new System.Drawing.Point(29, 312);
			this.labelAlgorithm.Name = "labelAlgorithm";
			this.labelAlgorithm.Size = new System.Drawing.Size(59, 23);
			this.labelAlgorithm.TabIndex = 25;
			this.labelAlgorithm.Text = "Algorithm";
			// 
			// comboAlgorithmName
			// 
			this.comboAlgorithmName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboAlgorithmName.Location = new System.Drawing.Point(216, 312);
			this.comboAlgorithmName.Name = "comboAlgorithmName";
			this.comboAlgorithmName.Size = new System.Drawing.Size(200, 21);
			this.comboAlgorithmName.TabIndex = 27;
			// 
			// checkPrintBackground
			// 
			this.checkPrintBackground.Location = new System.Drawing.Point(96, 272);
			this.checkPrintBackground.Name = "checkPrintBackground";
			this.checkPrintBackground.Size = new System.Drawing.Size(16, 24);
			this.checkPrintBackground.TabIndex = 19;
			// 
			// CDlgData
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(442, 384);
			this.Controls.Add(this.checkPrintBackground);
			this.Controls.Add(this.comboAlgorithmLanguage);
			this.Controls.Add(this.labelAlgorithm);
			this.Controls.Add(this.comboAlgorithmName);
			this.Controls.Add(this.checkBoxVerticalText);
			this.Controls.Add(this.labelHorizontalAlignment);
			this.Controls.Add(this.comboBoxHorizontalAlignment);
			this.Controls.Add(this.textFieldDescription);
			this.Controls.Add(this.textTableDescription);
			this.Controls.Add(this.tbFont);
			this.Controls.Add(this.textBoxFormat);
			this.Controls.Add(this.lblForeColour);
			this.Controls.Add(this.btnForeColour);
			this.Controls.Add(this.pnlForeColour);
			this.Controls.Add(this.lblBackColour);
			this.Controls.Add(this.btnBackColour);
			this.Controls.Add(this.pnlBackColour);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnFont);
			this.Controls.Add(this.lblFont);
			this.Controls.Add(this.cbField);
			this.Controls.Add(this.lblField);
			this.Controls.Add(this.cbTable);
			this.Controls.Add(this.lblTable);
			this.Controls.Add(this.labelVerticalAlignment);
			this.Controls.Add(this.comboBoxVerticalAlignment);
			this.Controls.Add(this.checkBoxRightToLeft);
			this.Controls.Add(this.labelFormat);
			this.Controls.Add(this.buttonFormat);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "CDlgData";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Data Properties";
			this.ResumeLayout(false);

		}
		#endregion
		

		/// <summary>
		/// Builds a readable summary and previews the font in the box itself. For example, a
		/// 10-point bold Arial gives "Arial, Bold, 10pt".
		/// </summary>
		private void SetTextBoxFont( System.Drawing.Font f )
		{
			this.tbFont.Text = f.Name+", ";
			if ( f.Bold )	this.tbFont.Text += "Bold, ";
			if ( f.Italic )	this.tbFont.Text += "Italic, ";
			this.tbFont.Text += f.Size.ToString()+"pt";
			this.tbFont.Font = f;
		}

		/// <summary>
		/// Runs for both user and code changes. It refills the field list, selects the first field
		/// (which in turn updates the field description), then shows the table description.
		/// </summary>
		private void cbTable_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			FillCombo.FillFields( m_metadata, cbTable.SelectedItem.ToString(), cbField );
			this.cbField.SelectedIndex = 0;

			// Looks the table up by the combo's displayed text; a missing entry only trips the
			// debug assert.
			TableInfo tableInfo = m_metadata.GetTable(this.cbTable.Text);
			if ( tableInfo == null ) System.Diagnostics.Debug.Assert(false);
			else this.textTableDescription.Text = tableInfo.Description;
		}

		private void cbField_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Looks up the column by the displayed table and field names to show its description.
			ColumnInfo columnInfo = m_metadata.GetColumn(this.cbTable.Text, this.cbField.Text);
			if ( columnInfo == null ) System.Diagnostics.Debug.Assert(false);
			else this.textFieldDescription.Text = columnInfo.Description;

		}

		/// <summary>
		/// Opens the format editor for the selected column's type, seeded with the current format
		/// string. The text box takes the result only on OK, and the dialog is disposed explicitly
		/// afterwards.
		/// </summary>
		private void buttonFormat_Click(object sender, System.EventArgs e)
		{
			CDlgFormat dlgFormat = new CDlgFormat( m_metadata.GetTypeOfColumn( cbTable.Text, cbField.Text ) );
			dlgFormat.sFormat = this.textBoxFormat.Text;
			if ( dlgFormat.ShowDialog() == DialogResult.OK )
			{
				this.textBoxFormat.Text = dlgFormat.sFormat;
			}
			dlgFormat.Dispose();
		}

		/// <summary>
		/// The font dialog opens on the current working font. On OK, m_font and the preview are
		/// replaced; m_data is not touched here.
		/// </summary>
		private void btnFont_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.FontDialog dialog = new FontDialog();
			dialog.Font = m_font;
			if ( dialog.ShowDialog() == DialogResult.OK )
			{
				m_font = dialog.Font;
				this.SetTextBoxFont(m_font);
			}
		}

		/// <summary>
		/// Picking a back colour also ticks Print Background, so the new colour is printed without
		/// a separate click. The box can still be cleared by hand.
		/// </summary>
		private void btnBackColour_Click(object sender, System.EventArgs e)
		{
			ColorDialog dialog = new ColorDialog();
			dialog.Color = this.pnlBackColour.BackColor;
			if ( dialog.ShowDialog() == DialogResult.OK )
			{
				this.pnlBackColour.BackColor = dialog.Color;
				this.checkPrintBackground.Checked = true;
			}
		}

		/// <summary>
		/// Changes only the swatch; the colour is saved to m_data on OK.
		/// </summary>
		private void btnForeColour_Click(object sender, System.EventArgs e)
		{
			ColorDialog dialog = new ColorDialog();
			dialog.Color = this.pnlForeColour.BackColor;
			if ( dialog.ShowDialog() == DialogResult.OK )
			{
				this.pnlForeColour.BackColor = dialog.Color;
			}
		}

		/// <summary>
		/// Refills the algorithm names from the report's list for the chosen language. An
		/// unexpected index asserts and leaves the list empty.
		/// </summary>
		private void comboAlgorithmLanguage_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch ( this.comboAlgorithmLanguage.SelectedIndex )
			{
				case 0: 	FillCombo.FillFormatControlAlgorithms(m_report.CSharpAlgorithms, this.comboAlgorithmName);	break;
				case 1: 	FillCombo.FillFormatControlAlgorithms(m_report.VBasicAlgorithms, this.comboAlgorithmName);	break;
				default:	System.Diagnostics.Debug.Assert(false); this.comboAlgorithmName.Items.Clear();				break;
			}
		}

		/// <summary>
		/// Runs before the form closes, which happens through the button's DialogResult. It copies
		/// every control's state into m_data; Cancel skips this, so the item stays unchanged.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			m_data.sTable = cbTable.Text;
			m_data.sField = cbField.Text;
			m_data.sFormat = this.textBoxFormat.Text;

			// Inverse of the constructor's mapping: 0 is Near, 1 is Center, 2 is Far. Any other
			// index leaves the old value in place.
			switch ( this.comboBoxHorizontalAlignment.SelectedIndex )
			{
				case 0: m_data.horizontalAlignment = StringAlignment.Near;	break;
				case 1: m_data.horizontalAlignment = StringAlignment.Center;break;
				case 2: m_data.horizontalAlignment = StringAlignment.Far;	break;
				default: System.Diagnostics.Debug.Assert(false); break;
			}

			switch ( this.comboBoxVerticalAlignment.SelectedIndex )
			{
				case 0: m_data.verticalAlignment = StringAlignment.Near;	break;
				case 1: m_data.verticalAlignment = StringAlignment.Center;break;
				case 2: m_data.verticalAlignment = StringAlignment.Far;	break;
				default: System.Diagnostics.Debug.Assert(false); break;
			}

			m_data.bRightToLeft = this.checkBoxRightToLeft.Checked;
			m_data.bVerticalText = this.checkBoxVerticalText.Checked;
			
			// Wraps the working font in a new CFont rather than changing the existing one.
			m_data.font = new CFont(m_font);

			m_data.bPrintBackground = this.checkPrintBackground.Checked;
			m_data.backColour = this.pnlBackColour.BackColor;
			m_data.foreColour = this.pnlForeColour.BackColor;

			switch ( this.comboAlgorithmLanguage.SelectedIndex )
			{
				case 0: m_data.eFormatLanguage = eLanguage.eCSharp; break;
				case 1: m_data.eFormatLanguage = eLanguage.eVBasic; break;
				default: System.Diagnostics.Debug.Assert(false); break;
			}
			m_data.sFormatAlgorithm = this.comboAlgorithmName.Text;
			if ( this.comboAlgorithmName.Text == "<none>" ) m_data.sFormatAlgorithm = "";

		}
	}
}
