/*
 * Shows a report's SQL text in a read-only, scrollable text box that is anchored to all four
 * edges, and draws a 3D border around the control. Key presses in the text box are handed on to
 * the parent report control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Tree;
using LanneZo.Report;
using LanneZo.Where;
using LanneZo.Metadata;

namespace LanneZo
{
	internal class CSqlControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.TextBox tbSql;
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.HelpProvider HelpProvider = new System.Windows.Forms.HelpProvider();
		CReport m_report = null;
		/// <summary>
		/// If report is null, the text box keeps the placeholder text set by the designer code.
		/// </summary>
		public CSqlControl( CReport report )
		{
			InitializeComponent();

			HelpProvider.HelpNamespace = Global.gHelpNamespace;	
			HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);	
			HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Views.SQL.htm");

			m_report = report;
			if(m_report != null)
				this.tbSql.Text = m_report.sql;
		}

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
		private void InitializeComponent()
		{
			this.tbSql = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// tbSql
			// 
			this.tbSql.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.tbSql.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tbSql.Location = new System.Drawing.Point(16, 16);
			this.tbSql.Multiline = true;
			this.tbSql.Name = "tbSql";
			this.tbSql.ReadOnly = true;
			this.tbSql.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tbSql.Size = new System.Drawing.Size(208, 184);
			this.tbSql.TabIndex = 0;
			this.tbSql.Text = "tbSql";
			this.tbSql.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbSql_KeyDown);
			// 
			// CSqlControl
			// 
			this.Controls.Add(this.tbSql);
			this.Name = "CSqlControl";
			this.Size = new System.Drawing.Size(240, 216);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Repaints after every resize so the border is drawn again at the new size.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			this.Invalidate();
		}
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint (pe);
			ControlPaint.DrawBorder3D(pe.Graphics, 0, 0, this.Width, this.Height);
		}

		/// <summary>
		/// Expects the control to sit directly inside a CReportControl, whose OnKeyDownFromChild
		/// receives the key event.
		/// </summary>
		private void tbSql_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			CReportControl ctrl = this.Parent as CReportControl;
			ctrl.OnKeyDownFromChild(e);
		}
	}
}
