/*
 * Hosts a print preview of a report above a row of spin boxes for page, columns, rows and zoom
 * percentage, plus an auto-zoom checkbox. The constructor wraps the report in a CPrintDocument and
 * gives it to the preview. Each toolbar handler writes its value straight into the matching
 * preview property. The page spin box's upper limit and the "of N" label are filled in once, on
 * the first preview paint after the print document says its page count is known. Key presses in
 * any child control are passed on to the parent report control.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Diagnostics;
using LanneZo;
using LanneZo.Report;

namespace LanneZo
{
	/// <summary>
	/// Summary description for PreviewControl.
	/// </summary>
	internal class CPreviewControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label  lblPage;
		private System.Windows.Forms.NumericUpDown udPage;

		private System.Windows.Forms.Label lblCols;
		private System.Windows.Forms.NumericUpDown udCols;

		private System.Windows.Forms.Label lblRows;
		private System.Windows.Forms.NumericUpDown udRows;

		private System.Windows.Forms.Label  lblZoom;
		private System.Windows.Forms.NumericUpDown udZoom;

		private System.Windows.Forms.Label  lblPercent;

		private System.Windows.Forms.PrintPreviewControl printPreviewControl;

		private System.Windows.Forms.Label  lblOf;
		private System.Windows.Forms.Label  lblMaxPage;

		private System.Windows.Forms.CheckBox cbZoomAuto;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private CReport m_report = null;
		private CPrintDocument m_printDocument = null;

		private HelpProvider HelpProvider = new HelpProvider();

		/// <summary>
		/// Stays true until a paint finds the page count set, so udPage.Maximum and lblMaxPage are
		/// written only once.
		/// </summary>
		private bool			m_bFirst = true;
		public CPreviewControl(CReport r)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.HelpProvider.HelpNamespace = Global.gHelpNamespace;
			this.HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
			this.HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Views.Preview.htm");
	
			Debug.Assert(r != null);
			m_report = r;
			// The preview draws this document; printPreviewControl_Paint reads its page count
			// later.
			m_printDocument = new CPrintDocument(m_report);
			printPreviewControl.Document = m_printDocument;

			// Replaces the designer's 0.3 so the starting zoom matches udZoom's starting value of
			// 100 percent.
			printPreviewControl.Zoom = 1.0;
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

		private void InitializeComponent()
		{
			this.lblPage = new System.Windows.Forms.Label();
			this.udPage = new System.Windows.Forms.NumericUpDown();
			this.lblCols = new System.Windows.Forms.Label();
			this.udCols = new System.Windows.Forms.NumericUpDown();
			this.lblRows = new System.Windows.Forms.Label();
			this.udRows = new System.Windows.Forms.NumericUpDown();
			this.lblZoom = new System.Windows.Forms.Label();
			this.udZoom = new System.Windows.Forms.NumericUpDown();
			this.lblPercent = new System.Windows.Forms.Label();
			this.printPreviewControl = new CPrintPreviewControl();
			this.lblOf = new System.Windows.Forms.Label();
			this.lblMaxPage = new System.Windows.Forms.Label();
			this.cbZoomAuto = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.udPage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udCols)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udRows)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udZoom)).BeginInit();
			this.SuspendLayout();
			// 
			// lblPage
			// 
			this.lblPage.Location = new System.Drawing.Point(16, 8);
			this.lblPage.Name = "lblPage";
			this.lblPage.Size = new System.Drawing.Size(40, 23);
			this.lblPage.TabIndex = 0;
			this.lblPage.Text = "Page";
			this.lblPage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// udPage
			// 
			this.udPage.Location = new System.Drawing.Point(56, 8);
			this.udPage.Minimum = new System.Decimal(new int[] {
																   1,
																   0,
																   0,
																   0});
			this.udPage.Name = "udPage";
			this.udPage.Size = new System.Drawing.Size(48, 20);
			this.udPage.TabIndex = 1;
			this.udPage.Value = new System.Decimal(new int[] {
																 1,
																 0,
																 0,
																 0});
			this.udPage.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Control_KeyDown);
			this.udPage.ValueChanged += new System.EventHandler(this.udPage_ValueChanged);
			// 
			// lblCols
			// 
			this.lblCols.Location = new System.Drawing.Point(176, 8);
			this.lblCols.Name = "lblCols";
			this.lblCols.Size = new System.Drawing.Size(32, 24);
			this.lblCols.TabIndex = 2;
			this.lblCols.Text = "Cols";
			this.lblCols.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// udCols
			// 
			this.udCols.Location = new System.Drawing.Point(216, 8);
			this.udCols.Minimum = new System.Decimal(new int[] {
																   1,
																   0,
																   0,
																   0});
			this.udCols.Name = "udCols";
			this.udCols.Size = new System.Drawing.Size(48, 20);
			this.udCols.TabIndex = 3;
			this.udCols.Value = new System.Decimal(new int[] {
																 1,
																 0,
																 0,
																 0});
			this.udCols.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Control_KeyDown);
			this.udCols.ValueChanged += new System.EventHandler(this.udCols_ValueChanged);
			// 
			// lblRows
			// 
			this.lblRows.Location = new System.Drawing.Point(272, 8);
			this.lblRows.Name = "lblRows";
			this.lblRows.Size = new System.Drawing.Size(32, 24);
			this.lblRows.TabIndex = 4;
			this.lblRows.Text = "Rows";
			this.lblRows.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// udRows
			// 
			this.udRows.Location = new System.Drawing.Point(312, 8);
			this.udRows.Minimum = new System.Decimal(new int[] {
																   1,
																   0,
																   0,
																   0});
			this.udRows.Name = "udRows";
			this.udRows.Size = new System.Drawing.Size(48, 20);
			this.udRows.TabIndex = 5;
			this.udRows.Value = new System.Decimal(new int[] {
																 1,
																 0,
																 0,
																 0});
			this.udRows.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Control_KeyDown);
			this.udRows.ValueChanged += new System.EventHandler(this.udRows_ValueChanged);
			// 
			// lblZoom
			// 
			this.lblZoom.Location = new System.Drawing.Point(392, 8);
			this.lblZoom.Name = "lblZoom";
			this.lblZoom.Size = new System.Drawing.Size(40, 23);
			this.lblZoom.TabIndex = 6;
			this.lblZoom.Text = "Zoom";
			this.lblZoom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// udZoom
			// 
			this.udZoom.Location = new System.Drawing.Point(488, 8);
			this.udZoom.Maximum = new System.Decimal(new int[] {
																   500,
																   0,
																   0,
																   0});
			this.udZoom.Minimum = new System.Decimal(new int[] {
																   1,
																   0,
																   0,
																   0});
			this.udZoom.Name = "udZoom";
			this.udZoom.Size = new System.Drawing.Size(48, 20);
			this.udZoom.TabIndex = 8;
			this.udZoom.Value = new System.Decimal(new int[] {
																 100,
																 0,
																 0,
																 0});
			this.udZoom.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Control_KeyDown);
			this.udZoom.ValueChanged += new System.EventHandler(this.udZoom_ValueChanged);
			// 
			// lblPercent
			// 
			this.lblPercent.Location = new System.Drawing.Point(536, 8);
			this.lblPercent.Name = "lblPercent";
			this.lblPercent.Size = new System.Drawing.Size(16, 23);
			this.lblPercent.TabIndex = 9;
			this.lblPercent.Text = "%";
			this.lblPercent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// printPreviewControl
			// 
			this.printPreviewControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.printPreviewControl.AutoZoom = false;
			this.printPreviewControl.Location = new System.Drawing.Point(16, 48);
			this.printPreviewControl.Name = "printPreviewControl";
			this.printPreviewControl.Size = new System.Drawing.Size(608, 256);
			this.printPreviewControl.TabIndex = 9;
			this.printPreviewControl.Zoom = 0.30000001192092896;
			this.printPreviewControl.Paint += new System.Windows.Forms.PaintEventHandler(this.printPreviewControl_Paint);
			this.printPreviewControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Control_KeyDown);
			// 
			// lblOf
			// 
			this.lblOf.Location = new System.Drawing.Point(104, 8);
			this.lblOf.Name = "lblOf";
			this.lblOf.Size = new System.Drawing.Size(16, 24);
			this.lblOf.TabIndex = 2;
			this.lblOf.Text = "of";
			this.lblOf.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMaxPage
			// 
			this.lblMaxPage.Location = new System.Drawing.Point(128, 8);
			this.lblMaxPage.Name = "lblMaxPage";
			this.lblMaxPage.Size = new System.Drawing.Size(40, 24);
			this.lblMaxPage.TabIndex = 2;
			this.lblMaxPage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbZoomAuto
			// 
			this.cbZoomAuto.Location = new System.Drawing.Point(432, 8);
			this.cbZoomAuto.Name = "cbZoomAuto";
			this.cbZoomAuto.Size = new System.Drawing.Size(56, 24);
			this.cbZoomAuto.TabIndex = 7;
			this.cbZoomAuto.Text = "Auto";
			this.cbZoomAuto.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Control_KeyDown);
			this.cbZoomAuto.CheckedChanged += new System.EventHandler(this.cbZoomAuto_CheckedChanged);
			// 
			// CPreviewControl
			// 
			this.Controls.Add(this.cbZoomAuto);
			this.Controls.Add(this.lblZoom);
			this.Controls.Add(this.udPage);
			this.Controls.Add(this.lblPage);
			this.Controls.Add(this.printPreviewControl);
			this.Controls.Add(this.lblCols);
			this.Controls.Add(this.udCols);
			this.Controls.Add(this.lblRows);
			this.Controls.Add(this.udRows);
			this.Controls.Add(this.udZoom);
			this.Controls.Add(this.lblPercent);
			this.Controls.Add(this.lblOf);
			this.Controls.Add(this.lblMaxPage);
			this.Name = "CPreviewControl";
			this.Size = new System.Drawing.Size(640, 320);
			((System.ComponentModel.ISupportInitialize)(this.udPage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udCols)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udRows)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udZoom)).EndInit();
			this.ResumeLayout(false);

		}
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			// Repaints the whole control so the 3D border from OnPaint is drawn at the new size.
			this.Invalidate ();
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint (pe);
			ControlPaint.DrawBorder3D (pe.Graphics, 0, 0, this.Width, this.Height);
		}

		private void udPage_ValueChanged(object sender, System.EventArgs e)
		{
			// The spin box counts pages from 1 and StartPage counts from 0, so a value of 3 shows
			// the page at index 2.
			printPreviewControl.StartPage = 
				(int)udPage.Value - 1;
		}

		private void udCols_ValueChanged(object sender, System.EventArgs e)
		{
			printPreviewControl.Columns = 
				(int)udCols.Value;
		}

		private void udRows_ValueChanged(object sender, System.EventArgs e)
		{
			printPreviewControl.Rows = 
				(int)udRows.Value;
		}

		private void cbZoomAuto_CheckedChanged(object sender, System.EventArgs e)
		{
			printPreviewControl.AutoZoom = 
				cbZoomAuto.Checked;
			// Leaving auto mode brings back the spin box's zoom, so 150 becomes a factor of 1.5.
			if (!cbZoomAuto.Checked)
				printPreviewControl.Zoom = (double)udZoom.Value/100;
		}

		private void udZoom_ValueChanged(object sender, System.EventArgs e)
		{
			printPreviewControl.AutoZoom = false;
			// If the box was checked, clearing it raises cbZoomAuto_CheckedChanged, which applies
			// the same zoom before the next line does.
			cbZoomAuto.Checked = false;
			printPreviewControl.Zoom = (double)udZoom.Value/100;
		}

		private void printPreviewControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (m_bFirst)
			{
				// Until the document has counted its pages, each paint checks again.
				if (m_printDocument.bMaxPageSet)
				{
					udPage.Maximum = m_printDocument.iMaxPage;
					lblMaxPage.Text = m_printDocument.iMaxPage.ToString();
					m_bFirst = false;
				}
			}
		}
		/// <summary>
		/// Mono's PrintPreviewControl prints its document from OnPaint until it has its pages, so a
		/// paint that a dialog shown meanwhile causes (a script's prompt, an algorithm's error)
		/// would start another print: it is skipped. Mono raises no Paint event, so the page count
		/// is set after each paint here.
		/// </summary>
		private class CPrintPreviewControl : PrintPreviewControl
		{
			/// <summary>
			/// Set while the base paint runs, so a paint that arrives during it returns at once
			/// instead of starting another print.
			/// </summary>
			private bool m_bPainting = false;
			protected override void OnPaint(PaintEventArgs e)
			{
				if (m_bPainting)
					return;
				m_bPainting = true;
				try { base.OnPaint(e); }
				finally { m_bPainting = false; }
				((CPreviewControl)Parent).printPreviewControl_Paint(this, e);
			}
		}
		private void Control_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			CReportControl prc = this.Parent as CReportControl;

			// Key presses are handled by the parent report control.
			prc.OnKeyDownFromChild(e);
		}
	}
}
