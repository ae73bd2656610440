/*
 * Edits a report line's colour, width, dash style and formatting algorithm in a modal dialog. The
 * constructor copies the CLine values into the controls, and only btnOK_Click writes them back, so
 * closing with Cancel leaves the line unchanged. The list of algorithm names depends on the chosen
 * language: each language change refills it from the matching algorithm collection of the CReport.
 */
namespace LanneZo {
#region Header
using System;
using System.ComponentModel; 
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LanneZo.Controls;
using LanneZo.Report;

#endregion

internal class CDlgLine : System.Windows.Forms.Form {

	#region Class Declarations

	private Label lblColour;
	private Panel pnlColour;
	private Button btnColour;
	private Label lblWidth;
	private NumericUpDown udLineWidth;
        private Button btnOK;
        private Button btnCancel;
	private Label labelDashStyle;
    private ComboBox comboDashStyle;
    private Label labelAlgorithm;
    private ComboBox comboAlgorithmLanguage;
    private ComboBox comboAlgorithmName;
	private System.ComponentModel.Container components = null;
    private System.Windows.Forms.HelpProvider HelpProvider = new System.Windows.Forms.HelpProvider();

    /// <summary>
    /// The report supplies the per-language algorithm lists used to fill comboAlgorithmName, and
    /// the line is the object this dialog edits in place.
    /// </summary>
    private CReport m_report = null;
	private CLine m_line = null;
	#endregion

	#region Constructors

	public CDlgLine(CReport r,CLine l) {
      InitializeComponent();
      HelpProvider.HelpNamespace = Global.gHelpNamespace;
      HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
      HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.Line.htm");

      m_report = r;
      m_line = l;
    // The panel's background holds the pending colour; btnColour_Click replaces it and btnOK_Click
    // copies it back to the line.
    pnlColour.BackColor = m_line.foreColour;
    // udLineWidth has Minimum 1 and the default Maximum of 100, so NumericUpDown throws here for a
    // stored width outside 1..100.
    udLineWidth.Value   = m_line.iWidth;
      // These indices must match the item order in comboDashStyle (Solid, Dot, Dash, Dash Dot,
      // Dash Dot Dot) and the reverse mapping in btnOK_Click; for example, DashDot selects index
      // 3.
      switch (m_line.dashStyle) {
        case DashStyle.Solid:
          this.comboDashStyle.SelectedIndex = 0; break;
        case DashStyle.Dot:
          this.comboDashStyle.SelectedIndex = 1; break;
        case DashStyle.Dash:
          this.comboDashStyle.SelectedIndex = 2; break;
        case DashStyle.DashDot:
          this.comboDashStyle.SelectedIndex = 3; break;
        case DashStyle.DashDotDot:
          this.comboDashStyle.SelectedIndex = 4; break;
        default:
          Debug.Assert(false); break;

      }
      // Setting SelectedIndex raises comboAlgorithmLanguage_SelectedIndexChanged, which fills
      // comboAlgorithmName, so this must run before the stored algorithm name is selected below.
      switch (m_line.eFormatLanguage) {
        case eLanguage.eCSharp:
          this.comboAlgorithmLanguage.SelectedIndex = 0;
          break;
        case eLanguage.eVBasic:
          this.comboAlgorithmLanguage.SelectedIndex = 1;
          break;
        default:
          Debug.Assert(false);
          break;
      }
      this.comboAlgorithmName.SelectedItem = m_line.sFormatAlgorithm;
	}
	#endregion
	
	#region Methods
	
	protected override void Dispose( bool disposing ) {
		if( disposing ) {
			if(components != null)
				components.Dispose();
		}
		base.Dispose( disposing );
	}

