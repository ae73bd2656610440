/*
 * Edits one algorithm control of a report in a modal form. The constructor copies the control's
 * settings into the widgets. The click and selection handlers let the user change the method,
 * format string, font, colours and format algorithm. Only btnOK_Click writes the widget values
 * back to m_algorithm, so closing through Cancel leaves the control unchanged. Language combo
 * index 0 maps to the report's CSharpAlgorithms and index 1 to VBasicAlgorithms; the method lists
 * are rebuilt from those collections whenever the index changes.
 */
#region Using Directives

using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using LanneZo.Controls;
using LanneZo.Report;

#endregion

namespace LanneZo
{
	/// <summary>
	/// Dialog for editing the properties of an algorithm control.
	/// </summary>
	internal class CDlgAlgorithm : System.Windows.Forms.Form
	{
		#region Member Variables

		private System.Windows.Forms.Label lblFont;
		private System.Windows.Forms.TextBox tbFont;
		private System.Windows.Forms.Button btnFont;
		private System.Windows.Forms.Label lblBackColour;
		private System.Windows.Forms.Button btnBackColour;
		private System.Windows.Forms.Panel pnlBackColour;
		private System.Windows.Forms.Label lblForeColour;
		private System.Windows.Forms.Button btnForeColour;
		private System.Windows.Forms.Panel pnlForeColour;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ComboBox comboBoxHorizontalAlignment;
		private System.Windows.Forms.Label labelHorizontalAlignment;
		private System.Windows.Forms.ComboBox comboBoxVerticalAlignment;
		private System.Windows.Forms.CheckBox checkBoxVerticalText;
		private System.Windows.Forms.Label labelVerticalAlignment;
		private System.Windows.Forms.CheckBox checkBoxRightToLeft;
		private System.Windows.Forms.Label labelFormat;
		private System.Windows.Forms.TextBox textBoxFormat;
		private System.Windows.Forms.Button buttonFormat;
		private System.Windows.Forms.Label labelLanguage;
		private System.Windows.Forms.ComboBox comboLanguage;
		private System.Windows.Forms.Label labelAlgorithm;
		private System.Windows.Forms.ComboBox comboAlgorithm;
		private System.Windows.Forms.Button buttonEditAlgorithm;
		private System.Windows.Forms.ComboBox comboAlgorithmLanguage;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboAlgorithmName;
		private System.Windows.Forms.CheckBox checkPrintBackground;

		private System.ComponentModel.IContainer components = null;		// Required designer variable.
		private System.Windows.Forms.HelpProvider HelpProvider = new HelpProvider( );
		#endregion

		/// <summary>
		/// Report whose C# and VB algorithm collections feed the method and format-algorithm lists.
		/// </summary>
		private CReport m_report = null;
		/// <summary>
		/// Control being edited; it is read in the constructor and assigned only in btnOK_Click.
		/// </summary>
		private CAlgorithm m_algorithm = null;
		/// <summary>
		/// Working font, replaced by each accepted font dialog and wrapped in a new CFont only on
		/// OK.
		/// </summary>
		private Font m_font = null;

		#region Constructors

		public CDlgAlgorithm( CReport r, CAlgorithm a )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Setup the HelpProvider
			HelpProvider.HelpNamespace = Global.gHelpNamespace;
			HelpProvider.SetHelpNavigator( this, Global.gHelpNavigator );
			HelpProvider.SetHelpKeyword( this, "NorvavanReporter.Dialogs.Algorithm.htm" );

			// These two fields must be set before SelectedIndex is assigned below, because that
			// assignment raises SelectedIndexChanged and the handlers read both fields.
			m_report = r;
			m_algorithm = a;
			m_font = (Font)m_algorithm.font;

