using System;
using System.Drawing.Printing;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LanneZo
{
	/// <summary>
	/// Summary description for CReportControl.
	/// </summary>
	public class CReportControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button btnDesign;
		private System.Windows.Forms.Button btnSql;
		private System.Windows.Forms.Button btnPreview;
		private System.Windows.Forms.Button btnPrint;
		private System.Windows.Forms.Button btnPrintSettings;
		private ViewChangedEventHandler	ViewChangedDelegate;						//	Fire this when the view changes
		private System.EventHandler		SelectionChangedDelegate;					//	Fire this when the control's selection changes
		private System.ComponentModel.Container components = null;

		private bool					m_bShowButtons = true;						//	Are the bottom buttons visible
		private bool					DesignViewFitToPage = false;				//	Zoom so that pages fit horizontally
		private float					DesignViewScaleX = 1.0f;					//	Zoom factor in the X direction
		private float					DesignViewScaleY = 1.0f;					//	Zoom factor in the Y direction

		public CReportControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.btnDesign = new System.Windows.Forms.Button();
			this.btnSql = new System.Windows.Forms.Button();
			this.btnPreview = new System.Windows.Forms.Button();
			this.btnPrintSettings = new System.Windows.Forms.Button();
			this.btnPrint = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnDesign
			// 
			this.btnDesign.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnDesign.Location = new System.Drawing.Point(8, 256);
			this.btnDesign.Name = "btnDesign";
			this.btnDesign.TabIndex = 0;
			this.btnDesign.Text = "&Design";
			this.btnDesign.Click += new System.EventHandler(this.btnDesign_Click);
			// 
			// btnSql
			// 
			this.btnSql.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnSql.Location = new System.Drawing.Point(96, 256);
			this.btnSql.Name = "btnSql";
			this.btnSql.TabIndex = 1;
			this.btnSql.Text = "&SQL";
			this.btnSql.Click += new System.EventHandler(this.btnSql_Click);
			// 
			// btnPreview
			// 
			this.btnPreview.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnPreview.Location = new System.Drawing.Point(184, 256);
			this.btnPreview.Name = "btnPreview";
			this.btnPreview.TabIndex = 2;
			this.btnPreview.Text = "&Preview";
			this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
			// 
			// btnPrintSettings
			// 
			this.btnPrintSettings.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnPrintSettings.Location = new System.Drawing.Point(416, 256);
			this.btnPrintSettings.Name = "btnPrintSettings";
			this.btnPrintSettings.TabIndex = 4;
			this.btnPrintSettings.Text = "Settings...";
			this.btnPrintSettings.Click += new System.EventHandler(this.btnPrintSettings_Click);
			// 
			// btnPrint
			// 
			this.btnPrint.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnPrint.Location = new System.Drawing.Point(328, 256);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.TabIndex = 3;
			this.btnPrint.Text = "Print...";
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// CReportControl
			// 
			this.Controls.Add(this.btnPrintSettings);
			this.Controls.Add(this.btnPreview);
			this.Controls.Add(this.btnSql);
			this.Controls.Add(this.btnDesign);
			this.Controls.Add(this.btnPrint);
			this.Name = "CReportControl";
			this.Size = new System.Drawing.Size(500, 288);
			this.ResumeLayout(false);

		}
		#endregion

		//	The report being viewed
		private LanneZo.Report.CReport m_report = null;

		//	Set the report to be viewed
		public void SetReport( LanneZo.Report.CReport report )
		{
			// The report is stored before the refresh. If ViewState is still Null, the refresh
			// reaches the Null branch and its assert.
			m_report = report;
			RefreshView();
		}

		/// <summary>
		/// Is any child control or section selected
		/// </summary>
		private bool ChildControlIsSelected
		{ 
			get
			{
				//	Only valid if we are in design mode
				if( m_state != EState.Design )
					return false;

				//	Ask to design control if a child control or section is selected
				CDesignControl DesignControl = m_control as CDesignControl;
				if( DesignControl == null )
					return false;
				return DesignControl.ChildControlIsSelected;
			}
		}

		#region Edit Menu

		/// <summary>
		/// Returns true if Cut is available
		/// </summary>
		[Browsable(false)]
		public bool CutIsAvailable
		{
			get
			{
				//	Only valid if we are in design mode....
				if( m_state != EState.Design )
					return false;

				//	And if a child control is selected....
				return ChildControlIsSelected;
			}
		}

		/// <summary>
		/// Returns true if Copy is available
		/// </summary>
		[Browsable(false)]
		public bool CopyIsAvailable
		{
			get
			{
				//	Only valid if we are in design mode....
				if( m_state != EState.Design )
					return false;

				//	And if a child control is selected....
				return ChildControlIsSelected;
			}
		}

		/// <summary>
		/// Returns true if Paste is available
		/// </summary>
		[Browsable(false)]
		public bool PasteIsAvailable
		{
			get
			{
				//	Only valid if we are in design mode....
				if( m_state != EState.Design )
					return false;

				//	Let the design control say if paste is available
				CDesignControl DesignControl = m_control as CDesignControl;
				if( DesignControl == null )
					return false;
				return DesignControl.PasteIsAvailable;
			}
		}

		/// <summary>
		/// Returns true if Delete is available
		/// </summary>
		[Browsable(false)]
		public bool DeleteIsAvailable
		{
			get
			{
				//	Only valid if we are in design mode....
				if( m_state != EState.Design )
					return false;

				//	And if a child control is selected....
				return ChildControlIsSelected;
			}
		}

		/// <summary>
		/// Returns true if Bring To Front is available
		/// </summary>
		[Browsable(false)]
		public bool BringToFrontIsAvailable
		{
			get
			{
				//	Only valid if we are in design mode....
				if( m_state != EState.Design )
					return false;

				//	And if a child control is selected....
				return ChildControlIsSelected;
			}
		}

		/// <summary>
		/// Returns true if Send to Back is available
		/// </summary>
		[Browsable(false)]
		public bool SendToBackIsAvailable
		{
			get
			{
				//	Only valid if we are in design mode....
				if( m_state != EState.Design )
					return false;

				//	And if a child control is selected....
				return ChildControlIsSelected;
			}
		}

		#endregion

		#region View Menu

		/// <summary>
		/// Returns true if Report Properties is available
		/// </summary>
		[Browsable(false)]
		public bool ReportPropertiesIsAvailable
		{
			// This always returns true, even in the SQL and preview views. ShowReportProperties
			// passes m_report to the dialog without checking it, so m_report may be null there.
			get
			{
				//	Since there is no report even when the Sql view is showing, 
				//	we are forced to say we are alwasy available
				return true;
			}
		}

		/// <summary>
		/// Returns true if Section Properties is available
		/// </summary>
		[Browsable(false)]
		public bool SectionPropertiesIsAvailable
		{
			get
			{
				//	Only valid if we are in design mode....
				if( m_state != EState.Design )
					return false;

				//	Let the Design Control say if section properties is available
				CDesignControl DesignControl = m_control as CDesignControl;
				if( DesignControl == null )
				{
					// This assert marks a broken invariant: in the Design state with a report set,
					// m_control is always a CDesignControl.
					System.Diagnostics.Debug.Assert(false);
					return false;
				}
				return DesignControl.SectionPropertiesIsAvailable;
			}
		}

		/// <summary>
		/// Returns true if Control Properties is available
		/// </summary>
		[Browsable(false)]
		public bool ControlPropertiesIsAvailable
		{
			get
			{
				//	Only valid if we are in design mode....
				if( m_state != EState.Design )
					return false;

				//	Let the design control say if control properties is available
				CDesignControl DesignControl = m_control as CDesignControl;
				if( DesignControl == null )
				{
					System.Diagnostics.Debug.Assert(false);
					return false;
				}
				return DesignControl.ControlPropertiesIsAvailable;
			}
		}

		#endregion
		#region Commands

		//	Cut the selected control or controls (if available) 
		public void Cut()
		{
			//	Make sure command enable conditions holds
			if( !CutIsAvailable )
				return;

			//	Ask to design control Cut the selected control or sections
			CDesignControl DesignControl = m_control as CDesignControl;
			if( DesignControl == null )
				System.Diagnostics.Debug.Assert(false);
			else
				DesignControl.Cut();
		}

		//	Copy the selected control or controls (if available) 
		public void Copy()
		{
			//	Make sure command enable conditions holds
			if( !CopyIsAvailable )
				return;

			//	Ask to design control Copy the selected control or sections
			CDesignControl DesignControl = m_control as CDesignControl;
			if( DesignControl == null )
				System.Diagnostics.Debug.Assert(false);
			else
				DesignControl.Copy();
		}

		//	Paste the contents of the appropriate clipboard (if available) 
		public void Paste()
		{
			//	Make sure command enable conditions holds
			if( !PasteIsAvailable )
				return;

			//	Ask to design control Paste the selected controls
			CDesignControl DesignControl = m_control as CDesignControl;
			if( DesignControl == null )
				System.Diagnostics.Debug.Assert(false);
			else
				DesignControl.Paste();
		}

		//	Delete the selected control or controls (if available) 
		public void Delete()
		{
			//	Make sure command enable conditions holds
			if( !DeleteIsAvailable )
				return;

			//	Ask to design control delete the selected control or sections
			CDesignControl DesignControl = m_control as CDesignControl;
			if( DesignControl == null )
				System.Diagnostics.Debug.Assert(false);
			else
				DesignControl.Delete();
		}

		//	Insert a line object in the selected section (if available)
		public void InsertLine()
		{
			//	Ask to design control to InsertLine the selected section
            CDesignControl DesignControl = m_control as CDesignControl;
            if (DesignControl == null)
                System.Diagnostics.Debug.Assert(false);
            else
                DesignControl.NewLine();
		}

		//	Insert a label object in the selected section (if available)
		public void InsertLabel()
		{
			//	Ask to design control to InsertLabel the selected section
            CDesignControl DesignControl = m_control as CDesignControl;
            if (DesignControl == null)
                System.Diagnostics.Debug.Assert(false);
            else
                DesignControl.NewLabel();
		}

		//	Insert a data object in the selected section (if available)
		public void InsertData()
		{
			//	Ask to design control to InsertData the selected section
            CDesignControl DesignControl = m_control as CDesignControl;
            if (DesignControl == null)
                System.Diagnostics.Debug.Assert(false);
            else
                DesignControl.NewData();
		}

		//	Insert an aggregate object in the selected section (if available)
		public void InsertAggregate()
		{
			//	Ask to design control to InsertAggregate the selected section
            CDesignControl DesignControl = m_control as CDesignControl;
            if (DesignControl == null)
                System.Diagnostics.Debug.Assert(false);
            else
                DesignControl.NewAggregate();
		}

		//	Insert an algorithm object in the selected section (if available)
		public void InsertAlgorithm()
		{
			//	Ask to design control to InsertAlgorithm the selected section
            CDesignControl DesignControl = m_control as CDesignControl;
            if (DesignControl == null)
                System.Diagnostics.Debug.Assert(false);
            else
                DesignControl.NewAlgorithm();
		}

		//	Bring the selected control or controls to the front of the z-order (if available) 
		public void BringSelectedToFront()
		{
			//	Ask to design control bring the selected controls to the front of the z-order (if available) 
			CDesignControl DesignControl = m_control as CDesignControl;
			if( DesignControl == null )
				System.Diagnostics.Debug.Assert(false);
			else
				DesignControl.BringSelectedToFront();
		}

		//	Send the selected control or controls to the back of the z-order (if available) 
		public void SendSelectedToBack()
		{
			//	Ask to design control send the selected controls to the back of the z-order (if available) 
			CDesignControl DesignControl = m_control as CDesignControl;
			if( DesignControl == null )
				System.Diagnostics.Debug.Assert(false);
			else
				DesignControl.SendSelectedToBack();
		}

		//	Show the report properties (if available) 
		public void ShowReportProperties()
		{
			//	Since there is no report even when the Sql view is showing, 
			//	we are forced to make the command always available
			CDlgReport DlgReport = new CDlgReport( m_report );
			// The view is rebuilt only on OK, so that report changes show in the current view.
			if( DlgReport.ShowDialog( this ) == System.Windows.Forms.DialogResult.OK )
				RefreshView();
			DlgReport.Dispose();
		}

		//	Show the selected section properties (if available) 
		public void ShowSectionProperties()
		{
			//	Ask to design control send show the selected section properties
			CDesignControl DesignControl = m_control as CDesignControl;
			if( DesignControl == null )
				System.Diagnostics.Debug.Assert(false);
			else
				DesignControl.ShowSectionProperties();
		}

		//	Show the selected control properties (if available) 
		public void ShowControlProperties()
		{
			//	Ask to design control send show the selected control or section properties
			CDesignControl DesignControl = m_control as CDesignControl;
			if( DesignControl == null )
				System.Diagnostics.Debug.Assert(false);
			else
				DesignControl.ShowControlProperties();
		}

		#endregion

		/// <summary>
		/// Handle interesting key messages that come from our children
		/// </summary>
		internal void OnKeyDownFromChild( KeyEventArgs e )
		{
			//	F6 shows the C# algorithms editor
			if( e.KeyCode == Keys.F6 )
				ShowCSharpAlgorithms();

			//	F7 shows the VBasic algorithms editor
			if( e.KeyCode == Keys.F7 )
				ShowVBasicAlgorithms();
		}

		/// <summary>
		/// Show the C# algorithms editor
		/// </summary>
		public void ShowCSharpAlgorithms()
		{
			//	Show the C# algorithms editor
			using( CDlgAlgorithmsEdit Editor = new CDlgAlgorithmsEdit( m_report, this.m_report.CSharpAlgorithms ) )
			{
				if( Editor.ShowDialog() != System.Windows.Forms.DialogResult.OK )
					return;
			}

			//	Refresh the design view
			RefreshView();
		}

		/// <summary>
		/// Show the VBasic algorithms editor
		/// </summary>
		public void ShowVBasicAlgorithms()
		{
			//	Show the algorithms editor
			using( CDlgAlgorithmsEdit Editor = new CDlgAlgorithmsEdit( m_report, this.m_report.VBasicAlgorithms ) )
			{
				if( Editor.ShowDialog() != System.Windows.Forms.DialogResult.OK )
					return;
			}

			//	Refresh the design view
			RefreshView();
		}

		/// <summary>
		/// Current design view x zoom in percent
		/// </summary>
		[Browsable(false)]
		public int DesignViewZoomXPercent
		{
			get
			{
				//	If no design control, use what it should be
				CDesignControl DesignControl = m_control as CDesignControl;
				// With no design control, this returns the stored requested zoom. Otherwise it
				// returns the control's own scale, which can differ when FitToPage is set. The int
				// cast truncates, so a scale of 1.255 reports 125.
				if( DesignControl == null )
					return (int) ( DesignViewScaleX * 100.0f );

				//	Return actual current zoom x value set by the design control
				return (int) ( DesignControl.ScaleX * 100.0f );
			}
		}

		/// <summary>
		/// Current design view y zoom in percent
		/// </summary>
		[Browsable(false)]
		public int DesignViewZoomYPercent
		{
			get
			{
				//	If no design control, use what it should be
				CDesignControl DesignControl = m_control as CDesignControl;
				if( DesignControl == null )
					return (int) ( DesignViewScaleY * 100.0f );

				//	Return actual current zoom y value set by the design control
				return (int) ( DesignControl.ScaleY * 100.0f );
			}
		}

		//	Set the design view zoom, Range limited to 50 to 1000
		public void SetDesignViewZoom( bool FitToPage, int ZoomPercent )
		{
			SetDesignViewZoom( FitToPage, ZoomPercent, ZoomPercent );
		}

		//	Set the design view x, y zoom, Range limited to 50 to 1000
		public void SetDesignViewZoom( bool FitToPage, int ZoomPercentX, int ZoomPercentY )
		{
			//	Limit ranges
			if( ZoomPercentX < 50 )
				ZoomPercentX = 50;
			if( ZoomPercentX > 1000 )
				ZoomPercentX = 1000;
			if( ZoomPercentY < 50 )
				ZoomPercentY = 50;
			if( ZoomPercentY > 1000 )
				ZoomPercentY = 1000;

			//	Save the controls
			DesignViewFitToPage = FitToPage;
			// The values are kept as scale factors, so 150 percent is stored as 1.5. They are kept
			// even when no design control exists, so the next design view picks them up.
			DesignViewScaleX = ZoomPercentX / 100.0f;
			DesignViewScaleY = ZoomPercentY / 100.0f;

			//	Set the design control
			CDesignControl DesignControl = m_control as CDesignControl;
			// With no design view showing, only the stored values change. They are applied when
			// ViewState next builds a CDesignControl.
			if( DesignControl == null )
				return;
			DesignControl.FitToPage = DesignViewFitToPage;
			DesignControl.ScaleX = DesignViewScaleX;
			DesignControl.ScaleY = DesignViewScaleY;

			//  update the scroll limits to take account of the new zoom factors
			DesignControl.SetScrollLimits();
		}

		//	Are the bottom buttons visible
		[Browsable( true ), Category("Appearance"), 
		DefaultValue(true), 
		Description("Show View and Print buttons at the bottom of the control")]
		public bool ShowButtons
		{
			get
			{ 
				return m_bShowButtons; 
			}

			set
			{
				//	Change the visibility of the buttons
				m_bShowButtons = value;
				btnDesign.Visible = m_bShowButtons;
				btnSql.Visible = m_bShowButtons;
				btnPreview.Visible = m_bShowButtons;
				btnPrint.Visible = m_bShowButtons;
				btnPrintSettings.Visible = m_bShowButtons;

				//	Re-arrange our control
				if( m_report != null )
					RefreshView();
			}
		}

		//	Report control view states
		public enum EState
		{ 
			Null,			//	Nothing in the control
			Design,			//	Show the design view
			Sql,			//	Show the sql view
			Preview			//	Show the preview view
		}

		//	What is currently in the control?
		private EState		m_state = EState.Null;

		//	The current view control
		private Control		m_control = null;

		/// <summary>
		/// The state of the control (EState).  Setting it shows the active view (Design, Sql, Preview)
		/// </summary>
		[Browsable(false)]
		public EState ViewState
		{
			get { return m_state; }
			set
			{
				// The state is stored before the null-report check, so a state set with no report
				// takes effect at the next SetReport or RefreshView.
				m_state = value;

				// Don't do anything if no report
				if( m_report == null )
					return;

				//	Remove the current control, and dispose of it unless the Null state keeps it
				this.Controls.Remove( m_control );
				if( m_control != null && value != EState.Null )
					m_control.Dispose();

				//	Act depending on the new state
				switch( value )
				{
					//	No report
					case EState.Null:
						// The Null state keeps whatever control was in m_control. That control was
						// removed above, but the null check below adds it straight back.
						System.Diagnostics.Debug.Assert(false);
						break;

					//	Create a new design view (which reports to us when it changes)
					case EState.Design:
						// A fresh design control is built on every view change, so the stored zoom
						// fields are the only thing that carries zoom across a refresh.
						CDesignControl DesignControl = new CDesignControl( m_report );
						DesignControl.FitToPage = DesignViewFitToPage;
						DesignControl.ScaleX = DesignViewScaleX;
						DesignControl.ScaleY = DesignViewScaleY;
						m_control = DesignControl;
						break;

					//	Create a new sql view (which reports to us when it changes)
					case EState.Sql:
						m_control = new CSqlControl( m_report );
						break;

					//	Create a new preview view
					case EState.Preview:
						m_control = new CPreviewControl( m_report );
						break;
				}
			
				//	Add the new control
				if( m_control != null )
				{
					// The 8-pixel inset matches the 3D border drawn in OnPaint. When the buttons
					// show, 48 pixels are kept at the bottom for the button row at y=256. On a
					// 500x288 control that gives a view of 484x240.
					m_control.Location = new Point( 8, 8 );
					m_control.Size = new Size( this.Width - 16,
						this.Height - ( m_bShowButtons ? 48 : 16 ) );
					m_control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
					this.Controls.Add( m_control );
					m_control.Focus();
				}
				this.Invalidate( true );

				//	Fire a view changed message
				if( ViewChangedDelegate != null )
					ViewChangedDelegate(this, new ViewChangedEventArgs( m_state ) );

				//	Raise a selection changed event (it may have)
				if( SelectionChangedDelegate != null )
					SelectionChangedDelegate( this, EventArgs.Empty );
			}
		}

		//	Refresh the view
		public void RefreshView()
		{
			// Assigning the current state again rebuilds the view control from the report. This is
			// how edits, zoom and button visibility get applied.
			ViewState = m_state;
		}

		//	Event fird whenever the view changes
		[Description("Occurs when the view state is set")]
		public event ViewChangedEventHandler ViewChanged
		{
			// Synchronized locks the instance while the delegate is combined, so concurrent
			// subscribes don't lose a handler.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { ViewChangedDelegate += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { ViewChangedDelegate -= value; }
		}

		/// <summary>
		/// Event fird whenever the control's selection changes in design view
		/// </summary>
		[Description("Occurs when the control selection changes in design view")]
		public event EventHandler SelectionChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { SelectionChangedDelegate += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { SelectionChangedDelegate -= value; }
		}

		//	This child controls calls us to raise a selection changed event
		internal void RaiseSelectionChanged()
		{
			if( SelectionChangedDelegate != null )
				SelectionChangedDelegate( this, EventArgs.Empty );
		}

		/// <summary>
		/// Help file to use
		/// </summary>
		/// <value>The help file (*.chm) to use</value>
		[Category("Help"), DefaultValue("NorvavanReporter.chm"), Description("The help file (*.chm) to use"), Browsable(false)]
		public string HelpNamespace
		{
			get
			{
				//	Return our setting
				return Global.gHelpNamespace;
			}
			set
			{
				//	Setting new value in Global save the current value for future use
				Global.gHelpNamespace = value;
			}
		}

		/// <summary>
		/// Help navigator to use
		/// </summary>
		/// <value>The HelpNavigator setting to use</value>
		[Category("Help"), DefaultValue(System.Windows.Forms.HelpNavigator.KeywordIndex), Description("The HelpNavigator setting to use"), Browsable(false)]
		public HelpNavigator HelpNavigator
		{
			get
			{
				//	Accessing Global will save the current value for future use
				return Global.gHelpNavigator;
			}
			set
			{
				//	Setting new value in Global save the current value for future use
				Global.gHelpNavigator = value;
			}
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize( e );
			// Invalidate forces a repaint so the 3D border is redrawn at the new size.
			this.Invalidate();
		}
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			base.OnPaint( pe );
			System.Windows.Forms.ControlPaint.DrawBorder3D( pe.Graphics, 0, 0, this.Width, this.Height );
		}

		private void btnDesign_Click(object sender, System.EventArgs e) { ViewState = EState.Design; }
		private void btnSql_Click(object sender, System.EventArgs e) { ViewState = EState.Sql; }
		private void btnPreview_Click(object sender, System.EventArgs e) { ViewState = EState.Preview; }
		private void btnPrint_Click(object sender, System.EventArgs e) { Print(); }
		private void btnPrintSettings_Click(object sender, System.EventArgs e) { ShowPageSettings(); }

		//	Bring up print dialog and print the report
		public void Print()
		{
			//	Don't do anything if no report (the buttons show before one is set)
			if( m_report == null )
				return;

			//	Save the current printer setting so it can be restored after printing
			PrinterSettings PrevSetting = (PrinterSettings)m_report.PageSettings.PrinterSettings.Clone();

			//	Show the print dialog (modal)
			PrintDialog PrintDlg = new PrintDialog();
			// The report's settings object is given to the dialog itself, so the user's choices in
			// the dialog change the report settings directly.
			PrintDlg.PrinterSettings = m_report.PageSettings.PrinterSettings;
			PrintDlg.PrinterSettings.PrintRange = PrintRange.AllPages;
            // Page limits are set only when the report has pages. With zero pages, AllowSomePages
            // stays off and only the whole range can be chosen. Five pages gives a range of 1 to
            // 5.
            if (m_report.PageCount > 0)
            {
                PrintDlg.AllowSomePages = true;
                PrintDlg.PrinterSettings.MinimumPage = 1;
                PrintDlg.PrinterSettings.MaximumPage = m_report.PageCount;
                PrintDlg.PrinterSettings.FromPage = 1;
                PrintDlg.PrinterSettings.ToPage = m_report.PageCount;
            }
  
            // On cancel, the original printer setting is restored as after a print.
            if (PrintDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                m_report.PageSettings.PrinterSettings = PrevSetting;
                return;
            }

            // do the actual print
            CPrintDocument pd = new CPrintDocument( m_report );
			pd.Print();

			//	Restore the original printer setting of the report settings
			m_report.PageSettings.PrinterSettings = PrevSetting;
		}

		//	Bring up settings dialog and possibly print the report
		public void ShowPageSettings()
		{
			//	Don't do anything if no report (the buttons show before one is set)
			if( m_report == null )
				return;

			//	Save the current print margin settings in case the user cancels the dialog
			Margins PrevMargins = (Margins)m_report.PageSettings.Margins.Clone();

			//	Show the page setup dialog
			PageSetupDialog PageDlg = new PageSetupDialog();
			PageDlg.PageSettings = m_report.PageSettings;
			PageDlg.PrinterSettings = m_report.PageSettings.PrinterSettings;
			//	Margins are held in hundredths of an inch; in a metric region the dialog shows them in
			//	millimetres and converts them both ways (Mono's dialog always does).
			PageDlg.EnableMetric = true;

			//	If user cancelled, restore the original margins
			if( PageDlg.ShowDialog( this ) != System.Windows.Forms.DialogResult.OK )
			{
				m_report.PageSettings.Margins = PrevMargins;
			}

			//	Otherwise adjust to the new page settings
			else
			{
				//	Setting the width will fill in default margins if none were specified
				m_report.SetWidth();

				//	Refresh zoom if appropriate to the new paper size
				RefreshView();
			}
		}

	}

	/// <summary>
	/// Event data for the ViewChanged event.
	/// </summary>
	public class ViewChangedEventArgs : EventArgs
	{
		//	View State
		public CReportControl.EState ViewState;					

		public ViewChangedEventArgs( CReportControl.EState ViewState )
		{
			this.ViewState = ViewState;
		}
	}
}