	private void InitializeComponent()
	{
      this.pnlColour = new System.Windows.Forms.Panel();
      this.btnOK = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnColour = new System.Windows.Forms.Button();
      this.udLineWidth = new System.Windows.Forms.NumericUpDown();
      this.lblWidth = new System.Windows.Forms.Label();
      this.lblColour = new System.Windows.Forms.Label();
      this.labelDashStyle = new System.Windows.Forms.Label();
      this.comboDashStyle = new System.Windows.Forms.ComboBox();
      this.labelAlgorithm = new System.Windows.Forms.Label();
      this.comboAlgorithmLanguage = new System.Windows.Forms.ComboBox();
      this.comboAlgorithmName = new System.Windows.Forms.ComboBox();
      ((System.ComponentModel.ISupportInitialize)(this.udLineWidth)).BeginInit();
      this.SuspendLayout();
      // 
      // pnlColour
      // 
      this.pnlColour.Location = new System.Drawing.Point(96, 104);
      this.pnlColour.Name = "pnlColour";
      this.pnlColour.Size = new System.Drawing.Size(112, 24);
      this.pnlColour.TabIndex = 5;
      // 
      // btnOK
      // 
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(36, 224);
      this.btnOK.Name = "btnOK";
      this.btnOK.TabIndex = 7;
      this.btnOK.Text = "OK";
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(148, 224);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.TabIndex = 8;
      this.btnCancel.Text = "Cancel";
      // 
      // btnColour
      // 
      this.btnColour.Location = new System.Drawing.Point(208, 104);
      this.btnColour.Name = "btnColour";
      this.btnColour.Size = new System.Drawing.Size(32, 23);
      this.btnColour.TabIndex = 6;
      this.btnColour.Text = "...";
      this.btnColour.Click += new System.EventHandler(this.btnColour_Click);
      // 
      // udLineWidth
      // 
      this.udLineWidth.Location = new System.Drawing.Point(96, 24);
      this.udLineWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.udLineWidth.Name = "udLineWidth";
      this.udLineWidth.Size = new System.Drawing.Size(144, 20);
      this.udLineWidth.TabIndex = 1;
      this.udLineWidth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      // 
      // lblWidth
      // 
      this.lblWidth.Location = new System.Drawing.Point(32, 24);
      this.lblWidth.Name = "lblWidth";
      this.lblWidth.Size = new System.Drawing.Size(40, 16);
      this.lblWidth.TabIndex = 0;
      this.lblWidth.Text = "Width";
      // 
      // lblColour
      // 
      this.lblColour.Location = new System.Drawing.Point(32, 104);
      this.lblColour.Name = "lblColour";
      this.lblColour.Size = new System.Drawing.Size(40, 16);
      this.lblColour.TabIndex = 4;
      this.lblColour.Text = "Colour";
      // 
      // labelDashStyle
      // 
      this.labelDashStyle.Location = new System.Drawing.Point(32, 64);
      this.labelDashStyle.Name = "labelDashStyle";
      this.labelDashStyle.Size = new System.Drawing.Size(40, 16);
      this.labelDashStyle.TabIndex = 2;
      this.labelDashStyle.Text = "Style";
      // 
      // comboDashStyle
      // 
      this.comboDashStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboDashStyle.Items.AddRange(new object[] {
            "Solid",
            "Dot",
            "Dash",
            "Dash Dot",
            "Dash Dot Dot"});
      this.comboDashStyle.Location = new System.Drawing.Point(96, 64);
      this.comboDashStyle.Name = "comboDashStyle";
      this.comboDashStyle.Size = new System.Drawing.Size(144, 21);
      this.comboDashStyle.TabIndex = 3;
      // 
      // labelAlgorithm
      // 
      this.labelAlgorithm.Location = new System.Drawing.Point(32, 144);
      this.labelAlgorithm.Name = "labelAlgorithm";
      this.labelAlgorithm.Size = new System.Drawing.Size(56, 23);
      this.labelAlgorithm.TabIndex = 9;
      this.labelAlgorithm.Text = "Algorithm";
      // 
      // comboAlgorithmLanguage
      // 
      this.comboAlgorithmLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboAlgorithmLanguage.Items.AddRange(new object[] {
            "CSharp",
            "VBasic"});
      this.comboAlgorithmLanguage.Location = new System.Drawing.Point(96, 144);
      this.comboAlgorithmLanguage.Name = "comboAlgorithmLanguage";
      this.comboAlgorithmLanguage.Size = new System.Drawing.Size(144, 21);
      this.comboAlgorithmLanguage.TabIndex = 10;
      this.comboAlgorithmLanguage.SelectedIndexChanged += new System.EventHandler(this.comboAlgorithmLanguage_SelectedIndexChanged);
      // 
      // comboAlgorithmName
      // 
      this.comboAlgorithmName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboAlgorithmName.Location = new System.Drawing.Point(96, 176);
      this.comboAlgorithmName.Name = "comboAlgorithmName";
      this.comboAlgorithmName.Size = new System.Drawing.Size(144, 21);
      this.comboAlgorithmName.TabIndex = 10;
      // 
      // CDlgLine
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(258, 264);
      this.Controls.Add(this.comboAlgorithmLanguage);
      this.Controls.Add(this.labelAlgorithm);
      this.Controls.Add(this.comboDashStyle);
      this.Controls.Add(this.lblColour);
      this.Controls.Add(this.lblWidth);
      this.Controls.Add(this.udLineWidth);
      this.Controls.Add(this.btnColour);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.pnlColour);
      this.Controls.Add(this.labelDashStyle);
      this.Controls.Add(this.comboAlgorithmName);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.Name = "CDlgLine";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Line Properties";
      ((System.ComponentModel.ISupportInitialize)(this.udLineWidth)).EndInit();
      this.ResumeLayout(false);

    }
    // ====================================================================================