			// Moving comboLanguage off its initial index of -1 fires
			// comboLanguage_SelectedIndexChanged, which fills comboAlgorithm and selects sMethod.
			switch( m_algorithm.eLanguage )
			{
				case eLanguage.eCSharp: comboLanguage.SelectedIndex = 0; break;
				case eLanguage.eVBasic: comboLanguage.SelectedIndex = 1; break;
				default: System.Diagnostics.Debug.Assert(false); break;
			}

			textBoxFormat.Text = m_algorithm.sFormat;

			// The three tests are independent; an alignment matching none of them leaves the combo
			// at -1, and btnOK_Click then hits its assert and keeps the old value.
			if ( m_algorithm.horizontalAlignment == StringAlignment.Near )
				comboBoxHorizontalAlignment.SelectedIndex = 0;
			if ( m_algorithm.horizontalAlignment == StringAlignment.Center )
				comboBoxHorizontalAlignment.SelectedIndex = 1;
			if ( m_algorithm.horizontalAlignment == StringAlignment.Far )
				comboBoxHorizontalAlignment.SelectedIndex = 2;

			if ( m_algorithm.verticalAlignment == StringAlignment.Near )
				comboBoxVerticalAlignment.SelectedIndex = 0;
			if ( m_algorithm.verticalAlignment == StringAlignment.Center )
				comboBoxVerticalAlignment.SelectedIndex = 1;
			if ( m_algorithm.verticalAlignment == StringAlignment.Far )
				comboBoxVerticalAlignment.SelectedIndex = 2;

			checkBoxRightToLeft.Checked = m_algorithm.bRightToLeft;
			checkBoxVerticalText.Checked = m_algorithm.bVerticalText;

			// Shows the current font's description, drawn in that font.
			SetTextBoxFont( m_font );

			checkPrintBackground.Checked = m_algorithm.bPrintBackground;
			pnlBackColour.BackColor = m_algorithm.backColour;
			pnlForeColour.BackColor = m_algorithm.foreColour;

			// This fires comboAlgorithmLanguage_SelectedIndexChanged, which fills
			// comboAlgorithmName, so the list exists before the saved name is selected below.
			switch( m_algorithm.eFormatLanguage )
			{
				case eLanguage.eCSharp: comboAlgorithmLanguage.SelectedIndex = 0; break;
				case eLanguage.eVBasic: comboAlgorithmLanguage.SelectedIndex = 1; break;
				default: System.Diagnostics.Debug.Assert(false); break;
			}

