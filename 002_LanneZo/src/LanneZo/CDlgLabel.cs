/*
 * Provides a modal properties dialog for one report label. The constructor copies the label's
 * text, font, alignments, flags, colours and format algorithm into the controls, and the font and
 * colour buttons edit working values held in the dialog. Choosing an algorithm language fills the
 * algorithm-name list from the report's algorithm collections. Only the OK handler writes the
 * controls back into the label, so closing with Cancel leaves it as it was.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace LanneZo
{
	/// <summary>
	/// The OK button's DialogResult closes the form after btnOK_Click has run, and the Cancel
	/// button has no handler.
	/// </summary>
	internal class CDlgLabel : Form
	{
        private System.Windows.Forms.Label lblFont;
        private System.Windows.Forms.TextBox tbFont;
        private System.Windows.Forms.Button btnFont;
        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.TextBox tbText;
        private System.Windows.Forms.Label lblForeColour;
        private System.Windows.Forms.Button btnForeColour;
        private System.Windows.Forms.Panel pnlForeColour;
        private System.Windows.Forms.Label lblBackColour;
        private System.Windows.Forms.Button btnBackColour;
        private System.Windows.Forms.Panel pnlBackColour;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.CheckBox checkBoxVerticalText;
		private System.Windows.Forms.Label labelHorizontalAlignment;
		private System.Windows.Forms.ComboBox comboBoxHorizontalAlignment;
		private System.Windows.Forms.Label labelVerticalAlignment;
		private System.Windows.Forms.ComboBox comboBoxVerticalAlignment;
		private System.Windows.Forms.CheckBox checkBoxRightToLeft;
		private System.Windows.Forms.ComboBox comboAlgorithmLanguage;
		private System.Windows.Forms.Label labelAlgorithm;
		private System.Windows.Forms.ComboBox comboAlgorithmName;

        /// <summary>
        /// Read only to get the C# and VB algorithm lists that fill comboAlgorithmName.
        /// </summary>
        private LanneZo.Report.CReport m_report;
        /// <summary>
        /// The label being edited; nothing is written to it before btnOK_Click.
        /// </summary>
        private LanneZo.Controls.CLabel m_label;
        private System.Windows.Forms.CheckBox checkPrintBackground;
        /// <summary>
        /// Working copy of the chosen font, kept apart from the label until OK wraps it in a new
        /// CFont.
        /// </summary>
        private Font m_font;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        // Declare and initialise help object
        private HelpProvider HelpProvider = new HelpProvider();

        /// <summary>
        /// The dialog is filled in from l, so l must not be null.
        /// </summary>
        public CDlgLabel(LanneZo.Report.CReport r, LanneZo.Controls.CLabel l)
		{
			// Required designer initialisation
			InitializeComponent();
            // Help Initialisation stuff
            HelpProvider.HelpNamespace = Global.gHelpNamespace;
            HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
            HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.Label.htm");

            // Update with class passed
            m_report = r;
            m_label = l;

            // The alignment combos map index 0, 1 and 2 to Near, Center and Far. Any other
            // alignment value leaves the combo at -1, and OK then asserts and keeps the label's
            // old value.
            tbText.Text = m_label.sText;
            m_font = (Font)m_label.font;
            SetTextBoxFont(m_font);
			// Set properties
			if (m_label.horizontalAlignment == StringAlignment.Near) comboBoxHorizontalAlignment.SelectedIndex = 0;
			if (m_label.horizontalAlignment == StringAlignment.Center) comboBoxHorizontalAlignment.SelectedIndex = 1;
			if (m_label.horizontalAlignment == StringAlignment.Far) comboBoxHorizontalAlignment.SelectedIndex = 2;
			if (m_label.verticalAlignment == StringAlignment.Near) comboBoxVerticalAlignment.SelectedIndex = 0;
			if (m_label.verticalAlignment == StringAlignment.Center) comboBoxVerticalAlignment.SelectedIndex = 1;
			if (m_label.verticalAlignment == StringAlignment.Far) comboBoxVerticalAlignment.SelectedIndex = 2;
            checkBoxRightToLeft.Checked = m_label.bRightToLeft;
			checkBoxVerticalText.Checked = m_label.bVerticalText; 
			
			// The two colour panels serve as swatches, and OK reads the colours back from their
			// BackColor.
			checkPrintBackground.Checked = m_label.bPrintBackground;

            pnlBackColour.BackColor = m_label.backColour;
            pnlForeColour.BackColor = m_label.foreColour;

            // Setting SelectedIndex fires comboAlgorithmLanguage_SelectedIndexChanged, which fills
            // comboAlgorithmName. This switch must therefore run before the saved algorithm name
            // is selected, or there would be no items to match.
            switch(m_label.eFormatLanguage)
            {
                case eLanguage.eCSharp:
                    comboAlgorithmLanguage.SelectedIndex = 0;
                    break;
                case eLanguage.eVBasic:
                    comboAlgorithmLanguage.SelectedIndex = 1;
                    break;
                default:
                    System.Diagnostics.Debug.Assert(false);
                    break;
            }
            // Selection is by value, so the saved name is looked up among the items just filled
            // for the chosen language.
            comboAlgorithmName.SelectedItem = m_label.sFormatAlgorithm;

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released when disposing is true. On the finalizer path
			// the base class does the rest.
			if( disposing )
			{
				if (components != null) components.Dispose();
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CDlgLabel));
            this.tbFont = new System.Windows.Forms.TextBox();
            this.lblFont = new System.Windows.Forms.Label();
            this.btnFont = new System.Windows.Forms.Button();
            this.lblText = new System.Windows.Forms.Label();
            this.tbText = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblForeColour = new System.Windows.Forms.Label();
            this.btnForeColour = new System.Windows.Forms.Button();
            this.pnlForeColour = new System.Windows.Forms.Panel();
            this.lblBackColour = new System.Windows.Forms.Label();
            this.btnBackColour = new System.Windows.Forms.Button();
            this.pnlBackColour = new System.Windows.Forms.Panel();
            this.checkBoxVerticalText = new System.Windows.Forms.CheckBox();
            this.labelHorizontalAlignment = new System.Windows.Forms.Label();
            this.comboBoxHorizontalAlignment = new System.Windows.Forms.ComboBox();
            this.labelVerticalAlignment = new System.Windows.Forms.Label();
            this.comboBoxVerticalAlignment = new System.Windows.Forms.ComboBox();
            this.checkBoxRightToLeft = new System.Windows.Forms.CheckBox();
            this.comboAlgorithmLanguage = new System.Windows.Forms.ComboBox();
            this.labelAlgorithm = new System.Windows.Forms.Label();
            this.comboAlgorithmName = new System.Windows.Forms.ComboBox();
            this.checkPrintBackground = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // tbFont
            // 
            this.tbFont.Location = new System.Drawing.Point(72, 208);
            this.tbFont.Name = "tbFont";
            this.tbFont.ReadOnly = true;
            this.tbFont.Size = new System.Drawing.Size(304, 20);
            this.tbFont.TabIndex = 9;
            this.tbFont.Text = "tbFont";
            // 
            // lblFont
            // 
            this.lblFont.Location = new System.Drawing.Point(24, 208);
            this.lblFont.Name = "lblFont";
            this.lblFont.Size = new System.Drawing.Size(40, 23);
            this.lblFont.TabIndex = 8;
            this.lblFont.Text = "Font";
            // 
            // btnFont
            // 
            this.btnFont.Image = ((System.Drawing.Image)(resources.GetObject("btnFont.Image")));
            this.btnFont.Location = new System.Drawing.Point(376, 208);
            this.btnFont.Name = "btnFont";
            this.btnFont.Size = new System.Drawing.Size(32, 23);
            this.btnFont.TabIndex = 10;
            this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
            // 
            // lblText
            // 
            this.lblText.Location = new System.Drawing.Point(24, 16);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(40, 23);
            this.lblText.TabIndex = 0;
            this.lblText.Text = "Text";
            // 
            // tbText
            // 
            this.tbText.AcceptsReturn = true;
            this.tbText.Location = new System.Drawing.Point(72, 16);
            this.tbText.Multiline = true;
            this.tbText.Name = "tbText";
            this.tbText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbText.Size = new System.Drawing.Size(336, 96);
            this.tbText.TabIndex = 1;
            this.tbText.Text = "tbText";
            this.tbText.WordWrap = false;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(136, 336);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 21;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(240, 336);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 22;
            this.btnCancel.Text = "Cancel";
            // 
            // lblForeColour
            // 
            this.lblForeColour.Location = new System.Drawing.Point(232, 256);
            this.lblForeColour.Name = "lblForeColour";
            this.lblForeColour.Size = new System.Drawing.Size(64, 16);
            this.lblForeColour.TabIndex = 15;
            this.lblForeColour.Text = "Fore Colour";
            // 
            // btnForeColour
            // 
            this.btnForeColour.Image = ((System.Drawing.Image)(resources.GetObject("btnForeColour.Image")));
            this.btnForeColour.Location = new System.Drawing.Point(376, 256);
            this.btnForeColour.Name = "btnForeColour";
            this.btnForeColour.Size = new System.Drawing.Size(32, 23);
            this.btnForeColour.TabIndex = 17;
            this.btnForeColour.Click += new System.EventHandler(this.btnForeColour_Click);
            // 
            // pnlForeColour
            // 
            this.pnlForeColour.Location = new System.Drawing.Point(304, 256);
            this.pnlForeColour.Name = "pnlForeColour";
            this.pnlForeColour.Size = new System.Drawing.Size(72, 24);
            this.pnlForeColour.TabIndex = 16;
            // 
            // lblBackColour
            // 
            this.lblBackColour.Location = new System.Drawing.Point(24, 256);
            this.lblBackColour.Name = "lblBackColour";
            this.lblBackColour.Size = new System.Drawing.Size(72, 16);
            this.lblBackColour.TabIndex = 11;
            this.lblBackColour.Text = "Back Colour";
            // 
            // btnBackColour
            // 
            this.btnBackColour.Image = ((System.Drawing.Image)(resources.GetObject("btnBackColour.Image")));
            this.btnBackColour.Location = new System.Drawing.Point(184, 256);
            this.btnBackColour.Name = "btnBackColour";
            this.btnBackColour.Size = new System.Drawing.Size(32, 23);
            this.btnBackColour.TabIndex = 14;
            this.btnBackColour.Click += new System.EventHandler(this.btnBackColour_Click);
            // 
            // pnlBackColour
            // 
            this.pnlBackColour.Location = new System.Drawing.Point(112, 256);
            this.pnlBackColour.Name = "pnlBackColour";
            this.pnlBackColour.Size = new System.Drawing.Size(72, 24);
            this.pnlBackColour.TabIndex = 13;
            // 
            // checkBoxVerticalText
            // 
            this.checkBoxVerticalText.Location = new System.Drawing.Point(256, 168);
            this.checkBoxVerticalText.Name = "checkBoxVerticalText";
            this.checkBoxVerticalText.TabIndex = 7;
            this.checkBoxVerticalText.Text = "Vertical Text";
            // 
            // labelHorizontalAlignment
            // 
            this.labelHorizontalAlignment.Location = new System.Drawing.Point(24, 136);
            this.labelHorizontalAlignment.Name = "labelHorizontalAlignment";
            this.labelHorizontalAlignment.Size = new System.Drawing.Size(112, 16);
            this.labelHorizontalAlignment.TabIndex = 2;
            this.labelHorizontalAlignment.Text = "Horizontal Alignment";
            // 
            // comboBoxHorizontalAlignment
            // 
            this.comboBoxHorizontalAlignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxHorizontalAlignment.Items.AddRange(new object[] {
            "Left",
            "Centre",
            "Right"});
            this.comboBoxHorizontalAlignment.Location = new System.Drawing.Point(136, 136);
            this.comboBoxHorizontalAlignment.Name = "comboBoxHorizontalAlignment";
            this.comboBoxHorizontalAlignment.Size = new System.Drawing.Size(80, 21);
            this.comboBoxHorizontalAlignment.TabIndex = 3;
            // 
            // labelVerticalAlignment
            // 
            this.labelVerticalAlignment.Location = new System.Drawing.Point(24, 168);
            this.labelVerticalAlignment.Name = "labelVerticalAlignment";
            this.labelVerticalAlignment.Size = new System.Drawing.Size(96, 16);
            this.labelVerticalAlignment.TabIndex = 4;
            this.labelVerticalAlignment.Text = "Vertical Alignment";
            // 
            // comboBoxVerticalAlignment
            // 
            this.comboBoxVerticalAlignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVerticalAlignment.Items.AddRange(new object[] {
            "Top",
            "Centre",
            "Bottom"});
            this.comboBoxVerticalAlignment.Location = new System.Drawing.Point(136, 168);
            this.comboBoxVerticalAlignment.Name = "comboBoxVerticalAlignment";
            this.comboBoxVerticalAlignment.Size = new System.Drawing.Size(80, 21);
            this.comboBoxVerticalAlignment.TabIndex = 5;
            // 
            // checkBoxRightToLeft
            // 
            this.checkBoxRightToLeft.Location = new System.Drawing.Point(256, 136);
            this.checkBoxRightToLeft.Name = "checkBoxRightToLeft";
            this.checkBoxRightToLeft.TabIndex = 6;
            this.checkBoxRightToLeft.Text = "Right To Left";
            // 
            // comboAlgorithmLanguage
            // 
            this.comboAlgorithmLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAlgorithmLanguage.Items.AddRange(new object[] {
            "CSharp",
            "VBasic"});
            this.comboAlgorithmLanguage.Location = new System.Drawing.Point(88, 296);
            this.comboAlgorithmLanguage.Name = "comboAlgorithmLanguage";
            this.comboAlgorithmLanguage.Size = new System.Drawing.Size(120, 21);
            this.comboAlgorithmLanguage.TabIndex = 19;
            this.comboAlgorithmLanguage.SelectedIndexChanged += new System.EventHandler(this.comboAlgorithmLanguage_SelectedIndexChanged);
            // 
            // labelAlgorithm
            // 
            this.labelAlgorithm.Location = new System.Drawing.Point(24, 296);
            this.labelAlgorithm.Name = "labelAlgorithm";
            this.labelAlgorithm.Size = new System.Drawing.Size(56, 23);
            this.labelAlgorithm.TabIndex = 18;
            this.labelAlgorithm.Text = "Algorithm";
            // 
            // comboAlgorithmName
            // 
            this.comboAlgorithmName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAlgorithmName.Location = new System.Drawing.Point(216, 296);
            this.comboAlgorithmName.Name = "comboAlgorithmName";
            this.comboAlgorithmName.Size = new System.Drawing.Size(192, 21);
            this.comboAlgorithmName.TabIndex = 20;
            // 
            // checkPrintBackground
            // 
            this.checkPrintBackground.Location = new System.Drawing.Point(96, 256);
            this.checkPrintBackground.Name = "checkPrintBackground";
            this.checkPrintBackground.Size = new System.Drawing.Size(16, 24);
            this.checkPrintBackground.TabIndex = 12;
            // 
            // CDlgLabel
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(450, 376);
            this.Controls.Add(this.checkPrintBackground);
            this.Controls.Add(this.comboAlgorithmLanguage);
            this.Controls.Add(this.labelAlgorithm);
            this.Controls.Add(this.comboAlgorithmName);
            this.Controls.Add(this.checkBoxVerticalText);
            this.Controls.Add(this.labelHorizontalAlignment);
            this.Controls.Add(this.comboBoxHorizontalAlignment);
            this.Controls.Add(this.labelVerticalAlignment);
            this.Controls.Add(this.comboBoxVerticalAlignment);
            this.Controls.Add(this.checkBoxRightToLeft);
            this.Controls.Add(this.lblForeColour);
            this.Controls.Add(this.btnForeColour);
            this.Controls.Add(this.pnlForeColour);
            this.Controls.Add(this.lblBackColour);
            this.Controls.Add(this.btnBackColour);
            this.Controls.Add(this.pnlBackColour);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tbText);
            this.Controls.Add(this.tbFont);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.btnFont);
            this.Controls.Add(this.lblFont);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "CDlgLabel";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Label Properties";
            this.ResumeLayout(false);
        }
		#endregion

        /// <summary>
        /// Builds a summary such as "Arial, Bold, 10pt" for Arial 10 bold. Underline and strikeout
        /// are not listed. The box is also drawn in the font itself as a preview.
        /// </summary>
        private void SetTextBoxFont(Font f)
        {
            this.tbFont.Text = f.Name + ", ";
            if (f.Bold) this.tbFont.Text += "Bold, ";
            if (f.Italic) this.tbFont.Text += "Italic, ";
            this.tbFont.Text += f.Size.ToString() + "pt";
            this.tbFont.Font = f;
        }

        /// <summary>
        /// Changes only m_font, so a cancelled font dialog leaves the previous choice shown.
        /// </summary>
        private void btnFont_Click(object sender, System.EventArgs e)
        {
            FontDialog fontDlg = new FontDialog();
            fontDlg.Font = m_font;
            if (fontDlg.ShowDialog() != DialogResult.OK) return;
            m_font = fontDlg.Font;
            SetTextBoxFont(m_font);
        }

        /// <summary>
        /// Picking a back colour also ticks Print Background, because a chosen colour would
        /// otherwise not be printed.
        /// </summary>
        private void btnBackColour_Click(object sender, System.EventArgs e)
        {
            ColorDialog colourDlg = new ColorDialog();
            colourDlg.Color = pnlBackColour.BackColor;
            if (colourDlg.ShowDialog() != DialogResult.OK) return;
            pnlBackColour.BackColor = colourDlg.Color;
            checkPrintBackground.Checked = true;
        }

        /// <summary>
        /// The fore colour changes only the swatch, and the label gets it on OK.
        /// </summary>
        private void btnForeColour_Click(object sender, System.EventArgs e)
        {
            ColorDialog colourDlg = new ColorDialog();
            colourDlg.Color = pnlForeColour.BackColor;
            if (colourDlg.ShowDialog() != DialogResult.OK) return;
            pnlForeColour.BackColor = colourDlg.Color;
        }

        /// <summary>
        /// Refills comboAlgorithmName whenever the language changes, so the list always belongs to
        /// the selected language. Index 0 is CSharp and index 1 is VBasic, matching the item order
        /// in InitializeComponent.
        /// </summary>
        private void comboAlgorithmLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch(comboAlgorithmLanguage.SelectedIndex)
            {
                case 0:
                    FillCombo.FillFormatControlAlgorithms(m_report.CSharpAlgorithms, this.comboAlgorithmName);
                    break;
                case 1:
                    FillCombo.FillFormatControlAlgorithms(m_report.VBasicAlgorithms, this.comboAlgorithmName);
                    break;
                // An unknown index empties the name list, so no algorithm from the other language
                // can remain selected.
                default:
                    System.Diagnostics.Debug.Assert(false);
                    comboAlgorithmName.Items.Clear();
                    break;
            }
        }

        /// <summary>
        /// Copies every control back into m_label. For each switch, an unexpected index asserts in
        /// debug builds and otherwise leaves that property unchanged.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            m_label.sText = tbText.Text;
			switch (comboBoxHorizontalAlignment.SelectedIndex)
			{
				case 0:
					m_label.horizontalAlignment = StringAlignment.Near;
					break;
				case 1:
					m_label.horizontalAlignment = StringAlignment.Center;
					break;
				case 2:
					m_label.horizontalAlignment = StringAlignment.Far;
					break;
				default:
					System.Diagnostics.Debug.Assert(false);
					break;
			}
			switch (comboBoxVerticalAlignment.SelectedIndex)
			{
				case 0:
					m_label.verticalAlignment = StringAlignment.Near;
					break;
				case 1:
					m_label.verticalAlignment = StringAlignment.Center;
					break;
				case 2:
					m_label.verticalAlignment = StringAlignment.Far;
					break;
				default:
					System.Diagnostics.Debug.Assert(false);
					break;
			}
            m_label.bRightToLeft = checkBoxRightToLeft.Checked;
			m_label.bVerticalText = checkBoxVerticalText.Checked;
            // The label gets a new CFont built from the working font rather than the Font object
            // itself.
            m_label.font = new CFont(m_font);
            m_label.bPrintBackground = checkPrintBackground.Checked;
            m_label.backColour = pnlBackColour.BackColor;
            m_label.foreColour = pnlForeColour.BackColor;
            // The index order here must match the switch in the constructor: 0 is eCSharp and 1 is
            // eVBasic.
            switch(comboAlgorithmLanguage.SelectedIndex)
            {
                case 0:
                    m_label.eFormatLanguage = eLanguage.eCSharp;
                    break;
                case 1:
                    m_label.eFormatLanguage = eLanguage.eVBasic;
                    break;
                default:
                    System.Diagnostics.Debug.Assert(false);
                    break;
            }
            // Takes the displayed text, which is empty when nothing is selected.
            m_label.sFormatAlgorithm = comboAlgorithmName.Text;
            if (comboAlgorithmName.Text == "<none>") m_label.sFormatAlgorithm = "";
        }
    }
}
