/*
 * Runs a modal dialog that edits one CAggregate in place. The constructor copies the aggregate's
 * settings into the controls, mapping each enum to a combo index. The event handlers keep
 * dependent controls in step: the aggregate kind enables the table and field lists, the table
 * fills the field list and descriptions, and the language fills the algorithm names. Only
 * btnOK_Click writes back to the aggregate, so Cancel leaves it unchanged. The index mappings in
 * the constructor and btnOK_Click must match the item order set in InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using LanneZo.Controls;
using LanneZo.Metadata;
using LanneZo.Report;

namespace LanneZo
{
	/// <summary>
	/// Summary description for CDlgAggregate.
	/// </summary>
	internal class CDlgAggregate : Form
	{
		private Label lblTable;
		private ComboBox cbTable;
		private Label lblField;
		private ComboBox cbField;
		private Label lblFont;
		private TextBox tbFont;
		private Button btnFont; 
		private Label lblBackColour;
		private Button btnBackColour;
		private Panel pnlBackColour;
		private Label lblForeColour;
		private Button btnForeColour;
		private Panel pnlForeColour;
		private Button btnOK;
		private Button btnCancel; 
		private TextBox textTableDescription;
		private TextBox textFieldDescription;
		private ComboBox comboBoxHorizontalAlignment;
		private Label labelHorizontalAlignment;
		private ComboBox comboBoxVerticalAlignment;
		private CheckBox checkBoxVerticalText;
		private Label labelVerticalAlignment;
		private CheckBox checkBoxRightToLeft;
		private Label labelFormat;
		private TextBox textBoxFormat;
		private Button buttonFormat;
		private ComboBox comboLevel;
		private Label labelLevel;
		private ComboBox comboAggregate;
		private Label labelAggregate;
		private ComboBox comboAlgorithmLanguage;
		private Label labelAlgorithm;
		private ComboBox comboAlgorithmName;
		private CheckBox checkPrintBackground;

		private System.ComponentModel.IContainer components = null;

		HelpProvider		HelpProvider		= new HelpProvider();
        CReport             m_report            = null;
        CMetadata           m_metadata          = null;
		/// <summary>
		/// The object being edited; its fields are assigned only in btnOK_Click.
		/// </summary>
		CAggregate			m_aggregate			= null;
		/// <summary>
		/// Working font, replaced by the font dialog and wrapped in a new CFont only when OK is
		/// pressed.
		/// </summary>
		Font				m_font				= null;

		public CDlgAggregate(CReport r, CAggregate a)
		{
			// Must run first, because every control field is null until it has run.
			InitializeComponent();

			// Help provider settings
			HelpProvider.HelpNamespace = Global.gHelpNamespace;
			HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
			HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.Aggregate.htm");

			// These must be assigned before the combo selections below, because setting cbTable's
			// selection fires cbTable_SelectedIndexChanged, which reads m_report, m_metadata and
			// m_aggregate.
			m_report = r;
            m_metadata = m_report.metadata;
			m_aggregate = a;
			m_font = (Font)m_aggregate.font;

            // The indices follow the item order of comboAggregate, for example eSum to 5 ("Sum Of
            // Data"). Setting the index fires comboAggregate_SelectedIndexChanged, so
            // eCountRecords (index 0) disables the table and field controls at once.
            switch (m_aggregate.eAggregate)
            {
                case eAggregate.eCountRecords:
                    comboAggregate.SelectedIndex = 0;
                    break;
                case eAggregate.eCountData:
                    comboAggregate.SelectedIndex = 1;
                    break;
                case eAggregate.eCountNull:
                    comboAggregate.SelectedIndex = 2;
                    break;
                case eAggregate.eMinimum:
                    comboAggregate.SelectedIndex = 3;
                    break;
                case eAggregate.eMaximum:
                    comboAggregate.SelectedIndex = 4;
                    break;
                case eAggregate.eSum:
                    comboAggregate.SelectedIndex = 5;
                    break;
                case eAggregate.eAverage:
                    comboAggregate.SelectedIndex = 6;
                    break;
                default:
                    Debug.Assert(false);
                    break;
            }

            FillCombo.FillLevels(m_report, comboLevel);
            // The stored level is used directly as a list index, so it must fall within the items
            // FillLevels added, or the setter throws ArgumentOutOfRangeException.
            comboLevel.SelectedIndex = m_aggregate.iLevel;

            FillCombo.FillTables(m_metadata, cbTable);
            // The table list holds metadata tables followed by whatever AddAlgorithms adds, so a
            // selected entry may not resolve through GetTable; the handler then shows a blank
            // description.
            FillCombo.AddAlgorithms(m_report, cbTable);

            // Either assignment fires cbTable_SelectedIndexChanged, which fills cbField and
            // selects the stored field. The assert flags a stored table name that is not in the
            // list.
            if (m_aggregate.sTable == null)
				cbTable.SelectedIndex = 0;
			else
				cbTable.SelectedItem = m_aggregate.sTable;
			Debug.Assert(cbTable.SelectedIndex != -1);

			textBoxFormat.Text = m_aggregate.sFormat;
			// Near, Center and Far map to indices 0, 1 and 2 ("Left", "Centre", "Right"), and the
			// same applies to "Top", "Centre" and "Bottom" below; btnOK_Click reverses this.
			if (m_aggregate.horizontalAlignment == StringAlignment.Near)
				comboBoxHorizontalAlignment.SelectedIndex = 0;
			if (m_aggregate.horizontalAlignment == StringAlignment.Center)
				comboBoxHorizontalAlignment.SelectedIndex = 1;
			if (m_aggregate.horizontalAlignment == StringAlignment.Far)
				comboBoxHorizontalAlignment.SelectedIndex = 2;
			if (m_aggregate.verticalAlignment == StringAlignment.Near)
				comboBoxVerticalAlignment.SelectedIndex = 0;
			if (m_aggregate.verticalAlignment == StringAlignment.Center)
				comboBoxVerticalAlignment.SelectedIndex = 1;
			if (m_aggregate.verticalAlignment == StringAlignment.Far)
				comboBoxVerticalAlignment.SelectedIndex = 2;
			checkBoxRightToLeft.Checked = m_aggregate.bRightToLeft;
			checkBoxVerticalText.Checked = m_aggregate.bVerticalText;

			SetTextBoxFont(m_font);
			checkPrintBackground.Checked = m_aggregate.bPrintBackground;
			pnlBackColour.BackColor = m_aggregate.backColour;
			pnlForeColour.BackColor = m_aggregate.foreColour;

			// Setting the language index fires comboAlgorithmLanguage_SelectedIndexChanged, which
			// fills comboAlgorithmName, so the algorithm name can only be selected after this
			// step.
			switch (m_aggregate.eFormatLanguage)
			{
				case eLanguage.eCSharp:
					comboAlgorithmLanguage.SelectedIndex = 0;
					break;
				case eLanguage.eVBasic:
					comboAlgorithmLanguage.SelectedIndex = 1;
					break;
				default:
					Debug.Assert(false);
					break;
			}
			comboAlgorithmName.SelectedItem = m_aggregate.sFormatAlgorithm;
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CDlgAggregate));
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
            this.comboLevel = new System.Windows.Forms.ComboBox();
            this.labelLevel = new System.Windows.Forms.Label();
            this.comboAggregate = new System.Windows.Forms.ComboBox();
            this.labelAggregate = new System.Windows.Forms.Label();
            this.comboAlgorithmLanguage = new System.Windows.Forms.ComboBox();
            this.labelAlgorithm = new System.Windows.Forms.Label();
            this.comboAlgorithmName = new System.Windows.Forms.ComboBox();
            this.checkPrintBackground = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lblTable
            // 
            this.lblTable.Location = new System.Drawing.Point(24, 72);
            this.lblTable.Name = "lblTable";
            this.lblTable.Size = new System.Drawing.Size(80, 23);
            this.lblTable.TabIndex = 4;
            this.lblTable.Text = "Table";
            // 
            // cbTable
            // 
            this.cbTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTable.Location = new System.Drawing.Point(24, 96);
            this.cbTable.Name = "cbTable";
            this.cbTable.Size = new System.Drawing.Size(192, 21);
            this.cbTable.TabIndex = 5;
            this.cbTable.SelectedIndexChanged += new System.EventHandler(this.cbTable_SelectedIndexChanged);
            // 
            // lblField
            // 
            this.lblField.Location = new System.Drawing.Point(224, 72);
            this.lblField.Name = "lblField";
            this.lblField.TabIndex = 6;
            this.lblField.Text = "Field";
            // 
            // cbField
            // 
            this.cbField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbField.Location = new System.Drawing.Point(224, 96);
            this.cbField.Name = "cbField";
            this.cbField.Size = new System.Drawing.Size(192, 21);
            this.cbField.TabIndex = 7;
            this.cbField.SelectedIndexChanged += new System.EventHandler(this.cbField_SelectedIndexChanged);
            // 
            // lblFont
            // 
            this.lblFont.Location = new System.Drawing.Point(24, 296);
            this.lblFont.Name = "lblFont";
            this.lblFont.Size = new System.Drawing.Size(40, 23);
            this.lblFont.TabIndex = 19;
            this.lblFont.Text = "Font";
            // 
            // tbFont
            // 
            this.tbFont.Location = new System.Drawing.Point(64, 296);
            this.tbFont.Name = "tbFont";
            this.tbFont.ReadOnly = true;
            this.tbFont.Size = new System.Drawing.Size(320, 20);
            this.tbFont.TabIndex = 20;
            this.tbFont.Text = "tbFont";
            // 
            // btnFont
            // 
            this.btnFont.Image = ((System.Drawing.Image)(resources.GetObject("btnFont.Image")));
            this.btnFont.Location = new System.Drawing.Point(384, 296);
            this.btnFont.Name = "btnFont";
            this.btnFont.Size = new System.Drawing.Size(32, 23);
            this.btnFont.TabIndex = 21;
            this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(136, 408);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 32;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(240, 408);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 33;
            this.btnCancel.Text = "Cancel";
            // 
            // lblBackColour
            // 
            this.lblBackColour.Location = new System.Drawing.Point(24, 336);
            this.lblBackColour.Name = "lblBackColour";
            this.lblBackColour.Size = new System.Drawing.Size(72, 16);
            this.lblBackColour.TabIndex = 22;
            this.lblBackColour.Text = "Back Colour";
            // 
            // btnBackColour
            // 
            this.btnBackColour.Image = ((System.Drawing.Image)(resources.GetObject("btnBackColour.Image")));
            this.btnBackColour.Location = new System.Drawing.Point(184, 336);
            this.btnBackColour.Name = "btnBackColour";
            this.btnBackColour.Size = new System.Drawing.Size(32, 23);
            this.btnBackColour.TabIndex = 25;
            this.btnBackColour.Click += new System.EventHandler(this.btnBackColour_Click);
            // 
            // pnlBackColour
            // 
            this.pnlBackColour.Location = new System.Drawing.Point(112, 336);
            this.pnlBackColour.Name = "pnlBackColour";
            this.pnlBackColour.Size = new System.Drawing.Size(72, 24);
            this.pnlBackColour.TabIndex = 24;
            // 
            // lblForeColour
            // 
            this.lblForeColour.Location = new System.Drawing.Point(232, 336);
            this.lblForeColour.Name = "lblForeColour";
            this.lblForeColour.Size = new System.Drawing.Size(80, 16);
            this.lblForeColour.TabIndex = 26;
            this.lblForeColour.Text = "Fore Colour";
            // 
            // btnForeColour
            // 
            this.btnForeColour.Image = ((System.Drawing.Image)(resources.GetObject("btnForeColour.Image")));
            this.btnForeColour.Location = new System.Drawing.Point(384, 336);
            this.btnForeColour.Name = "btnForeColour";
            this.btnForeColour.Size = new System.Drawing.Size(32, 23);
            this.btnForeColour.TabIndex = 28;
            this.btnForeColour.Click += new System.EventHandler(this.btnForeColour_Click);
            // 
            // pnlForeColour
            // 
            this.pnlForeColour.Location = new System.Drawing.Point(312, 336);
            this.pnlForeColour.Name = "pnlForeColour";
            this.pnlForeColour.Size = new System.Drawing.Size(72, 24);
            this.pnlForeColour.TabIndex = 27;
            // 
            // textTableDescription
            // 
            this.textTableDescription.Location = new System.Drawing.Point(24, 128);
            this.textTableDescription.Multiline = true;
            this.textTableDescription.Name = "textTableDescription";
            this.textTableDescription.ReadOnly = true;
            this.textTableDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textTableDescription.Size = new System.Drawing.Size(192, 40);
            this.textTableDescription.TabIndex = 8;
            this.textTableDescription.TabStop = false;
            this.textTableDescription.Text = "";
            // 
            // textFieldDescription
            // 
            this.textFieldDescription.Location = new System.Drawing.Point(224, 128);
            this.textFieldDescription.Multiline = true;
            this.textFieldDescription.Name = "textFieldDescription";
            this.textFieldDescription.ReadOnly = true;
            this.textFieldDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textFieldDescription.Size = new System.Drawing.Size(192, 40);
            this.textFieldDescription.TabIndex = 9;
            this.textFieldDescription.TabStop = false;
            this.textFieldDescription.Text = "";
            // 
            // comboBoxHorizontalAlignment
            // 
            this.comboBoxHorizontalAlignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxHorizontalAlignment.Items.AddRange(new object[] {
                                                                             "Left",
                                                                             "Centre",
                                                                             "Right"});
            this.comboBoxHorizontalAlignment.Location = new System.Drawing.Point(136, 192);
            this.comboBoxHorizontalAlignment.Name = "comboBoxHorizontalAlignment";
            this.comboBoxHorizontalAlignment.Size = new System.Drawing.Size(80, 21);
            this.comboBoxHorizontalAlignment.TabIndex = 11;
            // 
            // labelHorizontalAlignment
            // 
            this.labelHorizontalAlignment.Location = new System.Drawing.Point(24, 192);
            this.labelHorizontalAlignment.Name = "labelHorizontalAlignment";
            this.labelHorizontalAlignment.Size = new System.Drawing.Size(112, 16);
            this.labelHorizontalAlignment.TabIndex = 10;
            this.labelHorizontalAlignment.Text = "Horizontal Alignment";
            // 
            // labelVerticalAlignment
            // 
            this.labelVerticalAlignment.Location = new System.Drawing.Point(24, 224);
            this.labelVerticalAlignment.Name = "labelVerticalAlignment";
            this.labelVerticalAlignment.Size = new System.Drawing.Size(96, 16);
            this.labelVerticalAlignment.TabIndex = 12;
            this.labelVerticalAlignment.Text = "Vertical Alignment";
            // 
            // comboBoxVerticalAlignment
            // 
            this.comboBoxVerticalAlignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVerticalAlignment.Items.AddRange(new object[] {
                                                                           "Top",
                                                                           "Centre",
                                                                           "Bottom"});
            this.comboBoxVerticalAlignment.Location = new System.Drawing.Point(136, 224);
            this.comboBoxVerticalAlignment.Name = "comboBoxVerticalAlignment";
            this.comboBoxVerticalAlignment.Size = new System.Drawing.Size(80, 21);
            this.comboBoxVerticalAlignment.TabIndex = 13;
            // 
            // checkBoxVerticalText
            // 
            this.checkBoxVerticalText.Location = new System.Drawing.Point(256, 224);
            this.checkBoxVerticalText.Name = "checkBoxVerticalText";
            this.checkBoxVerticalText.TabIndex = 15;
            this.checkBoxVerticalText.Text = "Vertical Text";
            // 
            // checkBoxRightToLeft
            // 
            this.checkBoxRightToLeft.Location = new System.Drawing.Point(256, 192);
            this.checkBoxRightToLeft.Name = "checkBoxRightToLeft";
            this.checkBoxRightToLeft.TabIndex = 14;
            this.checkBoxRightToLeft.Text = "Right To Left";
            // 
            // labelFormat
            // 
            this.labelFormat.Location = new System.Drawing.Point(24, 264);
            this.labelFormat.Name = "labelFormat";
            this.labelFormat.Size = new System.Drawing.Size(40, 23);
            this.labelFormat.TabIndex = 16;
            this.labelFormat.Text = "Format";
            // 
            // textBoxFormat
            // 
            this.textBoxFormat.Location = new System.Drawing.Point(64, 264);
            this.textBoxFormat.Name = "textBoxFormat";
            this.textBoxFormat.Size = new System.Drawing.Size(320, 20);
            this.textBoxFormat.TabIndex = 17;
            this.textBoxFormat.Text = "textBoxFormat";
            // 
            // buttonFormat
            // 
            this.buttonFormat.Image = ((System.Drawing.Image)(resources.GetObject("buttonFormat.Image")));
            this.buttonFormat.Location = new System.Drawing.Point(384, 264);
            this.buttonFormat.Name = "buttonFormat";
            this.buttonFormat.Size = new System.Drawing.Size(32, 23);
            this.buttonFormat.TabIndex = 18;
            this.buttonFormat.Click += new System.EventHandler(this.buttonFormat_Click);
            // 
            // comboLevel
            // 
            this.comboLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLevel.Location = new System.Drawing.Point(224, 40);
            this.comboLevel.Name = "comboLevel";
            this.comboLevel.Size = new System.Drawing.Size(192, 21);
            this.comboLevel.TabIndex = 3;
            // 
            // labelLevel
            // 
            this.labelLevel.Location = new System.Drawing.Point(224, 16);
            this.labelLevel.Name = "labelLevel";
            this.labelLevel.TabIndex = 2;
            this.labelLevel.Text = "Level";
            // 
            // comboAggregate
            // 
            this.comboAggregate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAggregate.Items.AddRange(new object[] {
                                                                "Count Of Records",
                                                                "Count Of Data",
                                                                "Count Of Nulls",
                                                                "Minimum Data",
                                                                "Maximum Data",
                                                                "Sum Of Data",
                                                                "Average Of Data"});
            this.comboAggregate.Location = new System.Drawing.Point(24, 40);
            this.comboAggregate.Name = "comboAggregate";
            this.comboAggregate.Size = new System.Drawing.Size(192, 21);
            this.comboAggregate.TabIndex = 1;
            this.comboAggregate.SelectedIndexChanged += new System.EventHandler(this.comboAggregate_SelectedIndexChanged);
            // 
            // labelAggregate
            // 
            this.labelAggregate.Location = new System.Drawing.Point(24, 16);
            this.labelAggregate.Name = "labelAggregate";
            this.labelAggregate.TabIndex = 0;
            this.labelAggregate.Text = "Aggregate";
            // 
            // comboAlgorithmLanguage
            // 
            this.comboAlgorithmLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAlgorithmLanguage.Items.AddRange(new object[] {
                                                                        "CSharp",
                                                                        "VBasic"});
            this.comboAlgorithmLanguage.Location = new System.Drawing.Point(96, 376);
            this.comboAlgorithmLanguage.Name = "comboAlgorithmLanguage";
            this.comboAlgorithmLanguage.Size = new System.Drawing.Size(112, 21);
            this.comboAlgorithmLanguage.TabIndex = 30;
            this.comboAlgorithmLanguage.SelectedIndexChanged += new System.EventHandler(this.comboAlgorithmLanguage_SelectedIndexChanged);
            // 
            // labelAlgorithm
            // 
            this.labelAlgorithm.Location = new System.Drawing.Point(32, 376);
            this.labelAlgorithm.Name = "labelAlgorithm";
            this.labelAlgorithm.Size = new System.Drawing.Size(56, 23);
            this.labelAlgorithm.TabIndex = 29;
            this.labelAlgorithm.Text = "Algorithm";
            // 
            // comboAlgorithmName
            // 
            this.comboAlgorithmName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAlgorithmName.Location = new System.Drawing.Point(216, 376);
            this.comboAlgorithmName.Name = "comboAlgorithmName";
            this.comboAlgorithmName.Size = new System.Drawing.Size(200, 21);
            this.comboAlgorithmName.TabIndex = 31;
            // 
            // checkPrintBackground
            // 
            this.checkPrintBackground.Location = new System.Drawing.Point(96, 336);
            this.checkPrintBackground.Name = "checkPrintBackground";
            this.checkPrintBackground.Size = new System.Drawing.Size(16, 24);
            this.checkPrintBackground.TabIndex = 23;
            // 
            // CDlgAggregate
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(442, 440);
            this.Controls.Add(this.checkPrintBackground);
            this.Controls.Add(this.comboAlgorithmLanguage);
            this.Controls.Add(this.labelAlgorithm);
            this.Controls.Add(this.comboAlgorithmName);
            this.Controls.Add(this.comboAggregate);
            this.Controls.Add(this.labelLevel);
            this.Controls.Add(this.comboLevel);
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
            this.Controls.Add(this.labelAggregate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "CDlgAggregate";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Aggregate Properties";
            this.ResumeLayout(false);

        }

		#endregion
		
		#region General Methods
		
		/// <summary>
		/// Shows a readable description of the font in the font box and renders that box in the
		/// font itself. For example, 10pt bold Arial gives "Arial, Bold, 10pt", and 10.5pt italic
		/// Arial gives "Arial, Italic, 10.5pt" in a culture that uses "." as the decimal separator.
		/// </summary>
		private void SetTextBoxFont(Font f)
		{
			tbFont.Text = f.Name + ", ";
			if (f.Bold)
				tbFont.Text += "Bold, ";
			if (f.Italic)
				tbFont.Text += "Italic, ";
			tbFont.Text += f.Size.ToString() + "pt";
			tbFont.Font = f;
		}
		
		#endregion
		
		#region Event Handlers
		
		private void comboAggregate_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 0 is "Count Of Records", which uses no table or field. The controls are only
			// disabled, so btnOK_Click still saves their current text.
			if (comboAggregate.SelectedIndex == 0)
			{
                cbTable.Enabled = false;
                cbField.Enabled = false;
                textTableDescription.Enabled = false;
                textFieldDescription.Enabled = false;
			}
			else
			{
                cbTable.Enabled = true;
                cbField.Enabled = true;
                textTableDescription.Enabled = true;
                textFieldDescription.Enabled = true;
			}
		}
		
		private void cbTable_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            // Rebuilds the field list for the newly selected table.
            FillCombo.FillFields(m_report, cbTable.SelectedItem.ToString(), cbField);
            // On a table with no fields, selecting index 0 throws ArgumentOutOfRangeException.
            // Catching it leaves the field list empty instead of failing.
            try
            {
				// Uses the saved field, not the previous selection. When the saved field is not in
				// the new table (SelectedIndex -1), the first field is chosen instead.
				if (m_aggregate.sField == null)
					cbField.SelectedIndex = 0;
				else
					cbField.SelectedItem = m_aggregate.sField;
				if (cbField.SelectedIndex == -1)
					cbField.SelectedIndex = 0;
            }
            catch (ArgumentOutOfRangeException)	{}

			TableInfo t = m_metadata.GetTable(cbTable.Text);
			if (t == null)
				textTableDescription.Text = "";
			else
				textTableDescription.Text = t.Description;
		}

		private void cbField_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Looks up the column by the shown table and field text. When no column is found, the
			// description is blank.
			ColumnInfo c = m_metadata.GetColumn(cbTable.Text, cbField.Text);
			if (c == null)
				textFieldDescription.Text = "";
			else
				textFieldDescription.Text = c.Description;
		}

		private void buttonFormat_Click(object sender, System.EventArgs e)
		{
			// The format dialog is given the type of the selected column and starts from the
			// current format text. Cancelling keeps the old text, and using disposes the dialog
			// either way.
			using (CDlgFormat d = new CDlgFormat(m_metadata.GetTypeOfColumn(cbTable.Text, cbField.Text)))
			{
				d.sFormat = textBoxFormat.Text;
				if (d.ShowDialog() != DialogResult.OK)
					return;
				textBoxFormat.Text = d.sFormat;
			}
		}

		private void btnFont_Click(object sender, System.EventArgs e)
		{
			// Seeded with the working font. Only m_font changes here; the aggregate gets the font
			// when OK is pressed.
			FontDialog fd = new FontDialog();
			fd.Font = m_font;
			if (fd.ShowDialog() != DialogResult.OK)
				return;
			m_font = fd.Font;
			SetTextBoxFont(m_font);
		}
		
		private void btnBackColour_Click(object sender, System.EventArgs e)
		{
			ColorDialog cd = new ColorDialog();
			cd.Color = pnlBackColour.BackColor;
			if (cd.ShowDialog() != DialogResult.OK)
				return;
			pnlBackColour.BackColor = cd.Color;
			// Choosing a background colour also ticks print-background, and the user can untick it
			// afterwards.
			checkPrintBackground.Checked = true;
		}
		
		private void btnForeColour_Click(object sender, System.EventArgs e)
		{
			ColorDialog cd = new ColorDialog();
			cd.Color = pnlForeColour.BackColor;
			if (cd.ShowDialog() != DialogResult.OK)
				return;
			// Unlike the background colour, the foreground colour leaves the print-background box
			// alone.
			pnlForeColour.BackColor = cd.Color;
		}
		
		private void comboAlgorithmLanguage_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 0 is C# and index 1 is VB, matching the item order and the eLanguage mapping
			// used in the constructor and btnOK_Click.
			switch (comboAlgorithmLanguage.SelectedIndex)
			{
				case 0:
                    FillCombo.FillFormatControlAlgorithms(m_report.CSharpAlgorithms, comboAlgorithmName);
					break;
				case 1:
                    FillCombo.FillFormatControlAlgorithms(m_report.VBasicAlgorithms, comboAlgorithmName);
					break;
				default:
					Debug.Assert(false);
					comboAlgorithmName.Items.Clear();
					break;
			}
		}

		/// <summary>
		/// btnOK's DialogResult is OK, so the form closes after this handler copies every control
		/// back into the aggregate, reversing the constructor's mappings.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			switch (comboAggregate.SelectedIndex)
			{
				case 0:
					m_aggregate.eAggregate = eAggregate.eCountRecords;
					break;
				case 1:
					m_aggregate.eAggregate = eAggregate.eCountData;
					break;
				case 2:
					m_aggregate.eAggregate = eAggregate.eCountNull;
					break;
				case 3:
					m_aggregate.eAggregate = eAggregate.eMinimum;
					break;
				case 4:
					m_aggregate.eAggregate = eAggregate.eMaximum;
					break;
				case 5:
					m_aggregate.eAggregate = eAggregate.eSum;
					break;
				case 6:
					m_aggregate.eAggregate = eAggregate.eAverage;
					break;
                default:
                    Debug.Assert(false);
                    break;
			}
			// Stored as a raw index into the level list, matching how the constructor restores it.
			m_aggregate.iLevel = comboLevel.SelectedIndex;

			// Saved even when the table and field controls are disabled for "Count Of Records".
			m_aggregate.sTable = cbTable.Text;
			m_aggregate.sField = cbField.Text;
			m_aggregate.sFormat = textBoxFormat.Text;
			switch (comboBoxHorizontalAlignment.SelectedIndex)
			{
				case 0:
					m_aggregate.horizontalAlignment = StringAlignment.Near;
					break;
				case 1:
					m_aggregate.horizontalAlignment = StringAlignment.Center;
					break;
				case 2:
					m_aggregate.horizontalAlignment = StringAlignment.Far;
					break;
				default:
					Debug.Assert(false);
					break;
			}
			switch (comboBoxVerticalAlignment.SelectedIndex)
			{
				case 0:
					m_aggregate.verticalAlignment = StringAlignment.Near;
					break;
				case 1:
					m_aggregate.verticalAlignment = StringAlignment.Center;
					break;
				case 2:
					m_aggregate.verticalAlignment = StringAlignment.Far;
					break;
				default:
					Debug.Assert(false);
					break;
			}
			m_aggregate.bRightToLeft = checkBoxRightToLeft.Checked;
			m_aggregate.bVerticalText = checkBoxVerticalText.Checked;
			// Wraps the working font in a new CFont, so the aggregate gets a fresh object rather
			// than sharing the dialog's field.
			m_aggregate.font = new CFont(m_font);
			m_aggregate.bPrintBackground = checkPrintBackground.Checked;
			m_aggregate.backColour = pnlBackColour.BackColor;
			m_aggregate.foreColour = pnlForeColour.BackColor;
			switch (comboAlgorithmLanguage.SelectedIndex)
			{
				case 0:
					m_aggregate.eFormatLanguage = eLanguage.eCSharp;
					break;
				case 1:
					m_aggregate.eFormatLanguage = eLanguage.eVBasic;
					break;
				default:
					Debug.Assert(false);
					break;
			}
			m_aggregate.sFormatAlgorithm = comboAlgorithmName.Text;
			if (comboAlgorithmName.Text == "<none>")
				m_aggregate.sFormatAlgorithm = "";
		}

		#endregion EventHandlers

		/// <summary>
		/// Has no body; help for the form comes from the HelpProvider settings in the constructor.
		/// </summary>
		private void CDlgAggregate_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
		}
	}
}
