/*
 * Main window of a report designer that routes every menu and toolbar command to one private On…
 * method, which then drives the embedded CReportControl or the shared Global.Report. The open
 * report has two copies: Global.Report, which is edited, and SavedReport, a snapshot taken after
 * each new, load or save. CheckSavedReport compares the two to decide whether to ask about unsaved
 * changes. The form also keeps the design-view zoom in three fields that mirror registry settings
 * and the checked zoom menu item. The constructor wires the control and loads settings, and a
 * one-shot timer then opens a report named on the command line or starts a new one.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;

using Common;
using LanneZo;

namespace NorvavanReporter
{
	public class FormMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Created in the constructor rather than InitializeComponent, so the designer never lays
		/// it out; its events are hooked up by hand there.
		/// </summary>
		private CReportControl ReportControl = null;
		
		private System.Windows.Forms.ToolBar ToolBar;
		private System.Windows.Forms.MainMenu MainMenu;
		
		private MenuItem MenuItemFile;
		private MenuItem MenuItemFileNew;
		private MenuItem MenuItemFileOpen;
		private MenuItem MenuItemFileClose;
		/// <summary>
		/// menuItem1 to menuItem7 have Text "-" and serve only as separators, so they have no
		/// handlers.
		/// </summary>
		private MenuItem menuItem5;
		private MenuItem MenuItemFileSave;
		private MenuItem MenuItemFileSaveAs;
		private System.Windows.Forms.ImageList ToolBarImageList;
		private System.Windows.Forms.ToolBarButton ToolBarButtonFileNew;
		private System.Windows.Forms.ToolBarButton ToolBarButtonFileOpen;
		private System.Windows.Forms.ToolBarButton ToolBarButtonFileSave;
		private System.Windows.Forms.ToolBarButton ToolBarButtonSeparator1;
		private System.Windows.Forms.ToolBarButton ToolBarButtonEditCut;
		private System.Windows.Forms.ToolBarButton ToolBarButtonEditCopy;
		private System.Windows.Forms.ToolBarButton ToolBarButtonEditPaste;
		private System.Windows.Forms.ToolBarButton ToolBarButtonEditDelete;
		private System.Windows.Forms.ToolBarButton ToolBarButtonSeparator2;
		private MenuItem MenuItemEditCut;
		private MenuItem MenuItemEditCopy;
		private MenuItem MenuItemEditPaste;
		private MenuItem MenuItemEditDelete;
		private MenuItem menuItem2;
		private MenuItem MenuItemEdit;
		private MenuItem MenuItemDatabaseConnection;
		private MenuItem MenuItemDatabaseInterrogate;
		private StatusBar StatusBar;
		private System.Windows.Forms.ToolBarButton ToolBarButtonDatabaseConnection;
		private System.Windows.Forms.ToolBarButton ToolBarButtonDatabaseInterrogate;
		private System.Windows.Forms.ToolBarButton ToolBarButtonSeparator3;
		private System.Windows.Forms.ToolBarButton ToolBarButtonViewDesign;
		private System.Windows.Forms.ToolBarButton ToolBarButtonViewSQL;
		private System.Windows.Forms.ToolBarButton ToolBarButtonViewPreview;
		private System.Windows.Forms.ToolBarButton ToolBarButtonSeparator4;
		private MenuItem MenuItemViewDesign;
		private MenuItem MenuItemViewSQL;
		private MenuItem MenuItemViewPreview;
		private System.Windows.Forms.ToolBarButton ToolBarButtonFilePrint;
		private System.Windows.Forms.ToolBarButton ToolBarButtonSeparator5;
		private MenuItem menuItem4;
		private MenuItem MenuItemFilePageSetup;
		private MenuItem MenuItemFilePrint;
		private System.Windows.Forms.ToolBarButton ToolBarButtonFilePageSetup;
		private MenuItem MenuItemDatabase;
		private MenuItem MenuItemView;
		private MenuItem menuItem1;
		private MenuItem MenuItemViewCSharpAlgorithms;
		private MenuItem MenuItemViewVBasicAlgorithms;
		private System.Windows.Forms.ToolBarButton ToolBarButtonViewCSharpAlgorithms;
		private System.Windows.Forms.ToolBarButton ToolBarButtonViewVBasicAlgorithms;
		private MenuItem menuItem3;
		private MenuItem MenuItemFileExit;
		private MenuItem MenuItemHelp;
		private MenuItem MenuItemHelpContents;
		private MenuItem MenuItemHelpAbout;
		private MenuItem MenuItemInsert;
		private MenuItem MenuItemInsertLine;
		private MenuItem MenuItemInsertLabel;
		private MenuItem MenuItemInsertData;
		private MenuItem MenuItemInsertAggregate;
		private MenuItem MenuItemInsertAlgorithm;
		private System.Windows.Forms.ToolBarButton ToolBarButtonInsertLine;
		private System.Windows.Forms.ToolBarButton ToolBarButtonSeparator6;
		private System.Windows.Forms.ToolBarButton ToolBarButtonInsertLabel;
		private System.Windows.Forms.ToolBarButton ToolBarButtonInsertData;
		private System.Windows.Forms.ToolBarButton ToolBarButtonInsertAggregate;
		private System.Windows.Forms.ToolBarButton ToolBarButtonInsertAlgorithm;
		private MenuItem MenuItemFormat;
		private MenuItem MenuItemFormatBringToFront;
		private MenuItem MenuItemFormatSendToBack;
		private System.Windows.Forms.ToolBarButton ToolBarButtonSeparator7;
		private System.Windows.Forms.ToolBarButton ToolBarButtonFormatBringToFront;
		private System.Windows.Forms.ToolBarButton ToolBarButtonFormatSendToBack;
		private System.Windows.Forms.ToolBarButton ToolBarButtonSeparator8;
		private System.Windows.Forms.ToolBarButton ToolBarButtonHelpAbout;
		private MenuItem MenuItemProperties;
		private MenuItem MenuItemPropertiesReport;
		private MenuItem MenuItemPropertiesSection;
		private MenuItem MenuItemPropertiesControl;
		private System.Windows.Forms.ToolBarButton ToolBarButtonSeparator9;
		private System.Windows.Forms.ToolBarButton ToolBarButtonPropertiesReport;
		private System.Windows.Forms.ToolBarButton ToolBarButtonPropertiesSection;
		private System.Windows.Forms.ToolBarButton ToolBarButtonPropertiesControl;
		private MenuItem MenuItemHelpCheckVersion;
		private MenuItem MenuItemOptions;
		private MenuItem MenuItemOptionsCheckVersion;
		private MenuItem MenuItemOptionsDefaultConnection;
		private System.Windows.Forms.Timer Timer;
		private MenuItem menuItem6;
		private MenuItem MenuItemViewRefresh;
		private System.Windows.Forms.ToolBarButton ToolBarButtonViewRefresh;
		private MenuItem menuItem7;
		private MenuItem MenuItemViewZoom75;
		private MenuItem MenuItemViewZoom100;
		private MenuItem MenuItemViewZoom200;
		private MenuItem MenuItemViewZoomSet;
		private MenuItem MenuItemViewZoomFitToPage;
		private System.Windows.Forms.ToolBarButton ToolBarButtonViewFitToPage;
		
		/// <summary>
		/// Path of the report on disk; empty means the report has never been saved, which sends
		/// Save to Save As and drops the file name from the title.
		/// </summary>
		private string ReportFileName = "";
		private Common.RecentFileList RecentFileList = null;
		/// <summary>
		/// Snapshot of Global.Report taken when it was created, loaded or last saved.
		/// CheckSavedReport treats the report as changed when Global.Report no longer ValueEquals
		/// this copy.
		/// </summary>
		private LanneZo.Report.CReport SavedReport = null;
		
		/// <summary>
		/// The three zoom fields mirror registry values and are always written back together with
		/// them. FitToPage takes precedence, then Default false for a custom percent, then one of
		/// the preset percents.
		/// </summary>
		private bool DesignViewZoomFitToPage = false;
		private bool DesignViewZoomDefault = true;
		private int DesignViewZoomPercent = 100;

		private System.ComponentModel.IContainer components;
		private MenuItem MenuItemDatabaseGuess;
		
		public FormMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			//
			// report control
			//
			ReportControl = new CReportControl();
			// The control sits at (8, 32), just below the 28-pixel-high toolbar, and its four
			// anchors make it stretch with the form.
			ReportControl.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			ReportControl.Location = new System.Drawing.Point(8, 32);
			ReportControl.Name = "ReportControl";
			ReportControl.ShowButtons = false;
			ReportControl.Size = new System.Drawing.Size(776, 496);
			ReportControl.TabIndex = 0;
			
			// Both handlers keep menu items and toolbar buttons enabled to match what the control
			// currently allows.
			this.ReportControl.SelectionChanged += new System.EventHandler(this.ReportControl_SelectionChanged);
			this.ReportControl.ViewChanged += new LanneZo.ViewChangedEventHandler(this.ReportControl_ViewChanged);
			
			// Added after InitializeComponent, so it joins the toolbar and status bar that the
			// designer code already added.
			this.Controls.Add(this.ReportControl);

			//
			// license
			//
            LanneZo.CLicense.Set("NorvavanReporter", "LICENSE-KEY-PLACEHOLDER");
			
			//
			// help
			//
			ReportControl.HelpNamespace  = Global.HelpNamespace;
			// The control uses the same help file as the Help menu's Contents command.
			ReportControl.HelpNavigator = Global.HelpNavigator;
			
			//
			// register settings
			//
			ReportControl.ViewState = CReportControl.EState.Design;
			
			// Later Settings.Get and Settings.Set calls without a path read and write under this
			// key, so it must be set before the settings below are loaded.
			Settings.DefaultRegistrySettingsPath = Global.RegistrySettingsPath;
			
			RecentFileList = new RecentFileList();
			RecentFileList.RegistryKey = Global.RegistryRecentFilesPath;
			RecentFileList.FileMenu = MenuItemFile;
			// The File menu has items at indexes 0 to 10, with Exit at 10; the recent-file list
			// places its entries by this position.
			RecentFileList.FileMenuPosition = 10;
			// A click on a recent entry goes through OnRecentFileClick, which checks for unsaved
			// changes before loading.
			RecentFileList.OnMenuClick +=new RecentFileList.MenuClickEventHandler(OnRecentFileClick);
			
			//
			// load settings
			//
			MenuItemOptionsCheckVersion.Checked = Settings.Get(Global.CheckVersionOnStartValueName, Global.DefaultCheckVersionOnStart);
			
			// Zoom state is restored in two steps: first the checked menu item through
			// SetCheckZoomDesignView, then the control's actual zoom.
			this.DesignViewZoomFitToPage = Settings.Get(Global.DesignViewZoomFitToPageValueName, Global.DefaultDesignViewZoomFitToPage);
			this.DesignViewZoomDefault = Settings.Get(Global.DesignViewZoomDefaultValueName, Global.DefaultDesignViewZoomDefault);
			this.DesignViewZoomPercent = Settings.Get(Global.DesignViewZoomPercentValueName, Global.DefaultDesignViewZoomPercent);
			this.SetCheckZoomDesignView();
			ReportControl.SetDesignViewZoom(this.DesignViewZoomFitToPage, this.DesignViewZoomPercent);
			
			//
			// start timer
			//
			Timer.Enabled= true;
		}
		
		/// <summary>
		/// The timer is enabled at the end of the constructor, so this runs once the form's message
		/// loop is going. The first report is therefore created or loaded with the window already
		/// shown.
		/// </summary>
		private void Timer_Tick(object sender, System.EventArgs e)
		{
			// Disabled at once so the tick handler runs only once.
			Timer.Enabled = false;
			
			//
			// get command line parameters
			//
			string[] Args = Environment.GetCommandLineArgs();
			// Element 0 of GetCommandLineArgs is the program itself, so exactly one user argument
			// gives a length of 2, for example "NorvavanReporter.exe Sales.NorvavanReport". With
			// no arguments, or more than one, a new report is started.
			if (Args.Length != 2)
			{
				//
				// no command line parameters
				//
				this.OnFileNew();
				return;	
			}
			
			//
			// open file; a file that fails to load starts a new report instead
			//
			if (!this.LoadFromFile(Args[1])) this.OnFileNew();
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components such as the image list and timer are released only on an explicit
			// dispose, not from the finalizer.
			if( disposing )
			{
				if ( components != null )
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormMain));
			this.MainMenu = new System.Windows.Forms.MainMenu();
			this.MenuItemFile = new System.Windows.Forms.MenuItem();
			this.MenuItemFileNew = new System.Windows.Forms.MenuItem();
			this.MenuItemFileOpen = new System.Windows.Forms.MenuItem();
			this.MenuItemFileClose = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.MenuItemFileSave = new System.Windows.Forms.MenuItem();
			this.MenuItemFileSaveAs = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.MenuItemFilePageSetup = new System.Windows.Forms.MenuItem();
			this.MenuItemFilePrint = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.MenuItemFileExit = new System.Windows.Forms.MenuItem();
			this.MenuItemEdit = new System.Windows.Forms.MenuItem();
			this.MenuItemEditCut = new System.Windows.Forms.MenuItem();
			this.MenuItemEditCopy = new System.Windows.Forms.MenuItem();
			this.MenuItemEditPaste = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.MenuItemEditDelete = new System.Windows.Forms.MenuItem();
			this.MenuItemDatabase = new System.Windows.Forms.MenuItem();
			this.MenuItemDatabaseConnection = new System.Windows.Forms.MenuItem();
			this.MenuItemDatabaseInterrogate = new System.Windows.Forms.MenuItem();
			this.MenuItemView = new System.Windows.Forms.MenuItem();
			this.MenuItemViewDesign = new System.Windows.Forms.MenuItem();
			this.MenuItemViewSQL = new System.Windows.Forms.MenuItem();
			this.MenuItemViewPreview = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.MenuItemViewRefresh = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.MenuItemViewCSharpAlgorithms = new System.Windows.Forms.MenuItem();
			this.MenuItemViewVBasicAlgorithms = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.MenuItemViewZoom200 = new System.Windows.Forms.MenuItem();
			this.MenuItemViewZoom100 = new System.Windows.Forms.MenuItem();
			this.MenuItemViewZoom75 = new System.Windows.Forms.MenuItem();
			this.MenuItemViewZoomSet = new System.Windows.Forms.MenuItem();
			this.MenuItemViewZoomFitToPage = new System.Windows.Forms.MenuItem();
			this.MenuItemInsert = new System.Windows.Forms.MenuItem();
			this.MenuItemInsertLine = new System.Windows.Forms.MenuItem();
			this.MenuItemInsertLabel = new System.Windows.Forms.MenuItem();
			this.MenuItemInsertData = new System.Windows.Forms.MenuItem();
			this.MenuItemInsertAggregate = new System.Windows.Forms.MenuItem();
			this.MenuItemInsertAlgorithm = new System.Windows.Forms.MenuItem();
			this.MenuItemFormat = new System.Windows.Forms.MenuItem();
			this.MenuItemFormatBringToFront = new System.Windows.Forms.MenuItem();
			this.MenuItemFormatSendToBack = new System.Windows.Forms.MenuItem();
			this.MenuItemProperties = new System.Windows.Forms.MenuItem();
			this.MenuItemPropertiesReport = new System.Windows.Forms.MenuItem();
			this.MenuItemPropertiesSection = new System.Windows.Forms.MenuItem();
			this.MenuItemPropertiesControl = new System.Windows.Forms.MenuItem();
			this.MenuItemOptions = new System.Windows.Forms.MenuItem();
			this.MenuItemOptionsCheckVersion = new System.Windows.Forms.MenuItem();
			this.MenuItemOptionsDefaultConnection = new System.Windows.Forms.MenuItem();
			this.MenuItemHelp = new System.Windows.Forms.MenuItem();
			this.MenuItemHelpCheckVersion = new System.Windows.Forms.MenuItem();
			this.MenuItemHelpContents = new System.Windows.Forms.MenuItem();
			this.MenuItemHelpAbout = new System.Windows.Forms.MenuItem();
			this.ToolBar = new System.Windows.Forms.ToolBar();
			this.ToolBarButtonFileNew = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonFileOpen = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonFileSave = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonSeparator1 = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonFilePageSetup = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonFilePrint = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonSeparator2 = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonEditCut = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonEditCopy = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonEditPaste = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonEditDelete = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonSeparator3 = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonDatabaseConnection = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonDatabaseInterrogate = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonSeparator4 = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonViewFitToPage = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonViewDesign = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonViewSQL = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonViewPreview = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonViewRefresh = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonSeparator5 = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonInsertLine = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonInsertLabel = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonInsertData = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonInsertAggregate = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonInsertAlgorithm = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonSeparator6 = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonFormatBringToFront = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonFormatSendToBack = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonSeparator7 = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonPropertiesReport = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonPropertiesSection = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonPropertiesControl = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonSeparator8 = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonViewCSharpAlgorithms = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonViewVBasicAlgorithms = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonSeparator9 = new System.Windows.Forms.ToolBarButton();
			this.ToolBarButtonHelpAbout = new System.Windows.Forms.ToolBarButton();
			this.ToolBarImageList = new System.Windows.Forms.ImageList(this.components);
			this.StatusBar = new System.Windows.Forms.StatusBar();
			this.Timer = new System.Windows.Forms.Timer(this.components);
			this.MenuItemDatabaseGuess = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// MainMenu
			// 
			this.MainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.MenuItemFile,
																					 this.MenuItemEdit,
																					 this.MenuItemDatabase,
																					 this.MenuItemView,
																					 this.MenuItemInsert,
																					 this.MenuItemFormat,
																					 this.MenuItemProperties,
																					 this.MenuItemOptions,
																					 this.MenuItemHelp});
			// 
			// MenuItemFile
			// 
			this.MenuItemFile.Index = 0;
			this.MenuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.MenuItemFileNew,
																						 this.MenuItemFileOpen,
																						 this.MenuItemFileClose,
																						 this.menuItem5,
																						 this.MenuItemFileSave,
																						 this.MenuItemFileSaveAs,
																						 this.menuItem4,
																						 this.MenuItemFilePageSetup,
																						 this.MenuItemFilePrint,
																						 this.menuItem3,
																						 this.MenuItemFileExit});
			this.MenuItemFile.Text = "&File";
			this.MenuItemFile.Popup += new System.EventHandler(this.MenuItemFile_Popup);
			// 
			// MenuItemFileNew
			// 
			this.MenuItemFileNew.Index = 0;
			this.MenuItemFileNew.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.MenuItemFileNew.Text = "&New";
			this.MenuItemFileNew.Click += new System.EventHandler(this.MenuItemFileNew_Click);
			// 
			// MenuItemFileOpen
			// 
			this.MenuItemFileOpen.Index = 1;
			this.MenuItemFileOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.MenuItemFileOpen.Text = "&Open...";
			this.MenuItemFileOpen.Click += new System.EventHandler(this.MenuItemFileOpen_Click);
			// 
			// MenuItemFileClose
			// 
			this.MenuItemFileClose.Index = 2;
			this.MenuItemFileClose.Text = "&Close";
			this.MenuItemFileClose.Click += new System.EventHandler(this.MenuItemFileClose_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 3;
			this.menuItem5.Text = "-";
			// 
			// MenuItemFileSave
			// 
			this.MenuItemFileSave.Index = 4;
			this.MenuItemFileSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.MenuItemFileSave.Text = "&Save";
			this.MenuItemFileSave.Click += new System.EventHandler(this.MenuItemFileSave_Click);
			// 
			// MenuItemFileSaveAs
			// 
			this.MenuItemFileSaveAs.Index = 5;
			this.MenuItemFileSaveAs.Text = "Save &As...";
			this.MenuItemFileSaveAs.Click += new System.EventHandler(this.MenuItemFileSaveAs_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 6;
			this.menuItem4.Text = "-";
			// 
			// MenuItemFilePageSetup
			// 
			this.MenuItemFilePageSetup.Index = 7;
			this.MenuItemFilePageSetup.Text = "Page Set&up...";
			this.MenuItemFilePageSetup.Click += new System.EventHandler(this.MenuItemFilePageSetup_Click);
			// 
			// MenuItemFilePrint
			// 
			this.MenuItemFilePrint.Index = 8;
			this.MenuItemFilePrint.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
			this.MenuItemFilePrint.Text = "&Print...";
			this.MenuItemFilePrint.Click += new System.EventHandler(this.MenuItemFilePrint_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 9;
			this.menuItem3.Text = "-";
			// 
			// MenuItemFileExit
			// 
			this.MenuItemFileExit.Index = 10;
			this.MenuItemFileExit.Text = "E&xit";
			this.MenuItemFileExit.Click += new System.EventHandler(this.MenuItemFileExit_Click);
			// 
			// MenuItemEdit
			// 
			this.MenuItemEdit.Index = 1;
			this.MenuItemEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.MenuItemEditCut,
																						 this.MenuItemEditCopy,
																						 this.MenuItemEditPaste,
																						 this.menuItem2,
																						 this.MenuItemEditDelete});
			this.MenuItemEdit.Text = "&Edit";
			// 
			// MenuItemEditCut
			// 
			this.MenuItemEditCut.Index = 0;
			this.MenuItemEditCut.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.MenuItemEditCut.Text = "Cu&t";
			this.MenuItemEditCut.Click += new System.EventHandler(this.MenuItemEditCut_Click);
			// 
			// MenuItemEditCopy
			// 
			this.MenuItemEditCopy.Index = 1;
			this.MenuItemEditCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.MenuItemEditCopy.Text = "&Copy";
			this.MenuItemEditCopy.Click += new System.EventHandler(this.MenuItemEditCopy_Click);
			// 
			// MenuItemEditPaste
			// 
			this.MenuItemEditPaste.Index = 2;
			this.MenuItemEditPaste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.MenuItemEditPaste.Text = "&Paste";
			this.MenuItemEditPaste.Click += new System.EventHandler(this.MenuItemEditPaste_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 3;
			this.menuItem2.Text = "-";
			// 
			// MenuItemEditDelete
			// 
			this.MenuItemEditDelete.Index = 4;
			this.MenuItemEditDelete.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.MenuItemEditDelete.Text = "&Delete";
			this.MenuItemEditDelete.Click += new System.EventHandler(this.MenuItemEditDelete_Click);
			// 
			// MenuItemDatabase
			// 
			this.MenuItemDatabase.Index = 2;
			this.MenuItemDatabase.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.MenuItemDatabaseConnection,
																							 this.MenuItemDatabaseInterrogate,
																							 this.MenuItemDatabaseGuess});
			this.MenuItemDatabase.Text = "&Database";
			// 
			// MenuItemDatabaseConnection
			// 
			this.MenuItemDatabaseConnection.Index = 0;
			this.MenuItemDatabaseConnection.Text = "&Connection...";
			this.MenuItemDatabaseConnection.Click += new System.EventHandler(this.MenuItemDatabaseConnection_Click);
			// 
			// MenuItemDatabaseInterrogate
			// 
			this.MenuItemDatabaseInterrogate.Index = 1;
			this.MenuItemDatabaseInterrogate.Text = "&Interrogate";
			this.MenuItemDatabaseInterrogate.Click += new System.EventHandler(this.MenuItemDatabaseInterrogate_Click);
			// 
			// MenuItemView
			// 
			this.MenuItemView.Index = 3;
			this.MenuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.MenuItemViewDesign,
																						 this.MenuItemViewSQL,
																						 this.MenuItemViewPreview,
																						 this.menuItem1,
																						 this.MenuItemViewRefresh,
																						 this.menuItem6,
																						 this.MenuItemViewCSharpAlgorithms,
																						 this.MenuItemViewVBasicAlgorithms,
																						 this.menuItem7,
																						 this.MenuItemViewZoom200,
																						 this.MenuItemViewZoom100,
																						 this.MenuItemViewZoom75,
																						 this.MenuItemViewZoomSet,
																						 this.MenuItemViewZoomFitToPage});
			this.MenuItemView.Text = "&View";
			// 
			// MenuItemViewDesign
			// 
			this.MenuItemViewDesign.Index = 0;
			this.MenuItemViewDesign.Shortcut = System.Windows.Forms.Shortcut.F2;
			this.MenuItemViewDesign.Text = "&Design";
			this.MenuItemViewDesign.Click += new System.EventHandler(this.MenuItemViewDesign_Click);
			// 
			// MenuItemViewSQL
			// 
			this.MenuItemViewSQL.Index = 1;
			this.MenuItemViewSQL.Shortcut = System.Windows.Forms.Shortcut.F3;
			this.MenuItemViewSQL.Text = "&SQL";
			this.MenuItemViewSQL.Click += new System.EventHandler(this.MenuItemViewSQL_Click);
			// 
			// MenuItemViewPreview
			// 
			this.MenuItemViewPreview.Index = 2;
			this.MenuItemViewPreview.Shortcut = System.Windows.Forms.Shortcut.F4;
			this.MenuItemViewPreview.Text = "&Preview";
			this.MenuItemViewPreview.Click += new System.EventHandler(this.MenuItemViewPreview_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 3;
			this.menuItem1.Text = "-";
			// 
			// MenuItemViewRefresh
			// 
			this.MenuItemViewRefresh.Index = 4;
			this.MenuItemViewRefresh.Shortcut = System.Windows.Forms.Shortcut.F5;
			this.MenuItemViewRefresh.Text = "&Refresh";
			this.MenuItemViewRefresh.Click += new System.EventHandler(this.MenuItemViewRefresh_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 5;
			this.menuItem6.Text = "-";
			// 
			// MenuItemViewCSharpAlgorithms
			// 
			this.MenuItemViewCSharpAlgorithms.Index = 6;
			this.MenuItemViewCSharpAlgorithms.Shortcut = System.Windows.Forms.Shortcut.F6;
			this.MenuItemViewCSharpAlgorithms.Text = "&CSharp Algorithms";
			this.MenuItemViewCSharpAlgorithms.Click += new System.EventHandler(this.MenuItemViewCSharpAlgorithms_Click);
			// 
			// MenuItemViewVBasicAlgorithms
			// 
			this.MenuItemViewVBasicAlgorithms.Index = 7;
			this.MenuItemViewVBasicAlgorithms.Shortcut = System.Windows.Forms.Shortcut.F7;
			this.MenuItemViewVBasicAlgorithms.Text = "&VBasic Algorithms";
			this.MenuItemViewVBasicAlgorithms.Click += new System.EventHandler(this.MenuItemViewVBasicAlgorithms_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 8;
			this.menuItem7.Text = "-";
			// 
			// MenuItemViewZoom200
			// 
			this.MenuItemViewZoom200.Index = 9;
			this.MenuItemViewZoom200.Text = "&200%";
			this.MenuItemViewZoom200.Click += new System.EventHandler(this.MenuItemViewZoom200_Click);
			// 
			// MenuItemViewZoom100
			// 
			this.MenuItemViewZoom100.Index = 10;
			this.MenuItemViewZoom100.Text = "&100%";
			this.MenuItemViewZoom100.Click += new System.EventHandler(this.MenuItemViewZoom100_Click);
			// 
			// MenuItemViewZoom75
			// 
			this.MenuItemViewZoom75.Index = 11;
			this.MenuItemViewZoom75.Text = "&75%";
			this.MenuItemViewZoom75.Click += new System.EventHandler(this.MenuItemViewZoom75_Click);
			// 
			// MenuItemViewZoomSet
			// 
			this.MenuItemViewZoomSet.Index = 12;
			this.MenuItemViewZoomSet.Text = "Set &Zoom...";
			this.MenuItemViewZoomSet.Click += new System.EventHandler(this.MenuItemViewZoomSet_Click);
			// 
			// MenuItemViewZoomFitToPage
			// 
			this.MenuItemViewZoomFitToPage.Index = 13;
			this.MenuItemViewZoomFitToPage.Text = "&Fit To Page";
			this.MenuItemViewZoomFitToPage.Click += new System.EventHandler(this.MenuItemViewZoomFitToPage_Click);
			// 
			// MenuItemInsert
			// 
			this.MenuItemInsert.Index = 4;
			this.MenuItemInsert.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.MenuItemInsertLine,
																						   this.MenuItemInsertLabel,
																						   this.MenuItemInsertData,
																						   this.MenuItemInsertAggregate,
																						   this.MenuItemInsertAlgorithm});
			this.MenuItemInsert.Text = "&Insert";
			// 
			// MenuItemInsertLine
			// 
			this.MenuItemInsertLine.Index = 0;
			this.MenuItemInsertLine.Text = "Li&ne";
			this.MenuItemInsertLine.Click += new System.EventHandler(this.MenuItemInsertLine_Click);
			// 
			// MenuItemInsertLabel
			// 
			this.MenuItemInsertLabel.Index = 1;
			this.MenuItemInsertLabel.Text = "&Label";
			this.MenuItemInsertLabel.Click += new System.EventHandler(this.MenuItemInsertLabel_Click);
			// 
			// MenuItemInsertData
			// 
			this.MenuItemInsertData.Index = 2;
			this.MenuItemInsertData.Text = "&Data";
			this.MenuItemInsertData.Click += new System.EventHandler(this.MenuItemInsertData_Click);
			// 
			// MenuItemInsertAggregate
			// 
			this.MenuItemInsertAggregate.Index = 3;
			this.MenuItemInsertAggregate.Text = "&Aggregate";
			this.MenuItemInsertAggregate.Click += new System.EventHandler(this.MenuItemInsertAggregate_Click);
			// 
			// MenuItemInsertAlgorithm
			// 
			this.MenuItemInsertAlgorithm.Index = 4;
			this.MenuItemInsertAlgorithm.Text = "Algorith&m";
			this.MenuItemInsertAlgorithm.Click += new System.EventHandler(this.MenuItemInsertAlgorithm_Click);
			// 
			// MenuItemFormat
			// 
			this.MenuItemFormat.Index = 5;
			this.MenuItemFormat.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.MenuItemFormatBringToFront,
																						   this.MenuItemFormatSendToBack});
			this.MenuItemFormat.Text = "&Format";
			// 
			// MenuItemFormatBringToFront
			// 
			this.MenuItemFormatBringToFront.Index = 0;
			this.MenuItemFormatBringToFront.Text = "Bring to &Front";
			this.MenuItemFormatBringToFront.Click += new System.EventHandler(this.MenuItemFormatBringToFront_Click);
			// 
			// MenuItemFormatSendToBack
			// 
			this.MenuItemFormatSendToBack.Index = 1;
			this.MenuItemFormatSendToBack.Text = "Send to &Back";
			this.MenuItemFormatSendToBack.Click += new System.EventHandler(this.MenuItemFormatSendToBack_Click);
			// 
			// MenuItemProperties
			// 
			this.MenuItemProperties.Index = 6;
			this.MenuItemProperties.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							   this.MenuItemPropertiesReport,
																							   this.MenuItemPropertiesSection,
																							   this.MenuItemPropertiesControl});
			this.MenuItemProperties.Text = "&Properties";
			// 
			// MenuItemPropertiesReport
			// 
			this.MenuItemPropertiesReport.Index = 0;
			this.MenuItemPropertiesReport.Text = "&Report Properties";
			this.MenuItemPropertiesReport.Click += new System.EventHandler(this.MenuItemPropertiesReport_Click);
			// 
			// MenuItemPropertiesSection
			// 
			this.MenuItemPropertiesSection.Index = 1;
			this.MenuItemPropertiesSection.Text = "&Section Properties";
			this.MenuItemPropertiesSection.Click += new System.EventHandler(this.MenuItemPropertiesSection_Click);
			// 
			// MenuItemPropertiesControl
			// 
			this.MenuItemPropertiesControl.Index = 2;
			this.MenuItemPropertiesControl.Text = "&Control Properties";
			this.MenuItemPropertiesControl.Click += new System.EventHandler(this.MenuItemPropertiesControl_Click);
			// 
			// MenuItemOptions
			// 
			this.MenuItemOptions.Index = 7;
			this.MenuItemOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.MenuItemOptionsCheckVersion,
																							this.MenuItemOptionsDefaultConnection});
			this.MenuItemOptions.Text = "&Options";
			// 
			// MenuItemOptionsCheckVersion
			// 
			this.MenuItemOptionsCheckVersion.Checked = true;
			this.MenuItemOptionsCheckVersion.Index = 0;
			this.MenuItemOptionsCheckVersion.Text = "Check &Version On Start";
			this.MenuItemOptionsCheckVersion.Click += new System.EventHandler(this.MenuItemOptionsCheckVersion_Click);
			// 
			// MenuItemOptionsDefaultConnection
			// 
			this.MenuItemOptionsDefaultConnection.Index = 1;
			this.MenuItemOptionsDefaultConnection.Text = "Default &Connection...";
			this.MenuItemOptionsDefaultConnection.Click += new System.EventHandler(this.MenuItemOptionsDefaultConnection_Click);
			// 
			// MenuItemHelp
			// 
			this.MenuItemHelp.Index = 8;
			this.MenuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.MenuItemHelpCheckVersion,
																						 this.MenuItemHelpContents,
																						 this.MenuItemHelpAbout});
			this.MenuItemHelp.Text = "&Help";
			// 
			// MenuItemHelpCheckVersion
			// 
			this.MenuItemHelpCheckVersion.Index = 0;
			this.MenuItemHelpCheckVersion.Shortcut = System.Windows.Forms.Shortcut.F10;
			this.MenuItemHelpCheckVersion.Text = "Check Latest &Version";
			this.MenuItemHelpCheckVersion.Click += new System.EventHandler(this.MenuItemHelpCheckVersion_Click);
			// 
			// MenuItemHelpContents
			// 
			this.MenuItemHelpContents.Index = 1;
			this.MenuItemHelpContents.Shortcut = System.Windows.Forms.Shortcut.F11;
			this.MenuItemHelpContents.Text = "&Contents";
			this.MenuItemHelpContents.Click += new System.EventHandler(this.MenuItemHelpContents_Click);
			// 
			// MenuItemHelpAbout
			// 
			this.MenuItemHelpAbout.Index = 2;
			this.MenuItemHelpAbout.Shortcut = System.Windows.Forms.Shortcut.F12;
			this.MenuItemHelpAbout.Text = "&About NorvavanReporter";
			this.MenuItemHelpAbout.Click += new System.EventHandler(this.MenuItemHelpAbout_Click);
			// 
			// ToolBar
			// 
			this.ToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.ToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.ToolBarButtonFileNew,
																					   this.ToolBarButtonFileOpen,
																					   this.ToolBarButtonFileSave,
																					   this.ToolBarButtonSeparator1,
																					   this.ToolBarButtonFilePageSetup,
																					   this.ToolBarButtonFilePrint,
																					   this.ToolBarButtonSeparator2,
																					   this.ToolBarButtonEditCut,
																					   this.ToolBarButtonEditCopy,
																					   this.ToolBarButtonEditPaste,
																					   this.ToolBarButtonEditDelete,
																					   this.ToolBarButtonSeparator3,
																					   this.ToolBarButtonDatabaseConnection,
																					   this.ToolBarButtonDatabaseInterrogate,
																					   this.ToolBarButtonSeparator4,
																					   this.ToolBarButtonViewFitToPage,
																					   this.ToolBarButtonViewDesign,
																					   this.ToolBarButtonViewSQL,
																					   this.ToolBarButtonViewPreview,
																					   this.ToolBarButtonViewRefresh,
																					   this.ToolBarButtonSeparator5,
																					   this.ToolBarButtonInsertLine,
																					   this.ToolBarButtonInsertLabel,
																					   this.ToolBarButtonInsertData,
																					   this.ToolBarButtonInsertAggregate,
																					   this.ToolBarButtonInsertAlgorithm,
																					   this.ToolBarButtonSeparator6,
																					   this.ToolBarButtonFormatBringToFront,
																					   this.ToolBarButtonFormatSendToBack,
																					   this.ToolBarButtonSeparator7,
																					   this.ToolBarButtonPropertiesReport,
																					   this.ToolBarButtonPropertiesSection,
																					   this.ToolBarButtonPropertiesControl,
																					   this.ToolBarButtonSeparator8,
																					   this.ToolBarButtonViewCSharpAlgorithms,
																					   this.ToolBarButtonViewVBasicAlgorithms,
																					   this.ToolBarButtonSeparator9,
																					   this.ToolBarButtonHelpAbout});
			this.ToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBar_ButtonClick);
			this.ToolBar.DropDownArrows = true;
			this.ToolBar.ImageList = this.ToolBarImageList;
			this.ToolBar.Location = new System.Drawing.Point(0, 0);
			this.ToolBar.Name = "ToolBar";
			this.ToolBar.ShowToolTips = true;
			this.ToolBar.Size = new System.Drawing.Size(786, 28);
			this.ToolBar.TabIndex = 1;
			this.ToolBar.Wrappable = false;
			// 
			// ToolBarButtonFileNew
			// 
			this.ToolBarButtonFileNew.ImageIndex = 0;
			this.ToolBarButtonFileNew.ToolTipText = "New";
			// 
			// ToolBarButtonFileOpen
			// 
			this.ToolBarButtonFileOpen.ImageIndex = 1;
			this.ToolBarButtonFileOpen.ToolTipText = "Open";
			// 
			// ToolBarButtonFileSave
			// 
			this.ToolBarButtonFileSave.ImageIndex = 2;
			this.ToolBarButtonFileSave.ToolTipText = "Save";
			// 
			// ToolBarButtonSeparator1
			// 
			this.ToolBarButtonSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// ToolBarButtonFilePageSetup
			// 
			this.ToolBarButtonFilePageSetup.ImageIndex = 12;
			this.ToolBarButtonFilePageSetup.ToolTipText = "Page Setup";
			// 
			// ToolBarButtonFilePrint
			// 
			this.ToolBarButtonFilePrint.ImageIndex = 13;
			this.ToolBarButtonFilePrint.ToolTipText = "Print";
			// 
			// ToolBarButtonSeparator2
			// 
			this.ToolBarButtonSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// ToolBarButtonEditCut
			// 
			this.ToolBarButtonEditCut.ImageIndex = 3;
			this.ToolBarButtonEditCut.ToolTipText = "Cut";
			// 
			// ToolBarButtonEditCopy
			// 
			this.ToolBarButtonEditCopy.ImageIndex = 4;
			this.ToolBarButtonEditCopy.ToolTipText = "Copy";
			// 
			// ToolBarButtonEditPaste
			// 
			this.ToolBarButtonEditPaste.ImageIndex = 5;
			this.ToolBarButtonEditPaste.ToolTipText = "Paste";
			// 
			// ToolBarButtonEditDelete
			// 
			this.ToolBarButtonEditDelete.ImageIndex = 6;
			this.ToolBarButtonEditDelete.ToolTipText = "Delete";
			// 
			// ToolBarButtonSeparator3
			// 
			this.ToolBarButtonSeparator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// ToolBarButtonDatabaseConnection
			// 
			this.ToolBarButtonDatabaseConnection.ImageIndex = 7;
			this.ToolBarButtonDatabaseConnection.ToolTipText = "Database Connection";
			// 
			// ToolBarButtonDatabaseInterrogate
			// 
			this.ToolBarButtonDatabaseInterrogate.ImageIndex = 8;
			this.ToolBarButtonDatabaseInterrogate.ToolTipText = "Interrogate Database";
			// 
			// ToolBarButtonSeparator4
			// 
			this.ToolBarButtonSeparator4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// ToolBarButtonViewFitToPage
			// 
			this.ToolBarButtonViewFitToPage.ImageIndex = 28;
			this.ToolBarButtonViewFitToPage.ToolTipText = "Toggle Fit To Page";
			// 
			// ToolBarButtonViewDesign
			// 
			this.ToolBarButtonViewDesign.ImageIndex = 9;
			this.ToolBarButtonViewDesign.Pushed = true;
			this.ToolBarButtonViewDesign.ToolTipText = "Design View";
			// 
			// ToolBarButtonViewSQL
			// 
			this.ToolBarButtonViewSQL.ImageIndex = 10;
			this.ToolBarButtonViewSQL.ToolTipText = "SQL View";
			// 
			// ToolBarButtonViewPreview
			// 
			this.ToolBarButtonViewPreview.ImageIndex = 11;
			this.ToolBarButtonViewPreview.ToolTipText = "Print Preview View";
			// 
			// ToolBarButtonViewRefresh
			// 
			this.ToolBarButtonViewRefresh.ImageIndex = 27;
			this.ToolBarButtonViewRefresh.ToolTipText = "Refresh";
			// 
			// ToolBarButtonSeparator5
			// 
			this.ToolBarButtonSeparator5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// ToolBarButtonInsertLine
			// 
			this.ToolBarButtonInsertLine.ImageIndex = 16;
			this.ToolBarButtonInsertLine.ToolTipText = "Insert Line";
			// 
			// ToolBarButtonInsertLabel
			// 
			this.ToolBarButtonInsertLabel.ImageIndex = 17;
			this.ToolBarButtonInsertLabel.ToolTipText = "Insert Label";
			// 
			// ToolBarButtonInsertData
			// 
			this.ToolBarButtonInsertData.ImageIndex = 18;
			this.ToolBarButtonInsertData.ToolTipText = "Insert Data";
			// 
			// ToolBarButtonInsertAggregate
			// 
			this.ToolBarButtonInsertAggregate.ImageIndex = 19;
			this.ToolBarButtonInsertAggregate.ToolTipText = "Insert Aggregate";
			// 
			// ToolBarButtonInsertAlgorithm
			// 
			this.ToolBarButtonInsertAlgorithm.ImageIndex = 20;
			this.ToolBarButtonInsertAlgorithm.ToolTipText = "Insert Algorithm";
			// 
			// ToolBarButtonSeparator6
			// 
			this.ToolBarButtonSeparator6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// ToolBarButtonFormatBringToFront
			// 
			this.ToolBarButtonFormatBringToFront.ImageIndex = 21;
			this.ToolBarButtonFormatBringToFront.ToolTipText = "Bring to Front";
			// 
			// ToolBarButtonFormatSendToBack
			// 
			this.ToolBarButtonFormatSendToBack.ImageIndex = 22;
			this.ToolBarButtonFormatSendToBack.ToolTipText = "Send to Back";
			// 
			// ToolBarButtonSeparator7
			// 
			this.ToolBarButtonSeparator7.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// ToolBarButtonPropertiesReport
			// 
			this.ToolBarButtonPropertiesReport.ImageIndex = 24;
			this.ToolBarButtonPropertiesReport.ToolTipText = "Report Properties";
			// 
			// ToolBarButtonPropertiesSection
			// 
			this.ToolBarButtonPropertiesSection.ImageIndex = 25;
			this.ToolBarButtonPropertiesSection.ToolTipText = "Section Properties";
			// 
			// ToolBarButtonPropertiesControl
			// 
			this.ToolBarButtonPropertiesControl.ImageIndex = 26;
			this.ToolBarButtonPropertiesControl.ToolTipText = "Control Properties";
			// 
			// ToolBarButtonSeparator8
			// 
			this.ToolBarButtonSeparator8.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// ToolBarButtonViewCSharpAlgorithms
			// 
			this.ToolBarButtonViewCSharpAlgorithms.ImageIndex = 14;
			this.ToolBarButtonViewCSharpAlgorithms.ToolTipText = "CSharp Algorithms";
			// 
			// ToolBarButtonViewVBasicAlgorithms
			// 
			this.ToolBarButtonViewVBasicAlgorithms.ImageIndex = 15;
			this.ToolBarButtonViewVBasicAlgorithms.ToolTipText = "VBasic Algorithms";
			// 
			// ToolBarButtonSeparator9
			// 
			this.ToolBarButtonSeparator9.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// ToolBarButtonHelpAbout
			// 
			this.ToolBarButtonHelpAbout.ImageIndex = 23;
			this.ToolBarButtonHelpAbout.ToolTipText = "About NorvavanReporter";
			// 
			// ToolBarImageList
			// 
			this.ToolBarImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.ToolBarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ToolBarImageList.ImageStream")));
			this.ToolBarImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// StatusBar
			// 
			this.StatusBar.Location = new System.Drawing.Point(0, 527);
			this.StatusBar.Name = "StatusBar";
			this.StatusBar.Size = new System.Drawing.Size(786, 16);
			this.StatusBar.TabIndex = 2;
			this.StatusBar.Text = "Ready";
			// 
			// Timer
			// 
			this.Timer.Tick += new System.EventHandler(this.Timer_Tick);
			// 
			// MenuItemDatabaseGuess
			// 
			this.MenuItemDatabaseGuess.Index = 2;
			this.MenuItemDatabaseGuess.Text = "&Guess Relationships";
			this.MenuItemDatabaseGuess.Click += new System.EventHandler(this.MenuItemDatabaseGuess_Click);
			// 
			// FormMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(786, 543);
			this.Controls.Add(this.StatusBar);
			this.Controls.Add(this.ToolBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.MainMenu;
			this.MinimumSize = new System.Drawing.Size(640, 480);
			this.Name = "FormMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FormMain";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormMain_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
        [STAThread]
        static void Main()
        {
			// Main runs before the constructor sets Settings.DefaultRegistrySettingsPath, so this
			// read passes the registry path explicitly.
			bool CheckVersionOnStart = Settings.Get(Global.RegistrySettingsPath, null, Global.CheckVersionOnStartValueName, Global.DefaultCheckVersionOnStart);
			if (CheckVersionOnStart)
			{
				DlgCheckVersion dlg = new DlgCheckVersion(false);
				// Abort from the version dialog ends the program before the main form is created.
				if (dlg.ShowDialog() == DialogResult.Abort)
				{
					return;
				}
			}
			
			Application.Run(new FormMain());
        }

		/// <summary>
		/// Each toolbar button is matched by reference and runs the same command as its menu item.
		/// Separators and unmatched buttons do nothing. The result of OnFileSave is ignored here.
		/// </summary>
		private void ToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (e.Button == ToolBarButtonFileNew		 	) {this.OnFileNew();			return;}
			if (e.Button == ToolBarButtonFileOpen			) {this.OnFileOpen();			return;}
			if (e.Button == ToolBarButtonFileSave			) {this.OnFileSave();			return;}
			
			if (e.Button == ToolBarButtonEditCut			) {this.OnEditCut();			return;}
			if (e.Button == ToolBarButtonEditCopy			) {this.OnEditCopy();			return;}
			if (e.Button == ToolBarButtonEditPaste			) {this.OnEditPaste();			return;}
			if (e.Button == ToolBarButtonEditDelete			) {this.OnEditDelete();			return;}
			
			if (e.Button == ToolBarButtonDatabaseConnection	) {this.OnDatabaseConnection();	return;}
			if (e.Button == ToolBarButtonDatabaseInterrogate) {this.OnDatabaseInterrogate();return;}
			// The toolbar button toggles fit-to-page, whereas the menu item always switches it on
			// through OnViewZoom.
			if (e.Button == this.ToolBarButtonViewFitToPage	) {this.OnViewZoomFitToPage();	return;}
			if (e.Button == ToolBarButtonViewDesign			) {this.OnViewDesign();			return;}
			if (e.Button == ToolBarButtonViewSQL			) {this.OnViewSQL();			return;}
			if (e.Button == ToolBarButtonViewPreview		) {this.OnViewPreview();		return;}
			if (e.Button == ToolBarButtonViewRefresh		) {this.OnViewRefresh();		return;}
			
			if (e.Button == ToolBarButtonFilePageSetup		) {this.OnFilePageSetup();		return;}
			if (e.Button == ToolBarButtonFilePrint			) {this.OnFilePrint();			return;}
			
			if (e.Button == ToolBarButtonInsertLine			) {this.OnInsertLine();			return;}
			if (e.Button == ToolBarButtonInsertLabel		) {this.OnInsertLabel();		return;}
			if (e.Button == ToolBarButtonInsertData			) {this.OnInsertData();			return;}
			if (e.Button == ToolBarButtonInsertAggregate	) {this.OnInsertAggregate();	return;}
			if (e.Button == ToolBarButtonInsertAlgorithm	) {this.OnInsertAlgorithm();	return;}
			
			if (e.Button == ToolBarButtonFormatBringToFront	) {this.OnFormatBringToFront();	return;}
			if (e.Button == ToolBarButtonFormatSendToBack	) {this.OnFormatSendToBack();	return;}
			
			if (e.Button == ToolBarButtonPropertiesReport	) {this.OnPropertiesReport();	return;}
			if (e.Button == ToolBarButtonPropertiesSection	) {this.OnPropertiesSection();	return;}
			if (e.Button == ToolBarButtonPropertiesControl	) {this.OnPropertiesControl();	return;}
			
			if (e.Button == this.ToolBarButtonViewCSharpAlgorithms	) {this.OnViewCSharpAlgorithms();	return;}
			if (e.Button == this.ToolBarButtonViewVBasicAlgorithms	) {this.OnViewVBasicAlgorithms();	return;}
			
			if (e.Button == ToolBarButtonHelpAbout			) {this.OnHelpAbout();			return;}
		}
		
		#region File Menu & ToolBar
		
		private void MenuItemFileNew_Click(object sender, System.EventArgs e) {this.OnFileNew();}
		private void MenuItemFileOpen_Click(object sender, System.EventArgs e) {this.OnFileOpen();}
		/// <summary>
		/// Close is handled as New: after the unsaved-changes check, an empty report replaces the
		/// current one.
		/// </summary>
		private void MenuItemFileClose_Click(object sender, System.EventArgs e) {this.OnFileNew();}
		private void MenuItemFileSave_Click(object sender, System.EventArgs e) {this.OnFileSave();}
		private void MenuItemFileSaveAs_Click(object sender, System.EventArgs e){this.OnFileSaveAs();}
		private void MenuItemFilePageSetup_Click(object sender, System.EventArgs e) {this.OnFilePageSetup();}
		private void MenuItemFilePrint_Click(object sender, System.EventArgs e) {this.OnFilePrint();}
		private void MenuItemFileExit_Click(object sender, System.EventArgs e) {this.OnFileExit();}
		
		#endregion
		#region Edit Menu & ToolBar
		
		private void MenuItemEditCut_Click(object sender, System.EventArgs e){this.OnEditCut();}
		private void MenuItemEditCopy_Click(object sender, System.EventArgs e){this.OnEditCopy();}
		private void MenuItemEditPaste_Click(object sender, System.EventArgs e){this.OnEditPaste();}
		private void MenuItemEditDelete_Click(object sender, System.EventArgs e){this.OnEditDelete();}

		#endregion
		#region Database Menu & ToolBar
		
		private void MenuItemDatabaseConnection_Click(object sender, System.EventArgs e) {this.OnDatabaseConnection();}
		private void MenuItemDatabaseInterrogate_Click(object sender, System.EventArgs e) {this.OnDatabaseInterrogate();}
		private void MenuItemDatabaseGuess_Click(object sender, System.EventArgs e) {this.OnDatabaseGuess();}
		
		#endregion
		#region View Menu & ToolBar
		
		private void MenuItemViewDesign_Click(object sender, System.EventArgs e){this.OnViewDesign();}
		private void MenuItemViewSQL_Click(object sender, System.EventArgs e){this.OnViewSQL();}
		private void MenuItemViewPreview_Click(object sender, System.EventArgs e){this.OnViewPreview();}
		private void MenuItemViewCSharpAlgorithms_Click(object sender, System.EventArgs e){this.OnViewCSharpAlgorithms();}
		private void MenuItemViewVBasicAlgorithms_Click(object sender, System.EventArgs e){this.OnViewVBasicAlgorithms();}
		/// <summary>
		/// The arguments are FitToPage, Default and ZoomPercent. The preset items pass Default true
		/// with a fixed percent, while Set Zoom passes Default false and 0 because its dialog
		/// supplies the percent.
		/// </summary>
		private void MenuItemViewZoom200_Click(object sender, System.EventArgs e) {this.OnViewZoom(false,			true,	200);}
		private void MenuItemViewZoom100_Click(object sender, System.EventArgs e) {this.OnViewZoom(false,			true,	100);}
		private void MenuItemViewZoom75_Click(object sender, System.EventArgs e) {this.OnViewZoom(false,			true,	75);}
		private void MenuItemViewZoomSet_Click(object sender, System.EventArgs e) {this.OnViewZoom(false,			false,	0);}
		private void MenuItemViewZoomFitToPage_Click(object sender, System.EventArgs e) {this.OnViewZoom(true,		false,	0);}
		private void MenuItemViewRefresh_Click(object sender, System.EventArgs e) {this.OnViewRefresh();}
		
		#endregion
		#region Insert Menu & ToolBar
		
		private void MenuItemInsertLine_Click(object sender, System.EventArgs e){this.OnInsertLine();}
		private void MenuItemInsertLabel_Click(object sender, System.EventArgs e){this.OnInsertLabel();}
		private void MenuItemInsertData_Click(object sender, System.EventArgs e){this.OnInsertData();}
		private void MenuItemInsertAggregate_Click(object sender, System.EventArgs e){this.OnInsertAggregate();}
		private void MenuItemInsertAlgorithm_Click(object sender, System.EventArgs e){this.OnInsertAlgorithm();}
		
		#endregion
		#region Format Menu & ToolBar
		
		private void MenuItemFormatBringToFront_Click(object sender, System.EventArgs e){this.OnFormatBringToFront();}
		private void MenuItemFormatSendToBack_Click(object sender, System.EventArgs e){this.OnFormatSendToBack();}
		
		#endregion
		#region Properties Menu & ToolBar
		
		private void MenuItemPropertiesReport_Click(object sender, System.EventArgs e){this.OnPropertiesReport();}
		private void MenuItemPropertiesSection_Click(object sender, System.EventArgs e){this.OnPropertiesSection();}
		private void MenuItemPropertiesControl_Click(object sender, System.EventArgs e){this.OnPropertiesControl();}
		
		#endregion
		#region Options Menu
		
		private void MenuItemOptionsCheckVersion_Click(object sender, System.EventArgs e) {this.OnOptionsCheckVersion();}
		private void MenuItemOptionsDefaultConnection_Click(object sender, System.EventArgs e) {this.OnOptionsDefaultConnection();}
		
		#endregion
		#region Help Menu
		
		private void MenuItemHelpContents_Click(object sender, System.EventArgs e){this.OnHelpContents();}
		private void MenuItemHelpCheckVersion_Click(object sender, System.EventArgs e){this.OnHelpCheckVersion();}
		private void MenuItemHelpAbout_Click(object sender, System.EventArgs e) {this.OnHelpAbout();}
		
		#endregion
		
		/// <summary>
		/// Called whenever ReportFileName changes, so the caption always names the current file.
		/// </summary>
		private void SetTitle()
		{
			// Example: "Sales.NorvavanReport" gives "Sales - NorvavanReporter v" plus the version. With no
			// file name, no separator is added.
			string Title = System.IO.Path.GetFileNameWithoutExtension(ReportFileName);
			if (ReportFileName.Length > 0) Title += " - ";
			Title = Title + "NorvavanReporter v" + Global.Version;
			
			this.Text = Title;
		}
		
		#region Report Event Handlers
		
		private void ReportControl_ViewChanged(object sender, LanneZo.ViewChangedEventArgs e)
		{
			// Only design view allows inserting controls or changing zoom. SQL and preview views
			// disable those commands here, and OnViewZoom and OnViewZoomFitToPage also ignore them
			// outside design view.
			bool DesignView = e.ViewState == CReportControl.EState.Design;
			
			#region Insert Menu
			
			this.MenuItemInsertLine.Enabled = DesignView;
			this.MenuItemInsertLabel.Enabled = DesignView;
			this.MenuItemInsertData.Enabled = DesignView;
			this.MenuItemInsertAggregate.Enabled = DesignView;
			this.MenuItemInsertAlgorithm.Enabled = DesignView;
			
			#endregion
			#region ToolBar
			
			this.ToolBarButtonInsertLine.Enabled = DesignView;
			this.ToolBarButtonInsertLabel.Enabled = DesignView;
			this.ToolBarButtonInsertData.Enabled = DesignView;
			this.ToolBarButtonInsertAggregate.Enabled = DesignView;
			this.ToolBarButtonInsertAlgorithm.Enabled = DesignView;
			
			#endregion
			#region View Menu
			
			this.MenuItemViewZoom200.Enabled = DesignView;
			this.MenuItemViewZoom100.Enabled = DesignView;
			this.MenuItemViewZoom75.Enabled = DesignView;
			this.MenuItemViewZoomSet.Enabled = DesignView;
			this.MenuItemViewZoomFitToPage.Enabled= DesignView;
			
			#endregion
			#region ToolBar
			
			// Only the fit-to-page toolbar button is tied to the view; the preset zoom levels
			// exist only as menu items.
			this.ToolBarButtonViewFitToPage.Enabled = DesignView;
			
			#endregion
		}
		
		/// <summary>
		/// Each availability flag from the control is copied to both the menu item and the toolbar
		/// button for that command, so the two stay in step.
		/// </summary>
		private void ReportControl_SelectionChanged(object sender, System.EventArgs e)
		{
			#region Edit Menu
			
			this.MenuItemEditCut.Enabled = ReportControl.CutIsAvailable;
			this.MenuItemEditCopy.Enabled = ReportControl.CopyIsAvailable;
			this.MenuItemEditPaste.Enabled = ReportControl.PasteIsAvailable;
			this.MenuItemEditDelete.Enabled = ReportControl.DeleteIsAvailable;
			
			#endregion
			#region EditToolBar
			
			this.ToolBarButtonEditCut.Enabled = ReportControl.CutIsAvailable;
			this.ToolBarButtonEditCopy.Enabled = ReportControl.CopyIsAvailable;
			this.ToolBarButtonEditPaste.Enabled = ReportControl.PasteIsAvailable;
			this.ToolBarButtonEditDelete.Enabled = ReportControl.DeleteIsAvailable;
			
			#endregion
			#region Format Menu
			
			this.MenuItemFormatBringToFront.Enabled = ReportControl.BringToFrontIsAvailable;
			this.MenuItemFormatSendToBack.Enabled = ReportControl.SendToBackIsAvailable;
			
			#endregion
			#region FormatToolBar
			
			this.ToolBarButtonFormatBringToFront.Enabled = ReportControl.BringToFrontIsAvailable;
			this.ToolBarButtonFormatSendToBack.Enabled = ReportControl.SendToBackIsAvailable;
			
			#endregion
			#region Properties Menu
			
			this.MenuItemPropertiesReport.Enabled = ReportControl.ReportPropertiesIsAvailable;
			this.MenuItemPropertiesSection.Enabled = ReportControl.SectionPropertiesIsAvailable;
			this.MenuItemPropertiesControl.Enabled = ReportControl.ControlPropertiesIsAvailable;
				
			#endregion
			#region FormatToolBar
			
			this.ToolBarButtonPropertiesReport.Enabled = ReportControl.ReportPropertiesIsAvailable;
			this.ToolBarButtonPropertiesSection.Enabled = ReportControl.SectionPropertiesIsAvailable;
			this.ToolBarButtonPropertiesControl.Enabled = ReportControl.ControlPropertiesIsAvailable;
			
			#endregion
		}

		#endregion
		#region My Event Handlers
		
		/// <summary>
		/// The recent-file entries are rebuilt every time the File menu opens, so they reflect
		/// files inserted or removed since it last opened.
		/// </summary>
		private void MenuItemFile_Popup(object sender, System.EventArgs e)
		{
			RecentFileList.SetMenuItems();
		}
		
		#endregion
		#region Commands
		
		/// <summary>
		/// Builds an empty report from the default connection stored under Options. It interrogates
		/// the database first only when the default-interrogate setting is on.
		/// </summary>
		private void OnFileNew()
		{
			// A Cancel in the save prompt leaves the current report open and unchanged.
			if (this.CheckSavedReport() == DialogResult.Cancel) return;
			
			ReportFileName = "";
			SetTitle();
			
			LanneZo.Metadata.CMetadata Meta  = new LanneZo.Metadata.CMetadata();
			string Connection = Settings.Get(Global.DefaultConnectionValueName, Global.DefaultDefaultConnection);
			bool Interrogate = Settings.Get(Global.DefaultInterrogateValueName, Global.DefaultDefaultInterrogate);
			if (Interrogate)
			{
				using (new StatusBarText(StatusBar, "Interrogating Database..."))
				{
					// If interrogation fails, the user is told but the report is still built with
					// the metadata object as it stands.
					if (!Meta.Interrogate(Connection))
					{
						MessageBox.Show("Failed to interrogate database", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						User32.MessageBeep(MB.OK);
					}
				}

				// The system schemas are filtered out after every interrogation attempt, failed or
				// not.
				RemoveUnwantedOracleTables(Meta);
			}
			
			Global.Report = new LanneZo.Report.CReport(Connection, Meta);
			// Taking the snapshot straight after creation makes a fresh report count as unchanged
			// until the user edits it.
			SavedReport = new LanneZo.Report.CReport(Global.Report);
			ReportControl.SetReport(Global.Report);
		}
		
		private void OnRecentFileClick(object sender, Common.RecentFileList.MenuClickEventArgs e)
		{
			if (this.CheckSavedReport() == DialogResult.Cancel) return;
			
			// A file that no longer loads is removed from the recent list so it is not offered
			// again. LoadFromFile has already shown the reason.
			if (!this.LoadFromFile(e.Filename))
			{
				RecentFileList.RemoveFile(e.Filename);
			}
		}
		
		private void OnFileOpen()
		{
			if (this.CheckSavedReport() == DialogResult.Cancel) return;
			
			// The dialog opens in the last directory a report was opened from or saved to, or in
			// the default directory on first use.
			string Directory = Settings.Get(Global.ReportFileDirectoryValueName, Global.DefaultReportFileDirectory);
			
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.InitialDirectory = Directory;
			dlg.Filter = "NorvavanReport Files (*.NorvavanReport)|*.NorvavanReport|All Files (*.*)|*.*";
			
			if (dlg.ShowDialog(this) != DialogResult.OK) return;
			if (!this.LoadFromFile(dlg.FileName)) return;
			
			// The directory is remembered only after a successful load, so a cancelled or failed
			// open does not change it.
			Settings.Set(Global.ReportFileDirectoryValueName, Path.GetDirectoryName(dlg.FileName));			
		}
		
		/// <summary>
		/// Returns true after the loaded report becomes current, has been added to the recent list,
		/// named in the title and snapshotted. Returns false after showing an error, with the open
		/// report, file name and title left as they were.
		/// </summary>
		private bool LoadFromFile(string filename)
		{
			try
			{
				// The file loads into a new report object, which replaces the open report only
				// after a successful load; a failed load leaves the open report as it was.
				LanneZo.Report.CReport Report = new LanneZo.Report.CReport();
				Report.LoadFromFile(filename);
				Global.Report = Report;
				
				// Recorded in the recent list only once the load has succeeded.
				RecentFileList.InsertFile(filename);
				
				ReportFileName = filename;
				SetTitle();
				
				SavedReport = new LanneZo.Report.CReport(Global.Report);
				ReportControl.SetReport(Global.Report);
				return true;
			}
			catch (DirectoryNotFoundException)
			{
				MessageBox.Show("Directory does not exist :\n\n"+Path.GetDirectoryName(filename), "Failed to load report", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			catch (FileNotFoundException)
			{
				MessageBox.Show("File does not exist :\n\n"+filename, "Failed to load report", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			catch (LanneZo.Report.VersionException vex)
			{
				// A VersionException carries the major and minor version of the program that saved
				// the file, and both are shown to the user.
				MessageBox.Show("File is from a newer version.\n\nFile was saved by LanneZo v"+vex.VersionMajor+"."+vex.VersionMinor+"    ", "Failed to load report", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString(), "Failed to load report", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}
		
		/// <summary>
		/// Returns OK after a successful write and Cancel when Save As was cancelled or the write
		/// failed. CheckSavedReport relies on this result to abort a New, Open or close.
		/// </summary>
		private DialogResult OnFileSave()
		{
			// A report that has never been saved has no file name, so Save goes through Save As.
			if (this.ReportFileName.Length == 0)
			{
				return this.OnFileSaveAs();
			}
			
			// A read-only target is sent to Save As, so the user picks another name or confirms
			// overwriting it there. A file that is gone is written anew, or its error shown, below.
			FileAttributes fa = File.Exists(this.ReportFileName) ? File.GetAttributes(this.ReportFileName) : FileAttributes.Normal;
			if ((fa & FileAttributes.ReadOnly) > 0)
			{
				return this.OnFileSaveAs();
			}
			
			try
			{
				Global.Report.SaveToFile(this.ReportFileName);
				// The snapshot is refreshed only after a successful write, so a failed save leaves
				// the report marked as changed.
				SavedReport = new LanneZo.Report.CReport(Global.Report);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString(), "Failed to save report", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return DialogResult.Cancel;
			}
			
			return DialogResult.OK;
		}
		
		/// <summary>
		/// Returns Cancel when the user dismisses the file dialog, declines to overwrite a
		/// read-only file, or the write fails. Otherwise it adopts the chosen file as the report's
		/// name.
		/// </summary>
		private DialogResult OnFileSaveAs()
		{
			string Directory = Settings.Get(Global.ReportFileDirectoryValueName, Global.DefaultReportFileDirectory);
			
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.InitialDirectory = Directory;
			// Unlike Open, this filter offers only the report extension.
			dlg.Filter = "NorvavanReport Files (*.NorvavanReport)|*.NorvavanReport";
			if (dlg.ShowDialog(this) != DialogResult.OK)
			{
				return DialogResult.Cancel;
			}
			
			bool ReadOnly = false;
			if (File.Exists(dlg.FileName))
			{
				FileAttributes fa = File.GetAttributes(dlg.FileName);
				if ( (fa & FileAttributes.ReadOnly) > 0)
				{
					// The default button is No, so pressing Enter does not overwrite the read-only
					// file.
					DialogResult r = MessageBox.Show("File is readonly.\n\nAre you sure you want to overwrite ?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
					if (r != DialogResult.Yes) return DialogResult.Cancel;
			
					ReadOnly = true;
					fa = File.GetAttributes(dlg.FileName);
					// The read-only flag is cleared just long enough for the write below, then
					// restored whatever the outcome.
					File.SetAttributes(dlg.FileName, fa & ~FileAttributes.ReadOnly);
				}
			}
					
			try
			{
				Global.Report.SaveToFile(dlg.FileName);
				SavedReport = new LanneZo.Report.CReport(Global.Report);
			}
			catch (Exception ex)
			{
				// The read-only flag cleared above is put back after a failed write too.
				if (ReadOnly) File.SetAttributes(dlg.FileName, File.GetAttributes(dlg.FileName) | FileAttributes.ReadOnly);
				MessageBox.Show(ex.ToString(), "Failed to save report", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return DialogResult.Cancel;
			}
			
			// Restoring the flag keeps the file read-only on disk. Because of that, the next plain
			// Save goes back through Save As and asks again.
			if (ReadOnly)
			{
				File.SetAttributes(dlg.FileName, File.GetAttributes(dlg.FileName) | FileAttributes.ReadOnly);
			}

			// The new name is adopted only after the write succeeded, so a failed Save As keeps
			// the previous name and title.
			ReportFileName = dlg.FileName;
			SetTitle();
			
			Settings.Set(Global.ReportFileDirectoryValueName, Path.GetDirectoryName(dlg.FileName));
			
			RecentFileList.InsertFile(dlg.FileName);
			
			return DialogResult.OK;
	    }
		
		private void OnFilePageSetup()
		{
			ReportControl.ShowPageSettings();
		}
		
		private void OnFilePrint()
		{
			ReportControl.Print();
		}
		
		private void OnFileExit()
	    {
			this.Close();
	    }
		
		private void FormMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling the prompt, or a failed save, keeps the window open.
			if (this.CheckSavedReport() == DialogResult.Cancel) e.Cancel = true;
		}

		/// <summary>
		/// Returns No when there is no report or it equals the snapshot, without asking. Otherwise
		/// it returns the user's Yes, No or Cancel, except that Yes becomes Cancel if the save does
		/// not complete. Callers act only on Cancel, so Yes and No both let the action go on.
		/// </summary>
		private DialogResult CheckSavedReport()
		{
			if (Global.Report == null) return DialogResult.No;
			if (Global.Report.ValueEquals(SavedReport)) return DialogResult.No;
			
			
			string Message = "Do you want to save the changes to this report ?";
			// A saved report is named without its extension; for example "Sales.NorvavanReport"
			// gives "Do you want to save the changes to Sales ?".
			if (ReportFileName.Length > 0) Message = "Do you want to save the changes to " + Path.GetFileNameWithoutExtension(ReportFileName) + " ?";
			
			DialogResult r = MessageBox.Show(Message, "Report has changed", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
			if (r == DialogResult.Yes)
			{
				if (this.OnFileSave()  == DialogResult.Cancel) return DialogResult.Cancel;
			}
			
			return r;
		}
		
		private void OnEditCut()
		{
			ReportControl.Cut();
		}
		
		private void OnEditCopy()
		{
			ReportControl.Copy();
		}
		
		private void OnEditPaste()
		{
			ReportControl.Paste();
		}
		
		private void OnEditDelete()
		{
			this.ReportControl.Delete();
		}
		
		/// <summary>
		/// Edits the current report's connection string. When the dialog asks for interrogation,
		/// the new metadata is loaded and that path refreshes the view itself.
		/// </summary>
		private void OnDatabaseConnection()
		{
			DlgConnection dlg = new DlgConnection();
			dlg.Connection = Global.Report.sConnection;

			if (dlg.ShowDialog() != DialogResult.OK) return;

			// The new connection is stored even if interrogation is not requested, so the existing
			// metadata may describe a different database until the next interrogation.
			Global.Report.sConnection = dlg.Connection;
			
			if (dlg.Interrogate)
			{
				this.OnDatabaseInterrogate();
				return;
			}
			
			ReportControl.RefreshView();
		}
		/// <summary>
		/// Drops every table whose schema is XDB, MDSYS, WKSYS, WMSYS or CTXSYS from the metadata;
		/// tables are removed by name only.
		/// </summary>
		private void RemoveUnwantedOracleTables(LanneZo.Metadata.CMetadata m)
		{
			StringCollection v = new StringCollection();
			// Names are collected first and removed in a second loop, because removing while the
			// foreach walks m.Tables.Values would change the collection being enumerated.
			foreach (LanneZo.Metadata.TableInfo t in m.Tables.Values)
			{
				if (t.Schema == "XDB")    v.Add(t.Name);
				if (t.Schema == "MDSYS")  v.Add(t.Name);
				if (t.Schema == "WKSYS")  v.Add(t.Name);
				if (t.Schema == "WMSYS")  v.Add(t.Name);
				if (t.Schema == "CTXSYS") v.Add(t.Name);
			}
			
			foreach (string Name in v)
			{
				m.RemoveTable(Name);
			}
		}

		/// <summary>
		/// Interrogation fills a new metadata object, which replaces the report's metadata only
		/// after it succeeds. A failure leaves the report's current metadata in place.
		/// </summary>
		private void OnDatabaseInterrogate()
		{
			LanneZo.Metadata.CMetadata m = new LanneZo.Metadata.CMetadata();
			
			using (new StatusBarText(StatusBar, "Interrogating Database..."))
			{
				if (!m.Interrogate(Global.Report.sConnection))
				{
					MessageBox.Show("Failed to interrogate database.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}

			User32.MessageBeep(MB.OK);
			
			this.RemoveUnwantedOracleTables(m);
			
			Global.Report.metadata = m;
		
			// Missing foreign keys only cause a warning; the new metadata is kept and the view
			// refreshed anyway.
			if (m.ForeignKeyCount == 0)
			{
				MessageBox.Show("This database contains no foreign key information.\n\nNorvavanReporter needs this information to join tables.\n\nPlease contact your database developer.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			
			this.ReportControl.RefreshView();
		}
		
		/// <summary>
		/// Works on the metadata already attached to the report and does not interrogate again.
		/// Primary keys are required, and the user must confirm with Yes, the default being No, in
		/// both the with-foreign-keys and without-foreign-keys cases.
		/// </summary>
		private void OnDatabaseGuess()
		{
			LanneZo.Metadata.CMetadata m = Global.Report.metadata;
			if (m.PrimaryKeyCount == 0)
			{
				MessageBox.Show("This database contains no primary key information.\n\nNorvavanReporter needs this information to continue.\n\nPlease contact your database developer.", "Guess Relationships", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			
			if (m.ForeignKeyCount > 0)
			{
				if (MessageBox.Show("This report already contains foreign key information.\n\nAre you sure you want to continue ?", "Guess Relationships", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
			}
			else
			{
				if (MessageBox.Show("This function is intended as a last resort only.\n\nAre you sure you want to continue ?", "Guess Relationships", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
			}
			
			int n = m.GuessRelationships();
			// The count comes from GuessRelationships, for example "3 Foreign Keys Added". The
			// view is not refreshed here.
			MessageBox.Show(n + " Foreign Keys Added", "Guess Relationships");
		}

		/// <summary>
		/// The three view commands each set the control's state and push exactly one of the three
		/// view buttons. The ViewChanged handler then enables or disables the design-only commands.
		/// </summary>
		private void OnViewDesign()
		{
			ReportControl.ViewState = CReportControl.EState.Design;
			this.ToolBarButtonViewDesign.Pushed =  true;
			this.ToolBarButtonViewSQL.Pushed = false;
			this.ToolBarButtonViewPreview.Pushed = false;
		}
		
		private void OnViewSQL()
		{
			ReportControl.ViewState = CReportControl.EState.Sql;
			this.ToolBarButtonViewDesign.Pushed =   false;
			this.ToolBarButtonViewSQL.Pushed = true;
			this.ToolBarButtonViewPreview.Pushed = false;
		}
		
		private void OnViewPreview()
		{
			ReportControl.ViewState = CReportControl.EState.Preview;
			this.ToolBarButtonViewDesign.Pushed =   false;
			this.ToolBarButtonViewSQL.Pushed = false;
			this.ToolBarButtonViewPreview.Pushed = true;
		}
		
		private void OnViewCSharpAlgorithms()
		{
			ReportControl.ShowCSharpAlgorithms();
		}
		
		private void OnViewVBasicAlgorithms()
		{
			ReportControl.ShowVBasicAlgorithms();
		}
		
		private void OnViewRefresh()
		{
			ReportControl.RefreshView();
		}
		
		/// <summary>
		/// Works like a radio group: only the item passed in is checked. The fit-to-page toolbar
		/// button is pushed exactly when the fit item is the one checked.
		/// </summary>
		private void SetCheckZoom(MenuItem m)
		{
			MenuItemViewZoom200.Checked = (m == MenuItemViewZoom200);
			MenuItemViewZoom100.Checked = (m == MenuItemViewZoom100);
			MenuItemViewZoom75.Checked = (m == MenuItemViewZoom75);
			MenuItemViewZoomSet.Checked = (m == MenuItemViewZoomSet);
			MenuItemViewZoomFitToPage.Checked = (m == MenuItemViewZoomFitToPage);
			ToolBarButtonViewFitToPage.Pushed = (m == MenuItemViewZoomFitToPage);
		}
		
		/// <summary>
		/// Precedence is fit-to-page, then custom zoom, then a preset. With Default true and a
		/// percent other than 200, 100 or 75, for example 150 read from the registry, no call is
		/// made and the checks stay as they were.
		/// </summary>
		private void SetCheckZoomDesignView()
		{
			if (this.DesignViewZoomFitToPage)
			{
				this.SetCheckZoom(MenuItemViewZoomFitToPage);
				return;
			}
			
			if (!this.DesignViewZoomDefault)
			{
				this.SetCheckZoom(MenuItemViewZoomSet);
				return;
			}
			
			if (this.DesignViewZoomPercent == 200) this.SetCheckZoom(MenuItemViewZoom200);
			if (this.DesignViewZoomPercent == 100) this.SetCheckZoom(MenuItemViewZoom100);
			if (this.DesignViewZoomPercent == 75) this.SetCheckZoom(MenuItemViewZoom75);
		}
		
		/// <summary>
		/// Only design view has a zoom; in SQL or preview the call does nothing. All three zoom
		/// fields are saved at the end, so the registry always matches the menu checks.
		/// </summary>
		private void OnViewZoom(bool FitToPage, bool Default, int ZoomPercent)
	    {
			switch (ReportControl.ViewState)
			{
				case CReportControl.EState.Design:
					
					bool PreviousFitToPage = this.DesignViewZoomFitToPage;
					
					this.DesignViewZoomFitToPage = FitToPage;
					
					if (FitToPage)
					{
						// Fit-to-page leaves DesignViewZoomPercent untouched, so toggling fit off
						// later returns to the earlier percent.
						ReportControl.SetDesignViewZoom(true, 100);
					}
					else
					{
						this.DesignViewZoomDefault = Default;
						
						if (!Default)
						{
							DlgSetZoom dlg = new DlgSetZoom(ReportControl);
							// After fit-to-page, the dialog starts from the zoom the control
							// actually shows. For example, a page fitted at 63% opens the dialog
							// at 63 rather than at the older stored value.
							if (PreviousFitToPage)
							{
								this.DesignViewZoomPercent = ReportControl.DesignViewZoomXPercent;
							}
							dlg.Percent = this.DesignViewZoomPercent;
							dlg.ShowDialog();
							// The dialog's Percent is read after it closes and becomes the new
							// zoom and the stored percent.
							ZoomPercent= dlg.Percent;
						}
						this.DesignViewZoomPercent = ZoomPercent;
						ReportControl.SetDesignViewZoom(false, ZoomPercent);
					}
					
					this.SetCheckZoomDesignView();
					
					Settings.Set(Global.DesignViewZoomFitToPageValueName, this.DesignViewZoomFitToPage);
					Settings.Set(Global.DesignViewZoomDefaultValueName, this.DesignViewZoomDefault);
					Settings.Set(Global.DesignViewZoomPercentValueName, this.DesignViewZoomPercent);
					
					break;
				
				default:
					break;
			}
	    }
	    
	    /// <summary>
	    /// Toggles fit-to-page from the toolbar. Turning it off returns to the stored percent, so
	    /// only the fit flag has to be written to the registry.
	    /// </summary>
	    private void OnViewZoomFitToPage()
	    {
			switch (ReportControl.ViewState)
			{
				case CReportControl.EState.Design:
					
					this.DesignViewZoomFitToPage = !this.DesignViewZoomFitToPage;
					ReportControl.SetDesignViewZoom(this.DesignViewZoomFitToPage, this.DesignViewZoomPercent);
					this.SetCheckZoomDesignView();
					
					Settings.Set(Global.DesignViewZoomFitToPageValueName, this.DesignViewZoomFitToPage);
					break;
				
				default:
					break;
			}
	    }
		
		/// <summary>
		/// Insert commands act on the control's design surface. They are reachable only in design
		/// view, because ViewChanged disables them in the other views.
		/// </summary>
		private void OnInsertLine()
		{
			this.ReportControl.InsertLine();
		}
		
		private void OnInsertLabel()
		{
			this.ReportControl.InsertLabel();
		}
		
		private void OnInsertData()
		{
			this.ReportControl.InsertData();
		}
		
		private void OnInsertAggregate()
		{
			this.ReportControl.InsertAggregate();
		}
		
		private void OnInsertAlgorithm()
		{
			this.ReportControl.InsertAlgorithm();
		}

		
		/// <summary>
		/// Format and properties commands act on the control's current selection. SelectionChanged
		/// enables them only when the control reports them available.
		/// </summary>
		private void OnFormatBringToFront()
		{
			this.ReportControl.BringSelectedToFront();
		}
		
		private void OnFormatSendToBack()
		{
			this.ReportControl.SendSelectedToBack();
		}
		
		private void OnPropertiesReport()
		{
			ReportControl.ShowReportProperties();
		}
		
		private void OnPropertiesSection()
		{
			ReportControl.ShowSectionProperties();
		}
		
		private void OnPropertiesControl()
	    {
			ReportControl.ShowControlProperties();
	    }
		
		/// <summary>
		/// Toggles the stored value rather than the menu check, then mirrors it onto the item. Main
		/// reads the same value, so the change takes effect at the next start.
		/// </summary>
		private void OnOptionsCheckVersion()
	    {
			bool Value = Settings.Get(Global.CheckVersionOnStartValueName, Global.DefaultCheckVersionOnStart);
			Value = !Value;
			Settings.Set(Global.CheckVersionOnStartValueName, Value);
			MenuItemOptionsCheckVersion.Checked = Value;
		}
		
		/// <summary>
		/// Edits only the defaults that OnFileNew reads; the open report keeps its own connection.
		/// </summary>
		private void OnOptionsDefaultConnection()
		{
			string Connection = Settings.Get(Global.DefaultConnectionValueName, Global.DefaultDefaultConnection);
			bool Interrogate = Settings.Get(Global.DefaultInterrogateValueName, Global.DefaultDefaultInterrogate);
			
			DlgConnection dlg = new DlgConnection();
			dlg.Connection = Connection;
			dlg.Interrogate = Interrogate;

			if (dlg.ShowDialog(this) != DialogResult.OK) return;

			Settings.Set(Global.DefaultConnectionValueName, dlg.Connection);
			Settings.Set(Global.DefaultInterrogateValueName, dlg.Interrogate);
		}
		
		private void OnHelpContents()
		{
			Help.ShowHelp(this, Global.HelpNamespace);
		}
		
		private void OnHelpCheckVersion()
		{
			// Main passes false to the same dialog at startup, while this Help command passes
			// true.
			DlgCheckVersion dlg = new DlgCheckVersion(true);
			dlg.ShowDialog(this);
		}
		
		private void OnHelpAbout()
		{
			DlgAbout dlg = new DlgAbout();
			dlg.ShowDialog(this);
		}
		
		#endregion
	}
}