    private void btnColour_Click( object sender, System.EventArgs e) {
      // The dialog opens on the current panel colour, and if it is dismissed without OK the panel
      // keeps that colour.
      using ( ColorDialog dlg = new ColorDialog() ) {
        dlg.Color   = pnlColour.BackColor;
        if (dlg.ShowDialog() != DialogResult.OK)
          return;
        pnlColour.BackColor = dlg.Color;
      }
    }

    // ====================================================================================
    private void comboAlgorithmLanguage_SelectedIndexChanged(object sender, System.EventArgs e) {
      // Index 0 is CSharp and 1 is VBasic, following the combo's item order, and each change
      // replaces the whole name list.
      switch (this.comboAlgorithmLanguage.SelectedIndex) {
        case 0:
          FillCombo.FillFormatControlAlgorithms(m_report.CSharpAlgorithms, this.comboAlgorithmName);
          break;
        case 1:
          FillCombo.FillFormatControlAlgorithms(m_report.VBasicAlgorithms, this.comboAlgorithmName);
          break;
        default:
          Debug.Assert(false);
          this.comboAlgorithmName.Items.Clear();
          break;
      }
    }
    // ====================================================================================
    private void btnOK_Click(object sender, System.EventArgs e) {

      // btnOK carries DialogResult.OK, so this runs just before the form closes.
      m_line.foreColour    = pnlColour.BackColor;
      m_line.iWidth        = (int)udLineWidth.Value;
      switch (this.comboDashStyle.SelectedIndex) {
        case 0: m_line.dashStyle = DashStyle.Solid; break;
        case 1: m_line.dashStyle = DashStyle.Dot; break;
        case 2: m_line.dashStyle = DashStyle.Dash; break;
        case 3: m_line.dashStyle = DashStyle.DashDot; break;
        case 4: m_line.dashStyle = DashStyle.DashDotDot; break;
        default: Debug.Assert(false);  break;
      }

      switch (this.comboAlgorithmLanguage.SelectedIndex) { 
        case 0:
          m_line.eFormatLanguage = eLanguage.eCSharp;
          break;
        case 1:
          m_line.eFormatLanguage = eLanguage.eVBasic;
          break;
        default:
          Debug.Assert(false);
          break;
      }
      m_line.sFormatAlgorithm = this.comboAlgorithmName.Text;
      if (this.comboAlgorithmName.Text == "<none>")
        m_line.sFormatAlgorithm = "";

    }
    #endregion
  }

}