			// Selects the saved format algorithm by matching its name against the items just
			// filled.
			comboAlgorithmName.SelectedItem = m_algorithm.sFormatAlgorithm;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CDlgAlgorithm));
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
			this.comboBoxHorizontalAlignment = new System.Windows.Forms.ComboBox();
			this.labelHorizontalAlignment = new System.Windows.Forms.Label();
			this.labelVerticalAlignment = new System.Windows.Forms.Label();
			this.comboBoxVerticalAlignment = new System.Windows.Forms.ComboBox();
			this.checkBoxVerticalText = new System.Windows.Forms.CheckBox();
			this.checkBoxRightToLeft = new System.Windows.Forms.CheckBox();
			this.labelFormat = new System.Windows.Forms.Label();
			this.textBoxFormat = new System.Windows.Forms.TextBox();
			this.buttonFormat = new System.Windows.Forms.Button();
			this.labelLanguage = new System.Windows.Forms.Label();
			this.comboLanguage = new System.Windows.Forms.ComboBox();
			this.labelAlgorithm = new System.Windows.Forms.Label();
			this.comboAlgorithm = new System.Windows.Forms.ComboBox();
			this.buttonEditAlgorithm = new System.Windows.Forms.Button();
			this.comboAlgorithmLanguage = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.comboAlgorithmName = new System.Windows.Forms.ComboBox();
			this.checkPrintBackground = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lblFont
			// 
			this.lblFont.Location = new System.Drawing.Point(24, 176);
			this.lblFont.Name = "lblFont";
			this.lblFont.Size = new System.Drawing.Size(40, 23);
			this.lblFont.TabIndex = 15;
			this.lblFont.Text = "Font";
			// 
			// tbFont
			// 
			this.tbFont.Location = new System.Drawing.Point(64, 176);
			this.tbFont.Name = "tbFont";
			this.tbFont.ReadOnly = true;
			this.tbFont.Size = new System.Drawing.Size(320, 20);
			this.tbFont.TabIndex = 16;
			this.tbFont.Text = "tbFont";
			// 
			// btnFont
			// 
			this.btnFont.Image = ( (System.Drawing.Image)( resources.GetObject("btnFont.Image") ) );
			this.btnFont.Location = new System.Drawing.Point(384, 176);
			this.btnFont.Name = "btnFont";
			this.btnFont.Size = new System.Drawing.Size(32, 23);
			this.btnFont.TabIndex = 17;
			this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(136, 296);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 24;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(240, 296);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 25;
			this.btnCancel.Text = "Cancel";
			// 
			// lblBackColour
			// 
			this.lblBackColour.Location = new System.Drawing.Point(24, 216);
			this.lblBackColour.Name = "lblBackColour";
			this.lblBackColour.Size = new System.Drawing.Size(72, 16);
			this.lblBackColour.TabIndex = 18;
			this.lblBackColour.Text = "Back Colour";
			// 
			// btnBackColour
			// 
			this.btnBackColour.Image = ( (System.Drawing.Image)( resources.GetObject("btnBackColour.Image") ) );
			this.btnBackColour.Location = new System.Drawing.Point(184, 216);
			this.btnBackColour.Name = "btnBackColour";
			this.btnBackColour.Size = new System.Drawing.Size(32, 23);
			this.btnBackColour.TabIndex = 20;
			this.btnBackColour.Click += new System.EventHandler(this.btnBackColour_Click);
			// 
			// pnlBackColour
			// 
			this.pnlBackColour.Location = new System.Drawing.Point(112, 216);
			this.pnlBackColour.Name = "pnlBackColour";
			this.pnlBackColour.Size = new System.Drawing.Size(72, 24);
			this.pnlBackColour.TabIndex = 19;
			// 
			// lblForeColour
			// 
			this.lblForeColour.Location = new System.Drawing.Point(232, 216);
			this.lblForeColour.Name = "lblForeColour";
			this.lblForeColour.Size = new System.Drawing.Size(80, 16);
			this.lblForeColour.TabIndex = 21;
			this.lblForeColour.Text = "Fore Colour";
			// 
			// btnForeColour
			// 
			this.btnForeColour.Image = ( (System.Drawing.Image)( resources.GetObject("btnForeColour.Image") ) );
			this.btnForeColour.Location = new System.Drawing.Point(384, 216);
			this.btnForeColour.Name = "btnForeColour";
			this.btnForeColour.Size = new System.Drawing.Size(32, 23);
			this.btnForeColour.TabIndex = 23;
			this.btnForeColour.Click += new System.EventHandler(this.btnForeColour_Click);
			// 
			// pnlForeColour
			// 
			this.pnlForeColour.Location = new System.Drawing.Point(312, 216);
			this.pnlForeColour.Name = "pnlForeColour";
			this.pnlForeColour.Size = new System.Drawing.Size(72, 24);
			this.pnlForeColour.TabIndex = 22;
			// 
			// comboBoxHorizontalAlignment
			// 
			this.comboBoxHorizontalAlignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxHorizontalAlignment.Items.AddRange(new object[] {
																			 "Left",
																			 "Centre",
																			 "Right"} );
			this.comboBoxHorizontalAlignment.Location = new System.Drawing.Point(136, 72);
			this.comboBoxHorizontalAlignment.Name = "comboBoxHorizontalAlignment";
			this.comboBoxHorizontalAlignment.Size = new System.Drawing.Size(80, 21);
			this.comboBoxHorizontalAlignment.TabIndex = 7;
			// 
			// labelHorizontalAlignment
			// 
			this.labelHorizontalAlignment.Location = new System.Drawing.Point(24, 72);
			this.labelHorizontalAlignment.Name = "labelHorizontalAlignment";
			this.labelHorizontalAlignment.Size = new System.Drawing.Size(112, 16);
			this.labelHorizontalAlignment.TabIndex = 6;
			this.labelHorizontalAlignment.Text = "Horizontal Alignment";
			// 
			// labelVerticalAlignment
			// 
			this.labelVerticalAlignment.Location = new System.Drawing.Point(24, 104);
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
																		   "Bottom"} );
			this.comboBoxVerticalAlignment.Location = new System.Drawing.Point(136, 104);
			this.comboBoxVerticalAlignment.Name = "comboBoxVerticalAlignment";
			this.comboBoxVerticalAlignment.Size = new System.Drawing.Size(80, 21);
			this.comboBoxVerticalAlignment.TabIndex = 9;
			// 
			// checkBoxVerticalText
			// 
			this.checkBoxVerticalText.Location = new System.Drawing.Point(256, 104);
			this.checkBoxVerticalText.Name = "checkBoxVerticalText";
			this.checkBoxVerticalText.TabIndex = 11;
			this.checkBoxVerticalText.Text = "Vertical Text";
			// 
			// checkBoxRightToLeft
			// 
			this.checkBoxRightToLeft.Location = new System.Drawing.Point(256, 72);
			this.checkBoxRightToLeft.Name = "checkBoxRightToLeft";
			this.checkBoxRightToLeft.TabIndex = 10;
			this.checkBoxRightToLeft.Text = "Right To Left";
			// 
			// labelFormat
			// 
			this.labelFormat.Location = new System.Drawing.Point(24, 144);
			this.labelFormat.Name = "labelFormat";
			this.labelFormat.Size = new System.Drawing.Size(40, 23);
			this.labelFormat.TabIndex = 12;
			this.labelFormat.Text = "Format";
			// 
			// textBoxFormat
			// 
			this.textBoxFormat.Location = new System.Drawing.Point(64, 144);
			this.textBoxFormat.Name = "textBoxFormat";
			this.textBoxFormat.Size = new System.Drawing.Size(320, 20);
			this.textBoxFormat.TabIndex = 13;
			this.textBoxFormat.Text = "textBoxFormat";
			// 
			// buttonFormat
			// 
			this.buttonFormat.Image = ( (System.Drawing.Image)( resources.GetObject("buttonFormat.Image") ) );
			this.buttonFormat.Location = new System.Drawing.Point(384, 144);
			this.buttonFormat.Name = "buttonFormat";
			this.buttonFormat.Size = new System.Drawing.Size(32, 23);
			this.buttonFormat.TabIndex = 14;
			this.buttonFormat.Click += new System.EventHandler(this.buttonFormat_Click);
			// 
			// labelLanguage
			// 
			this.labelLanguage.Location = new System.Drawing.Point(24, 8);
			this.labelLanguage.Name = "labelLanguage";
			this.labelLanguage.TabIndex = 26;
			this.labelLanguage.Text = "Language";
			// 
			// comboLanguage
			// 
			this.comboLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboLanguage.Items.AddRange(new object[] {
															   "CSharp",
															   "VBasic"} );
			this.comboLanguage.Location = new System.Drawing.Point(24, 32);
			this.comboLanguage.Name = "comboLanguage";
			this.comboLanguage.Size = new System.Drawing.Size(121, 21);
			this.comboLanguage.TabIndex = 27;
			this.comboLanguage.SelectedIndexChanged += new System.EventHandler(this.comboLanguage_SelectedIndexChanged);
			// 
			// labelAlgorithm
			// 
			this.labelAlgorithm.Location = new System.Drawing.Point(160, 8);
			this.labelAlgorithm.Name = "labelAlgorithm";
			this.labelAlgorithm.TabIndex = 28;
			this.labelAlgorithm.Text = "Algorithm";
			// 
			// comboAlgorithm
			// 
			this.comboAlgorithm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboAlgorithm.Items.AddRange(new object[] {
																"CSharp"} );
			this.comboAlgorithm.Location = new System.Drawing.Point(160, 32);
			this.comboAlgorithm.Name = "comboAlgorithm";
			this.comboAlgorithm.Size = new System.Drawing.Size(168, 21);
			this.comboAlgorithm.TabIndex = 27;
			// 
			// buttonEditAlgorithm
			// 
			this.buttonEditAlgorithm.Location = new System.Drawing.Point(344, 32);
			this.buttonEditAlgorithm.Name = "buttonEditAlgorithm";
			this.buttonEditAlgorithm.TabIndex = 29;
			this.buttonEditAlgorithm.Text = "Edit...";
			this.buttonEditAlgorithm.Click += new System.EventHandler(this.buttonEditAlgorithm_Click);
			// 
			// comboAlgorithmLanguage
			// 
			this.comboAlgorithmLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboAlgorithmLanguage.Items.AddRange(new object[] {
																		"CSharp",
																		"VBasic"} );
			this.comboAlgorithmLanguage.Location = new System.Drawing.Point(96, 256);
			this.comboAlgorithmLanguage.Name = "comboAlgorithmLanguage";
			this.comboAlgorithmLanguage.Size = new System.Drawing.Size(112, 21);
			this.comboAlgorithmLanguage.TabIndex = 35;
			this.comboAlgorithmLanguage.SelectedIndexChanged += new System.EventHandler(this.comboAlgorithmLanguage_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(32, 256);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 23);
			this.label1.TabIndex = 33;
			this.label1.Text = "Algorithm";
			// 
			// comboAlgorithmName
			// 
			this.comboAlgorithmName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboAlgorithmName.Location = new System.Drawing.Point(216, 256);
			this.comboAlgorithmName.Name = "comboAlgorithmName";
			this.comboAlgorithmName.Size = new System.Drawing.Size(200, 21);
			this.comboAlgorithmName.TabIndex = 34;
			// 
			// checkPrintBackground
			// 
			this.checkPrintBackground.Location = new System.Drawing.Point(96, 216);
			this.checkPrintBackground.Name = "checkPrintBackground";
			this.checkPrintBackground.Size = new System.Drawing.Size(16, 24);
			this.checkPrintBackground.TabIndex = 36;
			// 
			// CDlgAlgorithm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(442, 336);
			this.Controls.Add(this.checkPrintBackground);
			this.Controls.Add(this.comboAlgorithmLanguage);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboAlgorithmName);
			this.Controls.Add(this.buttonEditAlgorithm);
			this.Controls.Add(this.labelAlgorithm);
			this.Controls.Add(this.comboLanguage);
			this.Controls.Add(this.labelLanguage);
			this.Controls.Add(this.checkBoxVerticalText);
			this.Controls.Add(this.labelHorizontalAlignment);
			this.Controls.Add(this.comboBoxHorizontalAlignment);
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
			this.Controls.Add(this.labelVerticalAlignment);
			this.Controls.Add(this.comboBoxVerticalAlignment);
			this.Controls.Add(this.checkBoxRightToLeft);
			this.Controls.Add(this.labelFormat);
			this.Controls.Add(this.buttonFormat);
			this.Controls.Add(this.comboAlgorithm);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "CDlgAlgorithm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Algorithm Properties";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Builds a description such as "Arial, Bold, 10pt" from a 10-point bold Arial font. The
		/// text box is also given that font, so the description previews it.
		/// </summary>
		private void SetTextBoxFont( Font f )
		{
			tbFont.Text = f.Name + ", ";
			if ( f.Bold )
				tbFont.Text += "Bold, ";
			if ( f.Italic )
				tbFont.Text += "Italic, ";

			tbFont.Text += f.Size.ToString() + "pt";

			tbFont.Font = f;
		}

		/// <summary>
		/// Switching language rebuilds the method list from the other collection.
		/// </summary>
		private void comboLanguage_SelectedIndexChanged(object sender, System.EventArgs e)
		{			
			FillAlgorithms();
		}

		/// <summary>
		/// Clears and refills comboAlgorithm from the collection chosen by comboLanguage. It then
		/// reselects the control's saved method name among the new items.
		/// </summary>
		private void FillAlgorithms() 
		{
			comboAlgorithm.Items.Clear();

			switch( comboLanguage.SelectedIndex )
			{
				case 0: FillAlgorithms(m_report.CSharpAlgorithms); break;
				case 1: FillAlgorithms(m_report.VBasicAlgorithms); break;
				default: System.Diagnostics.Debug.Assert(false); break;
			}

			comboAlgorithm.SelectedItem = m_algorithm.sMethod;
		}

		/// <summary>
		/// When Compile(true) returns false the method returns early, so comboAlgorithm stays empty
		/// because the caller has already cleared it. Otherwise each name in DataAlgorithms becomes
		/// an item.
		/// </summary>
		private void FillAlgorithms( CAlgorithms a )
		{
			if ( !a.Compile(true) )
				return;

			StringCollection sc = a.DataAlgorithms;
			foreach( string s in sc )
				comboAlgorithm.Items.Add( s );
		}

		/// <summary>
		/// Opens the algorithms editor on the collection for the selected language. The method list
		/// is then rebuilt so it reflects the collection as it stands after editing.
		/// </summary>
		private void buttonEditAlgorithm_Click(object sender, System.EventArgs e)
		{
			CAlgorithms algorithms = null;

			switch( comboLanguage.SelectedIndex )
			{
				case 0: algorithms = m_report.CSharpAlgorithms; break;
				case 1: algorithms = m_report.VBasicAlgorithms; break;
				default: System.Diagnostics.Debug.Assert(false); return;
			}

			CDlgAlgorithmsEdit dlg = new CDlgAlgorithmsEdit( m_report, algorithms );
			dlg.ShowDialog();
			// Forms shown with ShowDialog are not disposed when they close, so this is done
			// explicitly.
			dlg.Dispose();

			FillAlgorithms();
		}

		private void buttonFormat_Click(object sender, EventArgs e)
		{
			CAlgorithms algorithms = null;

			switch( comboLanguage.SelectedIndex )
			{
				case 0: algorithms = m_report.CSharpAlgorithms; break;
				case 1: algorithms = m_report.VBasicAlgorithms; break;
				default: System.Diagnostics.Debug.Assert(false); return;
			}

			// The return type of the chosen method is passed to CDlgFormat so the format dialog
			// can work with that type.
			Type T = algorithms.GetReturnType( comboAlgorithm.Text );

			using ( CDlgFormat dlg = new CDlgFormat( T ) )
			{
				dlg.sFormat = textBoxFormat.Text;
				// If the format dialog does not return OK, the existing format text is kept.
				if ( dlg.ShowDialog() != DialogResult.OK )
					return;

				textBoxFormat.Text = dlg.sFormat;
			}
		}

		private void btnFont_Click( object sender, System.EventArgs e )
		{
			using ( System.Windows.Forms.FontDialog dlg = new FontDialog() )
			{
				// Opens the font dialog on the working font. Cancelling returns before m_font or
				// the text box change.
				dlg.Font = m_font;

				if (dlg.ShowDialog() != DialogResult.OK)
					return;

				m_font = dlg.Font;
			}
			// Runs after the using block, so the text box gets the newly chosen font.
			SetTextBoxFont( m_font );
		}

		private void btnBackColour_Click(object sender, System.EventArgs e)
		{
			// The panel's BackColor serves as the stored back colour; the dialog starts from it.
			ColorDialog dlg = new ColorDialog();
			dlg.Color = pnlBackColour.BackColor;

			if ( dlg.ShowDialog() != DialogResult.OK )
				return;

			pnlBackColour.BackColor = dlg.Color;
			// Choosing a back colour also ticks the print-background box.
			checkPrintBackground.Checked = true;
		}

		private void btnForeColour_Click(object sender, System.EventArgs e)
		{
			ColorDialog dlg = new ColorDialog();
			dlg.Color = pnlForeColour.BackColor;

			if ( dlg.ShowDialog() != DialogResult.OK )
				return;

			pnlForeColour.BackColor = dlg.Color;
		}

		/// <summary>
		/// Fills comboAlgorithmName with the format-control algorithms of the chosen language. An
		/// unexpected index clears the list instead.
		/// </summary>
		private void comboAlgorithmLanguage_SelectedIndexChanged(object sender, EventArgs e)
		{
			switch( comboAlgorithmLanguage.SelectedIndex )
			{
				case 0: FillCombo.FillFormatControlAlgorithms(m_report.CSharpAlgorithms, comboAlgorithmName); break;
				case 1: FillCombo.FillFormatControlAlgorithms(m_report.VBasicAlgorithms, comboAlgorithmName); break;
				default: System.Diagnostics.Debug.Assert(false); comboAlgorithmName.Items.Clear(); break;
			}
		}

		/// <summary>
		/// Runs before the form closes with DialogResult.OK and copies every widget value into
		/// m_algorithm. Where a switch meets an unexpected index, it asserts and leaves that field
		/// as it was.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			switch( comboLanguage.SelectedIndex )
			{
				case 0: m_algorithm.eLanguage = eLanguage.eCSharp; break;
				case 1: m_algorithm.eLanguage = eLanguage.eVBasic; break;
				default: System.Diagnostics.Debug.Assert(false); break;
			}

			m_algorithm.sMethod = comboAlgorithm.Text;
			m_algorithm.sFormat = textBoxFormat.Text;

			switch( comboBoxHorizontalAlignment.SelectedIndex )
			{
				case 0: m_algorithm.horizontalAlignment = StringAlignment.Near; break;
				case 1: m_algorithm.horizontalAlignment = StringAlignment.Center; break;
				case 2: m_algorithm.horizontalAlignment = StringAlignment.Far; break;
				default: System.Diagnostics.Debug.Assert(false); break;
			}

			switch( comboBoxVerticalAlignment.SelectedIndex )
			{
				case 0: m_algorithm.verticalAlignment = StringAlignment.Near; break;
				case 1: m_algorithm.verticalAlignment = StringAlignment.Center; break;
				case 2: m_algorithm.verticalAlignment = StringAlignment.Far; break;
				default: System.Diagnostics.Debug.Assert(false); break;
			}

			m_algorithm.bRightToLeft = checkBoxRightToLeft.Checked;
			m_algorithm.bVerticalText = checkBoxVerticalText.Checked;
			// Wraps the working font in a new CFont rather than storing the Font itself.
			m_algorithm.font = new CFont( m_font );
			m_algorithm.bPrintBackground = checkPrintBackground.Checked;
			m_algorithm.backColour = pnlBackColour.BackColor;
			m_algorithm.foreColour = pnlForeColour.BackColor;

			switch( comboAlgorithmLanguage.SelectedIndex )
			{
				case 0: m_algorithm.eFormatLanguage = eLanguage.eCSharp; break;
				case 1: m_algorithm.eFormatLanguage = eLanguage.eVBasic; break;
				default: System.Diagnostics.Debug.Assert(false); break;
			}

			m_algorithm.sFormatAlgorithm = comboAlgorithmName.Text;
			if ( comboAlgorithmName.Text == "<none>" )
				m_algorithm.sFormatAlgorithm = "";
		}
		#endregion
	}
}
